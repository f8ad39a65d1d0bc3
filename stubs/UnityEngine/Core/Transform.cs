// Stand-in for the Unity engine (UnityEngine.Transform, RectTransform): plain C#, local TRS with float quaternions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{

    public class Transform : Component
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform par;
        internal List<Transform> kids = new List<Transform>();
        internal Transform() { }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = N(value); }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position { get => par is null ? lp : par.ToWorld(lp); set => lp = par is null ? value : par.ToLocal(value); }
        public Quaternion rotation { get => par is null ? lr : par.rotation * lr; set => lr = N(par is null ? value : Quaternion.Inverse(par.rotation) * value); }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => par is null ? ls : Vector3.Scale(par.lossyScale, ls);

        public Transform parent { get => par; set => SetParent(value); }
        public int childCount => kids.Count;
        /// <summary>
        /// A bad index throws the list's ArgumentOutOfRangeException here, unlike Unity, which
        /// throws a UnityException for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) => kids[index];
        public Transform Find(string n)
        {
            var t = this;
            foreach (var s in n.Split('/')) if ((t = t.kids.Find(k => k.name == s)) is null) return null;
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, par)) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            Attach(p);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                ls = p is null ? ws : Div(ws, p.lossyScale);
            }
            if (!(p is null) && p.go.prefab) Loop.MakePrefab(go);
            Loop.Refresh(go);
        }

        // Both in the object's own axes.
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(Vector3 eulers) => localRotation = lr * Quaternion.Euler(eulers);
        public void Rotate(Vector3 axis, float angle) => localRotation = lr * Quaternion.AngleAxis(angle, axis);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        Vector3 ToWorld(Vector3 p) { var x = lp + lr * Vector3.Scale(ls, p); return par is null ? x : par.ToWorld(x); }
        Vector3 ToLocal(Vector3 w) => Div(Quaternion.Inverse(lr) * ((par is null ? w : par.ToLocal(w)) - lp), ls);
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        static Quaternion N(Quaternion q)
        {
            float m = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m > 0 ? new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m) : Quaternion.identity;
        }

        internal void Attach(Transform p) { par?.kids.Remove(this); par = p; p?.kids.Add(this); }
        // Takes the place of another transform (RectTransform added to a GameObject).
        internal void Take(Transform o)
        {
            lp = o.lp; lr = o.lr; ls = o.ls; par = o.par; kids = o.kids;
            foreach (var k in kids) k.par = this;
            if (!(par is null)) par.kids[par.kids.IndexOf(o)] = this;
        }
    }

    public class RectTransform : Transform
    {
        internal RectTransform() { }
        /// <summary>
        /// Reads and writes local x and y directly, unlike Unity, which measures anchoredPosition
        /// from the anchor reference point, so the two agree only when that point sits at the
        /// parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
    }
}
