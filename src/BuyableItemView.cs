using UnityEngine;

/// <summary>
/// The catalogue component on a garage item prefab (Resources Garage/&lt;Type&gt;/&lt;id&gt; or a bundle):
/// the item with its label and icon.
/// </summary>
public abstract class BuyableItemView : MonoBehaviourExt
{
    public string label;
    public Texture icon;

    public abstract BuyableItem BuyableItem { get; }

    public string Id { get { return BuyableItem.id; } }

    /// <summary>
    /// Shows the item on the previewed car; force shows it at once instead of blending. Items
    /// that do not change the car's look show nothing.
    /// </summary>
    public virtual void Preview(CarResources car, bool force)
    {
    }
}
