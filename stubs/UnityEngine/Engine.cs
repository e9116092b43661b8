// Stand-in for the Unity engine (UnityEngine): plain physics components, rendering assets and
// components (nothing is drawn), audio, animator, input, screen, application and debug output.
// Unity cannot run here; these hold and hand back the state the game sets on them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float maxAngularVelocity = 7f;
        bool mIsKinematic;

        /// <summary>A body turned kinematic loses its velocity, as in Unity.</summary>
        public bool isKinematic
        {
            get { return mIsKinematic; }
            set { mIsKinematic = value; if (value) velocity = Vector3.zero; }
        }
    }

    /// <summary>
    /// An axis-aligned box: the mesh bounds of the object's MeshFilter, else size, times the
    /// object's scale.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 size = Vector3.one;

        public Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, size);
                Vector3 s = transform.lossyScale;
                s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                // Rotation is not applied: a box turned 45 degrees keeps its unturned extents
                // here, while Unity's bounds grow to enclose the turned box.
                return new Bounds(transform.position + Vector3.Scale(s, local.center), Vector3.Scale(s, local.size));
            }
        }
    }

    public class Collision
    {
        public Collision(Collider other) { collider = other; }
        public Collider collider { get; private set; }
    }

    public class Mesh : Object
    {
        public Bounds bounds;
        public Mesh() { name = "Mesh"; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        bool mInstanced;

        /// <summary>The first read gives this object its own copy of the shared mesh.</summary>
        public Mesh mesh
        {
            get
            {
                if (!mInstanced && sharedMesh != null)
                {
                    sharedMesh = new Mesh { name = sharedMesh.name + " Instance", bounds = sharedMesh.bounds };
                    mInstanced = true;
                }
                return sharedMesh;
            }
            set { sharedMesh = value; mInstanced = false; }
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        /// <summary>Stand-in only: a named blank material for missing art.</summary>
        public Material(string pName) { name = pName; }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        bool mInstanced;

        /// <summary>The first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!mInstanced && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    mInstanced = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; mInstanced = false; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Sprite : Object
    {
        public Sprite(string pName) { name = pName; }
    }

    public class Font : Object
    {
        public Font(string pName) { name = pName; }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string pName) { name = pName; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No sound plays and no clip runs out: isPlaying stays true until Pause or Stop, while
        /// Unity turns it false when a clip that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public static class RenderSettings
    {
        public static Color fogColor, ambientEquatorColor, ambientSkyColor;
    }

    /// <summary>Nothing is drawn: Render clears the target texture to the background colour.</summary>
    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public RenderTexture targetTexture;

        public void Render()
        {
            if (targetTexture == null) return;
            for (int i = 0; i < targetTexture.pixels.Length; i++) targetTexture.pixels[i] = backgroundColor;
        }
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active;
        public readonly int width, height;
        internal readonly Color[] pixels;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
    }

    public enum TextureFormat { RGB24 = 3, RGB565 = 7 }

    public class Texture2D : Object
    {
        readonly int mWidth, mHeight;
        readonly Color[] mPixels;

        /// <summary>
        /// format and mipChain are ignored here, so pixels are kept as float colours with no mip
        /// levels, where Unity stores them in the given format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            mWidth = width;
            mHeight = height;
            mPixels = new Color[width * height];
        }

        /// <summary>Copies from RenderTexture.active; with none there is no screen to read, so black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height && y + destY < mHeight; y++)
            {
                for (int x = 0; x < (int)source.width && x + destX < mWidth; x++)
                {
                    int sx = x + (int)source.x, sy = y + (int)source.y;
                    bool inside = rt != null && sx < rt.width && sy < rt.height;
                    mPixels[(y + destY) * mWidth + x + destX] = inside ? rt.pixels[sy * rt.width + sx] : new Color(0, 0, 0, 1);
                }
            }
        }

        /// <summary>
        /// Empty: with no GPU copy to upload, the pixels ReadPixels wrote are already what
        /// EncodeToPNG reads, whereas in Unity Apply uploads them.
        /// </summary>
        public void Apply() { }

        /// <summary>An 8-bit RGB PNG of the pixels held, bottom row last as Unity's rows go upward.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = mHeight - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < mWidth; x++)
                {
                    Color c = mPixels[y * mWidth + x];
                    raw.WriteByte(ToByte(c.r)); raw.WriteByte(ToByte(c.g)); raw.WriteByte(ToByte(c.b));
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteInt(header, mWidth); WriteInt(header, mHeight);
            header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

        static void WriteInt(Stream s, int v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }

        static void Chunk(Stream s, string type, byte[] body)
        {
            WriteInt(s, body.Length);
            var typed = new byte[4 + body.Length];
            for (int i = 0; i < 4; i++) typed[i] = (byte)type[i];
            Array.Copy(body, 0, typed, 4, body.Length);
            s.Write(typed, 0, typed.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    /// <summary>
    /// Holds triggers only. The scene can give a trigger animation events: a method called by
    /// name on this object's behaviours after a delay, as an animation clip's events are.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly List<Tuple<string, string, float>> mEvents = new List<Tuple<string, string, float>>();
        public string lastTrigger { get; private set; }

        /// <summary>Stand-in only: an animation event for a trigger.</summary>
        public void AddEvent(string trigger, string methodName, float delay) { mEvents.Add(Tuple.Create(trigger, methodName, delay)); }

        public void SetTrigger(string name)
        {
            lastTrigger = name;
            if (!enabled) return;
            foreach (var e in mEvents)
            {
                if (e.Item1 == name) PlayerLoop.AddInvoke(null, gameObject, e.Item2, e.Item3);
            }
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed and writable here, where Unity's are read-only and give the real window size.
        /// </summary>
        public static int width = 1080, height = 1920;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed text, unlike Unity, which gives the real device model.
        /// </summary>
        public static string deviceModel { get { return "Linux stand-in"; } }
    }

    public static class Input
    {
        internal static bool sMouseDown;
        /// <summary>Stand-in only: the mouse button goes down during the next frame.</summary>
        public static void PressMouseButton() { sMouseDown = true; }
        /// <summary>
        /// Only button 0 can be down here, while Unity reports each mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && sMouseDown; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public enum RuntimePlatform { LinuxPlayer = 13, Android = 11, IPhonePlayer = 8 }

    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate = -1;

        /// <summary>PERSISTENT_DATA_PATH, else the per-user folder the Linux player uses.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    string home = Environment.GetEnvironmentVariable("HOME") ?? ".";
                    path = System.IO.Path.Combine(home, ".config", "unity3d", "TallaFen", "CloudBall");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>From LANG: zh_CN.UTF-8 gives Chinese.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
                if (lang.StartsWith("zh_TW") || lang.StartsWith("zh_HK")) return SystemLanguage.ChineseTraditional;
                if (lang.StartsWith("zh")) return SystemLanguage.ChineseSimplified;
                // Any other language, such as fr_FR, gives Unknown, where Unity would name it; an
                // empty LANG or the C locale counts as English.
                return lang.StartsWith("en") || lang.Length == 0 || lang == "C" || lang.StartsWith("C.") ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }
    }
}
