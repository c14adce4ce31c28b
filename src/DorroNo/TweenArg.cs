/*
 * DOTween extension methods that animate a UI widget's color, alpha, scale and position, plus the
 * argument objects that carry the target value, optional start value, delay, duration, easing,
 * loop count and completion callback. Each tween gets the target's instance ID as its DOTween id,
 * which is how TweenCancel finds and kills all tweens on one object. ColorTo, FadeTo and ScaleTo
 * apply a non-null From at once and then hand the shared settings to SetBaseTweenArgs. FadeIn and
 * FadeOut skip that step and run with DOTween's default update type and no delay. TweenTeleport
 * lines up several tweens by their delays rather than in a sequence.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.Events;

namespace DorroNo
{
    public static class DOTweenEx
    {
        /// <summary>
        /// Runs the tween in the fixed update loop and passes Iteration straight to SetLoops, so 1
        /// plays once; the callback is wrapped so a null OnComplete is allowed.
        /// </summary>
        static Tweener SetBaseTweenArgs(this Tweener self, BaseTweenArg args)
        {
            return self.SetUpdate(UpdateType.Fixed)
                       .SetDelay(args.Delay)
                       .SetEase(args.Easing)
                       .SetLoops(args.Iteration)
                       .OnComplete(() => {
                           if (args.OnComplete != null) {
                               args.OnComplete();
                           }
                       });
        }

        public static void ColorTo(this UIWidget target, TweenArg<Color> args)
        {
            if (args.From != null) {
                target.color = args.From.Value;
            }

            // The getter reads the live color, so the tween starts from whatever color the widget
            // has, including a From value set just above.
            DOGetter<Color> getter = (() => target.color);
            DOSetter<Color> setter = (x) => { target.color = x; };

            DOTween.To(getter, setter, args.ToValue, args.Duration)
                  .SetId(target.GetTweenID())
                  .SetBaseTweenArgs(args);
        }

        public static Tweener FadeIn(this UIRect target, float duration = 0.5f, Ease easing = Ease.Linear)
        {
            DOSetter<float> setter = (x) => target.alpha = x;
            // Starts from the alpha read at the moment of this call.
            return DOTween.To(setter, target.alpha, 1f, duration).SetId(target.GetTweenID()).SetEase(easing);
        }

        public static Tweener FadeOut(this UIRect target, float duration = 0.5f, Ease easing = Ease.Linear)
        {
            DOSetter<float> setter = (x) => target.alpha = x;
            return DOTween.To(setter, target.alpha, 0f, duration).SetId(target.GetTweenID()).SetEase(easing);
        }

        public static void FadeTo(this UIRect target, TweenArg<float> args)
        {
            if (args.From != null) {
                target.alpha = args.From.Value;
            }

            DOSetter<float> setter = (x) => target.alpha = x;
            // The start value is the alpha after From was applied; with From null, the fade begins
            // from the current alpha.
            var tweener = DOTween.To(setter, target.alpha, args.ToValue, args.Duration).SetId(target.GetTweenID());
            tweener.SetBaseTweenArgs(args);
        }

        public static int GetTweenID(this MonoBehaviour target)
        {
            return target.GetInstanceID();
        }

        public static void ScaleTo(this UIWidget target, TweenArg<float> args)
        {
            if (args.From != null) {
                // A single From value is applied evenly to all three axes, and DOScale likewise
                // scales x, y and z to ToValue.
                target.transform.localScale = Vector3.one * args.From.Value;
            }
            target.transform.DOScale(args.ToValue, args.Duration)
                  .SetId(target.GetTweenID())
                  .SetBaseTweenArgs(args);
        }

        public static void TweenCancel(this UIPanel target, object tag = null)
        {
            // With no tag, kills every tween registered under this target's instance ID, including
            // those started by the other helpers here.
            DOTween.Kill(tag == null ? target.GetTweenID() : tag);
        }

        public static void TweenCancel(this UIWidget target, object tag = null)
        {
            DOTween.Kill(tag == null ? target.GetTweenID() : tag);
        }

        public static void TweenTeleport(this UIWidget target, UnityAction onComplete = null)
        {
            // Timeline in seconds: scale up to 1.2 over 0–0.3, then X to 0.3 over 0.3–0.7; alpha
            // is set to 0.3 and faded to 0.8 over 0–0.4; over 0.5–1.0, X goes to 0, Y to 3.5,
            // alpha to 0.1, and the widget rises 150 units, after which onComplete runs.
            var dur = 0.3f;

            // Scale UP
            target.ScaleTo(new TweenArg<float>(1.2f, null, 0, dur, Ease.OutSine, 1, null));

            // Narrow X
            target.transform.DOScaleX(dur, 0.4f)
                            .SetId(target.GetTweenID())
                            .SetUpdate(UpdateType.Fixed)
                            .SetDelay(dur)
                            .SetEase(Ease.OutExpo);

            // From values are applied when each FadeTo is called, not when its delayed tween
            // starts. This fade captures 0.3 as its start, and the later FadeTo sets alpha to 0.5
            // at once and captures 0.5 as its own start.
            target.FadeTo(new TweenArg<float>(0.8f, dur, 0, 0.4f, Ease.Linear, 1, null));

            // Scale New X,Y
            target.transform.DOScaleX(0f, 0.5f)
                  .SetId(target.GetTweenID())
                  .SetUpdate(UpdateType.Fixed)
                  .SetDelay(0.5f)
                  .SetEase(Ease.OutExpo);

            target.transform.DOScaleY(3.5f, 0.5f)
                  .SetId(target.GetTweenID())
                  .SetUpdate(UpdateType.Fixed)
                  .SetDelay(0.5f)
                  .SetEase(Ease.OutExpo);

            // Fade Out
            target.FadeTo(new TweenArg<float>(0.1f, 0.5f, 0.5f, 0.5f, Ease.Linear, 1, null));

            // Move to Upper
            target.transform.DOLocalMoveY(150f, 0.5f, false)
                            .SetId(target.GetTweenID())
                            .SetUpdate(UpdateType.Fixed)
                            .SetDelay(0.5f)
                            .SetRelative()
                            .SetEase(Ease.OutExpo)
                            .OnComplete(() => {
                                // Complete Callback
                                if (onComplete != null) {
                                    // Only the position tween carries the callback; it ends at 1.0
                                    // s, by which time the other tweens have ended too.
                                    onComplete();
                                }
                            });
        }
    }

    /// <summary>
    /// Settings shared by the tween helpers, fixed when the object is built.
    /// </summary>
    public abstract class BaseTweenArg
    {
        public BaseTweenArg(float delay, float duration, Ease easing, int iteration, UnityAction onComplete)
        {
            Delay = delay;
            Duration = duration;
            Easing = easing;
            OnComplete = onComplete;
            Iteration = iteration;
        }

        public float Delay { get; private set; }
        public float Duration { get; private set; }
        public Ease Easing { get; private set; }
        public UnityAction OnComplete { get; private set; }
        public int Iteration { get; private set; }
    }

    public class TweenArg<T> : BaseTweenArg where T : struct
    {
        /// <summary>
        /// A null fromValue means the tween starts from the target's current value.
        /// </summary>
        public TweenArg(T toValue, T? fromValue = null,
                        float delay = 0f, float duration = 0.5f, Ease easing = Ease.OutQuad,
                        int iteration = 1, UnityAction onComplete = null)
            : base(delay, duration, easing, iteration, onComplete)
        {
            ToValue = toValue;
            From = fromValue;
        }

        public T? From { get; private set; }
        public T ToValue { get; private set; }
    }

    public class TweenArgs
    {
        /// <summary>
        /// Zero and One tween from the current value; ZeroToOne passes 1 as the target and 0 as the
        /// start, because the constructor takes the target first.
        /// </summary>
        public static TweenArg<float> Zero = new TweenArg<float>(0f);
        public static TweenArg<float> One = new TweenArg<float>(1f);
        public static TweenArg<float> ZeroToOne = new TweenArg<float>(1f, 0f);
        public static TweenArg<float> OneToZero = new TweenArg<float>(0f, 1f);
    }
}
