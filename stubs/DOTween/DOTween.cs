// Replacement for DOTween (DG.Tweening), written from the game's callers: DOTween.To for float, int and
// Vector2, Kill / KillAll, the settings SetEase / SetId / SetDelay / SetRelative / OnComplete, and the
// Transform / Component shortcuts the game uses. Tweens advance on the stand-in's player loop
// (Player.Ticked) and are dropped on Player.Resetting.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // OutQuad is DOTween's default ease for tweens that set none.
    public enum Ease { Linear, OutQuad, InOutSine, InOutCubic, InBack, OutBack }

    /// <summary>
    /// Only Fast is offered here, while DOTween's RotateMode also has FastBeyond360, WorldAxisAdd
    /// and LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal object id, target;
        internal float delay, duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, started, dead;
        internal TweenCallback onComplete;

        internal abstract void Startup();              // reads the start value (after the delay)
        internal abstract void Apply(float easedTime); // 0 = start, 1 = end; eases may overshoot
        internal abstract void ApplyEnd();

        internal bool Matches(object targetOrId) => Equals(id, targetOrId) || Equals(target, targetOrId);

        // One tick of dt seconds.
        internal void Step(float dt)
        {
            elapsed += dt;
            if (elapsed < delay) return;
            if (!started) { started = true; Startup(); }
            float position = elapsed - delay;
            if (position >= duration) Complete();
            else Apply(Evaluate(ease, position / duration));
        }

        // Jumps to the end and fires OnComplete.
        internal void Complete()
        {
            if (!started) { started = true; Startup(); }
            ApplyEnd();
            dead = true;
            onComplete?.Invoke();
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - MathF.Pow(-2f * t + 2f, 3f) / 2f;
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1f + c3 * MathF.Pow(t - 1f, 3f) + c1 * MathF.Pow(t - 1f, 2f);
                default: return 1f - (1f - t) * (1f - t); // OutQuad
            }
        }
    }

    public abstract class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            // Tweens move only when Player.Ticked fires, by the delta it passes, whereas DOTween
            // steps them every frame from its own update component.
            Player.Ticked += Update;
            Player.Resetting += () => { foreach (var t in tweens) t.dead = true; tweens.Clear(); };
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Add(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration,
                (a, b, t) => a + (b - a) * t, (a, b) => a + b));

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Add(new TweenerCore<int, int, NoOptions>(getter, setter, endValue, duration,
                (a, b, t) => (int)Math.Round(a + (b - a) * (double)t), (a, b) => a + b));

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => Add(new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration,
                Vector2.LerpUnclamped, (a, b) => a + b));

        // Kills the tweens whose id or target equals targetOrId; complete: jump to the end and fire OnComplete.
        public static int Kill(object targetOrId, bool complete = false)
            => targetOrId == null ? 0 : KillWhere(t => t.Matches(targetOrId), complete);

        public static int KillAll(bool complete = false) => KillWhere(t => true, complete);

        internal static int KillWhere(Predicate<Tween> match, bool complete)
        {
            int count = 0;
            foreach (var t in tweens.ToArray())
            {
                if (t.dead || !match(t)) continue;
                count++;
                t.dead = true;
                if (complete) Guard(t, t.Complete);
            }
            tweens.RemoveAll(t => t.dead);
            return count;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        // Player loop: every live tween advances; tweens created during this run start on the next tick.
        static void Update(float deltaTime)
        {
            foreach (var t in tweens.ToArray())
                if (!t.dead) Guard(t, () => t.Step(deltaTime));
            tweens.RemoveAll(t => t.dead);
        }

        static void Guard(Tween t, Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                t.dead = true;
                Debug.LogError("[DOTween] a tween's callback threw: " + e);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's DOLocalMove also takes an optional snapping flag, which this stub lacks.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => Vector3Tween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Vector3.LerpUnclamped);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => Vector3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        // RotateMode.Fast: each Euler angle turns the shorter way round.
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Vector3Tween(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration,
                (a, b, t) => a + new Vector3(Shorter(b.x - a.x), Shorter(b.y - a.y), Shorter(b.z - a.z)) * t);

        // Kills the tweens whose id or target is this component or its transform.
        public static int DOKill(this Component target, bool complete = false)
        {
            Transform transform = target.transform;
            return DOTween.KillWhere(t => t.Matches(target) || Equals(t.target, transform), complete);
        }

        static TweenerCore<Vector3, Vector3, VectorOptions> Vector3Tween(Transform target, DOGetter<Vector3> get, DOSetter<Vector3> set,
            Vector3 endValue, float duration, Func<Vector3, Vector3, float, Vector3> lerp)
        {
            var tween = new TweenerCore<Vector3, Vector3, VectorOptions>(get, set, endValue, duration, lerp, (a, b) => a + b);
            tween.target = target;
            return DOTween.Add(tween);
        }

        static float Shorter(float degrees)
        {
            degrees %= 360f;
            return degrees > 180f ? degrees - 360f : degrees < -180f ? degrees + 360f : degrees;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        /// <summary>
        /// The getter and setter use T2 here, and T1 is never used; in DOTween they take T1, the
        /// property's type, while T2 is the type the tween stores, and those fields are public.
        /// </summary>
        readonly DOGetter<T2> get;
        readonly DOSetter<T2> set;
        readonly Func<T2, T2, float, T2> lerp;
        readonly Func<T2, T2, T2> add;
        T2 start, end;

        internal TweenerCore(DOGetter<T2> get, DOSetter<T2> set, T2 endValue, float duration, Func<T2, T2, float, T2> lerp, Func<T2, T2, T2> add)
        {
            this.get = get; this.set = set; end = endValue; this.duration = duration; this.lerp = lerp; this.add = add;
        }

        internal override void Startup()
        {
            start = get();
            if (relative) end = add(start, end);
        }

        internal override void Apply(float easedTime) => set(lerp(start, end, easedTime));
        internal override void ApplyEnd() => set(end);
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// These are empty here, while DOTween's FloatOptions and VectorOptions carry settings such as
    /// snapping.
    /// </summary>
    public struct FloatOptions { }
    public struct NoOptions { }
    public struct VectorOptions { }
}
