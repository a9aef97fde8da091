using System.Collections;
using UnityEngine;

/// <summary>
/// A full-screen overlay that fades in and out again, then switches its object off.
/// </summary>
public class FadeOutGUI : MonoBehaviour
{
    public static FadeOutGUI instance;

    public UIRect overlay;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>Fades in over fadeInTime seconds and out over fadeOutTime, in real time.</summary>
    public void FadeIn(float fadeInTime, float fadeOutTime)
    {
        StopAllCoroutines();
        StartCoroutine(Fade(fadeInTime, fadeOutTime));
    }

    private IEnumerator Fade(float fadeInTime, float fadeOutTime)
    {
        for (float time = 0; time < fadeInTime; time += Time.unscaledDeltaTime)
        {
            overlay.alpha = time / fadeInTime;
            yield return null;
        }
        for (float time = 0; time < fadeOutTime; time += Time.unscaledDeltaTime)
        {
            overlay.alpha = 1 - time / fadeOutTime;
            yield return null;
        }
        overlay.alpha = 0;
        gameObject.SetActive(false);
    }
}
