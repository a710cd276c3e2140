// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): the static services the
// scripts call (Debug, Time, Application, Screen, Input, GUI, PlayerPrefs, JsonUtility, Resources,
// scene loading), the value types and the plain asset and component holders. Host is the part the
// program hosting the engine plays: its clock, scenes, input and the phone app's answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: what a player binary and the phone app would do.</summary>
    public static class Host
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Every call made on the phone app's Java side: class, method, arguments.</summary>
        public static readonly List<(string Class, string Method, object[] Args)> AndroidCalls = new List<(string, string, object[])>();
        /// <summary>What the Java side answers, by method or field name.</summary>
        public static readonly Dictionary<string, object> AndroidAnswers = new Dictionary<string, object>();
        public static bool QuitRequested;
        public static string DataPath = "src";
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-shell-persistent");

        public static void Frame(float deltaTime)
        {
            Engine.Frame(deltaTime);
        }

        public static void Key(KeyCode key)
        {
            Input.pendingKeys.Add(key);
        }

        public static void Click(float x, float y)
        {
            GUI.pendingClick = new Vector2(x, y);
        }

        public static void Pause(bool paused)
        {
            Engine.Broadcast("OnApplicationPause", paused);
        }

        /// <summary>The texts GUI.Label and GUI.Button drew in the last frame.</summary>
        public static IReadOnlyList<string> Labels
        {
            get { return GUI.labels; }
        }

        /// <summary>Raises SpriteAtlasManager.atlasRequested, as the engine does for a late-bound atlas.</summary>
        public static void RequestAtlas(string tag, Action<U2D.SpriteAtlas> answer)
        {
            U2D.SpriteAtlasManager.Request(tag, answer);
        }

        /// <summary>A Java object that wraps a value, such as the byte[] behind a message's Buffer.</summary>
        public static AndroidJavaObject JavaObject(string className, object wrapped)
        {
            return new AndroidJavaObject(className) { wrapped = wrapped };
        }

        public static T Answer<T>(string name)
        {
            return AndroidAnswers.TryGetValue(name, out var value) && value is T t ? t : default(T);
        }

        /// <summary>Destroys every object and forgets all state, for a fresh start.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Scenes.Clear();
            Logs.Clear();
            Errors.Clear();
            AndroidCalls.Clear();
            AndroidAnswers.Clear();
            AndroidAnswers["currentActivity"] = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            QuitRequested = false;
            PlayerPrefs.DeleteAll();
            GUI.labels.Clear();
            Resources.Forget();
            Debug.unityLogger.logEnabled = true;
        }

        static Host()
        {
            AndroidAnswers["currentActivity"] = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static readonly Logger unityLogger = new Logger();

        private static void Write(string text)
        {
            if (!unityLogger.logEnabled) return;
            lock (Host.Logs)
            {
                Host.Logs.Add(text);
            }
            Console.WriteLine(text);
        }

        public static void Log(object message)
        {
            Write(message == null ? "Null" : message.ToString());
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            // Unity logs the message as an error entry with its text unchanged. This stub instead
            // writes an ordinary line with "Error: " in front.
            Write("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: " + exception);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        ChineseSimplified = 40,
        Unknown = 43
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static bool runInBackground;

        public static string dataPath
        {
            get { return Path.GetFullPath(Host.DataPath); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Host.PersistentDataPath);
                return Host.PersistentDataPath;
            }
        }

        public static RuntimePlatform platform
        {
            // This stub always returns this fixed value, while Unity reports the platform the
            // player actually runs on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static bool isPlaying
        {
            // This stub always returns true, while Unity gives false when the editor is not in
            // play mode.
            get { return true; }
        }

        public static void Quit()
        {
            // This stub only sets a flag for the host to read, while Unity's Quit ends the player
            // application.
            Host.QuitRequested = true;
        }

        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// In this stub these are plain writable fields with fixed defaults, while Unity's
        /// Screen.width and Screen.height are read-only properties giving the real screen size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            // This stub only writes a log line, while Unity vibrates the device.
            Debug.Log("Handheld.Vibrate");
        }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>True during the frame after the host's key.</summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        internal static void BeginFrame()
        {
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }
    }

    public class GUIStyle
    {
        public int fontSize;
    }

    public static class GUI
    {
        internal static readonly List<string> labels = new List<string>();
        internal static Vector2? pendingClick;
        private static Vector2? click;

        internal static void BeginFrame()
        {
            labels.Clear();
            click = pendingClick;
            pendingClick = null;
        }

        public static void Label(Rect position, string text)
        {
            labels.Add(text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            labels.Add(text);
        }

        /// <summary>True when the host's click for this frame lies in the button.</summary>
        public static bool Button(Rect position, string text)
        {
            labels.Add(text);
            return click.HasValue && position.Contains(click.Value);
        }
    }

    public static class GL
    {
        /// <summary>
        /// The body is empty, so nothing is cleared here, while Unity's GL.Clear clears the active
        /// render target.
        /// </summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// This stub keeps values only in memory, so they are lost when the process ends, while
        /// Unity stores PlayerPrefs on disk between runs.
        /// </summary>
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with these options also writes and reads public properties, which
        /// Unity's JsonUtility ignores.
        /// </summary>
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public static class Resources
    {
        /// <summary>Reads &lt;dataPath&gt;/Resources/&lt;path&gt;.&lt;any extension&gt;; null when there is none.</summary>
        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        private static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path, Type type)
        {
            string full = Path.Combine(Application.dataPath, "Resources", path);
            if (loaded.TryGetValue((full, type), out var cached) && cached != null) return cached;
            var asset = Read(full, type);
            if (asset != null) loaded[(full, type)] = asset;
            return asset;
        }

        internal static void Forget()
        {
            loaded.Clear();
        }

        private static Object Read(string full, Type type)
        {
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault(f => type == typeof(GameObject) ? f.EndsWith(".prefab") : !f.EndsWith(".meta"));
            if (file == null) return null;
            if (type == typeof(GameObject) || file.EndsWith(".prefab"))
            {
                return type.IsAssignableFrom(typeof(GameObject)) ? Prefab(file) : null;
            }
            if (type.IsAbstract) type = typeof(Texture).IsAssignableFrom(type) ? typeof(Texture2D) : type;
            if (type.IsAbstract) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileNameWithoutExtension(file);
            if (asset is Texture2D texture) texture.LoadImage(File.ReadAllBytes(file));
            return asset;
        }

        /// <summary>A prefab is text: one object a line, its path under the root (. is the root) then its component type names.</summary>
        private static GameObject Prefab(string file)
        {
            var root = new GameObject(Path.GetFileNameWithoutExtension(file), true);
            foreach (var line in File.ReadAllLines(file))
            {
                var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts[0].StartsWith("#")) continue;
                var go = root;
                if (parts[0] != ".")
                {
                    foreach (var part in parts[0].Split('/'))
                    {
                        var found = go.transform.Find(part);
                        if (found == null)
                        {
                            found = new GameObject(part, true).transform;
                            found.SetParent(go.transform);
                        }
                        go = found.gameObject;
                    }
                }
                foreach (var typeName in parts.Skip(1))
                {
                    var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
                        .FirstOrDefault(t => (t.Name == typeName || t.FullName == typeName) && typeof(Component).IsAssignableFrom(t));
                    if (type == null) Debug.LogError("Prefab " + file + ": no component type " + typeName);
                    else go.AddComponent(type);
                }
            }
            return root;
        }

        private static Type[] Types(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This stub unloads nothing and returns an operation that is already done, while Unity
            // unloads unused assets asynchronously.
            return new AsyncOperation { isDone = true };
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return $"({x:F1}, {y:F1})";
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString()
        {
            return $"({x:F1}, {y:F1}, {z:F1})";
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black => new Color(0, 0, 0);
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Atan(float f) => (float)Math.Atan(f);
        public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>An int from min (inclusive) to max (exclusive); min when max &lt;= min.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }
    }

    public class Material : Object
    {
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private byte[] data = new byte[0];

        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Keeps the bytes; a PNG's size is read from its header.</summary>
        public bool LoadImage(byte[] bytes)
        {
            // Unity decodes the bytes into pixels. This stub only keeps them and takes width and
            // height from a PNG header, and it returns true for any non-empty array, even one that
            // is no image.
            data = bytes ?? new byte[0];
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return data.Length > 0;
        }

        public byte[] EncodeToPNG()
        {
            // This stub hands back the loaded bytes as they are, while Unity encodes the texture's
            // current pixels as PNG.
            return data;
        }
    }

    public class RenderTexture : Texture
    {
        private bool created;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public bool IsCreated() => created;

        public bool Create()
        {
            created = true;
            return true;
        }

        public void Release()
        {
            created = false;
        }

        /// <summary>
        /// The body is empty in this stub.
        /// </summary>
        public void DiscardContents()
        {
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        /// <summary>Joins the meshes: vertices appended, triangle indexes shifted to match.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            // Unlike Unity, this stub ignores mergeSubMeshes and useMatrices: vertices are
            // appended without any transform, and all triangles go into one list.
            var verts = new List<Vector3>();
            var tris = new List<int>();
            foreach (var ci in combine)
            {
                if (ci.mesh == null) continue;
                tris.AddRange(ci.mesh.triangles.Select(i => i + verts.Count));
                verts.AddRange(ci.mesh.vertices);
            }
            vertices = verts.ToArray();
            triangles = tris.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public Material[] sharedMaterials = new Material[0];
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
    }

    public class Animator : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
    }

    public class Collider : Component
    {
    }

    public struct RaycastHit
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Destroys every object not kept by DontDestroyOnLoad, then builds the named scene.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!Host.Scenes.TryGetValue(sceneName, out var build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.transform.parent == null && !go.keepOnLoad) Engine.DestroyNow(go);
            }
            // This stub builds the scene at once, within this call, while Unity's LoadScene only
            // loads it in the next frame.
            build();
        }
    }
}
