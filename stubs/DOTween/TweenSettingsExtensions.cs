// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions: the chained setters
// (SetEase, SetDelay, SetLoops, SetId, SetUpdate, SetRelative, From, OnComplete, Append, Join)
// and the controls (Play, Kill, IsPlaying, WaitForCompletion).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.updateType = UpdateType.Normal;
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            t.updateType = updateType;
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        /// <summary>Turns a TO tween into a FROM tween: the target jumps to the given value and tweens back.</summary>
        public static Tweener From(this Tweener t)
        {
            t.MakeFrom();
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) { return s.AppendItem(t); }
        public static Sequence Join(this Sequence s, Tween t) { return s.JoinItem(t); }
    }

    public static class TweenExtensions
    {
        // A tween plays once made (DOTween's autoplay) and nothing pauses one: Play has nothing to start.
        public static T Play<T>(this T t) where T : Tween { return t; }
        public static void Kill(this Tween t, bool complete = false) { t.DoKill(complete); }
        public static bool IsPlaying(this Tween t) { return t.active; }

        /// <summary>For a coroutine: waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) { return new WaitForTweenCompletion(t); }
    }

    internal sealed class WaitForTweenCompletion : CustomYieldInstruction
    {
        readonly Tween m_tween;
        public WaitForTweenCompletion(Tween t) { m_tween = t; }
        public override bool keepWaiting { get { return m_tween.active; } }
    }
}
