// Stand-in for the Unity engine: time, input, application, player prefs, logging, resources and attributes.
// The host sets input (Input.Press, Input.SetAxis), the data folders and the frame step; nothing reads devices.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        internal static bool inFixedStep;
        static float frameDelta;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// In Unity this is wall-clock time. In this stub it is only the sum of the steps the host
        /// passed to BeginFrame.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelStart; } }
        static float levelStart;
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta * scale; } }
        public static float unscaledDeltaTime { get { return frameDelta; } }
        /// <summary>
        /// Unity smooths this value over recent frames, but this stub returns deltaTime as it is.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Unity advances fixedTime in fixedDeltaTime steps, but this stub just returns the frame
        /// time.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static float timeScale { get { return scale; } set { if (value < 0f) throw new ArgumentException("timeScale must be positive"); scale = value; } }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float step)
        {
            frameDelta = step;
            time += step * scale;
            unscaledTime += step;
            frameCount++;
        }
        internal static void LevelLoaded() { levelStart = time; }
        internal static void ResetClock() { time = unscaledTime = levelStart = frameDelta = 0f; frameCount = 0; scale = 1f; fixedDeltaTime = 0.02f; }
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();
        static readonly HashSet<string> up = new HashSet<string>();
        static readonly HashSet<string> releaseAfterFrame = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        static string Norm(string name) { return name.Replace(" ", "").Replace("_", "").ToLowerInvariant(); }
        static string Norm(KeyCode key) { return Norm(key.ToString()); }

        /// <summary>Host side: a key or button goes down (and stays down until Release).</summary>
        public static void Hold(string name) { name = Norm(name); if (held.Add(name)) down.Add(name); }
        /// <summary>Host side: a key or button goes up.</summary>
        public static void Release(string name) { name = Norm(name); if (held.Remove(name)) up.Add(name); }
        /// <summary>Host side: a key or button is down for the next frame only.</summary>
        public static void Press(string name) { Hold(name); releaseAfterFrame.Add(Norm(name)); }
        /// <summary>Host side: what an axis reads until changed.</summary>
        public static void SetAxis(string name, float value) { axes[Norm(name)] = value; }
        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            foreach (string n in releaseAfterFrame) if (held.Remove(n)) up.Add(n);
            releaseAfterFrame.Clear();
        }
        internal static void ResetAll() { held.Clear(); down.Clear(); up.Clear(); releaseAfterFrame.Clear(); axes.Clear(); mousePosition = Vector3.zero; }

        public static bool GetKey(KeyCode key) { return held.Contains(Norm(key)); }
        public static bool GetKey(string name) { return held.Contains(Norm(name)); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(Norm(key)); }
        public static bool GetKeyDown(string name) { return down.Contains(Norm(name)); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(Norm(key)); }
        public static bool GetKeyUp(string name) { return up.Contains(Norm(name)); }
        static readonly Dictionary<string, string> bound = new Dictionary<string, string>();
        /// <summary>Host side: as the game's input settings bind it, a button also reads this key.</summary>
        public static void Bind(string button, string key) { bound[Norm(button)] = Norm(key); }
        static bool Has(HashSet<string> set, string name) { name = Norm(name); return set.Contains(name) || bound.TryGetValue(name, out string k) && set.Contains(k); }
        public static bool GetButton(string name) { return Has(held, name); }
        public static bool GetButtonDown(string name) { return Has(down, name); }
        public static bool GetButtonUp(string name) { return Has(up, name); }
        public static bool GetMouseButton(int b) { return GetKey("mouse" + b); }
        public static bool GetMouseButtonDown(int b) { return GetKeyDown("mouse" + b); }
        public static bool GetMouseButtonUp(int b) { return GetKeyUp("mouse" + b); }
        public static float GetAxis(string name) { return axes.TryGetValue(Norm(name), out float v) ? v : 0f; }
        /// <summary>
        /// Unity's GetAxis is smoothed and only GetAxisRaw is not. In this stub both return the
        /// value the host last set, or 0 for an axis never set.
        /// </summary>
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// This stub records no typing, so the value is always empty. In Unity it holds the
        /// characters typed this frame.
        /// </summary>
        public static string inputString { get { return ""; } }
    }

    public static class Application
    {
        public static string dataPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "Data");
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "persistent");
        public static string version { get; set; } = "1.0";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Unity gives false in the editor before play starts. This stub always reports play mode
        /// and never reports the editor.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Unity closes the player here. This stub instead logs, saves the prefs and sets
        /// Engine.QuitRequested, and the process keeps running.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); PlayerPrefs.Save(); Engine.QuitRequested = true; }
        /// <summary>
        /// No browser is opened here, unlike Unity: the URL is only logged.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity keeps these prefs in platform storage, but this stub keeps them in a text file
        /// under persistentDataPath.
        /// </summary>
        static Dictionary<string, string> values;
        static string loadedFrom;
        static bool dirty;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    Save();
                    values = new Dictionary<string, string>();
                    loadedFrom = FilePath;
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int i = line.IndexOf('=');
                            if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                        }
                }
                return values;
            }
        }
        static void Set(string key, string v) { Values[key] = v; dirty = true; }
        /// <summary>Writes changed prefs to their file, as the player does on quit (Application.Quit, Engine.Reset).</summary>
        public static void Save()
        {
            if (!dirty) return;
            dirty = false;
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllLines(loadedFrom, values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }
        public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s" + value); }
        static string Get(string key, char kind) { return Values.TryGetValue(key, out string v) && v.Length > 0 && v[0] == kind ? v.Substring(1) : null; }
        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) dirty = true; }
        public static void DeleteAll() { Values.Clear(); dirty = true; }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Engine.LogException(e); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }
        /// <summary>
        /// Unity also returns assets, such as materials and meshes. This stub returns only game
        /// objects and their components that are not destroyed.
        /// </summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in Engine.AllObjects())
            {
                if (type.IsInstanceOfType(go)) list.Add(go);
                list.AddRange(go.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
            }
            return list.ToArray();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity's Screen.width and height are read-only and come from the display. Here they are
        /// plain settable values, which Camera.aspect divides.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static bool fullScreen { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal static int nextHandle = 1;
        internal readonly int handle;
        readonly string sceneName;
        public Scene(int handle, string name, int buildIndex) { this.handle = handle; sceneName = name; this.buildIndex = buildIndex; }
        public string name { get { return sceneName; } }
        public int buildIndex { get; }
        public bool isLoaded { get { int h = handle; return h != 0 && (Engine.loadedScenes.Any(s => s.handle == h) || h == -1); } }
        public bool IsValid() { return handle != 0; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return Engine.LiveObjects().Where(g => g.transform.parent == null && g.scene_.handle == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>
        /// This stub always reports LoadSceneMode.Single, since only single loads go through
        /// Engine.
        /// </summary>
        internal static void RaiseLoaded(Scene s) { sceneLoaded?.Invoke(s, LoadSceneMode.Single); }
        public static int sceneCount { get { return Engine.loadedScenes.Count; } }
        public static Scene GetActiveScene() { return Engine.CurrentScene; }
        public static Scene GetSceneAt(int index) { return Engine.loadedScenes[index]; }
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(Engine.sceneOrder[sceneBuildIndex]); }
        /// <summary>
        /// Unity loads over later frames. Here the scene is loaded before this method returns, and
        /// the operation it returns is already complete.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.LoadScene(sceneName);
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
