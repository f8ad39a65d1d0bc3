// Stand-in for the DragonBones runtime (UnityArmatureComponent, Animation, events): plain C#, no bones drawn;
// each armature holds named animations (length, default play times) that the scene declares with AddAnimation.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public class EventObject
    {
        public const string COMPLETE = "complete";
        public string type;
        public AnimationState animationState;
    }

    [Serializable]
    public class AnimationData
    {
        public string name;
        public float duration;
        public int playTimes;
    }

    public class AnimationState
    {
        public string name;
        public float totalTime;
        public int playTimes; // 0 = forever
        internal float time;
        internal bool playing, done;
        public bool isPlaying => playing && !done;
        public bool isCompleted => done;
        public float currentTime => done ? totalTime : totalTime > 0 ? time % totalTime : 0;
    }

    public class Animation
    {
        readonly UnityArmatureComponent _armature;
        internal Animation(UnityArmatureComponent armature) { _armature = armature; }

        public float timeScale = 1;
        public AnimationState lastAnimationState { get; private set; }
        public List<string> animationNames => _armature._animations.ConvertAll(a => a.name);

        // A new state each call, replacing the one before; playTimes -1 = the animation's own.
        AnimationState Go(string name, int playTimes, float time, bool byProgress, bool play)
        {
            var a = _armature._animations.Find(x => x.name == name);
            if (a == null) { Debug.LogWarning("Non-existent animation: " + name); return null; }
            return lastAnimationState = new AnimationState
            {
                name = name, totalTime = a.duration, playTimes = playTimes < 0 ? a.playTimes : playTimes,
                time = Math.Max(byProgress ? time * a.duration : time, 0), playing = play
            };
        }

        public AnimationState Play(string animationName, int playTimes = -1) => Go(animationName, playTimes, 0, false, true);
        public AnimationState GotoAndPlayByProgress(string animationName, float progress = 0, int playTimes = -1) => Go(animationName, playTimes, progress, true, true);
        public AnimationState GotoAndStopByProgress(string animationName, float progress = 0) => Go(animationName, 1, progress, true, false);
        public AnimationState GotoAndStopByTime(string animationName, float time = 0) => Go(animationName, 1, time, false, false);

        public void Stop(string animationName = null)
        {
            var s = lastAnimationState;
            if (s != null && (animationName == null || s.name == animationName)) s.playing = false;
        }

        // A state at the end of its play times (played there, or put there stopped) completes once.
        internal void Advance(float dt)
        {
            var s = lastAnimationState;
            if (s == null || s.done) return;
            if (s.playing) s.time += dt * timeScale;
            if (s.playTimes <= 0 || s.time < s.totalTime * s.playTimes) return;
            s.time = s.totalTime * s.playTimes;
            s.done = true;
            // Only the complete event is ever sent here. DragonBones also sends start,
            // loop-complete and frame events, which listeners never receive from this stub.
            _armature.Dispatch(new EventObject { type = EventObject.COMPLETE, animationState = s });
        }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        [SerializeField] internal List<AnimationData> _animations = new List<AnimationData>();
        Animation _animation;
        readonly Dictionary<string, ListenerDelegate<EventObject>> _listeners = new Dictionary<string, ListenerDelegate<EventObject>>();

        public Animation animation => _animation ??= new Animation(this);

        // Host API: declares an animation of this armature (replacing one of that name).
        public void AddAnimation(string name, float length, int playTimes = 1)
        {
            _animations.RemoveAll(a => a.name == name);
            _animations.Add(new AnimationData { name = name, duration = length, playTimes = playTimes });
        }

        public void AddDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            _listeners.TryGetValue(type, out var l);
            if (l == null || Array.IndexOf(l.GetInvocationList(), listener) < 0) _listeners[type] = l + listener;
        }

        public void RemoveDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            if (_listeners.TryGetValue(type, out var l)) _listeners[type] = l - listener;
        }

        public void AddEventListener(string type, ListenerDelegate<EventObject> listener) => AddDBEventListener(type, listener);
        public void RemoveEventListener(string type, ListenerDelegate<EventObject> listener) => RemoveDBEventListener(type, listener);

        internal void Dispatch(EventObject e)
        {
            if (_listeners.TryGetValue(e.type, out var l) && l != null) l(e.type, e);
        }

        void Update() => animation.Advance(Time.deltaTime);
    }
}
