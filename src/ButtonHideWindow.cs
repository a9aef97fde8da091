/*
 * Hides the assigned window after the set delay, from a click or from a tap on the optional TBTap
 * source.
 */
using UnityEngine;

public class ButtonHideWindow : MonoBehaviour {
	public Window window;
    public TBTap tbTap;
    public float delay;
	
	public void Hide()
	{
		window.Hide(delay);
	}

    /// <summary>
    /// Taps are subscribed here and removed in OnDisable, so a disabled object gets no taps.
    /// </summary>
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
