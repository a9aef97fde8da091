// Stand-in for the Unity engine: plain holders for materials, textures, renderers, cameras, animations and sound.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name yields a new Shader here. Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    // Named colours, floats and textures; mainTexture is "_MainTex".
    public class Material : Object
    {
        private readonly Dictionary<string, object> props;

        public Material(Shader shader) { this.shader = shader; props = new Dictionary<string, object>(); }
        public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }

        public Shader shader { get; set; }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public bool HasProperty(string propertyName) => props.ContainsKey(propertyName);
        public Color GetColor(string propertyName) => props.TryGetValue(propertyName, out object v) && v is Color c ? c : default(Color);
        public float GetFloat(string propertyName) => props.TryGetValue(propertyName, out object v) && v is float f ? f : 0;
        public Texture GetTexture(string propertyName) => props.TryGetValue(propertyName, out object v) ? v as Texture : null;
        public void SetColor(string propertyName, Color value) => props[propertyName] = value;
        public void SetFloat(string propertyName, float value) => props[propertyName] = value;
        public void SetTexture(string propertyName, Texture value) => props[propertyName] = value;
    }

    public class Texture : Object { }

    public enum TextureFormat { RGB24 }

    // Keeps the image bytes it is given.
    public class Texture2D : Texture
    {
        private byte[] data = new byte[0];

        public Texture2D(int width, int height) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }

        /// <summary>
        /// No decoding happens here: any bytes are kept, true is returned, and EncodeToPNG hands
        /// them back unchanged. Unity decodes PNG or JPG data into pixels, resizes the texture and
        /// returns false for data it cannot read.
        /// </summary>
        public bool LoadImage(byte[] bytes) { data = bytes; return true; }
        public byte[] EncodeToPNG() => data;
    }

    public class Renderer : Component
    {
        public Material[] materials { get; set; } = new Material[0];

        // The first of materials.
        public Material material => materials.Length > 0 ? materials[0] : null;
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Camera : Behaviour
    {
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float orthographicSize { get; set; } = 5;
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;

        // The first enabled camera on an active scene object.
        public static Camera main
        {
            // Tags are ignored here. Unity's Camera.main returns the first enabled camera tagged
            // MainCamera.
            get
            {
                foreach (GameObject go in EngineHost.objects)
                    if (go.InScene && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
    }

    // Named states; Play rewinds the named one. The host gives clip lengths with AddClip.
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get => states.TryGetValue(name, out AnimationState s) ? s : states[name] = new AnimationState();
        }

        public void AddClip(string name, float length) => this[name].length = length;
        public bool Play(string name) { this[name].time = 0; return true; }
    }

    public class AnimationState
    {
        public float length { get; internal set; }
        public float time { get; set; }
    }

    public class AudioClip : Object { }

    // Nothing is heard here.
    public class AudioSource : Behaviour
    {
        public void Play() { }
    }

    public class ParticleSystem : Component { }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }
}
