// Stand-in for the Unity engine's player loop: messages, activation, coroutines, Invoke, Destroy, Instantiate, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner; internal IEnumerator e; internal object wait; internal int frame; internal double due; internal bool done;
    }

    internal static class Loop
    {
        public static List<GameObject> Objects = new List<GameObject>();   // live scene objects, creation order
        internal static List<MonoBehaviour> Behs = new List<MonoBehaviour>();
        internal static List<Component> Pending = new List<Component>();   // made while building
        internal static int Defer;
        internal static List<Coroutine> Cos = new List<Coroutine>();
        internal class Inv { public MonoBehaviour b; public string m; public double due; public float rep; }
        internal static List<Inv> Invokes = new List<Inv>();
        internal static List<(Object o, double at)> Doomed = new List<(Object, double)>();
        internal static List<GameObject> Prefabs = new List<GameObject>();
        internal static double T;           // Time.time, kept in double
        internal static string LoadNext;
        const double Eps = 1e-6;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // ---- messages
        static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Method(Type t, string m)
        {
            if (Methods.TryGetValue((t, m), out var r)) return r;
            for (var b = t; r == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
                r = b.GetMethods(All).FirstOrDefault(x => x.Name == m && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
            return Methods[(t, m)] = r;
        }
        // Calls a message if the type has it; an exception is logged as an error and the frame goes on.
        internal static bool Call(Component c, string m, object arg = null)
        {
            var f = Method(c.GetType(), m);
            if (f == null) return false;
            try
            {
                var r = f.Invoke(c, BindingFlags.DoNotWrapExceptions, null, f.GetParameters().Length == 0 ? null : new[] { arg }, null);
                // Here any message that returns an IEnumerator runs as a coroutine; Unity does
                // this for Start and some event messages, but not for Awake or Update.
                if (r is IEnumerator e && c is MonoBehaviour b) StartCo(b, e); // IEnumerator Start() etc.
            }
            catch (Exception e) { Error(e); }
            return true;
        }
        internal static void Error(Exception e)
        {
            var st = (e.StackTrace ?? "").Split('\n').TakeWhile(l => !l.Contains("InvokeStub_") && !l.Contains(" System.Reflection."));
            Debug.LogError($"{e.GetType().Name}: {e.Message}\n{string.Join("\n", st)}".TrimEnd());
        }
        public static void SendMessage(GameObject go, string method, object arg)
        {
            foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour) Send(c, method, arg);
        }
        public static void Send(Component c, string method, object arg)
        {
            if (!c.destroyed && (!(c is Behaviour b) || b.en)) Call(c, method, arg);
        }

        // ---- activation: Awake at first activation, OnEnable/OnDisable as enabled && activeInHierarchy changes
        internal static void Made(Component c)
        {
            if (c.go.prefab) return;
            if (c is MonoBehaviour b) Behs.Add(b);
            if (Defer > 0) Pending.Add(c);
        }
        internal static void Wake(Component c)
        {
            if (Defer > 0 || !(c is MonoBehaviour b) || b.destroyed || b.go.prefab || b.go.dying) return;
            if (!b.awoken && b.go.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
            bool act = b.go.activeInHierarchy, live = act && b.en && !b.destroyed;
            if (live && !b.live) { b.live = true; Call(b, "OnEnable"); }
            else if (!live && b.live) { b.live = false; Call(b, "OnDisable"); }
            if (!act) Cos.RemoveAll(k => ReferenceEquals(k.owner, b)); // coroutines stop with their object
        }
        internal static void Refresh(GameObject g)
        {
            if (Defer > 0) return;
            foreach (var c in g.comps.ToArray()) Wake(c);
            foreach (var t in g.transform.kids.ToArray()) Refresh(t.gameObject);
        }
        internal static void Build(Action build)
        {
            Defer++;
            try { build(); }
            finally
            {
                if (--Defer == 0)
                {
                    var p = Pending.ToArray(); Pending.Clear();
                    foreach (var c in p) Wake(c);
                    foreach (var g in Objects.ToArray()) if (g.transform.parent is null) Refresh(g);
                }
            }
        }
        static void Tree(GameObject g, List<GameObject> all) { all.Add(g); foreach (var k in g.transform.kids) Tree(k.gameObject, all); }
        internal static void MakePrefab(GameObject go)
        {
            var all = new List<GameObject>(); Tree(go, all);
            foreach (var g in all)
            {
                g.prefab = true; Objects.Remove(g);
                foreach (var c in g.comps) if (c is MonoBehaviour b) { Behs.Remove(b); b.live = false; Forget(b); b.destroyed = false; }
            }
            Pending.RemoveAll(c => c.go.prefab);
        }

        // ---- destroy
        internal static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                if (g.prefab) return;
                var all = new List<GameObject>(); Tree(g, all);
                foreach (var x in all) x.dying = true;
                foreach (var x in all) foreach (var c in x.comps.ToArray()) if (c is MonoBehaviour b && b.live) { b.live = false; Call(b, "OnDisable"); }
                foreach (var x in all) foreach (var c in x.comps.ToArray()) if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
                foreach (var x in all) { foreach (var c in x.comps) Forget(c); x.destroyed = true; Objects.Remove(x); }
                g.transform.Attach(null);
            }
            else if (o is Component c)
            {
                if (c.go.prefab) return;
                if (c is MonoBehaviour b) { if (b.live) { b.live = false; Call(b, "OnDisable"); } if (b.awoken) Call(b, "OnDestroy"); }
                c.go.comps.Remove(c); Forget(c);
            }
            else o.destroyed = true;
        }
        static void Forget(Component c)
        {
            c.destroyed = true;
            if (!(c is MonoBehaviour b)) return;
            Behs.Remove(b);
            Cos.RemoveAll(k => ReferenceEquals(k.owner, b));
            Invokes.RemoveAll(i => ReferenceEquals(i.b, b));
        }

        // ---- coroutines: in start order; nothing resumes in the frame it yielded
        internal static Coroutine StartCo(MonoBehaviour b, IEnumerator e)
        {
            if (!b.go.activeInHierarchy) { Debug.LogError($"{b.name} is switched off: its coroutine does not start"); return null; }
            var k = new Coroutine { owner = b, e = e };
            Cos.Add(k);
            Advance(k);
            return k;
        }
        static void Advance(Coroutine k)
        {
            for (;;)
            {
                bool more;
                try { more = k.e.MoveNext(); }
                catch (Exception e) { Error(e); more = false; }
                if (!more) { Finish(k); return; }
                var y = k.e.Current;
                if (y is IEnumerator ie) y = StartCo(k.owner, ie);
                if (y is Coroutine c && c.done) continue;
                k.wait = y; k.frame = Time.frameCount; k.due = T + (y is WaitForSeconds w ? w.s : 0);
                return;
            }
        }
        static void Finish(Coroutine k)
        {
            k.done = true; Cos.Remove(k);
            foreach (var p in Cos.ToArray()) if (ReferenceEquals(p.wait, k) && Cos.Contains(p)) Advance(p);
        }
        static bool Due(Coroutine k) => k.frame < Time.frameCount && (k.wait is Coroutine c ? c.done : T + Eps >= k.due);

        // ---- the frame
        internal static void Frame(float dt)
        {
            Time.frameCount++; Time.deltaTime = dt * Time.timeScale; T += Time.deltaTime;
            Input.Step();
            for (bool any = true; any;)
            {
                any = false;
                foreach (var b in Behs.ToArray()) if (b.live && !b.started && !b.destroyed) { b.started = any = true; Call(b, "Start"); }
            }
            Physics2D.Step(dt);
            Each("Update");
            foreach (var i in Invokes.OrderBy(x => x.due).ToArray())
                if (Invokes.Contains(i) && i.due <= T + Eps)
                {
                    if (i.rep > 0) i.due += i.rep; else Invokes.Remove(i);
                    if (!Call(i.b, i.m)) Debug.LogError($"Invoke: {i.b.GetType().Name} has no method {i.m}");
                }
            foreach (var k in Cos.ToArray()) if (Cos.Contains(k) && Due(k)) Advance(k);
            Each("LateUpdate");
            for (int i; (i = Doomed.FindIndex(d => d.at <= T + Eps)) >= 0;) { var o = Doomed[i].o; Doomed.RemoveAt(i); Kill(o); }
            if (LoadNext != null)
            {
                var n = LoadNext; LoadNext = null;
                foreach (var g in Objects.ToArray()) if (g.transform.parent is null && !g.ddol) Kill(g);
                SceneManager.active = n;
                Build(() => SceneManager.Loaded(n));
            }
        }
        static void Each(string m) { foreach (var b in Behs.ToArray()) if (b.live && b.started && !b.destroyed) Call(b, m); }

        // ---- Instantiate: copies the hierarchy, then the serialized fields with references into it remapped
        internal static T Clone<T>(T original, Transform parent, bool world, (Vector3, Quaternion)? at) where T : Object
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null) throw new ArgumentException("Instantiate: the object to instantiate is null or not a GameObject/Component.");
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var g = Copy(src, map, pairs);
            g.name = src.name + "(Clone)";
            foreach (var (a, b) in pairs) CopyFields(a, b, map, 0);
            var t = g.transform;
            if (parent is null || world) { t.lp = src.transform.position; t.lr = src.transform.rotation; }
            Defer++; // Awake sees the final place
            try
            {
                if (!(parent is null)) t.SetParent(parent, world);
                if (at is (Vector3 p, Quaternion r)) { t.position = p; t.rotation = r; }
            }
            finally { Defer--; }
            Refresh(g);
            return (T)map[original];
        }
        static GameObject Copy(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, self = s.self };
            map[s] = g;
            var st = s.transform;
            var t = (Transform)g.Add(st.GetType());
            t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
            map[st] = t;
            foreach (var c in s.comps)
            {
                if (c is Transform) continue;
                var n = g.Add(c.GetType());
                if (n is Behaviour nb) nb.en = ((Behaviour)c).en;
                map[c] = n; pairs.Add((c, n));
            }
            foreach (var k in st.kids) Copy(k.gameObject, map, pairs).transform.Attach(t);
            return g;
        }

        static readonly object Skip = new object();
        static IEnumerable<FieldInfo> Serialized(Type t)
        {
            for (; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                    && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && !f.IsLiteral)
                        yield return f;
        }
        static void CopyFields(object s, object d, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Serialized(s.GetType())) { var v = Val(f.GetValue(s), f.FieldType, map, depth); if (v != Skip) f.SetValue(d, v); }
        }
        static object Val(object v, Type ft, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return typeof(Delegate).IsAssignableFrom(ft) ? Skip : null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var x = Val(a.GetValue(i), t.GetElementType(), map, depth); if (x == Skip) return Skip; r.SetValue(x, i); }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var x = Val(e, t.GetGenericArguments()[0], map, depth); if (x == Skip) return Skip; r.Add(x); }
                return r;
            }
            // Nested serializable classes are copied only eight levels deep in this stub; Unity's
            // serialization depth limit is ten.
            if (depth < 8 && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true)
            {
                var r = Activator.CreateInstance(t, true);
                CopyFields(v, r, map, depth + 1);
                return r;
            }
            return Skip;
        }
        // Unity's serialized defaults for a new component: strings "", arrays and lists empty.
        internal static void Fill(Component c)
        {
            // A null field of a [Serializable] class type stays null in this stub, where Unity
            // creates an instance for it.
            foreach (var f in Serialized(c.GetType()))
                if (f.GetValue(c) == null)
                {
                    var t = f.FieldType;
                    if (t == typeof(string)) f.SetValue(c, "");
                    else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                }
        }
    }
}
