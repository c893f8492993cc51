// Stand-in for the Unity engine's player loop: the objects that exist, their messages (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, Destroy,
// Instantiate and scene loading. Not Unity: StandIn.Host drives it a frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every object and drives them one frame at a time. It gives each behaviour its first
    /// Start, then steps physics and mouse messages, then sends Update, then runs due invokes and
    /// coroutines, samples animations and sends LateUpdate. At the end of the frame it runs due
    /// destroys and any pending scene load. Activation, destruction and instantiation all raise
    /// version, so the cached lists of live behaviours and colliders are rebuilt on the next use.
    /// While deferring is above zero, Awake and OnEnable are held back until Build or Instantiate
    /// has wired the new hierarchy.
    /// </summary>
    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, double at)> toDestroy = new List<(Object, double)>();
        internal static Scene? pendingScene;
        internal static int frame;
        /// <summary>Goes up whenever an object or component comes, goes, or is switched on or off; the caches below follow it.</summary>
        internal static int version;
        static (int version, List<MonoBehaviour> list) liveBehaviours = (-1, null);
        static int deferring;
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        internal sealed class Invocation
        {
            internal readonly MonoBehaviour owner; internal readonly string method;
            internal readonly double at; internal readonly int frameAdded = frame;
            internal Invocation(MonoBehaviour o, string m, float delay) { owner = o; method = m; at = Time.now + delay; }
        }

        internal static void Register(GameObject go) { objects.Add(go); version++; }

        // ---- messages ----

        internal static MethodInfo[] Methods(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethod && list.All(o => o.GetBaseDefinition() != m.GetBaseDefinition())));
            return methods[(type, name)] = list.ToArray();
        }

        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            var all = Methods(type, name);
            if (arg == null) return all.FirstOrDefault(m => m.GetParameters().Length == 0) ?? all.FirstOrDefault(m => m.GetParameters().Length == 1);
            return all.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
        }

        /// <summary>Calls a message on one behaviour, with or without its argument; an exception is logged, as Unity does.</summary>
        internal static object Send(Component c, string name, object arg = null)
        {
            if (!(c is MonoBehaviour) || c.destroyed) return null;
            foreach (MethodInfo m in Methods(c.GetType(), name))
            {
                int n = m.GetParameters().Length;
                if (n > 1 || (n == 1 && (arg == null || !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))) continue;
                try { return m.Invoke(c, n == 1 ? new[] { arg } : null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            }
            return null;
        }

        internal static void SendToObject(GameObject go, string name, object arg = null)
        {
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour && c.live) Send(c, name, arg);
        }

        /// <summary>The value kept in the slot, made again once the world has changed since.</summary>
        internal static T Cached<T>(ref (int version, T value) slot, Func<T> make)
        {
            if (slot.version != version) slot = (version, make());
            return slot.value;
        }

        static List<MonoBehaviour> LiveBehaviours() =>
            Cached(ref liveBehaviours, () => objects.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.live).ToList());

        // ---- activation ----

        internal static void Refresh(GameObject go)
        {
            version++;
            if (deferring > 0 || go.destroyed) return;
            foreach (Component c in go.components.ToList()) RefreshComponent(c);
            foreach (Transform child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        internal static void RefreshComponent(Component c)
        {
            version++;
            if (deferring > 0 || c.destroyed) return;
            bool active = c.gameObject.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                if (c.destroyed) return;
            }
            bool live = active && (!(c is Behaviour b) || b.enabled);
            if (live && !c.live) { c.live = true; Send(c, "OnEnable"); }
            else if (!live && c.live) { c.live = false; Send(c, "OnDisable"); }
            if (!active)
                foreach (Coroutine co in coroutines.Where(co => co.owner == c)) co.stopped = true;
        }

        /// <summary>Runs a builder with Awake and OnEnable held back until it has wired every object, as a scene load does.</summary>
        internal static void Build(Action build)
        {
            int first = objects.Count;
            deferring++;
            try { build(); }
            finally { deferring--; }
            if (deferring == 0)
                foreach (GameObject go in objects.Skip(first).Where(g => g.transform.parent == null).ToList()) Refresh(go);
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner && which(c))) co.stopped = true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.Finished) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.stopped = true; continue; }
                if (co.Ready()) co.Step();
            }
            coroutines.RemoveAll(c => c.Finished);
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToList())
            {
                if (inv.frameAdded >= frame || Time.now < inv.at - 1e-6) continue;
                invokes.Remove(inv);
                if (inv.owner.destroyed) continue;
                MethodInfo m = FindMethod(inv.owner.GetType(), inv.method, null);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called."); continue; }
                try { m.Invoke(inv.owner, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        // ---- the frame ----

        internal static void Frame()
        {
            // No FixedUpdate message is sent, and physics steps once per frame with
            // Time.deltaTime; Unity runs FixedUpdate and physics on the fixed time step.
            frame++;
            foreach (MonoBehaviour b in LiveBehaviours()) StartIfNeeded(b);
            Physics.Simulate(Time.deltaTime);
            Physics.MouseMessages();
            foreach (MonoBehaviour b in LiveBehaviours())
            {
                StartIfNeeded(b);
                if (b.live) Send(b, "Update");
            }
            RunInvokes();
            RunCoroutines();
            foreach (GameObject go in objects.ToList())
                foreach (Animation a in go.components.OfType<Animation>().ToList()) a.Sample();
            foreach (MonoBehaviour b in LiveBehaviours()) if (b.started) Send(b, "LateUpdate");
            EndOfFrame();
        }

        static void StartIfNeeded(MonoBehaviour b)
        {
            if (b.started || !b.live) return;
            b.started = true;
            if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine, "Start");
        }

        static void EndOfFrame()
        {
            ProcessDestroys();
            if (pendingScene is Scene scene)
            {
                pendingScene = null;
                SceneManager.LoadNow(scene);
            }
        }

        // ---- destruction ----

        internal static void Destroy(Object obj, float delay)
        {
            if (!Object.IsNull(obj)) toDestroy.Add((obj, Time.now + delay));
        }

        internal static void ProcessDestroys()
        {
            foreach (var item in toDestroy.ToList())
            {
                if (Time.now < item.at - 1e-6) continue;
                toDestroy.Remove(item);
                DestroyNow(item.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            version++;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.parentTransform?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole GameObject here, whereas Unity refuses
                // to destroy a Transform and logs an error.
                if (c is Transform) DestroyNow(c.gameObject);
                else { DestroyComponent(c); c.gameObject.components.Remove(c); }
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.live) { c.live = false; Send(c, "OnDisable"); }
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
            if (c is MonoBehaviour b)
            {
                StopCoroutines(b, co => true);
                invokes.RemoveAll(i => i.owner == b);
            }
        }

        /// <summary>Destroys every object that is not kept across loads; with all set, every object.</summary>
        internal static void Clear(bool all)
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && (all || !g.dontDestroyOnLoad)).ToList()) DestroyNow(go);
            if (all) { objects.Clear(); version++; coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); pendingScene = null; frame = 0; }
        }

        // ---- finding ----

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in objects.ToList())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToList())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("Instantiate needs a GameObject or a Component");
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            deferring++;
            try
            {
                copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList()) if (pair.Value is Component c && !(c is Transform)) Remap(c, map);
                if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { deferring--; }
            Refresh(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.activeSelfState = source.activeSelfState;
            if (source.transform is RectTransform sr)
            {
                var r = Transform.MakeRect(copy);
                r.anchorMin = sr.anchorMin; r.anchorMax = sr.anchorMax;
            }
            copy.transform.CopyPlacement(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var cc = (Component)c.RawCopy();
                cc.destroyed = false; cc.awoken = false; cc.live = false; cc.started = false;
                cc.gameObject = copy;
                copy.components.Add(cc);
                cc.OnCopied();
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cg = CopyTree(child.gameObject, map);
                cg.transform.parentTransform = copy.transform;
                copy.transform.children.Add(cg.transform);
            }
            return copy;
        }

        /// <summary>Points the copy's references into the copied hierarchy at the copies, and gives it its own lists and arrays.</summary>
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            // Every instance field is remapped here, private ones included, and only arrays and
            // List<> get fresh copies, while other collections stay shared with the original.
            // Unity's Instantiate copies only serialized fields, so in Unity the fields it does
            // not serialize start at their defaults in the clone.
            for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o) { if (map.TryGetValue(o, out var n)) f.SetValue(c, n); }
                    else if (v is Array a)
                    {
                        var na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++)
                            if (na.GetValue(i) is Object e && map.TryGetValue(e, out var ne)) na.SetValue(ne, i);
                        f.SetValue(c, na);
                    }
                    else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var nl = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in list) nl.Add(e is Object eo && map.TryGetValue(eo, out var ne) ? ne : e);
                        f.SetValue(c, nl);
                    }
                }
        }
    }
}
