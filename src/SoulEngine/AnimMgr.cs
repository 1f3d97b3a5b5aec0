/*
 * Starts scale and rotation tweens on a transform through DOTween. Each helper first kills any
 * tween already on the target and resets its scale or angle, so a new call replaces the running
 * animation instead of mixing with it.
 */
using DG.Tweening;
using UnityEngine;

namespace SoulEngine
{
    /// <summary> Small UI animations on DOTween. </summary>
    public static class AnimMgr
    {
        /// <summary> Up to scale and back to 1. </summary>
        public static void EnlargeAndShrink(Transform target, float scale, float duration)
        {
            DOTween.Kill(target);
            target.localScale = Vector3.one;
            // Each half takes duration / 2 and the second loop plays backwards, so scale 1.2 over
            // 0.4 s reaches 1.2 at 0.2 s and is back at 1 at 0.4 s.
            target.DOScale(scale, duration / 2).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
        }

        /// <summary> Pops in from nothing to scale. </summary>
        public static void Enlarge(Transform target, float scale = 1f, float duration = 0.3f)
        {
            DOTween.Kill(target);
            target.localScale = Vector3.zero;
            target.DOScale(scale, duration).SetEase(Ease.OutBack);
        }

        public static void ScaleLoops(Transform target, float scale, float duration)
        {
            DOTween.Kill(target);
            target.localScale = Vector3.one;
            target.DOScale(scale, duration).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        }

        public static void RotateLoops(Transform target, float angle, float duration)
        {
            DOTween.Kill(target);
            // Starts at -angle and swings to +angle and back forever, so angle 15 rocks between
            // -15 and 15 degrees about z.
            target.localEulerAngles = new Vector3(0, 0, -angle);
            target.DORotate(new Vector3(0, 0, angle), duration).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
