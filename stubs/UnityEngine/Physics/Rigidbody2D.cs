// Stand-in for the Unity engine's 2D physics (Rigidbody2D): plain C#, gravity and velocity only, no collision response.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1;
        internal static readonly List<Rigidbody2D> All = new List<Rigidbody2D>();
        public Rigidbody2D() { All.Add(this); }

        // The force acts over one fixed step (0.02 s) on a body of mass 1.
        public void AddForce(Vector2 force)
        {
            velocity = new Vector2(velocity.x + force.x * 0.02f, velocity.y + force.y * 0.02f);
        }
    }
}
