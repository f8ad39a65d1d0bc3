// Stand-in for the Unity engine's 2D physics (Collider2D, Box/Circle/PolygonCollider2D): plain C#, world shapes, scale counted, rotation not.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        static int _n;
        internal static readonly List<Collider2D> All = new List<Collider2D>();
        internal readonly int id = ++_n;
        public Collider2D() { All.Add(this); }

        /// <summary>
        /// Points are scaled by lossyScale around the transform position; there is no offset
        /// property, which Unity colliders have.
        /// </summary>
        internal Vector2 World(float px, float py)
        {
            var s = transform.lossyScale; var p = transform.position;
            return new Vector2(p.x + px * s.x, p.y + py * s.y);
        }
        // World polygon, or null for a circle (centre World(0,0), radius Radius()).
        internal virtual Vector2[] Poly() => new Vector2[0];
        internal virtual float Radius() => 0;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2[] Poly()
        {
            float x = size.x / 2, y = size.y / 2;
            return new[] { World(-x, -y), World(x, -y), World(x, y), World(-x, y) };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2[] Poly() => null;
        internal override float Radius() { var s = transform.lossyScale; return radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y)); }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-.5f, -.5f), new Vector2(.5f, -.5f), new Vector2(.5f, .5f), new Vector2(-.5f, .5f) };
        internal override Vector2[] Poly()
        {
            var r = new Vector2[points.Length];
            for (int i = 0; i < r.Length; i++) r[i] = World(points[i].x, points[i].y);
            return r;
        }
    }
}
