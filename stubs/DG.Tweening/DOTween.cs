// Stand-in for the DOTween tween library (DG.Tweening): a tween takes its target from its start value to its
// end value over its duration on the engine's frame loop (linear: the ease is taken and ignored), then calls
// its OnComplete once; Kill stops it. Only the members that src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutBounce, OutElastic, InOutQuad }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween
    {
        static readonly List<Tween> running = new List<Tween>();

        static Tween()
        {
            Engine.frameHooks.Add(Step);
            Engine.clearHooks.Add(running.Clear);
        }

        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal int startFrame;
        internal TweenCallback onComplete;
        internal Action<float> apply;
        public bool active { get; internal set; }

        internal void Begin()
        {
            startFrame = Time.frameCount;
            active = true;
            running.Add(this);
        }

        static void Step()
        {
            foreach (Tween t in running.ToList())
            {
                if (!t.active || t.startFrame == Time.frameCount) continue;
                if (t.target == null) { t.Stop(); continue; }
                t.elapsed += Time.deltaTime;
                float f = t.duration <= 0 ? 1 : Mathf.Clamp01(t.elapsed / t.duration);
                t.apply(f);
                if (f < 1) continue;
                t.Stop();
                if (t.onComplete != null) t.onComplete();
            }
        }

        internal void Stop()
        {
            active = false;
            running.Remove(this);
        }
    }

    public class Tweener : Tween
    {
        internal static Tweener To<T>(UnityEngine.Object target, T from, T to, Func<T, T, float, T> lerp, Action<T> set, float duration)
        {
            var t = new Tweener { target = target, duration = duration };
            t.apply = f => set(lerp(from, to, f));
            t.Begin();
            return t;
        }
    }

    public class TweenParams
    {
        internal Ease ease;
        public TweenParams SetEase(Ease ease, float? overshootOrAmplitude = null, float? period = null) { this.ease = ease; return this; }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>
        /// Returns the tween without reading tweenParams, while DOTween's SetAs copies the params'
        /// settings onto the tween.
        /// </summary>
        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween { return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            t.Stop();
            if (complete) { t.apply(1); if (t.onComplete != null) t.onComplete(); }
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return a + (b - a) * f; }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return Tweener.To(t, t.localScale, new Vector3(endValue, endValue, endValue), Lerp, v => t.localScale = v, duration);
        }
        /// <summary>
        /// snapping is ignored, while DOTween rounds the moved values to whole numbers when it is
        /// true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweener.To(t, t.position, endValue, Lerp, v => t.position = v, duration);
        }
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Tweener.To(t, t.position.x, endValue, Mathf.Lerp, x => t.position = new Vector3(x, t.position.y, t.position.z), duration);
        }
        /// <summary>
        /// mode is ignored, so every axis takes the shortest turn: going from 350 to 10 degrees
        /// starts at -10 and moves +20, while DOTween's FastBeyond360 can turn past 360.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = t.eulerAngles;
            for (int i = 0; i < 3; i++)
            {
                float d = (endValue[i] - from[i]) % 360f;
                if (d > 180f) d -= 360f; else if (d < -180f) d += 360f;
                from[i] = endValue[i] - d;
            }
            return Tweener.To(t, from, endValue, Lerp, v => t.eulerAngles = v, duration);
        }
    }

    public static class ShortcutExtensions43
    {
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return Tweener.To(r, r.color.a, endValue, Mathf.Lerp, a => r.color = new Color(r.color.r, r.color.g, r.color.b, a), duration);
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this UnityEngine.UI.Graphic g, float endValue, float duration)
        {
            return Tweener.To(g, g.color.a, endValue, Mathf.Lerp, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), duration);
        }
        /// <summary>Types the text in over the duration.</summary>
        public static Tweener DOText(this UnityEngine.UI.Text t, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // Rich text and scramble options are ignored, while DOTween keeps tags whole and can
            // show random characters before each letter appears.
            return Tweener.To(t, 0f, (float)endValue.Length, Mathf.Lerp, n => t.text = endValue.Substring(0, Mathf.FloorToInt(n)), duration);
        }
    }

    public enum ScrambleMode { None, All }
}
