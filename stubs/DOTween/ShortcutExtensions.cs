// Stand-in for DOTween's ShortcutExtensions: the Transform tweens the game calls (move, scale,
// jump, punch, shake) and DOKill. Each tween has the transform as its target.
using System;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Float(Transform tr, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var t = DOTween.To(getter, setter, endValue, duration);
            t.target = tr;
            return t;
        }

        static Tweener Vector(Transform tr, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            var t = DOTween.To(getter, setter, endValue, duration);
            t.target = tr;
            return t;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localScale.x, x => { var v = target.localScale; v.x = x; target.localScale = v; }, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localScale.y, x => { var v = target.localScale; v.y = x; target.localScale = v; }, endValue, duration);
        }

        /// <summary>
        /// This stub ignores snapping here and in the other move tweens, whereas DOTween rounds the
        /// tweened values to integers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, x => target.position = x, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.x, x => { var v = target.position; v.x = x; target.position = v; }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, x => target.localPosition = x, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.x, x => { var v = target.localPosition; v.x = x; target.localPosition = v; }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.y, x => { var v = target.localPosition; v.y = x; target.localPosition = v; }, endValue, duration);
        }

        /// <summary>Moves to endValue while hopping numJumps times up to jumpPower.</summary>
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            var jump = new ActionTweener(duration, () => start = target.localPosition, f =>
            {
                float hop = f >= 1f ? 0f : jumpPower * Math.Abs((float)Math.Sin(f * Math.Max(1, numJumps) * Math.PI));
                target.localPosition = start + (endValue - start) * f + new Vector3(0f, hop, 0f);
            });
            jump.ease = Ease.Linear;
            var seq = DOTween.Sequence();
            seq.target = target;
            return seq.AppendItem(jump);
        }

        /// <summary>
        /// This stub ignores elasticity, whereas in DOTween it sets how far the punch swings back
        /// past the start.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 orig = Vector3.zero;
            var t = new ActionTweener(duration, () => orig = target.localScale, f =>
            {
                float k = f >= 1f ? 0f : (float)Math.Sin(f * Math.Max(1, vibrato) * Math.PI) * (1f - f);
                target.localScale = orig + punch * k;
            });
            return Shortcut(target, t);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return target.DOShakeScale(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);
        }

        /// <summary>
        /// No shake in this stub uses randomness.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Vector3 orig = Vector3.zero;
            return Shake(target, duration, strength, vibrato, fadeOut, () => orig = target.localScale, o => target.localScale = orig + o);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 orig = Vector3.zero;
            return Shake(target, duration, new Vector3(strength, strength, 0f), vibrato, fadeOut, () => orig = target.localPosition, o => target.localPosition = orig + o);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Quaternion orig = Quaternion.identity;
            return Shake(target, duration, strength, vibrato, fadeOut, () => orig = target.localRotation, o => target.localRotation = orig * Quaternion.Euler(o.x, o.y, o.z));
        }

        /// <summary>Random offsets within strength, a new one vibrato times a second, fading out; ends at the start.</summary>
        static Tweener Shake(Transform target, float duration, Vector3 strength, int vibrato, bool fadeOut, Action capture, Action<Vector3> apply)
        {
            // The generator is seeded from the instance id, so every shake of one transform
            // repeats the same offsets, whereas DOTween's shakes vary.
            var rnd = new System.Random(target.GetInstanceID());
            int steps = Math.Max(1, (int)(vibrato * duration));
            int step = -1;
            Vector3 dir = Vector3.zero;
            var t = new ActionTweener(duration, capture, f =>
            {
                if (f >= 1f)
                {
                    apply(Vector3.zero);
                    return;
                }
                int s = (int)(f * steps);
                if (s != step)
                {
                    step = s;
                    dir = new Vector3((float)(rnd.NextDouble() * 2 - 1) * strength.x, (float)(rnd.NextDouble() * 2 - 1) * strength.y, (float)(rnd.NextDouble() * 2 - 1) * strength.z);
                }
                apply(dir * (fadeOut ? 1f - f : 1f));
            });
            return Shortcut(target, t);
        }

        static Tweener Shortcut(Transform target, Tweener t)
        {
            t.ease = Ease.Linear;
            t.target = target;
            return TweenManager.Add(t);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
