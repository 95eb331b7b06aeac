// Stand-in for the Unity engine: the player loop (messages, coroutines, Invoke, Destroy, scenes, Instantiate).
// Engine's public members are the host side: what the start and the tests call in place of the Unity player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Component> pending = new List<Component>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static int loading;
        static bool inFrame;
        static string pendingScene;
        internal static Scene CurrentScene;
        internal static readonly Scene DontDestroyScene = new Scene(-1, "DontDestroyOnLoad", -1);
        internal static readonly List<Scene> loadedScenes = new List<Scene>();
        internal static readonly List<string> sceneOrder = new List<string>();

        /// <summary>Exceptions thrown by scripts: logged and swallowed, as the player does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }
        /// <summary>The time one frame advances (seconds, before Time.timeScale).</summary>
        public static float FrameStep = 0.02f;

        /// <summary>Registers the builder of a scene: it creates the scene's objects with their references.</summary>
        public static void RegisterScene(string name, Action builder)
        {
            builders[name] = builder;
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
        }

        /// <summary>Runs a builder as a scene load does: Awake and OnEnable come after all objects are made.</summary>
        public static void Build(Action builder)
        {
            loading++;
            try { builder(); }
            finally { loading--; }
            if (loading == 0) WakePending();
        }

        /// <summary>Ends every object and clears the player loop: a fresh player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in live.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            PlayerPrefs.Save();
            live.Clear(); behaviours.Clear(); pending.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
            builders.Clear(); sceneOrder.Clear(); loadedScenes.Clear(); Exceptions.Clear();
            pendingScene = null; QuitRequested = false; inFrame = false; loading = 0;
            CurrentScene = default(Scene);
            Time.ResetClock();
            Input.ResetAll();
            Physics.RaycastHost = null; Physics.OverlapSphereHost = null;
            Physics.Hits.Clear(); Physics.Overlaps.Clear();
        }

        /// <summary>Runs n frames of the player loop.</summary>
        public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }

        public static void Frame()
        {
            inFrame = true;
            try
            {
                Time.BeginFrame(FrameStep);
                StartPending();
                // FixedUpdate runs exactly once per frame while the time scale is positive,
                // whereas Unity runs it as many times as the fixed timestep fits into the elapsed
                // time, which can be zero or several.
                if (Time.timeScale > 0f)
                {
                    Time.inFixedStep = true;
                    Each("FixedUpdate");
                    Time.inFixedStep = false;
                }
                StartPending();
                Each("Update");
                RunInvokes();
                RunCoroutines(false);
                Each("LateUpdate");
                RunCoroutines(true);
                FlushDestroy();
            }
            finally { inFrame = false; Input.EndFrame(); }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadSceneNow(s); }
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Send(mb, message, null);
        }

        /// <summary>Host side: sends Start to the scripts that have not had it, as the next frame does first.</summary>
        public static void StartPending()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.started || !mb.awoken || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                object r = Send(mb, "Start", null);
                if (r is IEnumerator e) StartCoroutine(mb, e, "Start");
            }
        }

        // ---- objects ----
        internal static void Register(GameObject go) { live.Add(go); }
        internal static IEnumerable<GameObject> LiveObjects() { return live.Where(g => !g.destroyed && !g.isPrefab).ToArray(); }
        internal static IEnumerable<GameObject> AllObjects() { return live.Where(g => !g.destroyed).ToArray(); }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (loading > 0) { pending.Add(c); return; }
            Wake(c);
        }

        static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake", null); }
            if (mb.enabled && !mb.enableSent && mb.gameObject.activeInHierarchy) { mb.enableSent = true; Send(mb, "OnEnable", null); }
        }

        static void WakePending()
        {
            var list = pending.ToArray();
            pending.Clear();
            foreach (Component c in list) Wake(c);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive || loading > 0) return;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (mb.destroyed) continue;
                if (now && mb.gameObject.activeInHierarchy) Wake(mb);
                else if (!now && mb.enableSent)
                {
                    mb.enableSent = false;
                    StopCoroutines(mb, c => true);
                    Send(mb, "OnDisable", null);
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            // Outside Frame, as from host code, a builder or a scene load, the object ends at
            // once; Unity always delays the destruction until after the current Update loop.
            if (!inFrame) { DestroyNow(obj); return; }
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void FlushDestroy()
        {
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                // As in Unity, every OnDestroy still sees the object's other components.
                foreach (Component c in go.components.ToArray()) EndComponent(c, false);
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                live.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component comp)
            {
                EndComponent(comp);
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void EndComponent(Component c, bool mark = true)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable", null); }
                if (mb.awoken) Send(mb, "OnDestroy", null);
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
                behaviours.Remove(mb);
            }
            if (mark) c.destroyed = true;
        }

        // ---- messages ----
        internal static MethodInfo[] Methods(Type type, string name)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name), out var found)) return found;
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
                return methods[(type, name)] = list.ToArray();
            }
        }

        /// <summary>Calls a method by name, as SendMessage does; exceptions are logged and swallowed.</summary>
        public static object Send(MonoBehaviour mb, string name, object arg)
        {
            try { return Call(mb, name, arg); }
            catch (Exception e) { LogException(e); return null; }
        }

        internal static object Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo[] ms = Methods(mb.GetType(), name);
            MethodInfo m = null;
            if (arg != null) m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
            if (m == null) m = ms.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && arg == null && !x.GetParameters()[0].ParameterType.IsValueType);
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Console.WriteLine("Exception: " + e);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            var c = new Coroutine { owner = owner, root = routine, method = method };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && match(c)) { c.done = true; coroutines.Remove(c); }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.atEndOfFrame != endOfFrame) continue;
                if (c.owner.destroyed) { c.done = true; coroutines.Remove(c); continue; }
                if (!Ready(c)) continue;
                Advance(c);
            }
        }

        static bool Ready(Coroutine c)
        {
            object w = c.waitFor;
            switch (w)
            {
                case null: return true;
                case WaitForSeconds s: return Time.time >= c.resumeAt;
                case WaitForSecondsRealtime r: return Time.unscaledTime >= c.resumeAt;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }

        static void Advance(Coroutine c)
        {
            c.waitFor = null; c.atEndOfFrame = false;
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); more = false; c.stack.Clear(); break; }
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is WaitForSeconds s) { c.resumeAt = Time.time + s.seconds; c.waitFor = y; return; }
                if (y is WaitForSecondsRealtime r) { c.resumeAt = Time.unscaledTime + r.waitTime; c.waitFor = y; return; }
                if (y is WaitForEndOfFrame) { c.atEndOfFrame = true; return; }
                if (y is CustomYieldInstruction cy) { if (cy.keepWaiting) { c.waitFor = y; return; } continue; }
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is Coroutine || y is AsyncOperation) { c.waitFor = y; if (Ready(c)) { c.waitFor = null; continue; } return; }
                // Any other yielded value, WaitForFixedUpdate included, leaves waitFor null, so
                // the routine resumes in the next frame's coroutine pass after Update; Unity
                // resumes a WaitForFixedUpdate right after FixedUpdate.
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        // ---- Invoke ----
        class InvokeEntry { public MonoBehaviour mb; public string name; public float at, repeat; public Action action; }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { mb = mb, name = name, at = Time.time + time, repeat = repeat });
        }

        /// <summary>Runs an action after t seconds of game time (Destroy with a delay).</summary>
        internal static void Later(float t, Action a) { invokes.Add(new InvokeEntry { at = Time.time + t, name = null, repeat = -1f, mb = null, action = a }); }

        internal static void CancelInvoke(MonoBehaviour mb, string name) { invokes.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name)); }
        internal static bool IsInvoking(MonoBehaviour mb, string name) { return invokes.Any(i => i.mb == (object)mb && (name == null || i.name == name)); }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (Time.time < i.at || !invokes.Contains(i)) continue;
                if (i.repeat > 0f) i.at += i.repeat; else invokes.Remove(i);
                if (i.mb == null && i.name == null) { i.action(); continue; }
                if (i.mb.destroyed) { invokes.Remove(i); continue; }
                if (i.mb.gameObject.activeInHierarchy) Send(i.mb, i.name, null);
            }
        }

        // ---- scenes ----
        /// <summary>As SceneManager.LoadScene, the scene is loaded at the end of the (next) frame.</summary>
        internal static void LoadScene(string name)
        {
            // An unregistered name throws here; Unity logs an error and loads nothing instead of
            // throwing.
            if (!builders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded: no builder registered");
            pendingScene = name;
        }

        /// <summary>Host side: loads a scene now, as the player does with the first scene.</summary>
        public static void LoadSceneNow(string name)
        {
            StartPending();
            foreach (GameObject go in live.ToArray())
                if (!go.destroyed && go.transform.parent == null && go.scene_.handle != DontDestroyScene.handle) DestroyNow(go);
            coroutines.RemoveAll(c => c.owner.destroyed);
            loadedScenes.Clear();
            CurrentScene = new Scene(Scene.nextHandle++, name, sceneOrder.IndexOf(name));
            loadedScenes.Add(CurrentScene);
            Time.LevelLoaded();
            Build(builders[name]);
            SceneManager.RaiseLoaded(CurrentScene);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // An object that is neither a GameObject nor a component gets a shallow
                // field-by-field copy, so reference fields such as lists are shared with the
                // original; Unity copies their serialized contents.
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.ResetId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            loading++;
            GameObject clone;
            try
            {
                clone = CloneTree(src, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
            }
            finally { loading--; }
            clone.name = src.name + "(Clone)";
            if (src.isPrefab) clone.activeSelfValue = true;
            Transform t = clone.transform;
            if (parent != null)
            {
                t.parentT = parent; parent.children.Add(t);
                clone.scene_ = parent.root.gameObject.scene_;
            }
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            else if (parent == null || worldStays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            if (loading == 0) WakePending();
            return original is GameObject ? (Object)clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag, isStatic = src.isStatic };
            go.activeSelfValue = src.activeSelfValue;
            go.isPrefab = false;
            map[src] = go; map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.attach(go);
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentT = go.transform;
                go.transform.children.Add(cc.transform);
            }
            foreach (Component c in go.components) if (!(c is Transform)) Added(c);
            return go;
        }

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type, bool all)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((all && !f.IsNotSerialized) || (f.IsPublic && !f.IsNotSerialized && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField), false)) yield return f;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).enabledSilently(sb.enabled);
            if (src is Transform) return;
            bool engine = IsEngineType(src.GetType());
            foreach (FieldInfo f in SerializedFields(src.GetType(), engine))
            {
                object v = f.GetValue(src);
                if (!engine && !Serializable(f.FieldType, v)) continue;
                f.SetValue(dst, Remap(v, map, 0));
            }
        }

        static bool Serializable(Type t, object v)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType) return true;
            if (t.IsArray) return Serializable(t.GetElementType(), null);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], null);
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(t.IsGenericType && !IsEngineType(t));
        }

        static object Remap(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is Delegate) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v.GetType().IsValueType) return v;
            if (depth > 10) return null;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in l) n.Add(Remap(x, map, depth + 1));
                return n;
            }
            if (map.TryGetValue(v, out var done)) return done;
            Type type = v.GetType();
            if (!type.IsDefined(typeof(SerializableAttribute), false) && !IsEngineType(type)) return v;
            object copy = FormatterServices.GetUninitializedObject(type);
            map[v] = copy;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, Remap(f.GetValue(v), map, depth + 1));
            return copy;
        }

        /// <summary>As the serializer does: null string, list, array and [Serializable] class fields are filled.</summary>
        internal static void FillSerialized(object c) { Fill(c, 0); }

        static void Fill(object c, int depth)
        {
            if (depth > 7 || IsEngineType(c.GetType())) return;
            foreach (FieldInfo f in SerializedFields(c.GetType(), false))
            {
                if (f.GetValue(c) != null) continue;
                Type t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                else if (t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                    && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null && t != c.GetType())
                {
                    v = Activator.CreateInstance(t);
                    Fill(v, depth + 1);
                }
                if (v != null) f.SetValue(c, v);
            }
        }

        sealed class ReferenceEqualityComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceEqualityComparer Instance = new ReferenceEqualityComparer();
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float resumeAt;
        internal bool atEndOfFrame, done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        float until = -1f;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.unscaledTime + waitTime;
                if (Time.unscaledTime < until) return true;
                until = -1f;
                return false;
            }
        }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress jumps straight from 0 to 1 when the operation completes; Unity reports the
        /// values in between.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }
}
