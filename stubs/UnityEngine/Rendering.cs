// Stand-in for Unity's presentation side: renderers with bounds and a camera-view visibility test, the camera
// projection, materials as property bags, textures with real pixels, sprites, audio, particles, IMGUI and the
// small rendering statics. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        /// <summary>Not Unity API: the local size of the box the mesh would fill; bounds scale it by lossyScale.</summary>
        public Vector3 size = Vector3.one;
        private bool enabledValue = true;
        private Material[] materialsValue = new Material[1];
        [NonSerialized] private bool[] owned = new bool[1];

        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }

        public Material sharedMaterial
        {
            get { return materialsValue.Length == 0 ? null : materialsValue[0]; }
            set { SetMaterials(new[] { value }, false); }
        }

        public Material material
        {
            get
            {
                if (materialsValue.Length == 0) SetMaterials(new Material[1], false);
                return Own(0);
            }
            set { SetMaterials(new[] { value }, true); }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < materialsValue.Length; i++) Own(i);
                return (Material[])materialsValue.Clone();
            }
            set { SetMaterials(value, true); }
        }

        private Material Own(int index)
        {
            if (owned == null || owned.Length != materialsValue.Length) owned = new bool[materialsValue.Length];
            if (!owned[index])
            {
                Material shared = materialsValue[index];
                materialsValue[index] = shared == null ? new Material { name = "Default-Material (Instance)" } : new Material(shared) { name = shared.name + " (Instance)" };
                owned[index] = true;
            }
            return materialsValue[index];
        }

        private void SetMaterials(Material[] value, bool own)
        {
            materialsValue = value == null ? new Material[0] : (Material[])value.Clone();
            owned = new bool[materialsValue.Length];
            for (int i = 0; i < owned.Length; i++) owned[i] = own && materialsValue[i] != null;
        }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 e = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
                Quaternion r = transform.rotation;
                Vector3 ax = r * new Vector3(e.x, 0f, 0f), ay = r * new Vector3(0f, e.y, 0f), az = r * new Vector3(0f, 0f, e.z);
                Vector3 ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                                          Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                                          Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(transform.position, ext * 2f);
            }
        }

        /// <summary>
        /// Unity counts a renderer as visible to any camera, including the scene view; this stub
        /// tests only the camera picked by FindMain against a box built from size.
        /// </summary>
        public bool isVisible
        {
            get
            {
                if (!enabledValue || destroyed || !gameObject.activeInHierarchy) return false;
                Camera cam = Camera.FindMain();
                return cam != null && cam.Sees(bounds);
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        internal static readonly List<Camera> instances = new List<Camera>();

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// Computed from Screen and read-only here, whereas Unity's aspect can also be assigned.
        /// </summary>
        public float aspect { get { return Screen.height == 0 ? 1f : Screen.width / (float)Screen.height; } }

        public Camera() { instances.Add(this); }

        /// <summary>
        /// Draws nothing, whereas Unity renders the camera's view on demand.
        /// </summary>
        public void Render() { }

        internal static Camera FindMain()
        {
            instances.RemoveAll(c => c.destroyed);
            Camera first = null;
            foreach (Camera c in instances)
            {
                if (c.gameObjectRef == null || !c.isActiveAndEnabled) continue;
                if (c.gameObject.tag == "MainCamera") return c;
                if (first == null) first = c;
            }
            return first;
        }

        // Half the view's height at distance z in front of the camera.
        private float HalfHeight(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360.0); }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight(position.z);
            var local = new Vector3((position.x * 2f - 1f) * hh * aspect, (position.y * 2f - 1f) * hh, position.z);
            return transform.position + transform.rotation * local;
        }

        // Culling test: the box is outside when all eight corners lie behind one of the six frustum planes.
        internal bool Sees(Bounds b)
        {
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 origin = transform.position, min = b.min, max = b.max;
            var corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
                corners[i] = inv * (new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z) - origin);
            float a = aspect, t = orthographic ? 0f : (float)Math.Tan(fieldOfView * Math.PI / 360.0), h = orthographic ? orthographicSize : 0f;
            for (int plane = 0; plane < 6; plane++)
            {
                bool allOutside = true;
                foreach (Vector3 p in corners)
                {
                    float hy = h + p.z * t, hx = hy * a;
                    float d = plane switch
                    {
                        0 => p.x + hx, 1 => hx - p.x, 2 => p.y + hy, 3 => hy - p.y,
                        4 => p.z - nearClipPlane, _ => farClipPlane - p.z
                    };
                    if (d >= 0f) { allOutside = false; break; }
                }
                if (allOutside) return false;
            }
            return true;
        }
    }

    public class Material : Object
    {
        private List<string> propertyNames = new List<string>();
        private List<object> propertyValues = new List<object>();

        /// <summary>Not Unity API (Unity wants a Shader): a blank material for the host.</summary>
        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            propertyNames.AddRange(source.propertyNames);
            propertyValues.AddRange(source.propertyValues);
            mainTextureScale = source.mainTextureScale;
            renderQueue = source.renderQueue;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; } = 2000;

        private object Get(string key) { int i = propertyNames.IndexOf(key); return i < 0 ? null : propertyValues[i]; }

        private void Set(string key, object value)
        {
            int i = propertyNames.IndexOf(key);
            if (i >= 0) propertyValues[i] = value;
            else { propertyNames.Add(key); propertyValues.Add(value); }
        }

        public void SetFloat(string name, float value) { Set(name, value); }
        public float GetFloat(string name) { return Get(name) is float f ? f : 0f; }
        public void SetColor(string name, Color value) { Set(name, value); }
        public Color GetColor(string name) { return Get(name) is Color c ? c : Color.white; }
        public void SetTexture(string name, Texture value) { Set(name, value); }
        public Texture GetTexture(string name) { return Get(name) as Texture; }
    }

    public class Texture : Object
    {
        internal int widthValue, heightValue;
        public int width { get { return widthValue; } }
        public int height { get { return heightValue; } }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        private static Texture2D black;
        private Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The format and mipChain are ignored: pixels are always held as Color values without
        /// mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Resize(width, height);
        }

        internal Texture2D() : this(1, 1) { }

        public static Texture2D blackTexture { get { return black ?? (black = Filled(4, 4, Color.black, "BlackTexture")); } }

        private static Texture2D Filled(int w, int h, Color c, string name)
        {
            var t = new Texture2D(w, h) { name = name };
            Array.Fill(t.pixels, c);
            return t;
        }

        private void Resize(int w, int h)
        {
            widthValue = Math.Max(w, 0);
            heightValue = Math.Max(h, 0);
            pixels = new Color[widthValue * heightValue];
        }

        private static int Wrap(int v, int n) { return n == 0 ? 0 : ((v % n) + n) % n; }

        public Color GetPixel(int x, int y)
        {
            return pixels.Length == 0 ? Color.clear : pixels[Wrap(y, heightValue) * widthValue + Wrap(x, widthValue)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < widthValue && y < heightValue) pixels[y * widthValue + x] = color;
        }

        /// <summary>
        /// Unity uploads the pixels to the GPU here; this stub has no GPU copy, and GetPixel
        /// already sees SetPixel changes.
        /// </summary>
        public void Apply() { }
        /// <summary>
        /// Copies nothing, whereas Unity reads pixels from the active render target into this
        /// texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            // A PNG header gives the real size; other formats keep the current size. Pixels are not decoded.
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
                Resize(data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19], data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]);
            // Any non-empty data counts as success, while Unity returns false when the image
            // cannot be decoded.
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        internal RenderTexture() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // The pivot and pixelsPerUnit are dropped, whereas Unity uses them to place and scale
            // the sprite.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Light : Behaviour { }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public float startLifetime { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only sets the flag, which stays true until Stop; in Unity playback ends on its own when
        /// the clip finishes.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class GUIStyle { }
    public sealed class GUILayoutOption { }

    public sealed class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle();
        public GUIStyle[] customStyles = new GUIStyle[0];
    }

    public static class GUI
    {
        private static GUISkin current;
        public static GUISkin skin { get { return current ?? (current = new GUISkin()); } set { current = value; } }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("Vibrate"); }
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        private static int nextLayer = 8;

        /// <summary>
        /// Unity returns -1 for any name not set up in its layer settings; this stub hands each new
        /// name the next layer from 8 up and returns -1 only once layer 31 is used.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            if (layers.TryGetValue(layerName, out int layer)) return layer;
            if (nextLayer > 31) return -1;
            layers[layerName] = nextLayer;
            return nextLayer++;
        }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        /// <summary>
        /// Always 0, unlike Unity, which reports the object's native memory in profiling builds.
        /// </summary>
        public static int GetRuntimeMemorySize(Object o) { return 0; }
    }
}
