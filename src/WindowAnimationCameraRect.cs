/*
 * Animates a window's camera. On show, it keeps the full viewport and grows orthographicSize from
 * 0.75 to 1. On hide, it shrinks the viewport from full to the centred 0.8 by 0.8 rect. Both use
 * an OutExpo ease.
 */
using ObreDor;
using UnityEngine;
using Camera = UnityEngine.Camera;

public class WindowAnimationCameraRect : WindowAnimation
{
    private Rect normalRect = new Rect(0, 0, 1, 1);
    private Rect endToRect = new Rect(0.1f, 0.1f, 0.8f, 0.8f);
    private float endFromSize = 0.75f;

    public override void OnStart(Window window, Tweener tweener)
    {
        tweener.removeTweens(window);
    }

    public override void OnEnd(Window window, Tweener tweener)
    {

    }

    public override void OnShow(Window window, float time, Tweener tweener)
    {
        tweener.addTween(window, time, 0, 1).ease(Ease.OutExpo).onUpdate(
           (_window, value) =>
            {
                if (_window != null)
                    SetCameraRect(_window.camera, false, value);
            })
            .tag(window);
    }

    public override void OnHide(Window window, float time, Tweener tweener)
    {
        tweener.addTween(window, time, 1, 0)
            .ease(Ease.OutExpo)
            .onUpdate((_window, value) =>
            {
                if (_window != null)
                    SetCameraRect(_window.camera, true, value);
            })
            .tag(window);
    }

    /// <summary>
    /// Example: with useRect at value 0.5 the rect is (0.05, 0.05, 0.9, 0.9); without it,
    /// orthographicSize is 0.875.
    /// </summary>
    private void SetCameraRect(Camera camera, bool useRect, float value)
    {
        if (useRect)
        {
            float x = Mathf.Lerp(endToRect.x, normalRect.x, value);
            float y = Mathf.Lerp(endToRect.y, normalRect.y, value);
            float w = Mathf.Lerp(endToRect.width, normalRect.width, value);
            float h = Mathf.Lerp(endToRect.height, normalRect.height, value);
            camera.rect = new Rect(x, y, w, h);
        }
        else
        {
            camera.rect = normalRect;
            camera.orthographicSize = Mathf.Lerp(endFromSize, 1, value);
        }
    }
}
