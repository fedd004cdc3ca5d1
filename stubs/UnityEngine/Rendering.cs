// Stand-in for the engine's rendering and audio types. Nothing is drawn or played: renderers keep
// their sprite, colour and material and report bounds in world units; art, sounds and fonts are
// blank placeholders.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point,
        Bilinear
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum RenderTextureFormat
    {
        ARGB32
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        /// <summary>
        /// Empty, so nothing is read and the texture stays blank; Unity copies pixels from the
        /// active render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        /// <summary>Nothing is rendered here, so the picture is empty.</summary>
        public byte[] EncodeToPNG()
        {
            return new byte[0];
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }
        public int antiAliasing { get; set; }
        public bool autoGenerateMips { get; set; }
    }

    /// <summary>A blank sprite of a size in world units.</summary>
    public sealed class Sprite : Object
    {
        internal Vector2 size = new Vector2(100, 100);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.size = new Vector2(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit);
            return s;
        }

        /// <summary>
        /// Always centred on the origin, as Create ignores the pivot; Unity shifts a sprite's
        /// bounds by its pivot.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(size.x, size.y, 0)); } }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always a new shader for any name; Unity gives null when no shader has that name.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
            name = shader == null ? "" : shader.name;
        }

        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            renderQueue = source.renderQueue;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public int renderQueue { get; set; }

        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class Renderer : Component
    {
        private bool m_enabled = true;
        private Material m_material;
        [System.NonSerialized]
        private bool ownsMaterial;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_material; }
            set { m_material = value; ownsMaterial = false; }
        }

        /// <summary>As in the engine, the first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    m_material = m_material == null ? new Material((Shader)null) : new Material(m_material);
                    ownsMaterial = true;
                }
                return m_material;
            }
            set
            {
                m_material = value;
                ownsMaterial = true;
            }
        }

        /// <summary>The size of what is drawn, centred on the object, before its transform.</summary>
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        /// <summary>Empty on an inactive object, as in the engine.</summary>
        public Bounds bounds { get { return gameObject.activeInHierarchy ? transform.WorldBounds(LocalSize) : new Bounds(); } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override Vector3 LocalSize
        {
            get { return sprite == null ? Vector3.zero : new Vector3(sprite.size.x, sprite.size.y, 0); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class TrailRenderer : Renderer
    {
        public float startWidth { get; set; }
        public float endWidth { get; set; }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public struct CharacterInfo
    {
        public int advance { get; set; }
    }

    /// <summary>A blank font: every character is half the font's size wide.</summary>
    public sealed class Font : Object
    {
        public int fontSize { get { return 32; } }

        public bool GetCharacterInfo(char ch, out CharacterInfo info)
        {
            info = new CharacterInfo { advance = fontSize / 2 };
            return true;
        }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }

        public static Camera[] allCameras
        {
            get { return Engine.FindAll<Camera>().FindAll(c => c.isActiveAndEnabled).ToArray(); }
        }

        /// <summary>
        /// Empty: nothing is drawn into targetTexture, unlike Unity.
        /// </summary>
        public void Render()
        {
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get { return 0.5f; } }
    }

    public sealed class AudioSource : Behaviour
    {
        private float startTime = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            // A clip that does not loop counts as playing for a fixed 0.5 of Time.time after Play,
            // and nothing is heard; Unity plays the real clip for its real length.
            get { return clip != null && (loop || Time.time - startTime < clip.length); }
        }

        public void Play()
        {
            startTime = Time.time;
        }
    }
}
