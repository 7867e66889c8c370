// Stand-in for the Unity engine: the object registry, life-cycle messages, scenes, the frame
// (Update, coroutines, Invoke timers, LateUpdate, end-of-frame destroys), Time and the
// SynchronizationContext of the main thread.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<SceneData> loadedScenes = new List<SceneData>();
        static readonly List<(string, LoadSceneMode)> sceneOps = new List<(string, LoadSceneMode)>();
        static readonly SceneData ddolScene = new SceneData { name = "DontDestroyOnLoad" };
        static SceneData activeScene, buildScene;
        static int suspended;
        static double time, unscaledTime;
        internal static readonly EngineContext context = new EngineContext();

        internal sealed class InvokeTimer { public MonoBehaviour owner; public string method; public double at; }
        internal sealed class SceneData { public string name; }

        // ---- registry ----
        internal static void Register(GameObject g)
        {
            g._scene = new Scene(SceneForNew());
            objects.Add(g);
        }

        internal static SceneData SceneForNew() => buildScene ?? activeScene ?? NewUntitled();
        static SceneData NewUntitled()
        {
            activeScene = new SceneData { name = "" };
            loadedScenes.Add(activeScene);
            return activeScene;
        }

        /// <summary>Every live GameObject in hierarchy order: loaded scenes, then DontDestroyOnLoad.</summary>
        public static IEnumerable<GameObject> LiveObjects()
        {
            var order = loadedScenes.Where(s => s != ddolScene).Append(ddolScene).ToList();
            var roots = objects.Where(g => !g.destroyed && g._transform._parent == null).ToList();
            foreach (var s in order)
                foreach (var r in roots.Where(r => !r.isPrefab && r._scene.data == s))
                    foreach (var g in Tree(r, true)) yield return g;
        }

        internal static IEnumerable<GameObject> Tree(GameObject g, bool includeInactive)
        {
            if (g.destroyed || (!includeInactive && !g.activeInHierarchy)) yield break;
            yield return g;
            foreach (var c in g._transform.children.ToList())
                foreach (var d in Tree(c.gameObject, includeInactive)) yield return d;
        }

        internal static void MakeRect(GameObject g)
        {
            if (g._transform is RectTransform) return;
            var old = g._transform;
            var rt = new RectTransform { _gameObject = g, name = g.name, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale, _parent = old._parent };
            rt.children.AddRange(old.children);
            foreach (var c in old.children) c._parent = rt;
            if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = rt;
            g.components[g.components.IndexOf(old)] = rt;
            g._transform = rt;
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour m) behaviours.Add(m);
            RefreshComponent(c);
        }

        // ---- life cycle ----
        internal static void Refresh(GameObject g)
        {
            if (suspended > 0) return;
            foreach (var o in Tree(g, true).ToList())
                foreach (var c in o.components.ToList()) RefreshComponent(c);
        }

        static void RefreshComponent(Component c)
        {
            if (suspended > 0 || c.destroyed || !(c is Behaviour b)) return;
            var go = c.gameObject;
            bool active = go.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Message(b, "Awake", null);
            }
            bool run = go.activeInHierarchy && b.m_Enabled && b.awoken && !b.destroyed;
            if (run != b.running)
            {
                b.running = run;
                if (run) { Guard(b.EngineEnable); Message(b, "OnEnable", null); }
                else { Message(b, "OnDisable", null); Guard(b.EngineDisable); }
            }
            if (!go.activeInHierarchy && b is MonoBehaviour m) StopCoroutines(m);
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Method(Type t, string name, out bool found)
        {
            if (!methods.TryGetValue((t, name), out var mi))
            {
                for (var x = t; x != null && mi == null; x = x.BaseType)
                    mi = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                methods[(t, name)] = mi;
            }
            found = mi != null;
            return mi;
        }

        /// <summary>Calls a message method (Awake, Update, OnTriggerEnter2D...) by name, as Unity does; exceptions are logged.</summary>
        internal static void Message(Object target, string name, object arg)
        {
            var mi = Method(target.GetType(), name, out bool found);
            if (!found) return;
            try
            {
                var r = mi.Invoke(target, mi.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            obj.destroyAt = (float)(time + t);
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            pendingDestroy.Remove(obj);
            if (obj is GameObject g)
            {
                var tree = Tree(g, true).ToList();
                foreach (var o in tree)
                    foreach (var b in o.components.OfType<Behaviour>().Where(b => b.running).ToList())
                    { b.running = false; Message(b, "OnDisable", null); Guard(b.EngineDisable); }
                foreach (var o in tree)
                    foreach (var c in o.components.ToList()) Finish(c);
                foreach (var o in tree) { o.destroyed = true; objects.Remove(o); }
                g._transform._parent?.children.Remove(g._transform);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform here destroys its whole GameObject. Unity refuses instead
                // and logs an error that the Transform component can't be destroyed.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b && b.running) { b.running = false; Message(b, "OnDisable", null); Guard(b.EngineDisable); }
                Finish(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Finish(Component c)
        {
            if (c is Behaviour b && b.awoken) Message(b, "OnDestroy", null);
            c.destroyed = true;
            if (c is MonoBehaviour m) { behaviours.Remove(m); StopCoroutines(m); invokes.RemoveAll(i => i.owner == m); }
        }

        internal static void DontDestroy(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g == null) return;
            if (g._transform._parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            g._scene = new Scene(ddolScene);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            suspended++;
            try
            {
                clone = CloneTree(src, map);
                foreach (var pair in map.ToList()) if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Animator a && animationEvents.TryGetValue(a, out var events))
                        animationEvents[(Animator)pair.Value] = events.Select(e => (e.parameter, e.delay, (Action)Remap(e.callback, map))).ToList();
                clone.name = src.name + "(Clone)";
                clone._scene = new Scene(SceneForNew());
                var t = clone._transform;
                if (parent != null) { t._parent = parent; parent.children.Add(t); }
            }
            finally { suspended--; }
            Refresh(clone);
            return original is Component oc ? map[oc] : clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = src._transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            g._activeSelf = src._activeSelf; g.tag = src.tag;
            map[src] = g;
            foreach (var c in src.components)
                map[c] = c is Transform ? g._transform : g.AddComponent(c.GetType());
            foreach (var child in src._transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc._transform._parent = g._transform;
                g._transform.children.Add(cc._transform);
            }
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        internal static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && (f.Attributes & System.Reflection.FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && SerializableType(f.FieldType);

        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && SerializableType(t.GetGenericArguments()[0]);
            // Every struct counts as serialized here. Unity's serializer copies a custom struct
            // only if it is marked Serializable.
            if (t.IsValueType) return true;
            return t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                // Null stays null in the clone. Unity's serializer would turn a null string into
                // an empty one and a null field of a serializable class into a new instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Events.UnityEventBase e: return e.CloneFor(map);
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(CopyValue(x, map));
                    return nl;
            }
            var type = v.GetType();
            if (type.IsValueType) return v;
            var copy = Activator.CreateInstance(type, true);
            CopyFields(v, copy, map);
            return copy;
        }

        /// <summary>A delegate on a component of the copied hierarchy, pointed at the clone's component.</summary>
        internal static Delegate Remap(Delegate d, Dictionary<Object, Object> map) =>
            d.Target is Object o && map.TryGetValue(o, out var m) && !d.Method.IsStatic ? Delegate.CreateDelegate(d.GetType(), m, d.Method) : d;

        // ---- scenes ----
        internal static Scene ActiveScene => new Scene(activeScene ?? NewUntitled());

        // Scenes load at the start of the next frame, as in Unity.
        internal static void QueueScene(string name, LoadSceneMode mode)
        {
            if (sceneBuilders.ContainsKey(name)) sceneOps.Add((name, mode));
            else Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
        }

        static void ProcessSceneOps()
        {
            while (sceneOps.Count > 0)
            {
                var (name, mode) = sceneOps[0];
                sceneOps.RemoveAt(0);
                LoadNow(name, mode);
            }
        }

        static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in loadedScenes.Where(s => s != ddolScene).ToList()) UnloadNow(s);
            var sd = new SceneData { name = name };
            if (inPlay) Out.WriteLine($"[scene {name}]");
            loadedScenes.Add(sd);
            if (mode == LoadSceneMode.Single || activeScene == null) activeScene = sd;
            suspended++;
            buildScene = sd;
            try { sceneBuilders[name](); }
            finally { suspended--; buildScene = null; }
            foreach (var r in objects.Where(g => !g.destroyed && !g.isPrefab && g._transform._parent == null && g._scene.data == sd).ToList()) Refresh(r);
        }

        static void UnloadNow(SceneData sd)
        {
            foreach (var r in objects.Where(g => !g.destroyed && !g.isPrefab && g._transform._parent == null && g._scene.data == sd).ToList()) DestroyNow(r);
            loadedScenes.Remove(sd);
            if (activeScene == sd) activeScene = loadedScenes.FirstOrDefault(s => s != ddolScene);
        }


        // ---- coroutines & timers ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.gameObject.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; break; }
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; break; }
                if (!moved) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = y;
                if (y is WaitForSeconds w) co.waitUntil = (float)(time + w.seconds);
                break;
            }
            if (co.done) coroutines.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitFor)
            {
                case WaitForSeconds _: return time >= co.waitUntil - 1e-5;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
                if (!co.done && Ready(co)) Advance(co);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co)
        {
            if (co == null || co.owner != owner) return;
            co.done = true; coroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            if (Method(owner.GetType(), method, out _) == null) { Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{method} couldn't be called."); return; }
            invokes.Add(new InvokeTimer { owner = owner, method = method, at = time + delay });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == owner && i.method == method);

        static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.at <= time + 1e-5).ToList())
            {
                if (!invokes.Remove(i)) continue;
                if (!i.owner.destroyed) Message(i.owner, i.method, null);
            }
        }

        // ---- the frame ----
        internal static float Time_time => (float)time;
        internal static float Time_unscaled => (float)unscaledTime;

        static void Frame(float dt)
        {
            context.Pump();
            CompleteRequests();
            ProcessSceneOps();
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            unscaledTime += dt;
            time += Time.deltaTime;
            // Physics steps once per frame here and no FixedUpdate message is ever sent. Unity
            // calls FixedUpdate and steps physics on a fixed timestep, which can run zero or
            // several times in one frame.
            Physics2D.Simulate();
            foreach (var m in behaviours.ToList())
                if (m.running && !m.started) { m.started = true; Message(m, "Start", null); }
            foreach (var m in behaviours.ToList())
                if (m.running && m.started) Message(m, "Update", null);
            context.Pump();
            RunCoroutines();
            RunInvokes();
            RunTimers();
            foreach (var m in behaviours.ToList())
                if (m.running && m.started) Message(m, "LateUpdate", null);
            Renderer.CheckVisibility();
            foreach (var o in pendingDestroy.Where(o => o.destroyAt <= time + 1e-5).ToList()) DestroyNow(o);
            Input.EndFrame();
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time => EngineHost.Time_time;
        public static float unscaledTime => EngineHost.Time_unscaled;
        /// <summary>
        /// This is the stepped unscaled game time, which grows by 1/30 s per frame whatever the
        /// wall clock does. Unity's realtimeSinceStartup is real elapsed time.
        /// </summary>
        public static float realtimeSinceStartup => EngineHost.Time_unscaled;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    /// <summary>
    /// Only isDone exists here. Unity's AsyncOperation also has progress, allowSceneActivation,
    /// priority and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>The main thread's SynchronizationContext: posted continuations run in the frame loop.</summary>
    internal sealed class EngineContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        /// <summary>
        /// Send is not overridden, so the base class runs the callback at once on the calling
        /// thread. Unity's context, when Send comes from another thread, waits for the main thread
        /// to run it.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
        public override SynchronizationContext CreateCopy() => this;
        internal void Pump()
        {
            for (int n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--)
            {
                try { item.Item1(item.Item2); } catch (Exception e) { Debug.LogException(e); }
            }
        }
        internal void Clear() { while (queue.TryDequeue(out _)) { } }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly EngineHost.SceneData data;
        internal Scene(EngineHost.SceneData data) { this.data = data; }
        public string name => data?.name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => EngineHost.ActiveScene;
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineHost.QueueScene(sceneName, mode);
    }
}
