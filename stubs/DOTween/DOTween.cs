// Stand-in for DOTween (DG.Tweening): tweens on the engine's game clock that move the real values and call OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these two eases exist in this stub, and Eased treats every value but Linear as OutQuad;
    /// DOTween offers many more eases.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    /// <summary>
    /// A tween starts at its first update (taking its start value then), runs for its duration,
    /// loops if asked and then completes: OnComplete is called and the tween is gone.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool killed;
        internal int loops = 1;
        internal int loopsDone;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        internal abstract void Begin();

        internal abstract void Goto(float time);

        internal void EnsureStarted()
        {
            if (!started)
            {
                started = true;
                Begin();
            }
        }

        /// <summary>
        /// Advances by deltaTime; true when the tween has finished all its loops.
        /// </summary>
        internal bool Step(float deltaTime)
        {
            EnsureStarted();
            elapsed += deltaTime;
            while (elapsed >= duration)
            {
                Goto(duration);
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops)
                {
                    return true;
                }
                if (duration <= 0)
                {
                    return false;
                }
                elapsed -= duration;
            }
            Goto(elapsed);
            return false;
        }

        internal float Eased(float time)
        {
            float t = duration <= 0 ? 1 : Math.Min(time / duration, 1);
            return ease == Ease.Linear ? t : 1 - (1 - t) * (1 - t);
        }
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T end;
        private T from;
        private readonly bool hasFrom;

        public ValueTweener(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
        }

        public ValueTweener(Action<T> setter, T from, T end, float duration, Func<T, T, float, T> lerp)
            : this(null, null, setter, end, duration, lerp)
        {
            this.from = from;
            hasFrom = true;
        }

        internal override void Begin()
        {
            if (!hasFrom)
            {
                from = getter();
            }
        }

        internal override void Goto(float time)
        {
            setter(lerp(from, end, Eased(time)));
        }
    }

    /// <summary>
    /// Appended tweens play one after another; a looping sequence replays them from their start
    /// values.
    /// </summary>
    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();

        internal override void Begin()
        {
        }

        internal override void Goto(float time)
        {
            float start = 0;
            foreach (Tween t in items)
            {
                if (time >= start)
                {
                    t.EnsureStarted();
                    t.Goto(Math.Min(time - start, t.duration));
                }
                else if (t.started)
                {
                    t.Goto(0);
                }
                start += t.duration;
            }
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        internal static void Clear()
        {
            tweens.Clear();
        }

        internal static int KillTarget(object target, bool complete)
        {
            List<Tween> found = tweens.Where(t => ReferenceEquals(t.target, target)).ToList();
            foreach (Tween t in found)
            {
                t.Kill(complete);
            }
            return found.Count;
        }

        /// <summary>
        /// A tween whose target was destroyed is killed, as DOTween's safe mode does.
        /// </summary>
        internal static void Update(float deltaTime)
        {
            foreach (Tween t in tweens.ToList())
            {
                if (t.killed)
                {
                    continue;
                }
                if (t.target is UnityEngine.Object o && o == null)
                {
                    t.Kill();
                    continue;
                }
                if (t.Step(deltaTime))
                {
                    t.killed = true;
                    tweens.Remove(t);
                    t.onComplete?.Invoke();
                }
            }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return Track(new Sequence());
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Track(new ValueTweener<float>(v => setter(v), startValue, endValue, duration, Lerp));
        }

        internal static T Track<T>(T tween) where T : Tween
        {
            TweenManager.Add(tween);
            return tween;
        }

        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }
    }

    public static class ShortcutExtensions
    {
        private static Tweener Vector(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            return DOTween.Track(new ValueTweener<Vector3>(target, getter, setter, end, duration, Vector3.Lerp));
        }

        private static Tweener Single(Transform target, Func<float> getter, Action<float> setter, float end, float duration)
        {
            return DOTween.Track(new ValueTweener<float>(target, getter, setter, end, duration, DOTween.Lerp));
        }

        /// <summary>
        /// Kills the tweens whose target is this very component.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }

        /// <summary>
        /// snapping is ignored here and in the three DOLocalMove methods below, unlike DOTween,
        /// which rounds the tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Single(target, () => target.localPosition.x, v => target.localPosition = new Vector3(v, target.localPosition.y, target.localPosition.z), endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Single(target, () => target.localPosition.y, v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z), endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScaleZ(this Transform target, float endValue, float duration)
        {
            return Single(target, () => target.localScale.z, v => target.localScale = new Vector3(target.localScale.x, target.localScale.y, v), endValue, duration);
        }

        /// <summary>
        /// mode is ignored and each Euler angle is lerped on its own, so going from 350 to 10
        /// degrees turns back through 180; in DOTween, Fast takes the shortest way and
        /// FastBeyond360 allows turns past 360.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Vector(target, () => target.localRotation.eulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration);
        }
    }

    public static class DOTweenModuleAudio
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return DOTween.Track(new ValueTweener<float>(target, () => target.volume, v => target.volume = v, endValue, duration, DOTween.Lerp));
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// A null tween is ignored; complete jumps to the end and calls OnComplete first.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed)
            {
                return;
            }
            t.killed = true;
            TweenManager.Remove(t);
            if (t is Sequence s)
            {
                foreach (Tween item in s.items)
                {
                    item.killed = true;
                }
            }
            if (complete)
            {
                t.EnsureStarted();
                t.Goto(t.duration);
                t.onComplete?.Invoke();
            }
        }

        /// <summary>
        /// Play only returns the tween, since nothing in this stub pauses one; DOTween's Play also
        /// resumes a paused tween.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            TweenManager.Remove(t);
            s.items.Add(t);
            s.duration += t.duration;
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>
        /// -1 loops for ever.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            // Loops always restart from the start values here, and there is no LoopType argument;
            // DOTween also offers Yoyo and Incremental loops.
            t.loops = loops;
            return t;
        }
    }
}
