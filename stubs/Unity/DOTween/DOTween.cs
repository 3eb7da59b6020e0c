// Stand-in (working replacement) for DOTween, which can't be had here: the shortcuts the app calls,
// advanced every frame on engine time, with the eases it names on their curves, loops, callbacks
// and DOKill.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these of DOTween's eases exist here, and Evaluate treats any ease it has no case for,
    /// Unset included, as linear.
    /// </summary>
    public enum Ease
    {
        Unset = 0,
        Linear = 1,
        InSine = 2,
        OutSine = 3,
        InOutSine = 4,
        InQuad = 5,
        OutQuad = 6,
        InOutQuad = 7,
        InBack = 26,
        OutBack = 27,
    }

    /// <summary>
    /// DOTween also has LoopType.Incremental, which is missing here.
    /// </summary>
    public enum LoopType
    {
        Restart = 0,
        Yoyo = 1,
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Active = new List<Tween>();
        private static Updater _updater;

        public static Ease defaultEaseType { get; set; } = Ease.OutQuad;

        /// <summary>
        /// DOTween's Init takes optional settings (recycling, safe mode, log behaviour) and returns
        /// an object for further settings; this one takes none, returns nothing and only makes the
        /// updater.
        /// </summary>
        public static void Init()
        {
            EnsureUpdater();
        }

        internal static void Reset()
        {
            Active.Clear();
            _updater = null;
        }

        internal static void Add(Tween tween)
        {
            EnsureUpdater();
            Active.Add(tween);
        }

        private static void EnsureUpdater()
        {
            if (_updater == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _updater = go.AddComponent<Updater>();
            }
        }

        /// <summary>
        /// Advances every tween by the frame's time, in the order they were made.
        /// </summary>
        private sealed class Updater : MonoBehaviour
        {
            private void Update()
            {
                foreach (var tween in Active.ToList())
                {
                    if (Active.Contains(tween))
                    {
                        tween.Step(Time.deltaTime);
                    }
                }
            }
        }

        /// <summary>
        /// Value of the ease curve at t (0..1).
        /// </summary>
        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f;
            const float c3 = c1 + 1;
            switch (ease)
            {
                case Ease.InSine:
                    return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine:
                    return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InOutSine:
                    return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return 1 - (1 - t) * (1 - t);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : 1 - (-2 * t + 2) * (-2 * t + 2) / 2;
                case Ease.InBack:
                    return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack:
                    return 1 + c3 * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
                default:
                    return t;
            }
        }
    }

    /// <summary>
    /// A running animation of one value of a target.
    /// </summary>
    public abstract class Tween
    {
        internal object Target;
        internal float Duration;
        internal Ease EaseType = DOTween.defaultEaseType;
        internal int Loops = 1;
        internal LoopType LoopKind;
        private float _elapsed;
        private bool _started;

        public TweenCallback onComplete;

        protected abstract void Begin();

        protected abstract void Apply(float t);

        /// <summary>
        /// The start value is taken on the first step; a zero-length tween completes on it.
        /// </summary>
        internal void Step(float deltaTime)
        {
            if (Target is UnityEngine.Object obj && obj == null)
            {
                Kill();
                return;
            }
            if (!_started)
            {
                _started = true;
                Begin();
            }
            else
            {
                _elapsed += deltaTime;
            }
            if (Duration <= 0)
            {
                Apply(1);
                Complete();
                return;
            }
            var cycle = (int)(_elapsed / Duration);
            if (Loops >= 0 && cycle >= Loops)
            {
                Apply(LoopKind == LoopType.Yoyo && Loops % 2 == 0 ? 0 : 1);
                Complete();
                return;
            }
            var t = _elapsed / Duration - cycle;
            if (LoopKind == LoopType.Yoyo && cycle % 2 == 1)
            {
                t = 1 - t;
            }
            Apply(DOTween.Evaluate(EaseType, t));
        }

        private void Complete()
        {
            DOTween.Active.Remove(this);
            onComplete?.Invoke();
        }

        internal void Kill() => DOTween.Active.Remove(this);
    }

    public sealed class Tweener : Tween
    {
        private readonly Func<Vector3> _getter;
        private readonly Action<Vector3> _setter;
        private readonly Vector3 _end;
        private readonly bool[] _axes;
        private Vector3 _start;

        internal Tweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration, params bool[] axes)
        {
            Target = target;
            _getter = getter;
            _setter = setter;
            _end = end;
            _axes = axes.Length == 0 ? new[] { true, true, true } : axes;
            Duration = duration;
            DOTween.Add(this);
        }

        protected override void Begin() => _start = _getter();

        protected override void Apply(float t)
        {
            var value = _getter();
            var tweened = Vector3.LerpUnclamped(_start, _end, t);
            _setter(new Vector3(_axes[0] ? tweened.x : value.x, _axes[1] ? tweened.y : value.y, _axes[2] ? tweened.z : value.z));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.EaseType = ease;
            return tween;
        }

        /// <summary>
        /// Plays the tween that many times (-1: forever); Yoyo runs every other cycle backwards.
        /// </summary>
        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            // DOTween also has a one-argument SetLoops that defaults to Restart, and ignores the
            // call once the tween has started. Only the two-argument form exists here, and it
            // takes effect at any time, even mid-run, because Step reads Loops on every frame.
            tween.Loops = loops;
            tween.LoopKind = loopType;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    /// <summary>
    /// The DO… shortcuts on transforms and UI graphics.
    /// </summary>
    public static class ShortcutExtensions
    {
        private static readonly bool[] X = { true, false, false };
        private static readonly bool[] Y = { false, true, false };

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            new Tweener(target, () => target.position, v => target.position = v, new Vector3(endValue, 0, 0), duration, X);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            new Tweener(target, () => target.position, v => target.position = v, new Vector3(0, endValue, 0), duration, Y);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            new Tweener(target, () => target.localPosition, v => target.localPosition = v, new Vector3(endValue, 0, 0), duration, X);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            new Tweener(target, () => target.localPosition, v => target.localPosition = v, new Vector3(0, endValue, 0), duration, Y);

        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            new Tweener(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, new Vector3(endValue, 0, 0), duration, X);

        /// <summary>
        /// Fades the graphic's alpha.
        /// </summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            new Tweener(target, () => new Vector3(target.color.a, 0, 0), v => target.color = new Color(target.color.r, target.color.g, target.color.b, v.x), new Vector3(endValue, 0, 0), duration, X);

        /// <summary>
        /// Stops every tween of that target where it is, without completing it.
        /// </summary>
        public static int DOKill(this Component target)
        {
            // DOTween's DOKill takes an optional complete flag that first jumps the tweens to
            // their end and fires their callbacks. There is no such flag here, so a killed tween
            // stays where it is and its onComplete never runs.
            var tweens = DOTween.Active.Where(t => ReferenceEquals(t.Target, target)).ToList();
            tweens.ForEach(t => t.Kill());
            return tweens.Count;
        }
    }
}
