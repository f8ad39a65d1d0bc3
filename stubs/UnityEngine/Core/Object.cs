// Stand-in for the Unity engine (UnityEngine.Object): plain C#, Unity's null, Instantiate, Destroy, finding objects.
using System;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";
        internal virtual Object Named => this;
        public string name { get => Named._name; set => Named._name = value; }

        // Unity's null: a destroyed object equals null.
        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        /// <summary>
        /// A destroyed object's Equals(null) gives false here, unlike Unity, whose Equals follows
        /// the same destroyed-equals-null rule as ==.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Writes the short type name, unlike Unity, which writes the namespace-qualified one, as
        /// in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object => Loop.Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Loop.Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
            => Loop.Clone(original, parent, instantiateInWorldSpace, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Loop.Clone(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => Loop.Clone(original, parent, true, (position, rotation));

        // At the end of the frame, or t seconds later.
        public static void Destroy(Object obj, float t = 0f) { if (!Dead(obj)) Loop.Doomed.Add((obj, Loop.T + t)); }
        public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g is null) return;
            if (g.transform.parent is null) g.ddol = true; // a child goes with its parent
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (var g in Loop.Objects)
                if (!g.dying && g.activeInHierarchy)
                {
                    if (type.IsInstanceOfType(g)) return g;
                    foreach (var c in g.comps) if (type.IsInstanceOfType(c)) return c;
                }
            return null;
        }
    }
}
