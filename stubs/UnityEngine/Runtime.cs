// A stand-in for the Unity engine (not Unity itself): time, prefs, log, application and scenes,
// screen, quality, input, resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static float timeSinceLevelLoadStart;
        internal static bool inFixed;
        static float scaledTime, unscaled, delta, unscaledDelta;
        static int frames;

        internal static void Reset()
        {
            scaledTime = unscaled = delta = unscaledDelta = timeSinceLevelLoadStart = 0;
            frames = 0; timeScale = 1; fixedDeltaTime = 0.02f;
        }

        internal static void Advance(float dt)
        {
            frames++;
            unscaledDelta = dt; unscaled += dt;
            delta = dt * timeScale; scaledTime += delta;
        }

        public static float time { get { return scaledTime; } }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : delta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get { return frames; } }
        /// <summary>
        /// This is the sum of the dt values passed to Advance, not wall-clock time as in Unity, so
        /// it stands still between frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaled; } }
        public static float timeScale { get; set; } = 1;
        public static float timeSinceLevelLoad { get { return scaledTime - timeSinceLevelLoadStart; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float unscaledTime { get { return unscaled; } }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteAll() { prefs.Clear(); }
        /// <summary>
        /// Save does nothing, and these values live only in this process's memory, whereas Unity
        /// writes PlayerPrefs to persistent storage.
        /// </summary>
        public static void Save() { }
    }

    public static class Debug
    {
        static void Write(string level, object message)
        {
            // Besides going to standard error, each line is kept in Engine.log, which drops its
            // oldest entry once it holds more than 200.
            string line = level + message;
            Engine.log.Add(line);
            if (Engine.log.Count > 200) Engine.log.RemoveAt(0);
            Console.Error.WriteLine(line);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Application
    {
        static int frameRate = -1;

        /// <summary>
        /// Always false in this stub, whereas Unity reports true inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static int targetFrameRate { get { return frameRate; } set { frameRate = value; } }
        public static int levelCount { get { return Engine.SceneList.Count; } }
        public static int loadedLevel { get { return Engine.SceneList.IndexOf(Engine.activeScene); } }
        public static string loadedLevelName { get { return Engine.activeScene; } }
        public static bool isQuitting { get; internal set; }

        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(name, op);
            return op;
        }

        public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Engine.SceneList[index]); }

        public static bool CanStreamedLevelBeLoaded(string name) { return Engine.SceneList.Contains(name); }
        public static bool CanStreamedLevelBeLoaded(int index) { return index >= 0 && index < Engine.SceneList.Count; }

        /// <summary>
        /// Only raises isQuitting and logs, and the process keeps running, unlike Unity.
        /// </summary>
        public static void Quit() { isQuitting = true; Debug.Log("Application.Quit"); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
    }

    public static class SystemInfo
    {
        public static bool supportsRenderTextures { get { return true; } }
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
    }

    public static class QualitySettings
    {
        static int level = 3;
        internal static void Reset() { level = 3; }
        public static int GetQualityLevel() { return level; }
        /// <summary>
        /// The level is a counter from 0 to 5 that starts at 3, and applyExpensiveChanges is
        /// ignored, whereas Unity steps through the project's quality levels.
        /// </summary>
        public static void IncreaseLevel(bool applyExpensiveChanges) { if (level < 5) level++; }
        public static void DecreaseLevel(bool applyExpensiveChanges) { if (level > 0) level--; }
    }

    public static class ScreenCapture
    {
        public static string lastScreenshot;
        /// <summary>
        /// Only records the file name and writes no image, unlike Unity; superSize is ignored.
        /// </summary>
        public static void CaptureScreenshot(string filename) { lastScreenshot = filename; }
        public static void CaptureScreenshot(string filename, int superSize) { lastScreenshot = filename; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = Color.gray;
    }

    public static class Physics
    {
        public static Vector3 gravity { get { return new Vector3(0, -9.81f, 0); } }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public struct LayerMask
    {
        internal static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
        public static int NameToLayer(string layerName) { return names.IndexOf(layerName); }
    }

    // ---- input ----

    public enum KeyCode { None = 0, Escape = 27, A = 97, D = 100, K = 107, S = 115 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<int> buttons = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static Touch[] currentTouches = new Touch[0];

        internal static void Reset()
        {
            buttons.Clear(); buttonsDown.Clear(); buttonsUp.Clear(); keys.Clear(); keysDown.Clear();
            currentTouches = new Touch[0]; mousePosition = Vector3.zero;
        }

        internal static void EndFrame() { buttonsDown.Clear(); buttonsUp.Clear(); keysDown.Clear(); }

        /// <summary>Host: presses (true) or releases (false) a mouse button for the next frame.</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && buttons.Add(button)) buttonsDown.Add(button);
            if (!pressed && buttons.Remove(button)) buttonsUp.Add(button);
        }

        /// <summary>Host: presses (true) or releases (false) a key for the next frame.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && keys.Add(key)) keysDown.Add(key);
            if (!pressed) keys.Remove(key);
        }

        /// <summary>Host: the touches of the next frame.</summary>
        public static void SetTouches(params Touch[] value) { currentTouches = value; }

        public static Vector3 mousePosition { get; set; }
        public static bool anyKey { get { return keys.Count > 0 || buttons.Count > 0; } }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Unknown names give false here, while Unity throws an ArgumentException.
        /// </summary>
        public static bool GetKeyDown(string name) { return Enum.TryParse(name, true, out KeyCode key) && GetKeyDown(key); }
        public static bool GetMouseButton(int button) { return buttons.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }
        public static int touchCount { get { return currentTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }
        public static Touch GetTouch(int index) { return currentTouches[index]; }
    }

    // ---- resources ----

    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>
        /// Unlike Unity, this builds a new, empty object from the file name on every call and never
        /// reads the file.
        /// </summary>
        static Object Make(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                var go = new GameObject(name);
                Engine.AsPrefab(go);
                return go;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, type);
                Engine.AsPrefab(go);
                return go.GetComponent(type);
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        static string Find(string path)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) && !f.EndsWith(".meta"));
        }

        static Type TypeOf(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png": case ".jpg": case ".psd": return typeof(Sprite);
                case ".wav": case ".ogg": case ".mp3": return typeof(AudioClip);
                case ".mat": return typeof(Material);
                case ".anim": return typeof(AnimationClip);
                case ".ttf": return typeof(Font);
                default: return typeof(GameObject);
            }
        }

        public static Object Load(string path) { string f = Find(path); return f == null ? null : Make(path, TypeOf(f)); }

        /// <summary>
        /// The file's type is not checked against the requested one, whereas Unity returns null
        /// when no asset of that type is at the path.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance) { return Find(path) == null ? null : Make(path, systemTypeInstance); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object[] LoadAll(string path)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
                .Select(f => Make(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), TypeOf(f))).ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path).OfType<T>().ToArray(); }

        public static Object GetBuiltinResource(Type type, string path)
        {
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileNameWithoutExtension(path);
            return asset;
        }

        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;
        public string name { get { return sceneName; } }
        public int buildIndex { get { return Engine.SceneList.IndexOf(sceneName); } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { sceneName = Engine.activeScene }; }
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName, null); }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(Engine.SceneList[sceneBuildIndex], null); }
    }
}
