// Stand-in for the Unity engine (ParticleSystem): plays nothing, keeps Play/Stop state and the shape radius.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] float m_ShapeRadius = 1f;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public ShapeModule shape => new ShapeModule(this);

        // A struct as in Unity, but its setters write into the system it came from.
        public struct ShapeModule
        {
            readonly ParticleSystem _ps;
            internal ShapeModule(ParticleSystem ps) { _ps = ps; }
            public float radius { get => _ps.m_ShapeRadius; set => _ps.m_ShapeRadius = value; }
        }
    }
}
