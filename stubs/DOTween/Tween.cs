// Stand-in for DOTween's Tween, Tweener and Sequence: a tween is a position on a timeline
// (delay, then duration times loops); each update moves the position by the frame's time and
// applies the eased value; at the end it completes and calls OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object id;
        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal UpdateType updateType = UpdateType.Normal;
        internal bool isIndependentUpdate;
        internal bool isRelative;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool startedUp;
        internal Sequence owner;
        internal float position;

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
        }

        internal abstract void Startup();
        internal abstract void Apply(float factor);

        /// <summary>Moves the tween to time t (counted from its start, delay included) and applies it.</summary>
        internal void Goto(float t)
        {
            position = t;
            if (t < delay) return;
            if (!startedUp)
            {
                startedUp = true;
                Startup();
            }
            float local = t - delay;
            float p;
            if (duration <= 0 || (loops >= 0 && local >= duration * loops)) p = 1f;
            else p = (local % duration) / duration;
            Apply(Easing.Evaluate(ease, p));
        }

        /// <summary>Advances by dt; returns true when the tween reached its end and completed.</summary>
        internal bool Advance(float dt)
        {
            if (target is UnityEngine.Object o && !o)
            {
                active = false;
                return false;
            }
            try
            {
                Goto(position + dt);
            }
            catch (Exception e)
            {
                // DOTween's safe mode: a tween whose target went away is killed.
                Debug.LogWarning("DOTween: tween killed after an error in its target: " + e.Message);
                active = false;
                return false;
            }
            if (position >= FullDuration)
            {
                Finish();
                return true;
            }
            return false;
        }

        internal void Finish()
        {
            active = false;
            if (onComplete != null) onComplete();
        }

        internal void DoComplete()
        {
            if (!active) return;
            Goto(FullDuration);
            Finish();
        }

        internal void DoKill(bool complete)
        {
            if (!active) return;
            if (complete && loops >= 0) DoComplete();
            active = false;
            var seq = this as Sequence;
            if (seq != null) seq.KillItems();
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void MakeFrom();
    }

    /// <summary>A tween of one value reached through a getter and a setter.</summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> m_getter;
        readonly DOSetter<T> m_setter;
        readonly Func<T, T, float, T> m_lerp;
        readonly Func<T, T, T> m_add;
        T m_start, m_end;
        bool m_hasStart;

        public TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            m_getter = getter;
            m_setter = setter;
            m_end = endValue;
            this.duration = duration;
            m_lerp = lerp;
            m_add = add;
        }

        internal override void Startup()
        {
            if (!m_hasStart) m_start = m_getter();
            m_hasStart = true;
            if (isRelative) m_end = m_add(m_start, m_end);
        }

        internal override void Apply(float factor)
        {
            m_setter(m_lerp(m_start, m_end, factor));
        }

        /// <summary>The given end value becomes the start, the current value the end; the target jumps there now.</summary>
        internal override void MakeFrom()
        {
            T current = m_getter();
            m_start = isRelative ? m_add(current, m_end) : m_end;
            m_end = current;
            m_hasStart = true;
            isRelative = false;
            startedUp = true;
            m_setter(m_start);
        }
    }

    /// <summary>A tween whose value is computed by a function of the factor (shakes, punches, jumps).</summary>
    internal sealed class ActionTweener : Tweener
    {
        readonly Action m_startup;
        readonly Action<float> m_apply;

        public ActionTweener(float duration, Action startup, Action<float> apply)
        {
            this.duration = duration;
            m_startup = startup;
            m_apply = apply;
        }

        internal override void Startup() { m_startup(); }
        internal override void Apply(float factor) { m_apply(factor); }
        internal override void MakeFrom() { }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> m_items = new List<Tween>();
        readonly List<float> m_starts = new List<float>();
        float m_lastStart;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void Insert(float at, Tween t)
        {
            TweenManager.Remove(t);
            t.owner = this;
            m_lastStart = at;
            m_items.Add(t);
            m_starts.Add(at);
            float itemLength = t.delay + t.duration * Math.Max(1, t.loops);
            duration = Math.Max(duration, at + itemLength);
        }

        internal Sequence AppendItem(Tween t) { Insert(duration, t); return this; }
        internal Sequence JoinItem(Tween t) { Insert(m_lastStart, t); return this; }

        internal override void Startup() { }

        internal override void Apply(float factor)
        {
            float time = factor * duration;
            for (int i = 0; i < m_items.Count; i++)
            {
                var t = m_items[i];
                if (!t.active || time < m_starts[i]) continue;
                float local = time - m_starts[i];
                float end = t.delay + t.duration * Math.Max(1, t.loops);
                t.Goto(Math.Min(local, end));
                if (local >= end) t.Finish();
            }
        }

        internal void KillItems()
        {
            foreach (var t in m_items) t.active = false;
        }
    }

    /// <summary>The standard easing curves.</summary>
    internal static class Easing
    {
        public static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            const float pi = (float)Math.PI;
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * pi / 2f);
                case Ease.OutSine: return (float)Math.Sin(t * pi / 2f);
                case Ease.InOutSine: return -((float)Math.Cos(pi * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 2) / 2f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (float)Math.Pow(1f - t, 3);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1f - (float)Math.Pow(1f - t, 4);
                case Ease.InOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 4) / 2f;
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: return 1f - (float)Math.Pow(1f - t, 5);
                case Ease.InOutQuint: return t < 0.5f ? 16f * t * t * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 5) / 2f;
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo: return t <= 0f ? 0f : t >= 1f ? 1f : t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc: return t < 0.5f ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f : ((float)Math.Sqrt(1f - (float)Math.Pow(-2f * t + 2f, 2)) + 1f) / 2f;
                case Ease.InBack: return (s + 1f) * t * t * t - s * t * t;
                case Ease.OutBack: return 1f + (s + 1f) * (float)Math.Pow(t - 1f, 3) + s * (float)Math.Pow(t - 1f, 2);
                case Ease.InOutBack: return t < 0.5f ? 2f * t * t * ((s * 1.525f + 1f) * 2f * t - s * 1.525f) : ((float)Math.Pow(2f * t - 2f, 2) * ((s * 1.525f + 1f) * (t * 2f - 2f) + s * 1.525f) + 2f) / 2f;
                case Ease.InElastic: return t <= 0f ? 0f : t >= 1f ? 1f : -(float)Math.Pow(2, 10 * t - 10) * (float)Math.Sin((t * 10f - 10.75f) * (2f * pi / 3f));
                case Ease.OutElastic: return t <= 0f ? 0f : t >= 1f ? 1f : (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * 10f - 0.75f) * (2f * pi / 3f)) + 1f;
                case Ease.InOutElastic: return t < 0.5f ? Evaluate(Ease.InElastic, t * 2f) / 2f : 0.5f + Evaluate(Ease.OutElastic, t * 2f - 1f) / 2f;
                case Ease.InBounce: return 1f - Evaluate(Ease.OutBounce, 1f - t);
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                case Ease.InOutBounce: return t < 0.5f ? (1f - Evaluate(Ease.OutBounce, 1f - 2f * t)) / 2f : (1f + Evaluate(Ease.OutBounce, 2f * t - 1f)) / 2f;
                // An ease without a case here runs linear in this stub, whereas DOTween gives each
                // of its eases its own curve.
                default: return t;
            }
        }
    }

    /// <summary>Keeps the running tweens and advances them from the updater object "[DOTween]".</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> s_tweens = new List<Tween>();
        static TweenUpdater s_updater;

        internal static T Add<T>(T t) where T : Tween
        {
            if (s_updater == null)
            {
                // No updater (first use, or the engine was reset): tweens of the old world are dropped.
                s_tweens.Clear();
                var go = new GameObject("[DOTween]");
                s_updater = go.AddComponent<TweenUpdater>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            s_tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t) { s_tweens.Remove(t); }

        internal static List<Tween> Find(object targetOrId)
        {
            var found = new List<Tween>();
            foreach (var t in s_tweens)
            {
                if (t.active && (Equals(t.id, targetOrId) || (t.target != null && ReferenceEquals(t.target, targetOrId))))
                    found.Add(t);
            }
            return found;
        }

        internal static void Update(UpdateType type, float scaledDt, float unscaledDt)
        {
            var snapshot = s_tweens.ToArray();
            foreach (var t in snapshot)
            {
                if (t.active && t.owner == null && t.updateType == type)
                    t.Advance(t.isIndependentUpdate ? unscaledDt : scaledDt);
            }
            s_tweens.RemoveAll(t => !t.active);
        }
    }

    internal sealed class TweenUpdater : MonoBehaviour
    {
        /// <summary>
        /// Only Normal and Fixed tweens advance in this stub. A tween of any other update type
        /// never moves, whereas DOTween also runs Late tweens from LateUpdate.
        /// </summary>
        void Update() { TweenManager.Update(UpdateType.Normal, Time.deltaTime, Time.unscaledDeltaTime); }
        void FixedUpdate() { TweenManager.Update(UpdateType.Fixed, Time.fixedDeltaTime, Time.fixedDeltaTime); }
    }
}
