// Stand-in for the Unity engine: meshes, materials, textures, renderers, cameras and lights.
// Nothing is drawn: these hold the values set on them, and materials keep their properties and keywords.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            lock (shaders)
            {
                // Unlike Unity, where Shader.Find gives null for a name that no loaded shader has,
                // this stub never gives null: any name creates a shader, and later calls with that
                // name return the same one.
                if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        List<string> keywords = new List<string>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; renderQueue = source.renderQueue; name = source.name;
            props = new Dictionary<string, object>(source.props); keywords = new List<string>(source.keywords);
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public string[] shaderKeywords { get { return keywords.ToArray(); } set { keywords = new List<string>(value); } }
        /// <summary>
        /// In Unity this is true for any property the shader declares, but in this stub it is true
        /// only once a Set call has stored that name on this material or on the material it was
        /// copied from.
        /// </summary>
        public bool HasProperty(string n) { return props.ContainsKey(n); }
        public void SetColor(string n, Color v) { props[n] = v; }
        public Color GetColor(string n) { return props.TryGetValue(n, out object v) ? (Color)v : Color.white; }
        public void SetFloat(string n, float v) { props[n] = v; }
        public float GetFloat(string n) { return props.TryGetValue(n, out object v) ? (float)v : 0f; }
        public void SetInt(string n, int v) { props[n] = (float)v; }
        public int GetInt(string n) { return (int)GetFloat(n); }
        public void SetTexture(string n, Texture v) { props[n] = v; }
        public Texture GetTexture(string n) { return props.TryGetValue(n, out object v) ? v as Texture : null; }
        public void SetTextureScale(string n, Vector2 v) { props[n + "_ST"] = v; }
        public Vector2 GetTextureScale(string n) { return props.TryGetValue(n + "_ST", out object v) ? (Vector2)v : Vector2.one; }
        public string[] GetTexturePropertyNames() { return props.Where(p => p.Value is Texture || p.Value == null).Select(p => p.Key).ToArray(); }
        public void EnableKeyword(string k) { if (!keywords.Contains(k)) keywords.Add(k); }
        public void DisableKeyword(string k) { keywords.Remove(k); }
        public bool IsKeywordEnabled(string k) { return keywords.Contains(k); }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = vertices[triangles[i]], b = vertices[triangles[i + 1]], c = vertices[triangles[i + 2]];
                Vector3 f = Vector3.Cross(b - a, c - a);
                n[triangles[i]] += f; n[triangles[i + 1]] += f; n[triangles[i + 2]] += f;
            }
            normals = n.Select(v => v.normalized).ToArray();
        }
        /// <summary>
        /// This stub leaves this empty and the mesh keeps no tangents, while Unity computes
        /// tangents from the normals and UVs.
        /// </summary>
        public void RecalculateTangents() { }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>The encoded image bytes a LoadImage call kept (the stand-in decodes only the size).</summary>
        internal byte[] encoded;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public bool LoadImage(byte[] data)
        {
            // Unity decodes the pixels and resizes the texture to the image, but this stub reads
            // only the PNG header size. A JPEG is accepted, yet width and height stay at their
            // constructor values.
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            else if (!(data[0] == 0xFF && data[1] == 0xD8)) return false;
            encoded = data;
            return true;
        }
        public void Apply() { }
        /// <summary>
        /// This stub always returns a blank image at the texture's size, while Unity encodes the
        /// texture's actual pixels.
        /// </summary>
        public byte[] EncodeToPNG() { return Png.Blank(width, height); }
    }

    public class RenderTexture : Texture
    {
        public int depth { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        public RenderTexture(RenderTexture other) : this(other.width, other.height, other.depth) { }
        public bool Create() { return true; }
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        [NonSerialized] bool instanced; // a copy of the renderer makes its own instance on first read
        public bool enabled { get; set; } = true;
        /// <summary>
        /// This stub always gives false, while Unity gives true when some camera sees the renderer.
        /// </summary>
        public bool isVisible { get { return false; } }
        public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { shared = new[] { value }; instanced = false; } }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); instanced = false; } }
        /// <summary>As in Unity, the first read gives this renderer copies of its materials of its own.</summary>
        public Material material { get { return materials.FirstOrDefault(); } set { sharedMaterial = value; instanced = true; } }
        public Material[] materials
        {
            get
            {
                if (!instanced) { shared = shared.Select(m => m == null ? null : new Material(m)).ToArray(); instanced = true; }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])value.Clone(); instanced = true; }
        }
        public Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                Bounds local = f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds();
                // Unity returns the world-space box of the rotated mesh bounds. This stub moves
                // the centre and scales the size by lossyScale but ignores rotation, so a rotated
                // object gets a box that is too small or shaped wrongly.
                return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(local.size, transform.lossyScale));
            }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }

    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public RenderTexture targetTexture { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 v = transform.InverseTransformPoint(p);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z, w = h * aspect;
            return new Vector3(v.z == 0f ? 0.5f : 0.5f + v.x / (2f * w), v.z == 0f ? 0.5f : 0.5f + v.y / (2f * h), v.z);
        }
    }

    public enum LightShadows { None, Hard, Soft }
    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
        public float range { get; set; } = 10f;
        public LightShadows shadows { get; set; }
    }

    public class ReflectionProbe : Behaviour
    {
        public Rendering.ReflectionProbeTimeSlicingMode timeSlicingMode { get; set; }
        /// <summary>
        /// This stub renders nothing and always returns 0, while Unity starts a render and returns
        /// its ID.
        /// </summary>
        public int RenderProbe() { return 0; }
    }

    public enum ShadowQuality { Disable, HardOnly, All }
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static bool realtimeReflectionProbes { get; set; } = true;
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static bool fog { get; set; }
        public static float fogDensity { get; set; } = 0.01f;
        public static Color fogColor { get; set; } = Color.gray;
        public static Color ambientLight { get; set; } = Color.gray;
        public static float reflectionIntensity { get; set; } = 1f;
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank PNG of the screen's size (nothing is rendered).</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Environment.CurrentDirectory, filename);
            File.WriteAllBytes(path, Png.Blank(Screen.width, Screen.height));
        }
    }

    static class Png
    {
        /// <summary>A blank (black) RGB PNG of the given size.</summary>
        internal static byte[] Blank(int w, int h)
        {
            w = Math.Max(w, 1); h = Math.Max(h, 1);
            var raw = new byte[(w * 3 + 1) * h];
            var ms = new MemoryStream();
            ms.Write(new byte[] { 0x78, 0x01 }, 0, 2);
            using (var d = new System.IO.Compression.DeflateStream(ms, System.IO.Compression.CompressionMode.Compress, true)) d.Write(raw, 0, raw.Length);
            uint adler = Adler(raw);
            ms.Write(new[] { (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler }, 0, 4);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            Chunk(png, "IHDR", new byte[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w, (byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h, 8, 2, 0, 0, 0 });
            Chunk(png, "IDAT", ms.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static uint Adler(byte[] data)
        {
            uint a = 1, b = 0;
            foreach (byte x in data) { a = (a + x) % 65521; b = (b + a) % 65521; }
            return (b << 16) | a;
        }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(new[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length }, 0, 4);
            s.Write(t, 0, 4); s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte x in t.Concat(data))
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            crc = ~crc;
            s.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ReflectionProbeTimeSlicingMode { AllFacesAtOnce, IndividualFaces, NoTimeSlicing }
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum BlendMode { Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha }
}
