// Stand-in for the Unity engine (AudioSource, AudioClip): silent; a sound "plays" for its clip's length of Time.time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length = 1f) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool _playing;
        float _start;

        public bool isPlaying => (_playing && clip != null && (loop || Time.time - _start < clip.length));

        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy) { Debug.LogWarning($"{name}: a switched-off AudioSource plays nothing"); return; }
            _playing = true;
            _start = Time.time;
        }

        public void Stop() { _playing = false; }
    }
}
