// Stand-in for the Unity engine's 2D physics (Physics2D, RaycastHit2D, Collision2D, LayerMask): plain C#, overlap tests of world shapes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        [SerializeField] int _layers;
        public static implicit operator int(LayerMask m) => m._layers;
        public static implicit operator LayerMask(int v) => new LayerMask { _layers = v };
    }

    public struct RaycastHit2D
    {
        internal Collider2D c;
        public Collider2D collider => c;
        public static implicit operator bool(RaycastHit2D h) => h.c != null;
    }

    public class Collision2D
    {
        internal Collider2D c;
        public Collider2D collider => c;
        public GameObject gameObject => c.gameObject;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static Dictionary<long, (Collider2D a, Collider2D b, bool trig)> _touch = new Dictionary<long, (Collider2D, Collider2D, bool)>();
        static GameObject _mouse;
        static bool _held;

        // The game casts only camera rays (direction along z): the hit is the collider under origin,
        // nearest the camera (smallest transform z), then the one made last.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            // Direction and distance are ignored, unlike Unity, which casts along the direction up
            // to the distance; the hit also lacks Unity's point, normal and distance.
            Collider2D best = null;
            foreach (var c in Live())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && Contains(c, origin)
                    && (best == null || c.transform.position.z <= best.transform.position.z)) best = c;
            return new RaycastHit2D { c = best };
        }

        /// <summary>
        /// Hits come in creation order, unlike Unity, which sorts them by distance along the ray.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Live().FindAll(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Contains(c, origin)).ConvertAll(c => new RaycastHit2D { c = c }).ToArray();

        static List<Collider2D> Live()
        {
            var scene = new HashSet<GameObject>(Loop.Objects);
            Collider2D.All.RemoveAll(c => c == null);
            return Collider2D.All.FindAll(c => On(c) && scene.Contains(c.gameObject));
        }
        static bool On(Collider2D c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        internal static void Step(float dt)
        {
            var scene = new HashSet<GameObject>(Loop.Objects);
            Rigidbody2D.All.RemoveAll(r => r == null);
            // Only velocity, gravity and spin move bodies: nothing pushes overlapping colliders
            // apart, unlike Unity, which resolves contacts between non-trigger colliders.
            foreach (var r in Rigidbody2D.All.ToArray())
            {
                if (r == null || !r.gameObject.activeInHierarchy || !scene.Contains(r.gameObject)) continue;
                r.velocity = new Vector2(r.velocity.x, r.velocity.y - 9.81f * r.gravityScale * dt);
                r.transform.position += new Vector3(r.velocity.x * dt, r.velocity.y * dt, 0);
                if (r.angularVelocity != 0) r.transform.Rotate(Vector3.forward, r.angularVelocity * dt);
            }

            var live = Live();
            var now = new Dictionary<long, (Collider2D a, Collider2D b, bool trig)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    // Any overlapping pair gets messages, even with no Rigidbody2D on either
                    // object, unlike Unity, which needs one on at least one side.
                    if (!On(a) || !On(b) || !Overlap(a, b)) continue;
                    long k = (long)a.id << 32 | (uint)b.id;
                    bool old = _touch.TryGetValue(k, out var p);
                    bool trig = old ? p.trig : a.isTrigger || b.isTrigger;
                    now[k] = (a, b, trig);
                    Send(a, b, trig, old ? "Stay2D" : "Enter2D");
                }
            foreach (var kv in _touch)
                if (!now.ContainsKey(kv.Key)) Send(kv.Value.a, kv.Value.b, kv.Value.trig, "Exit2D");
            _touch = now;

            // Only OnMouseDown, OnMouseDrag and OnMouseUp are sent, unlike Unity, which also sends
            // OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseUpAsButton.
            if (Input.GetMouseButtonDown(0))
            {
                var cam = Camera.main;
                if (cam == null) return;
                var w = cam.ScreenToWorldPoint(Input.mousePosition);
                var h = Raycast(new Vector2(w.x, w.y), Vector2.zero);
                _held = h;
                if (_held) Msg(_mouse = h.collider.gameObject, "OnMouseDown", null);
            }
            else if (_held)
            {
                bool up = !Input.GetMouseButton(0) || Input.GetMouseButtonUp(0);
                Msg(_mouse, up ? "OnMouseUp" : "OnMouseDrag", null);
                if (up) { _held = false; _mouse = null; }
            }
        }

        static void Send(Collider2D a, Collider2D b, bool trig, string ev)
        {
            var m = (trig ? "OnTrigger" : "OnCollision") + ev;
            Msg(a.gameObject, m, trig ? b : (object)new Collision2D { c = b });
            Msg(b.gameObject, m, trig ? a : (object)new Collision2D { c = a });
        }
        static void Msg(GameObject g, string m, object arg) { if (g != null && g.activeInHierarchy) Loop.SendMessage(g, m, arg); }

        static bool Contains(Collider2D c, Vector2 q)
        {
            var p = c.Poly();
            return p == null ? Dist(c.World(0, 0), q) <= c.Radius() : In(p, q);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2[] p = a.Poly(), q = b.Poly();
            if (p == null && q == null) return Dist(a.World(0, 0), b.World(0, 0)) < a.Radius() + b.Radius();
            if (p == null) return Near(q, a.World(0, 0), a.Radius());
            if (q == null) return Near(p, b.World(0, 0), b.Radius());
            foreach (var v in p) if (In(q, v)) return true;
            foreach (var v in q) if (In(p, v)) return true;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
                for (int k = 0, l = q.Length - 1; k < q.Length; l = k++)
                    if (X(p[j], p[i], q[l]) * X(p[j], p[i], q[k]) < 0 && X(q[l], q[k], p[j]) * X(q[l], q[k], p[i]) < 0) return true;
            return false;
        }

        static float Dist(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        static float X(Vector2 a, Vector2 b, Vector2 c) => (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);

        static bool In(Vector2[] p, Vector2 q)
        {
            bool r = false;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
                if ((p[i].y > q.y) != (p[j].y > q.y) && q.x < (p[j].x - p[i].x) * (q.y - p[i].y) / (p[j].y - p[i].y) + p[i].x) r = !r;
            return r;
        }

        // Polygon and circle: centre inside, or an edge closer than the radius.
        static bool Near(Vector2[] p, Vector2 c, float r)
        {
            if (In(p, c)) return true;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
            {
                float dx = p[i].x - p[j].x, dy = p[i].y - p[j].y, l = dx * dx + dy * dy;
                float t = l > 0 ? Math.Clamp(((c.x - p[j].x) * dx + (c.y - p[j].y) * dy) / l, 0, 1) : 0;
                if (Dist(new Vector2(p[j].x + dx * t, p[j].y + dy * t), c) < r) return true;
            }
            return false;
        }
    }
}
