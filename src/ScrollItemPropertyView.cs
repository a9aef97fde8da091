using UnityEngine;

/// <summary>
/// A row of the race results: caption, value and, when there is any, the money earned.
/// </summary>
public class ScrollItemPropertyView : MonoBehaviour
{
    public UILabel captionLabel;
    public UILabel valueLabel;
    public UILabel moneyLabel;

    public void Init(ItemProperty property)
    {
        captionLabel.text = property.caption;
        valueLabel.text = property.value;
        moneyLabel.text = property.money;
        moneyLabel.gameObject.SetActive(property.money != null);
    }
}
