// Stand-in for DOTween (DG.Tweening): plain C#, only the tweens the game's scripts start; linear, run by a driver object.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
    // The driver: made on first use on a DontDestroyOnLoad object, steps the tweens in its Update.
    public class TweenDriver : MonoBehaviour
    {
        static TweenDriver _i;
        readonly List<Tween> _tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            if (_i == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                _i = go.AddComponent<TweenDriver>();
            }
            t.frame = Time.frameCount;
            _i._tweens.Add(t);
            return t;
        }

        void Update()
        {
            foreach (var t in _tweens.ToArray())
            {
                if (t.frame == Time.frameCount) continue; // starts the frame after it was made
                if (t.killed || t.target == null) { _tweens.Remove(t); continue; }
                if (!t.Step(Time.deltaTime)) continue;
                _tweens.Remove(t);
                t.killed = true;
                try { t.onComplete?.Invoke(); } catch (Exception e) { Debug.LogError(e.ToString()); }
            }
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    // Only so that `using DG.Tweening.Plugins.Options;` compiles; no option is read.
    public struct VectorOptions { }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        public TweenCallback onComplete;
        internal Object target;
        internal float duration, elapsed;
        internal int loops = 1, frame;
        internal bool started, killed;
        internal Action begin;
        internal Action<float> apply;

        // Applies progress 0..1 of the current loop; true when all loops are done.
        internal bool Step(float dt)
        {
            if (!started) { started = true; begin(); }
            elapsed += dt;
            if (loops > 0 && elapsed >= duration * loops) { apply(1); return true; }
            apply(duration > 0 ? elapsed % duration / duration : 1);
            return false;
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : Math.Max(loops, -1);
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t) { if (t != null) t.killed = true; }
    }

    public static class ShortcutExtensions
    {
        // at(start, p) is the value at progress p; the start value is read when the tween first runs.
        static Tweener Go<T>(Object o, Func<T> get, Action<T> set, float d, Func<T, float, T> at)
        {
            T s = default;
            var t = new Tweener { target = o, duration = d };
            t.begin = () => s = get();
            t.apply = p => set(at(s, p));
            return TweenDriver.Add(t);
        }
        /// <summary>
        /// Every tween here moves linearly, unlike DOTween, whose default ease is OutQuad.
        /// </summary>
        static Tweener F(Object o, Func<float> g, Action<float> s, float e, float d) => Go(o, g, s, d, (a, p) => a + (e - a) * p);
        static Tweener V(Object o, Func<Vector3> g, Action<Vector3> s, Vector3 e, float d) => Go(o, g, s, d, (a, p) => a + (e - a) * p);
        static float Near(float x) { x %= 360; return x > 180 ? x - 360 : x < -180 ? x + 360 : x; }

        // Punch: half-waves of falling size around the start, the backswings scaled by elasticity.
        static Vector3 Punch(Vector3 punch, float p, int vibrato, float elasticity)
        {
            float s = MathF.Sin(p * MathF.PI * Math.Max(vibrato, 1)) * (1 - p);
            return punch * (s < 0 ? s * elasticity : s);
        }
        // Shake: a fixed (not random) wobble on each axis, back to zero at the end.
        static Vector3 Shake(float p, float strength, int v, bool fadeOut)
        {
            float k = p >= 1 ? 0 : fadeOut ? 1 - p : 1, w = p * Math.Max(v, 1);
            return new Vector3(MathF.Sin(w * 7.3f), MathF.Sin(w * 5.9f + 1), MathF.Sin(w * 4.1f + 2)) * (strength * k);
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => V(t, () => t.position, v => t.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration) => F(t, () => t.position.x, x => { var v = t.position; v.x = x; t.position = v; }, endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) => F(t, () => t.position.y, y => { var v = t.position; v.y = y; t.position = v; }, endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) => V(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) => F(t, () => t.localPosition.x, x => { var v = t.localPosition; v.x = x; t.localPosition = v; }, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) => F(t, () => t.localPosition.y, y => { var v = t.localPosition; v.y = y; t.localPosition = v; }, endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => V(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        // The short way round on each axis, as DOTween's RotateMode.Fast.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            Go(t, () => t.eulerAngles, v => t.eulerAngles = v, duration, (a, p) => a + new Vector3(Near(endValue.x - a.x), Near(endValue.y - a.y), Near(endValue.z - a.z)) * p);
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Go(t, () => t.localPosition, v => t.localPosition = v, duration, (a, p) => a + Punch(punch, p, vibrato, elasticity));
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Go(t, () => t.localScale, v => t.localScale = v, duration, (a, p) => a + Punch(punch, p, vibrato, elasticity));
        /// <summary>
        /// randomness is ignored here, whereas DOTween uses it to vary the shake direction, so its
        /// shakes do not repeat exactly as these do.
        /// </summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Go(t, () => t.localScale, v => t.localScale = v, duration, (a, p) => a + Shake(p, strength, vibrato, fadeOut));
        public static Tweener DOOrthoSize(this Camera c, float endValue, float duration) => F(c, () => c.orthographicSize, x => c.orthographicSize = x, endValue, duration);
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration) => F(t, () => t.anchoredPosition.x, x => { var v = t.anchoredPosition; v.x = x; t.anchoredPosition = v; }, endValue, duration);
        public static Tweener DOFade(this UnityEngine.UI.Graphic g, float endValue, float duration) => F(g, () => g.color.a, x => { var c = g.color; c.a = x; g.color = c; }, endValue, duration);
    }
}
