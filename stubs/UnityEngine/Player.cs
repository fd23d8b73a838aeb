// Stand-in of the Unity player's runtime: the world's root objects, the life cycle (Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable, OnDestroy), the frame loop, coroutines, Invoke, deferred
// Destroy, and the blank placeholders that stand for scene and prefab content that isn't written.
// A start program calls Player.Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float resumeAt;
        internal int resumeFrame;
        internal bool done;

        internal void Stop() { done = true; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public static class Player
    {
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly HashSet<Component> awake = new HashSet<Component>();
        private static readonly HashSet<Component> enabledCalled = new HashSet<Component>();
        private static readonly HashSet<Component> started = new HashSet<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, float at, float rate)> invokes = new List<(MonoBehaviour, string, float, float)>();
        private static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        private static readonly List<Action> frameHooks = new List<Action>();
        private static int buildingDepth;

        /// <summary>Exceptions thrown by the game's code in the frame loop; the engine logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static int FrameCount { get; private set; }
        internal static bool BuildingContent { get { return buildingDepth > 0; } }

        /// <summary>While the returned scope lives, new objects are scene or prefab content.</summary>
        public static IDisposable Building(bool content = true) { return new Scope(content); }

        private sealed class Scope : IDisposable
        {
            private readonly bool counted;
            public Scope(bool content) { counted = content; if (content) buildingDepth++; }
            public void Dispose() { if (counted) buildingDepth--; }
        }

        /// <summary>Work the stand-ins do on the frame loop before Update (network messages, scene loads).</summary>
        public static void OnFrame(Action hook) { frameHooks.Add(hook); }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        internal static bool IsRoot(GameObject go) { return roots.Contains(go); }
        internal static bool IsAwake(Component c) { return awake.Contains(c); }

        public static IEnumerable<GameObject> Roots { get { return roots.Where(g => !g.destroyed && !g.asset).ToList(); } }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return Roots.SelectMany(r => GameObject.Descendants(r, true));
        }

        // ---- life cycle ----

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy || BuildingContent) return;
            foreach (Component c in go.components.ToArray())
                if (!c.destroyed && go.activeInHierarchy) Awaken(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Awaken(Component c)
        {
            if (!awake.Contains(c))
            {
                awake.Add(c);
                // Unity leaves an unassigned object reference field null; here fields of scene or
                // prefab content get blank placeholder children instead.
                if (c.gameObject.content) FillPlaceholders(c);
                CallLifeCycle(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy && enabledCalled.Add(c))
                Call(c, "OnEnable");
        }

        internal static void Deactivate(GameObject go, bool stopCoroutines)
        {
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject, stopCoroutines);
            foreach (Component c in go.components.ToArray())
            {
                if (enabledCalled.Remove(c)) Call(c, "OnDisable");
                if (stopCoroutines && c is MonoBehaviour m) StopCoroutines(m, null);
            }
        }

        internal static void CallLifeCycle(Component c, string method)
        {
            if (method == "OnEnable") { if (!enabledCalled.Add(c)) return; }
            else if (method == "OnDisable") { if (!enabledCalled.Remove(c)) return; }
            Call(c, method);
        }

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        private static MethodInfo Find(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                methods[(type, name)] = m;
            }
            return m;
        }

        private static object Call(Component c, string name, object arg = null)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return null;
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
                return result;
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return null;
        }

        internal static void CallMessage(Component c, string name, object arg) { Call(c, name, arg); }

        /// <summary>Sends the engine's message (OnApplicationPause, OnApplicationQuit, ...) to every live behaviour.</summary>
        public static void Broadcast(string message, object arg = null)
        {
            foreach (GameObject go in LiveObjects().ToList())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && awake.Contains(c) && !c.destroyed) Call(c, message, arg);
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        // ---- serialized fields and placeholders ----

        private static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields the engine would serialize: public, or marked SerializeField; not static, const or NonSerialized.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (!serialized.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                            list.Add(f);
                serialized[type] = fields = list.ToArray();
            }
            return fields;
        }

        internal static void FillPlaceholders(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(c);
                if (v is Object o && o != null) continue;
                if (v != null && !(v is Object)) continue;
                if (ft == typeof(string)) f.SetValue(c, "");
                else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                else if ((ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)))
                {
                    if (ft != typeof(GameObject) && ft != typeof(Transform) && OnAncestors(c.transform, ft)) continue;
                    GameObject child = NewPlaceholder(f.Name);
                    child.forField = true;
                    child.transform.SetParent(c.transform, false);
                    if (ft == typeof(GameObject)) f.SetValue(c, child);
                    else if (ft == typeof(Transform)) f.SetValue(c, child.transform);
                    else f.SetValue(c, child.GetComponent(ft));
                }
            }
        }

        /// <summary>A placeholder made for a field of that type already stands above: one more would never end.</summary>
        private static bool OnAncestors(Transform t, Type type)
        {
            for (; t != null; t = t.parent)
                if (t.gameObject.forField && t.gameObject.components.Any(x => x.GetType() == type)) return true;
            return false;
        }

        /// <summary>A blank object standing for content that isn't written.</summary>
        public static GameObject NewPlaceholder(string name)
        {
            using (Building())
            {
                var go = new GameObject(name);
                go.placeholder = true;
                return go;
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            obj.destroyPending = true;
            destroys.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go, true);
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (enabledCalled.Remove(c)) Call(c, "OnDisable");
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour m) { StopCoroutines(m, null); CancelInvoke(m, null); }
            if (awake.Remove(c)) Call(c, "OnDestroy");
            started.Remove(c);
            enabledCalled.Remove(c);
            c.destroyed = true;
        }

        /// <summary>Destroys every root that isn't kept across scenes (a scene load).</summary>
        internal static void ClearScene()
        {
            foreach (GameObject go in roots.ToArray())
                if (!go.dontDestroyOnLoad && !go.asset) DestroyNow(go);
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                // Unity logs this same error and does not run the routine; here the caller gets a
                // coroutine already marked done.
                Report(new InvalidOperationException("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"));
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == owner && (routine == null || co.routine == routine)) co.done = true;
        }

        private static bool Ready(Coroutine co)
        {
            object w = co.waitFor;
            switch (w)
            {
                case null: return FrameCount >= co.resumeFrame;
                case WaitForEndOfFrame _: return true;
                case WaitForSeconds _: return Time.time >= co.resumeAt;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction y: return !y.keepWaiting;
                default: return FrameCount >= co.resumeFrame;
            }
        }

        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (!Ready(co)) return;
                co.waitFor = null;
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.waitFor = cur;
                co.resumeFrame = FrameCount + 1;
                if (cur is WaitForSeconds s) co.resumeAt = Time.time + s.seconds;
                return;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add((owner, method, Time.time + time, rate));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.owner == (object)owner && i.method == method);
        }

        // ---- the frame ----

        /// <summary>Runs one frame of deltaTime seconds of game time.</summary>
        public static void Frame(float deltaTime)
        {
            FrameCount++;
            Time.Advance(deltaTime);
            foreach (Action hook in frameHooks.ToArray())
                try { hook(); } catch (Exception e) { Report(e); }

            // FixedUpdate, OnGUI and the physics and collision messages are never called by this
            // loop, unlike Unity.
            List<Component> live = LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
            foreach (Component c in live)
                if (c is MonoBehaviour b && b.enabled && awake.Contains(c) && !c.destroyed && c.gameObject.activeInHierarchy && started.Add(c))
                    Call(c, "Start");
            foreach (Component c in live)
                if (c is MonoBehaviour b && b.enabled && started.Contains(c) && !c.destroyed && c.gameObject.activeInHierarchy)
                    Call(c, "Update");

            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner.destroyed) continue;
                if (inv.rate >= 0) invokes.Add((inv.owner, inv.method, inv.at + Math.Max(inv.rate, 0.0001f), inv.rate));
                Call(inv.owner, inv.method);
            }

            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && !(co.waitFor is WaitForEndOfFrame)) Advance(co);

            foreach (Component c in live)
                if (c is MonoBehaviour b && b.enabled && started.Contains(c) && !c.destroyed && c.gameObject.activeInHierarchy)
                    Call(c, "LateUpdate");

            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.waitFor is WaitForEndOfFrame) Advance(co);
            coroutines.RemoveAll(co => co.done);

            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
        }
    }
}
