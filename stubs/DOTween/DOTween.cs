// Replacement for the DOTween library: the tweens the game uses, advanced each frame by one hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutExpo,
        OutBack,
        InOutSine,
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    public abstract class Tween
    {
        internal Transform Target;
        internal float Duration;
        internal float Elapsed;
        /// <summary>
        /// Tweens default to OutExpo here, while DOTween's default ease is OutQuad.
        /// </summary>
        internal Ease Ease = Ease.OutExpo;
        internal int Loops = 1;
        internal LoopType LoopType;
        internal bool Killed;

        /// <summary> Applies the tween at eased progress 0..1. </summary>
        internal abstract void Apply(float t);

        /// <summary> Advances by dt; false once finished. </summary>
        internal bool Advance(float dt)
        {
            if (Killed || !Target)
            {
                return false;
            }
            Elapsed += dt;
            int loop = Duration > 0 ? (int)(Elapsed / Duration) : 1;
            bool done = Loops >= 0 && loop >= Loops;
            float t = done ? 1 : Duration > 0 ? Elapsed % Duration / Duration : 1;
            if (LoopType == LoopType.Yoyo && (done ? Loops - 1 : loop) % 2 == 1)
            {
                t = 1 - t;
            }
            Apply(Evaluate(Ease, t));
            return !done;
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutExpo:
                    return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.OutBack:
                    return 1 + 2.70158f * (float)Math.Pow(t - 1, 3) + 1.70158f * (float)Math.Pow(t - 1, 2);
                case Ease.InOutSine:
                    return -(float)(Math.Cos(Math.PI * t) - 1) / 2;
                default:
                    return t;
            }
        }
    }

    public class Tweener : Tween
    {
        internal Vector3 From;
        internal Vector3 To;
        internal Action<Vector3> Setter;

        internal override void Apply(float t)
        {
            Setter(Vector3.Lerp(From, To, t));
        }
    }

    public static class DOTween
    {
        static TweenRunner _runner;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!_runner)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<TweenRunner>();
            }
            _runner.Tweens.Add(tween);
            return tween;
        }

        /// <summary> Kills every tween on the target. </summary>
        public static void Kill(object target)
        {
            // Takes no complete argument and returns nothing here, while DOTween's Kill can
            // complete the tweens and returns how many it killed.
            if (_runner)
            {
                _runner.Tweens.ForEach(t => t.Killed |= t.Target == (Object)target);
            }
        }

        /// <summary> Tweens are not pooled here, so there is no cache to clear. </summary>
        public static void ClearCachedTweens()
        {
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        internal readonly List<Tween> Tweens = new List<Tween>();

        void Update()
        {
            foreach (Tween tween in Tweens.ToArray())
            {
                if (!tween.Advance(Time.deltaTime))
                {
                    Tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Transform target, Vector3 from, Vector3 to, float duration, Action<Vector3> setter) =>
            DOTween.Add(new Tweener { Target = target, From = from, To = to, Duration = duration, Setter = setter });

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            To(target, target.localScale, Vector3.one * endValue, duration, v => target.localScale = v);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, target.localPosition, endValue, duration, v => target.localPosition = v);

        /// <summary>
        /// Lerps localEulerAngles here, while DOTween's DORotate tweens the world rotation, and
        /// DOLocalRotate is its local form.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            To(target, target.localEulerAngles, endValue, duration, v => target.localEulerAngles = v);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.Ease = ease;
            return t;
        }

        /// <summary> loops -1 repeats forever. </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.Loops = loops;
            t.LoopType = loopType;
            return t;
        }
    }
}
