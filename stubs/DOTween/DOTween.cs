// Stand-in for DOTween (DG.Tweening): the static DOTween entry points, the Ease/UpdateType enums and the
// getter/setter delegates. Tweens run over the engine's simulated clock, driven by the
// DontDestroyOnLoad object "[DOTween]" created on first use, as DOTween makes (see TweenManager).
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    // The namespace is imported by the game; nothing from it is used.
    internal static class OptionsNamespace { }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash
    }

    public enum UpdateType { Normal, Fixed }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f, (a, b) => a + b));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenManager.Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f, (a, b) => a + b));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return TweenManager.Add(new TweenerCore<Color>(getter, setter, endValue, duration,
                (a, b, f) => new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a)));
        }

        /// <summary>A virtual tween: calls the setter with values from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            var t = new TweenerCore<float>(() => startValue, setter, endValue, duration, (a, b, f) => a + (b - a) * f, (a, b) => a + b);
            return TweenManager.Add(t);
        }

        public static Sequence Sequence()
        {
            return TweenManager.Add(new Sequence());
        }

        /// <summary>Kills the tweens with this id or target; with complete, they jump to their end first.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Find(targetOrId))
            {
                t.DoKill(complete);
                n++;
            }
            return n;
        }

        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Find(targetOrId))
            {
                if (t.loops < 0) continue;
                t.DoComplete();
                n++;
            }
            return n;
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            // Every running tween is playing (nothing pauses one).
            return TweenManager.Find(targetOrId).Count > 0;
        }
    }
}
