// Stand-in for the Unity engine (UnityEngine.GameObject, Component, Behaviour, MonoBehaviour): plain C#, only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, ddol, prefab, dying;
        Transform _t;

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            Attach(_t = new Transform());
            Loop.Objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => _t;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag in this stub, where Unity throws for a tag not defined
        /// in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public bool activeSelf => self;
        public bool activeInHierarchy => self && (_t.parent is null || _t.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { if (self == value) return; self = value; Loop.Refresh(this); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var q in r.types)
                    if (GetComponent(q) is null) AddComponent(q);
            var c = Add(type);
            Loop.Wake(c);
            return c;
        }

        // A new component without messages: Unity's serialized defaults, then registered.
        internal Component Add(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(_t)) return _t;
                var n = (Transform)Activator.CreateInstance(type, true); // e.g. a RectTransform replaces the Transform
                n.Take(_t);
                comps[comps.IndexOf(_t)] = n;
                n.go = this;
                _t.destroyed = true;
                return _t = n;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Loop.Fill(c);
            Attach(c);
            Loop.Made(c);
            return c;
        }
        void Attach(Component c) { c.go = this; comps.Add(c); }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => comps.Find(type.IsInstanceOfType);
        public T[] GetComponents<T>() { var r = new List<T>(); foreach (var c in comps) if (c is T t) r.Add(t); return r.ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            Walk(this, includeInactive, r);
            return r.ToArray();
        }
        static void Walk<T>(GameObject g, bool all, List<T> r)
        {
            if (!all && !g.activeInHierarchy) return;
            foreach (var c in g.comps) if (c is T t) r.Add(t);
            foreach (var k in g._t.kids) Walk(k.gameObject, all, r);
        }

        // Active scene objects only; a name may be a path "a/b".
        public static GameObject Find(string name)
        {
            var p = name.Trim('/').Split('/', 2);
            foreach (var g in Loop.Objects)
                if (!g.dying && g.activeInHierarchy && g.name == p[0])
                {
                    var t = p.Length == 1 ? g._t : g._t.Find(p[1]);
                    if (!(t is null) && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) { var a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
        /// <summary>
        /// An undefined tag gives an empty array here (and null from FindGameObjectWithTag), where
        /// Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
            => Loop.Objects.FindAll(g => !g.dying && g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        internal override Object Named => (Object)go ?? this;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool en = true;
        public bool enabled { get => en; set { if (en == value) return; en = value; Loop.Wake(this); } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started; // live: OnEnable sent, OnDisable not yet

        public void Invoke(string methodName, float time) => Loop.Invokes.Add(new Loop.Inv { b = this, m = methodName, due = Loop.T + time });
        /// <summary>
        /// A repeatRate of zero or less gives a single call in this stub, where Unity throws.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
            => Loop.Invokes.Add(new Loop.Inv { b = this, m = methodName, due = Loop.T + time, rep = repeatRate });

        public Coroutine StartCoroutine(IEnumerator routine) => Loop.StartCo(this, routine);
        public void StopAllCoroutines() => Loop.Cos.RemoveAll(k => ReferenceEquals(k.owner, this));
    }
}
