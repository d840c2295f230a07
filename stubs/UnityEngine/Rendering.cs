// A stand-in for the Unity engine (not Unity itself): cameras, renderers, materials, textures,
// meshes and lights. Nothing is drawn; values are kept as set.
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Rendering components keep the values they are given and draw nothing. Texture2D holds a real
    /// pixel array that GetPixel, SetPixel, ReadPixels and EncodeToPNG work on. Camera maps points
    /// orthographically from its position, orthographicSize and the screen size, and Camera.main
    /// and ReadPixels find cameras by scanning scene objects.
    /// </summary>
    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader, unlike Unity, which returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Sprite : Object { }

    public class Font : Object { }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        internal Texture2D() : this(1, 1) { }

        public Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height ? pixels[y * width + x] : Color.clear; }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }

        public void SetPixels(Color[] colors) { colors.CopyTo(pixels, 0); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, false); }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            // What the camera rendering into the active texture cleared to (else the main camera's).
            Camera cam = (RenderTexture.active == null ? null : Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.targetTexture == RenderTexture.active)) ?? Camera.main;
            Color bg = cam != null ? cam.backgroundColor : Color.black;
            // A source rectangle past the active target (else the screen) is an error, and nothing is read.
            int w = RenderTexture.active != null ? RenderTexture.active.width : Screen.width, h = RenderTexture.active != null ? RenderTexture.active.height : Screen.height;
            if (source.x < 0 || source.y < 0 || source.x + source.width > w || source.y + source.height > h) { Debug.LogError("attempting to ReadPixels outside of RenderTexture bounds!"); return; }
            // The rectangle is filled with the camera's background colour rather than rendered
            // pixels, because nothing is drawn.
            for (int j = 0; j < (int)source.height; j++) for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, bg);
        }

        public void Apply() { }

        // An uncompressed PNG of the pixels.
        public byte[] EncodeToPNG()
        {
            var raw = new System.IO.MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = GetPixel(x, y);
                    foreach (float v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Mathf.Clamp(v * 255f + 0.5f, 0, 255));
                }
            }
            var zipped = new System.IO.MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(zipped, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(z);
            var png = new System.IO.MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new System.IO.MemoryStream();
            foreach (int v in new[] { width, height }) header.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", zipped.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(System.IO.Stream s, string type, byte[] data)
        {
            byte[] name = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(new[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length }, 0, 4);
            s.Write(name, 0, 4); s.Write(data, 0, data.Length);
            uint crc = 0xffffffff;
            foreach (byte b in name.Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            crc ^= 0xffffffff;
            s.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        internal bool created;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        public static RenderTexture active { get; set; }
        public bool enableRandomWrite { get; set; }
        public bool IsCreated() { return created; }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; renderQueue = source.renderQueue; }
        internal Material() { }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1, 1);
        public int renderQueue { get; set; } = 2000;
        /// <summary>
        /// The name is ignored and the main texture scale is always set, unlike Unity, which sets
        /// the named property.
        /// </summary>
        public void SetTextureScale(string name, Vector2 value) { mainTextureScale = value; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        /// <summary>
        /// Every normal becomes Vector3.back whatever the triangles, unlike Unity, which computes
        /// normals from them.
        /// </summary>
        public void RecalculateNormals() { normals = vertices.Select(v => Vector3.back).ToArray(); }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        Material[] mats = { new Material() };

        public bool enabled { get; set; } = true;
        public Material material { get { return mats[0]; } set { mats[0] = value; } }
        public Material[] materials { get { return mats; } set { mats = value; } }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        /// <summary>
        /// Bounds are a unit square scaled by lossy scale at the position, ignoring the sprite or
        /// mesh, unlike Unity.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), 0));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public int positionCount { get { return positions.Length; } set { System.Array.Resize(ref positions, value); } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
        public float range { get; set; } = 10;
        public float spotAngle { get; set; } = 30;
        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        internal float aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>How many times Render was called.</summary>
        public int renderCount { get; private set; }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        /// <summary>
        /// The mapping is always orthographic, with no perspective mode such as Unity's Camera has.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize * 2f / pixelHeight;
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - pixelWidth / 2f) * unitsPerPixel, p.y + (position.y - pixelHeight / 2f) * unitsPerPixel, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = pixelHeight / (orthographicSize * 2f);
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) * pixelsPerUnit + pixelWidth / 2f, (position.y - p.y) * pixelsPerUnit + pixelHeight / 2f, position.z - p.z);
        }

        public void Render()
        {
            renderCount++;
            if (targetTexture != null) targetTexture.created = true;
            Engine.Send(gameObject, "OnPostRender");
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public Camera worldCamera { get; set; }
    }
}
