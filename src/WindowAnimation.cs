using ObreDor;
using UnityEngine;

/// <summary>
/// One way a window shows and hides. For each show or hide a window calls OnStart, then OnShow or
/// OnHide, then OnEnd on every supported animation, and OnReset when the show or hide has ended.
/// </summary>
public abstract class WindowAnimation : MonoBehaviour
{
    public virtual bool IsSupported()
    {
        return true;
    }

    /// <summary>A post effect (blur, grayscale) acts on the picture under the window.</summary>
    public virtual bool IsPostEffect()
    {
        return false;
    }

    /// <summary>Called once by Windows; effect objects are created under storage.</summary>
    public virtual void OnInit(Transform storage)
    {
    }

    public abstract void OnStart(Window window, Tweener tweener);

    public abstract void OnShow(Window window, float time, Tweener tweener);

    public abstract void OnHide(Window window, float time, Tweener tweener);

    public abstract void OnEnd(Window window, Tweener tweener);

    public virtual void OnReset(Window window, Tweener tweener, bool forward)
    {
    }
}
