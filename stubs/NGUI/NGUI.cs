// Stand-in for NGUI 3.x (Tasharen Entertainment): widgets that hold their values, no rendering.
using System.Collections.Generic;
using UnityEngine;

/// Base of widgets and panels.
public class UIRect : MonoBehaviour
{
    public virtual float alpha { get; set; } = 1f;

    public Transform cachedTransform { get { return transform; } }
}

public class UIWidget : UIRect
{
    private Color mColor = new Color(1f, 1f, 1f, 1f);

    public Color color { get { return mColor; } set { mColor = value; } }

    /// A widget's alpha is its colour's alpha.
    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    /// Nothing to resize without a renderer.
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text { get; set; }
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; }
}

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }
}

public class UIPanel : UIRect { }

public class UIProgressBar : MonoBehaviour
{
    private float mValue = 1f;

    /// Kept within 0..1, as NGUI does.
    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

public class UIInput : MonoBehaviour
{
    public string value { get; set; }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;

    /// Lays the active children out in one row, cellWidth apart.
    public void Reposition()
    {
        int x = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
                child.localPosition = new Vector3(cellWidth * x++, 0f, 0f);
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    /// No content bounds without rendering: nothing to move.
    public void ResetPosition() { }
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();
}

public class UICenterOnChild : MonoBehaviour
{
    public SpringPanel.OnFinished onFinished;

    public GameObject centeredObject { get; private set; }

    /// Centres at once (no spring motion) and raises onFinished.
    public void CenterOn(Transform target, bool instant)
    {
        centeredObject = target.gameObject;
        if (onFinished != null)
            onFinished();
    }
}

public class UICamera : MonoBehaviour
{
    /// Without a renderer no widget is ever hit.
    public static bool Raycast(Vector3 inPos)
    {
        return false;
    }
}

public static class Localization
{
    /// Known texts by key; the host may fill it.
    public static readonly Dictionary<string, string> texts = new Dictionary<string, string>();

    /// The text for the key, or the key itself when none is known.
    public static string Get(string key)
    {
        string text;
        return key != null && texts.TryGetValue(key, out text) ? text : key;
    }
}

public static class NGUITools
{
    private const string SoundKey = "Sound";

    /// Kept in PlayerPrefs under "Sound", as NGUI does.
    public static float soundVolume
    {
        get { return PlayerPrefs.GetFloat(SoundKey, 1f); }
        set { PlayerPrefs.SetFloat(SoundKey, value); }
    }

    /// Nothing is heard here: no source plays, so none is answered.
    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
    {
        return null;
    }

    /// A copy of the prefab under parent, with its local transform reset.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = new Vector3(1f, 1f, 1f);
        }
        return go;
    }
}
