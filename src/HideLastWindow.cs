/*
 * Hides the topmost open window after the set delay, from a click or a tap on the optional TBTap.
 * Nothing happens when no window is open.
 */
using UnityEngine;

public class HideLastWindow : MonoBehaviour
{
    public TBTap tbTap;
    public float delay;

    public void Hide()
    {
        Window lastWindow = ObreDor.Windows.GetLastWindow();
        if (lastWindow != null)
        {
            lastWindow.Hide(delay);
        }
    }

    void OnEnable()
    {
        if (tbTap != null) tbTap.OnTap += OnTap;
    }

    void OnDisable()
    {
        if (tbTap != null) tbTap.OnTap -= OnTap;
    }

    void OnTap(TBTap sender)
    {
        Hide();
    }

    void OnClick()
    {
        Hide();
    }
}
