// Part of the Unity engine stand-in, not a Unity API: the player loop that the host (host/) and the tests run.
// Each frame: input feed, scene operations, Start, FixedUpdate and the physics step, Update, invokes and
// coroutines, LateUpdate, end-of-frame coroutines, then destroys; time advances by a fixed step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Keeps all engine state in static lists: live GameObjects, assets, components waiting to
    /// wake, timed destroys, coroutines and invokes, shared by the host and tests until Reset.
    /// Messages delivers lifecycle calls by name. Components added between BeginLoad and EndLoad
    /// wake together at the outermost EndLoad, which Clone uses so that copied fields are in place
    /// before Awake. Destroy only records a due time; ProcessDestroys removes the object near the
    /// end of the first frame that reaches it, sending OnDisable and OnDestroy first.
    /// </summary>
    public static class EngineLoop
    {
        public const float FrameStep = 1f / 60f;

        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<Object> assets = new List<Object>();
        private static readonly List<Component> pendingAwake = new List<Component>();
        private static readonly List<(Object target, float time)> pendingDestroy = new List<(Object, float)>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static int loadDepth;

        /// <summary>Raised at the start of each frame, before the scripts run: the host feeds its input here.</summary>
        public static event Action BeforeFrame;

        public static bool QuitRequested { get; internal set; }

        internal static IEnumerable<GameObject> LiveGameObjects => gameObjects.Where(g => !g.destroyed).ToArray();

        internal static void Register(GameObject go) => gameObjects.Add(go);

        internal static void Register(Object asset) => assets.Add(asset);

        /// <summary>Runs frames until Application.Quit, or at most the number given.</summary>
        public static void Run(int maxFrames = int.MaxValue)
        {
            for (int i = 0; i < maxFrames && !QuitRequested; i++) Frame();
        }

        /// <summary>Runs frames until the condition holds or Application.Quit; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !QuitRequested; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        /// <summary>Forgets every object, scene, coroutine and time: a fresh engine (tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in LiveGameObjects) if (go.transform.parent == null) DestroyNow(go);
            gameObjects.Clear();
            assets.Clear();
            pendingAwake.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            loadDepth = 0;
            QuitRequested = false;
            BeforeFrame = null;
            Time.Reset();
            SceneManager.Reset();
            Input.Reset();
            Physics.Reset();
        }

        public static void Frame()
        {
            Time.BeginFrame();
            BeforeFrame?.Invoke();
            SceneManager.ProcessOperations();
            CallStarts();
            // Catches fixed time up with frame time in whole fixed steps, so a frame may run none,
            // one or several steps; the 1e-6 tolerance keeps float drift from skipping a step that
            // is due exactly.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f)
            {
                Time.BeginFixedStep();
                CallAll("FixedUpdate");
                Physics.Step();
                RunCoroutines(Phase.FixedUpdate);
                Time.EndFixedStep();
            }
            CallAll("Update");
            RunInvokes();
            RunCoroutines(Phase.Update);
            CallAll("LateUpdate");
            RunCoroutines(Phase.EndOfFrame);
            ProcessDestroys();
            Input.EndFrame();
        }

        // ---- lifecycle ----

        /// <summary>Objects made between BeginLoad and EndLoad wake up together at the end, as a loaded scene does.</summary>
        internal static void BeginLoad() => loadDepth++;

        internal static void EndLoad()
        {
            // Only the outermost EndLoad wakes the batch; pendingAwake is cleared on each
            // component first so that Wake and EnabledChanged treat it as a normal component.
            if (--loadDepth > 0) return;
            while (pendingAwake.Count > 0)
            {
                Component[] batch = pendingAwake.ToArray();
                pendingAwake.Clear();
                foreach (Component c in batch) c.pendingAwake = false;
                foreach (Component c in batch) Wake(c);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            InitializeSerializedFields(c, 0);
            if (loadDepth > 0)
            {
                c.pendingAwake = true;
                pendingAwake.Add(c);
            }
            else Wake(c);
        }

        private static void Wake(Component c)
        {
            if (c.destroyed || c.gameObject == null || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Send(c, "Awake");
            }
            if (!c.destroyed && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Messages.Send(c, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (GameObject g in Hierarchy(go).ToArray())
            {
                foreach (Component c in g.LiveComponents.ToArray())
                {
                    // Components still waiting for their load batch are skipped; EndLoad wakes
                    // them.
                    if (c.pendingAwake) continue;
                    if (now) Wake(c);
                    else
                    {
                        if (c is Behaviour b && b.enabled && c.awoken) Messages.Send(c, "OnDisable");
                        if (c is MonoBehaviour mb) StopCoroutines(mb, _ => true);
                    }
                }
            }
        }

        private static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                // Children that are inactive themselves stay inactive either way, so they get no
                // messages; DestroyNow's AllInHierarchy, by contrast, visits them too.
                if (!child.gameObject.activeSelf) continue;
                foreach (GameObject g in Hierarchy(child.gameObject)) yield return g;
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.pendingAwake || b.destroyed || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else if (b.awoken) Messages.Send(b, "OnDisable");
        }

        private static IEnumerable<Behaviour> Running()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && !b.destroyed && b.enabled && b.awoken && !b.pendingAwake && go.activeInHierarchy) yield return b;
            }
        }

        private static void CallStarts()
        {
            foreach (Behaviour b in Running().Where(b => !b.started).ToArray())
            {
                // Rechecked because an earlier Start in the same pass may have disabled,
                // deactivated or destroyed this behaviour.
                if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
                b.started = true;
                if (Messages.Send(b, "Start") is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
        }

        private static void CallAll(string message)
        {
            foreach (Behaviour b in Running())
            {
                if (!b.started) continue;
                if (Messages.Find(b.GetType(), message, 0) != null) Messages.Send(b, message);
            }
        }

        // ---- destroy and find ----

        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj == null) return;
            pendingDestroy.Add((obj, Time.time + t));
        }

        private static void ProcessDestroys()
        {
            // Due entries are taken out before any is destroyed, so an OnDestroy that calls
            // Destroy with zero delay adds a new entry that waits for the next frame's pass.
            var due = pendingDestroy.Where(p => p.time <= Time.time).ToArray();
            pendingDestroy.RemoveAll(p => p.time <= Time.time);
            foreach (var p in due) DestroyNow(p.target);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                GameObject[] all = AllInHierarchy(go).ToArray();
                if (go.activeInHierarchy) foreach (GameObject g in all) foreach (Component c in g.LiveComponents.ToArray())
                    if (c is Behaviour b && b.enabled && b.awoken) Messages.Send(b, "OnDisable");
                foreach (GameObject g in all) foreach (Component c in g.LiveComponents.ToArray())
                    if (c.awoken) Messages.Send(c, "OnDestroy");
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                        if (c is MonoBehaviour mb) { StopCoroutines(mb, _ => true); CancelInvokes(mb, null); }
                    }
                    g.destroyed = true;
                }
                go.transform.parent?.children.Remove(go.transform);
                gameObjects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (obj is Component comp)
            {
                if (comp is Behaviour b && b.enabled && b.awoken && comp.gameObject.activeInHierarchy) Messages.Send(b, "OnDisable");
                if (comp.awoken) Messages.Send(comp, "OnDestroy");
                comp.destroyed = true;
                if (comp is MonoBehaviour mb) { StopCoroutines(mb, _ => true); CancelInvokes(mb, null); }
                comp.Detach();
            }
            else
            {
                Messages.Send(obj, "OnDestroy");
                obj.destroyed = true;
                assets.Remove(obj);
            }
        }

        private static IEnumerable<GameObject> AllInHierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in AllInHierarchy(child.gameObject)) yield return g;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.LiveComponents.ToArray())
                    if (type.IsInstanceOfType(c)) yield return c;
            }
            foreach (Object asset in assets.ToArray())
                if (!asset.destroyed && type.IsInstanceOfType(asset)) yield return asset;
        }

        // ---- instantiate ----

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldSpace)
        {
            if (original is GameObject || original is Component)
            {
                GameObject source = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<Object, Object>();
                BeginLoad();
                GameObject copy = CloneHierarchy(source, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
                copy.name = source.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, worldSpace);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
                EndLoad();
                return map[original];
            }
            Object clone = original.ShallowCopy();
            clone.name = original.name + "(Clone)";
            var assetMap = new Dictionary<Object, Object> { [original] = clone };
            CopyFields(original, clone, assetMap);
            assets.Add(clone);
            return clone;
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            map[source] = copy;
            copy.SetActive(source.activeSelf);
            if (source.transform.GetType() != typeof(Transform)) copy.AddComponent(source.transform.GetType());
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.LiveComponents.ToArray())
            {
                if (c is Transform) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.Attach(copy);
                map[c] = clone;
                ComponentAdded(clone);
            }
            foreach (Transform child in source.transform.children.ToArray())
                CloneHierarchy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        private static readonly string[] bookkeeping = { "instanceId", "destroyed", "owner", "awoken", "started", "pendingAwake" };

        /// <summary>Copies what the engine would serialize: the stand-in's own state, and a script's public and [SerializeField] fields.
        /// References into the cloned hierarchy point at the clones.</summary>
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Readonly fields keep what the clone's constructor made, so a cloned Animator
                    // starts with empty parameter tables; the bookkeeping names keep the clone's
                    // own lifecycle state.
                    if (bookkeeping.Contains(f.Name) || f.IsInitOnly) continue;
                    if (!engineType && !IsSerialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
            }
        }

        /// <summary>As the engine's serializer does for a new script: serialized fields left null get an empty string, array or
        /// list, or a new instance of their serializable class.</summary>
        private static void InitializeSerializedFields(object target, int depth)
        {
            if (depth > 7 || target.GetType().Assembly == typeof(Object).Assembly) return;
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.IsInitOnly || f.GetValue(target) != null) continue;
                    Type type = f.FieldType;
                    object value = null;
                    if (type == typeof(string)) value = "";
                    else if (type.IsArray && type.GetArrayRank() == 1) value = Array.CreateInstance(type.GetElementType(), 0);
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(type);
                    else if (type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                             && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        value = Activator.CreateInstance(type);
                        InitializeSerializedFields(value, depth + 1);
                    }
                    if (value != null) f.SetValue(target, value);
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
            => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Array array when depth < 8:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                    return newArray;
                case IList list when depth < 8 && value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map, depth + 1));
                    return newList;
            }
            Type type = value.GetType();
            // Value types are shared as they are. A [Serializable] class is copied field by field
            // without running its constructor, while other classes and delegates are shared, and
            // so is anything past depth 8.
            if (type.IsValueType || depth >= 8 || !type.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(type)) return value;
            object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
            return copy;
        }

        // ---- coroutines ----

        private enum Phase { FixedUpdate, Update, EndOfFrame }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.Owner == owner && !c.Finished && which(c)).ToArray()) co.Finished = true;
            coroutines.RemoveAll(c => c.Finished);
        }

        private static void Advance(Coroutine co)
        {
            while (!co.Finished)
            {
                IEnumerator top = co.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.Finished = true;
                    return;
                }
                if (co.Finished) return;
                if (!moved)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0) co.Finished = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.Stack.Push(nested);
                    continue;
                }
                co.Wait(current);
                return;
            }
        }

        private static bool Ready(Coroutine co, Phase phase)
        {
            object wait = co.Waiting;
            switch (wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.FixedUpdate;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
            }
            if (phase != Phase.Update) return false;
            switch (wait)
            {
                case WaitForSeconds _: return Time.time >= co.WaitUntilTime;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.Finished;
                // yield return null, or any other value, resumes in the Update phase of a later
                // frame than the one it yielded in.
                default: return Time.frameCount > co.WaitFrame;
            }
        }

        private static void RunCoroutines(Phase phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.Finished || co.Owner.destroyed) { co.Finished = true; continue; }
                if (Ready(co, phase)) Advance(co);
            }
            coroutines.RemoveAll(c => c.Finished);
        }

        // ---- invoke ----

        private sealed class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Repeat;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
            => invokes.Add(new Invocation { Owner = owner, Method = method, Time = UnityEngine.Time.time + time, Repeat = repeat });

        internal static void CancelInvokes(MonoBehaviour owner, string method)
            => invokes.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method));

        internal static bool IsInvoking(MonoBehaviour owner, string method)
            => invokes.Any(i => i.Owner == (object)owner && i.Method == method);

        private static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.Owner.destroyed) { invokes.Remove(inv); continue; }
                // An invoke cancelled by a method called earlier in this pass is no longer listed
                // and is skipped; a repeating one advances by one period, so it is called at most
                // once per frame.
                if (Time.time < inv.Time || !invokes.Contains(inv)) continue;
                if (inv.Repeat > 0f) inv.Time += inv.Repeat;
                else invokes.Remove(inv);
                Messages.Send(inv.Owner, inv.Method);
            }
        }
    }
}
