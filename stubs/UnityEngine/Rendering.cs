// Stand-in for Unity's rendering types. There is no renderer here: these are placeholders that hold their
// values (sprites are blank art of a given size, materials keep their properties, meshes their arrays).
// Camera does the orthographic screen/world math; ScreenCapture writes a blank PNG of the screen's size.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects)
                {
                    if (!go.CompareTag("MainCamera") || !go.activeInHierarchy) continue;
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled) return camera;
                }
                return null;
            }
        }

        public float aspect { get { return Screen.width / (float)Screen.height; } }

        /// <summary>
        /// The camera is always treated as orthographic and unrotated here, and its viewport rect
        /// is ignored, while Unity's version takes the projection, rotation and viewport into
        /// account.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 camera = transform.position;
            float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
            return new Vector3(
                (position.x - camera.x + halfWidth) / (2f * halfWidth) * Screen.width,
                (position.y - camera.y + halfHeight) / (2f * halfHeight) * Screen.height,
                position.z - camera.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 camera = transform.position;
            float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
            return new Vector3(
                camera.x - halfWidth + position.x / Screen.width * 2f * halfWidth,
                camera.y - halfHeight + position.y / Screen.height * 2f * halfHeight,
                camera.z + position.z);
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, while Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        public Shader shader { get; private set; }

        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Properties = new Dictionary<string, object>(source.m_Properties);
        }

        public void SetColor(string name, Color value) { m_Properties[name] = value; }
        public Color GetColor(string name) { object v; return m_Properties.TryGetValue(name, out v) ? (Color)v : default(Color); }
        public void SetFloat(string name, float value) { m_Properties[name] = value; }
    }

    public sealed class Sprite : Object
    {
        [SerializeField] Bounds m_Bounds;

        // Blank art: only the size the scene gives it.
        public Sprite(string name, float width, float height)
        {
            this.name = name;
            m_Bounds = new Bounds { size = new Vector3(width, height, 0f) };
        }

        public Bounds bounds { get { return m_Bounds; } }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_SharedMaterial;
        bool m_OwnsMaterial;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; m_OwnsMaterial = false; } }

        // Reading material gives this renderer its own copy, as Unity does.
        public Material material
        {
            get
            {
                if (!m_OwnsMaterial)
                {
                    m_SharedMaterial = m_SharedMaterial == null ? new Material((Shader)null) : new Material(m_SharedMaterial);
                    m_OwnsMaterial = true;
                }
                return m_SharedMaterial;
            }
            set { sharedMaterial = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public sealed class Mesh : Object
    {
        Color[] m_Colors = new Color[0];

        /// <summary>
        /// These are plain fields, so changing an element changes the mesh here, while Unity's
        /// vertices and triangles give copies and only assigning a whole array takes effect.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        // Like Unity, reading colors gives a copy; only assigning changes the mesh.
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])value.Clone(); } }
        public int vertexCount { get { return vertices.Length; } }
    }

    public static class ScreenCapture
    {
        // There is no picture to take: a blank (white) PNG of the screen's size is written to the path.
        public static void CaptureScreenshot(string filename)
        {
            // The file is written at once, during the call, while Unity takes the screenshot only
            // after the current frame has rendered.
            string directory = Path.GetDirectoryName(Path.GetFullPath(filename));
            Directory.CreateDirectory(directory);
            int width = Screen.width, height = Screen.height;
            var raw = new byte[(width * 3 + 1) * height];
            for (int row = 0; row < height; row++)
                for (int i = 1; i <= width * 3; i++) raw[row * (width * 3 + 1) + i] = 255;
            byte[] compressed;
            using (var buffer = new MemoryStream())
            {
                using (var zlib = new ZLibStream(buffer, CompressionLevel.Optimal)) zlib.Write(raw, 0, raw.Length);
                compressed = buffer.ToArray();
            }
            using (var file = new FileStream(filename, FileMode.Create))
            {
                file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                var header = new byte[13];
                WriteBigEndian(header, 0, width);
                WriteBigEndian(header, 4, height);
                header[8] = 8; // bit depth
                header[9] = 2; // truecolour
                WriteChunk(file, "IHDR", header);
                WriteChunk(file, "IDAT", compressed);
                WriteChunk(file, "IEND", new byte[0]);
            }
            Debug.Log("screenshot: " + filename);
        }

        static void WriteBigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static void WriteChunk(Stream stream, string type, byte[] data)
        {
            var length = new byte[4];
            WriteBigEndian(length, 0, data.Length);
            stream.Write(length, 0, 4);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            Array.Copy(data, 0, body, 4, data.Length);
            stream.Write(body, 0, body.Length);
            var crc = new byte[4];
            WriteBigEndian(crc, 0, (int)Crc32(body));
            stream.Write(crc, 0, 4);
        }

        static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
        }
    }
}

namespace UnityEngine.Rendering
{
    public static class SplashScreen
    {
        // The engine's own splash shows for the first two seconds after launch.
        public static bool isFinished { get { return Time.unscaledTime >= 2f; } }
    }
}
