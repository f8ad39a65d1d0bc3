// Stand-in for the Unity engine's 2D physics (Rigidbody2D, ForceMode2D): plain C#, gravity and velocity only, no collision response.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1, mass = 1;
        internal static readonly List<Rigidbody2D> All = new List<Rigidbody2D>();
        public Rigidbody2D() { All.Add(this); }

        // Force acts over one fixed step (0.02 s), Impulse at once.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            float k = (mode == ForceMode2D.Force ? 0.02f : 1f) / mass;
            velocity = new Vector2(velocity.x + force.x * k, velocity.y + force.y * k);
        }
    }
}
