// A stand-in for the Unity engine (not Unity itself). Engine is the host's handle, outside Unity's
// own names: it steps frames (fixed steps, Start, Update, coroutines, LateUpdate, end of frame,
// destroys, a pending scene load), registers scene names and builders, and resets the world.
// The game's scripts never see it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Object>> destroys = new List<KeyValuePair<float, Object>>();
        static readonly List<Tuple<float, MonoBehaviour, string>> invokes = new List<Tuple<float, MonoBehaviour, string>>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> scenes = new List<string>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo[]> methodCache = new Dictionary<Tuple<Type, string>, MethodInfo[]>();
        static float fixedAccumulator;
        internal static string activeScene = "";
        internal static string pendingScene;
        internal static AsyncOperation pendingOperation;
        internal static readonly List<string> log = new List<string>();

        /// <summary>The last lines written through Debug.</summary>
        public static IReadOnlyList<string> Log { get { return log; } }

        /// <summary>The name of the scene that is loaded now.</summary>
        public static string Scene { get { return activeScene; } }

        /// <summary>Empties the world: objects, coroutines, time, input, prefs, scenes.</summary>
        public static void Reset()
        {
            // Objects of the last run read as destroyed (== null), as at the end of play in Unity.
            foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear(); routines.Clear(); destroys.Clear(); invokes.Clear(); builders.Clear(); scenes.Clear();
            fixedAccumulator = 0; activeScene = ""; pendingScene = null; pendingOperation = null; log.Clear();
            Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); Screen.width = 1024; Screen.height = 768;
            Physics2D.Reset(); QualitySettings.Reset(); EventSystems.EventSystem.current = null;
            AudioListener.volume = 1; Random.InitState(1); Application.isQuitting = false;
        }

        /// <summary>Adds a scene to the build list; its builder (if any) lays it out when it loads.</summary>
        public static void AddScene(string name, Action builder = null)
        {
            if (!scenes.Contains(name)) scenes.Add(name);
            if (builder != null) builders[name] = builder;
        }

        /// <summary>Makes the named scene the loaded one, running its builder now.</summary>
        public static void OpenScene(string name)
        {
            AddScene(name);
            activeScene = name;
            Time.timeSinceLevelLoadStart = Time.time;
            if (builders.TryGetValue(name, out Action build)) build();
        }

        internal static IList<string> SceneList { get { return scenes; } }

        /// <summary>Sets the length of a clip (AudioClip, AnimationClip, VideoClip).</summary>
        public static T WithLength<T>(T clip, float length) where T : Object
        {
            if (clip is AudioClip a) a.clipLength = length;
            if (clip is AnimationClip an) an.clipLength = length;
            if (clip is Video.VideoClip v) v.clipLength = length;
            return clip;
        }

        /// <summary>Takes an object out of the scene as an asset (a prefab): it is not updated or found, only cloned.</summary>
        public static T AsPrefab<T>(T go) where T : Object
        {
            GameObject g = go as GameObject ?? (go as Component)?.gameObject;
            bool was = g.activeInHierarchy;
            g.asset = true;
            if (was) DisableTree(g);
            return go;
        }

        /// <summary>Steps one frame of the given length in seconds.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            fixedAccumulator += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours()) RunStart(b);
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixed = true;
                foreach (MonoBehaviour b in Behaviours()) RunStart(b); // Start comes before a behaviour's first FixedUpdate too
                foreach (MonoBehaviour b in Behaviours()) Call(b, "FixedUpdate", null, false);
                foreach (Rigidbody2D body in Live<Rigidbody2D>()) body.Integrate(Time.fixedDeltaTime);
                Time.inFixed = false;
                RunRoutines(r => r is WaitForFixedUpdate);
            }
            foreach (MonoBehaviour b in Behaviours()) RunStart(b);
            foreach (MonoBehaviour b in Behaviours()) Call(b, "Update", null, false);
            foreach (var inv in invokes.ToArray())
            {
                if (inv.Item1 > Time.time) continue;
                invokes.Remove(inv);
                if (inv.Item2 && inv.Item2.gameObject.activeInHierarchy) Call(inv.Item2, inv.Item3, null, true);
            }
            foreach (Video.VideoPlayer vp in Live<Video.VideoPlayer>()) vp.Tick();
            foreach (Animator an in Live<Animator>()) an.Tick();
            RunRoutines(r => r == null || r is WaitForSeconds || r is Coroutine || r is IEnumerator || r is AsyncOperation);
            foreach (MonoBehaviour b in Behaviours()) Call(b, "LateUpdate", null, false);
            foreach (Camera cam in Live<Camera>())
            {
                // A camera with a target texture renders into it: the texture is created and active during OnPostRender.
                RenderTexture target = cam.targetTexture, was = RenderTexture.active;
                if (target != null) { target.created = true; RenderTexture.active = target; }
                Deliver(new[] { cam.gameObject }, "OnPostRender", null);
                if (target != null && RenderTexture.active == target) RenderTexture.active = was;
            }
            RunRoutines(r => r is WaitForEndOfFrame);
            // Unity completes a destroy after the current Update loop and before rendering. This
            // stub applies due destroys only at the very end of the frame, after LateUpdate,
            // OnPostRender and the end-of-frame coroutines. An object whose destroy is due this
            // frame therefore still takes part in LateUpdate and rendering.
            foreach (var d in destroys.ToArray())
            {
                if (d.Key > Time.time) continue;
                destroys.Remove(d);
                if (d.Value) DestroyNow(d.Value);
            }
            Input.EndFrame();
            LoadPending();
        }

        /// <summary>Steps frames of the given length until the given seconds of scaled time have passed (or unscaled time when the time scale is 0).</summary>
        public static void Run(float seconds, float frame = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-5f; t += frame) Step(frame);
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed && !o.asset).ToList(); }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour m && m.enabled && !m.destroyed) list.Add(m);
            return list;
        }

        static IEnumerable<T> Live<T>() where T : Component
        {
            return SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).Where(c => !(c is Behaviour b) || b.enabled).ToList();
        }

        static void RunStart(MonoBehaviour b)
        {
            if (b.started || b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) return;
            b.started = true;
            object result = Call(b, "Start", null, false);
            if (result is IEnumerator e) StartRoutine(b, e, null);
        }

        // ---- lifecycle ----

        internal static void Awaken(Component c)
        {
            if (c is MonoBehaviour m)
            {
                if (!m.awoken) { m.awoken = true; Call(m, "Awake", null, false); }
                if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Call(m, "OnEnable", null, false);
            }
            else if (c is Behaviour b && b.enabled) b.OnEngineEnable();
        }

        internal static void Enable(Behaviour b)
        {
            if (b is MonoBehaviour m) { if (!m.awoken) { Awaken(m); return; } Call(m, "OnEnable", null, false); }
            else b.OnEngineEnable();
        }

        internal static void Disable(Behaviour b)
        {
            if (b is MonoBehaviour m)
            {
                Call(m, "OnDisable", null, false);
            }
            else b.OnEngineDisable();
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) EnableTree(go); else DisableTree(go, true);
        }

        static void EnableTree(GameObject go)
        {
            if (!go.active) return;
            foreach (Component c in go.components.ToArray())
                if (!c.destroyed && c.gameObject == go && go.activeInHierarchy) Awaken(c);
            foreach (Transform child in go.transform.children.ToArray()) EnableTree(child.gameObject);
        }

        static void DisableTree(GameObject go, bool root = false)
        {
            // The object just switched off (active already false) still sends OnDisable.
            if (!go.active && !root) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.enabled) Disable(b);
                if (c is MonoBehaviour m) StopRoutines(m, r => true);
            }
            foreach (Transform child in go.transform.children.ToArray()) DisableTree(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float t) { destroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // Unity refuses to destroy a Transform and logs an error instead. In this stub a
            // Transform skips both branches below and is only flagged destroyed, so it reads as
            // null while its GameObject stays in the scene.
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) DisableTree(go);
                DestroyTree(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Disable(b);
                if (c is MonoBehaviour m) { StopRoutines(m, r => true); if (m.awoken) Call(m, "OnDestroy", null, false); }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour m) { StopRoutines(m, r => true); if (m.awoken) Call(m, "OnDestroy", null, false); }
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        // ---- messages ----

        static MethodInfo[] Methods(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            if (!methodCache.TryGetValue(key, out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == mi.GetBaseDefinition()))
                            list.Add(mi);
                methodCache[key] = found = list.ToArray();
            }
            return found;
        }

        /// <summary>Calls a behaviour's method by name, with 0 or 1 argument; returns what it returned.</summary>
        internal static object Call(MonoBehaviour b, string name, object arg, bool startCoroutine)
        {
            foreach (MethodInfo mi in Methods(b.GetType(), name).OrderBy(m => arg == null ? m.GetParameters().Length : -m.GetParameters().Length))
            {
                ParameterInfo[] ps = mi.GetParameters();
                object[] args;
                if (ps.Length == 0) args = new object[0];
                else if (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)) args = new[] { arg };
                else if (arg != null && ps[0].ParameterType.IsPrimitive && arg.GetType().IsPrimitive) args = new[] { Convert.ChangeType(arg, ps[0].ParameterType) };
                else continue;
                object result;
                // As in Unity, an exception in a script is logged and the frame goes on.
                try { result = mi.Invoke(b, args); }
                catch (TargetInvocationException e) { Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + b.GetType().Name + "." + name); return true; }
                if (startCoroutine && result is IEnumerator routine && mi.ReturnType == typeof(IEnumerator)) StartRoutine(b, routine, null);
                return result ?? true;
            }
            return null;
        }

        internal static bool Deliver(IEnumerable<GameObject> targets, string name, object arg)
        {
            bool received = false;
            foreach (GameObject go in targets.ToList())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour m && !m.destroyed && Methods(m.GetType(), name).Length > 0)
                    {
                        received = true;
                        Call(m, name, arg, true);
                    }
            }
            return received;
        }

        /// <summary>Sends a message (a contact, a click) to one object, as the engine does.</summary>
        public static void Send(GameObject target, string message, object arg = null) { Deliver(new[] { target }, message, arg); }

        // ---- coroutines and invokes ----

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            routines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in routines.ToArray())
                if (co.owner == (object)owner && which(co)) { co.done = true; routines.Remove(co); }
        }

        static bool Ready(Coroutine co)
        {
            object w = co.waitingOn;
            if (w is WaitForSeconds ws) return Time.time >= ws.seconds;
            if (w is Coroutine child) return child.done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        static void RunRoutines(Func<object, bool> phase)
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.done || !routines.Contains(co)) continue;
                object w = co.waitingOn;
                if (!phase(w is WaitForSeconds ? w : w)) continue;
                if (!Ready(co)) continue;
                Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                if (co.stack.Count == 0) { co.done = true; routines.Remove(co); return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                more = top.MoveNext();
                if (co.done) return;
                if (!more) { co.stack.Pop(); co.waitingOn = null; if (co.stack.Count == 0) { co.done = true; routines.Remove(co); return; } continue; }
                object y = top.Current;
                if (y is WaitForSeconds ws) { co.waitingOn = new WaitForSeconds(Time.time + ws.seconds); return; }
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is Coroutine child && child.done) continue;
                co.waitingOn = y;
                return;
            }
        }

        internal static void ScheduleInvoke(MonoBehaviour b, string name, float delay) { invokes.Add(Tuple.Create(Time.time + delay, b, name)); }

        // ---- scenes ----

        internal static void RequestLoad(string name, AsyncOperation op)
        {
            pendingScene = name;
            pendingOperation = op;
        }

        static void LoadPending()
        {
            if (pendingScene == null || (pendingOperation != null && !pendingOperation.allowSceneActivation)) return;
            string name = pendingScene;
            AsyncOperation op = pendingOperation;
            pendingScene = null; pendingOperation = null;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keep && !go.asset) DestroyNow(go);
            foreach (Coroutine co in routines.ToArray()) if (co.owner.destroyed) routines.Remove(co);
            var kept = SceneObjects().Where(o => o.transform.parent == null).ToList();
            activeScene = name;
            Time.timeSinceLevelLoadStart = Time.time;
            if (builders.TryGetValue(name, out Action build)) build();
            if (op != null) op.isDone = true;
            int index = scenes.IndexOf(name);
            foreach (GameObject go in kept)
            {
                var all = new List<GameObject>();
                foreach (Transform t in go.GetComponentsInChildren<Transform>()) all.Add(t.gameObject);
                Deliver(all, "OnLevelWasLoaded", index);
            }
        }

        // ---- cloning ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.CloneAsset();
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, position.HasValue);
            if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
            else if (parent == null) { copy.transform.localPosition = source.transform.position; copy.transform.localRotation = source.transform.rotation; }
            copy.asset = false;
            if (copy.activeInHierarchy) EnableTree(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, asset = true };
            copy.active = source.active;
            map[source] = copy;
            if (source.transform is RectTransform rt)
            {
                copy.AddComponent<RectTransform>();
                ((RectTransform)copy.transform).sizeDelta = rt.sizeDelta;
            }
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.Attach(copy);
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.asset = false;
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engineState = t.Assembly == typeof(Engine).Assembly;
                    bool serialized = engineState ? !f.Name.Contains("started") && !f.Name.Contains("awoken") && f.Name != "owner"
                        : f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (!serialized || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    // Unity's serializer copies a serializable class field into a new instance for
                    // the clone. It also leaves dictionaries and other types it cannot serialize
                    // out of the copy. Here every public or SerializeField field goes through
                    // Remap, which returns a plain class instance or a dictionary unchanged, so
                    // the original and the clone share that one object.
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        // As Unity's serializer does, a script's serialized strings, arrays, lists and serializable
        // classes are never null: empty unless set.
        internal static void FillSerialized(object target)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null && ft != target.GetType())
                    {
                        // Unity's serializer also gives the new object's own strings and lists
                        // empty values. Here FillSerialized is not applied to inner, so those
                        // fields stay null unless they have initializers.
                        object inner = Activator.CreateInstance(ft);
                        f.SetValue(target, inner);
                    }
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : value;
            // A clone's event is its own; listeners added at run time are not copied.
            if (value is Events.UnityEvent) return Activator.CreateInstance(value.GetType());
            // Unity gives a clone its own copy of every serialized array. Here an array of value
            // types, such as int[] or Vector3[], skips this branch and is returned as is, so the
            // original and the clone share it.
            if (value is Array arr && !arr.GetType().GetElementType().IsValueType)
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
