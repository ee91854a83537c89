// Stand-in for DOTween (DG.Tweening): the shortcut tweens the game calls (DOMoveX, DOLocalMoveY,
// DOScale, SpriteRenderer.DOFade), sequences (Append, Join), SetRelative, SetDelay and OnComplete.
// Tweens move their value linearly on scaled time in the frame step (Engine.OnFrame 30), from its
// value when they start (after the delay) to the end value, then call OnComplete. A tween starts
// counting with the frame after the one it was made in. A tween whose target was destroyed is
// killed without OnComplete; Engine.Reset kills them all.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float delay;
        internal bool relative;
        internal TweenCallback onComplete;
        internal bool complete, killed;
        internal double elapsed;
        internal readonly int createdFrame = Time.frameCount;

        /// <summary>The length from the tween's own start: delay plus run time.</summary>
        internal abstract double Span { get; }
        internal abstract bool TargetDestroyed { get; }

        /// <summary>Moves to the time t since the tween's own start.</summary>
        internal abstract void Goto(double t);

        internal void Finish()
        {
            complete = true;
            try { onComplete?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>Tweens one value, held as a Vector3 (a float uses x).</summary>
    public class Tweener : Tween
    {
        readonly Object target;
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3 endValue;
        readonly float duration;
        bool started;
        Vector3 from, to;

        internal Tweener(Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            this.target = target; this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration;
        }

        internal override double Span => delay + duration;
        internal override bool TargetDestroyed => !target;

        internal override void Goto(double t)
        {
            if (complete || t < delay) return;
            if (!started)
            {
                started = true;
                from = getter();
                to = relative ? from + endValue : endValue;
            }
            double run = t - delay;
            bool end = run >= duration - 1e-5;
            setter(end ? to : Vector3.Lerp(from, to, (float)(run / duration)));
            if (end) Finish();
        }
    }

    /// <summary>Plays appended tweens one after another and joined ones alongside the previous.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<(Tween tween, double at)> items = new List<(Tween, double)>();
        double lastAt;

        internal override double Span => delay + (items.Count == 0 ? 0 : items.Max(i => i.at + i.tween.Span));
        internal override bool TargetDestroyed => items.Any(i => i.tween.TargetDestroyed);

        public Sequence Append(Tween t) => Add(t, lastAt = Span - delay);
        public Sequence Join(Tween t) => Add(t, lastAt);

        Sequence Add(Tween t, double at)
        {
            DOTween.active.Remove(t);
            items.Add((t, at));
            return this;
        }

        internal override void Goto(double t)
        {
            if (complete || t < delay) return;
            double local = t - delay;
            foreach (var (tween, at) in items.ToList())
                if (local >= at) tween.Goto(local - at);
            if (local >= Span - delay - 1e-5 && items.All(i => i.tween.complete)) Finish();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        static DOTween()
        {
            Engine.OnReset(() => { foreach (var t in active) t.killed = true; active.Clear(); });
            Engine.OnFrame(30, Frame);
        }

        public static Sequence Sequence() => Register(new Sequence());

        internal static T Register<T>(T t) where T : Tween { active.Add(t); return t; }

        static void Frame()
        {
            foreach (var t in active.ToList())
            {
                if (t.killed || t.complete) { active.Remove(t); continue; }
                if (t.TargetDestroyed) { t.killed = true; active.Remove(t); continue; }
                if (t.createdFrame == Time.frameCount) continue;
                t.elapsed += Time.deltaTime;
                t.Goto(t.elapsed);
                if (t.complete) active.Remove(t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Make(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            DOTween.Register(new Tweener(target, get, set, end, duration));

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            Make(target, () => new Vector3(target.position.x, 0, 0),
                v => { var p = target.position; p.x = v.x; target.position = p; }, new Vector3(endValue, 0, 0), duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Make(target, () => new Vector3(target.localPosition.y, 0, 0),
                v => { var p = target.localPosition; p.y = v.x; target.localPosition = p; }, new Vector3(endValue, 0, 0), duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Make(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            Make(target, () => new Vector3(target.color.a, 0, 0),
                v => { var c = target.color; c.a = v.x; target.color = c; }, new Vector3(endValue, 0, 0), duration);
    }
}
