using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// A UI element that shows and hides by fading the alpha of its widget or panel; showed is the
/// state it was last sent to.
/// </summary>
public class Showable : MonoBehaviour
{
    public bool showed = true;
    private const float FadeTime = 0.3f;

    private Tweener fade;

    public void Show()
    {
        SetState(true);
    }

    public void Hide()
    {
        SetState(false);
    }

    public void HideImmediate()
    {
        Fade(false, 0);
    }

    public void SetState(bool show)
    {
        Fade(show, FadeTime);
    }

    private void Fade(bool show, float time)
    {
        showed = show;
        if (fade != null)
            fade.Kill();
        fade = null;

        UIRect rect = GetComponent<UIRect>();
        if (rect == null)
            return;
        if (time > 0)
            fade = HOTween.To(rect, time, new TweenParms().Prop("alpha", show ? 1f : 0f));
        else
            rect.alpha = show ? 1 : 0;
    }
}
