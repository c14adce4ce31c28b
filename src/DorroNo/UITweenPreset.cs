/*
 * Plays one of several canned DOTween animations on an NGUI widget, chosen by preset, with
 * duration, delay, loop count and an optional numeric argument. CoPlay dispatches on the preset;
 * each case captures the widget's starting values once, then loops building a sequence, waiting
 * for it and clearing m_seqence. Captured values persist across plays, so a replay starts from the
 * first-seen pose even if an earlier run was cut off midway. Disabling or destroying the component
 * kills a running sequence without completing it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace DorroNo
{
    [ExecuteInEditMode]
    public class UITweenPreset : XPlayableBehaviour
    {
        /// <summary>
        /// None, and any value without a case, makes CoPlay finish without animating; Unity saves
        /// enums as numbers, so changing a value remaps saved presets.
        /// </summary>
        public enum TweenType
        {
            None = 0,
            SpreadFadeOut = 10,
            MoveUpDown = 20,
            MoveDownUp = 21,
            ScaleUpDown = 30,
            Shake = 40,
            Blink = 50,
        }

        public UIWidget target;
        public TweenType preset;
        public float duration = 0.5f;
        public float delay = 0f;
        /// <summary>
        /// Each play counts down from this value, so a second Play runs the full count again; 0 or
        /// below gives endless loops.
        /// </summary>
        public int loopCount = 1;
        /// <summary>
        /// Parsed as a float rate by every preset except Shake and Blink; empty keeps each preset's
        /// default rate.
        /// </summary>
        public string argument;

        private Sequence m_seqence = null;
        /// <summary>
        /// Keyed by name, holding the first value seen for each key; keys are shared by all
        /// presets, so MoveUpDown and MoveDownUp read the same org and distance.
        /// </summary>
        private Hashtable m_capture = new Hashtable();

        private IEnumerator DoPlayBlink()
        {
            m_seqence = null;
            // Blink tweens alpha directly instead of building a sequence, so m_seqence stays null
            // while it runs.
            float beg = target.alpha;
            // loopCount 0 or below gives -1, which decrementing never brings back to 0, so the
            // loop runs until stopped.
            int remaining = loopCount > 0 ? loopCount : -1;

            while (remaining != 0)
            {
                remaining--;

                if (delay > 0)
                {
                    yield return new WaitForSeconds(delay);
                }

                // Each pass bounces alpha from 0.5 up to 1 with OutBounce; the tween carries this
                // component's instance id, so DOTween calls by id can reach it.
                yield return DOTween.To(x => { target.alpha = x; }, 0.5f, 1f, duration).SetId(this.GetInstanceID()).SetEase(Ease.OutBounce).WaitForCompletion();
            }

            // Reached only with a finite count; restores the alpha read at the start.
            target.alpha = beg;
        }

        private IEnumerator DoPlayShake()
        {
            Vector3 begS = GetCaptureValue("begS", target.transform.localScale);
            Quaternion begR = GetCaptureValue("begR", target.transform.rotation);
            int remaining = loopCount > 0 ? loopCount : -1;

            while (remaining != 0)
            {
                remaining--;
                // Resetting to the captured pose each pass keeps repeated shakes from drifting.
                target.transform.localScale = begS;
                target.transform.rotation = begR;

                m_seqence = DOTween.Sequence();
                m_seqence.SetDelay(delay);

                // Rotation shakes about z by up to 45 degrees with vibrato 10 and randomness 20;
                // scale shakes by 0.2 in x and y with vibrato 5 and randomness 10; both fade out,
                // and Join runs them together.
                Tweener shakeRot = target.transform.DOShakeRotation(duration, new Vector3(0, 0, 45f), 10, 20f, true);
                Tweener shakeScl = target.transform.DOShakeScale(duration, new Vector3(0.2f, 0.2f, 0), 5, 10f, true);

                m_seqence.Append(shakeRot);
                m_seqence.Join(shakeScl);

                yield return m_seqence.WaitForCompletion();
                m_seqence = null;
            }
        }

        protected override IEnumerator CoPlay()
        {
            if (target == null)
            {
                yield break;
            }

            switch (preset)
            {
                case TweenType.MoveUpDown:
                    {
                        float rate = 0.1f;

                        // float.TryParse sets rate to 0 when parsing fails, so an unreadable
                        // argument gives no movement.
                        if (!string.IsNullOrEmpty(argument))
                        {
                            float.TryParse(argument, out rate);
                        }

                        Vector3 org = GetCaptureValue("org", target.transform.localPosition);
                        // E.g. height 100 and rate 0.1 give distance 10, so upY is org.y + 10. One
                        // pass rises with OutQuad and falls with InQuad, taking twice the duration
                        // plus the delay.
                        float distance = GetCaptureValue("distance", target.height * rate);
                        float upY = GetCaptureValue("upY", org.y + distance);
                        int remaining = loopCount > 0 ? loopCount : -1;

                        while (remaining != 0)
                        {
                            remaining--;

                            m_seqence = DOTween.Sequence();
                            m_seqence.SetDelay(delay);
                            m_seqence.Append(target.transform.DOLocalMoveY(upY, duration).SetEase(Ease.OutQuad));
                            m_seqence.Append(target.transform.DOLocalMoveY(org.y, duration).SetEase(Ease.InQuad));
                            yield return m_seqence.WaitForCompletion();
                            m_seqence = null;
                        }
                    }
                    break;
                case TweenType.MoveDownUp:
                    {
                        float rate = 0.1f;

                        if (!string.IsNullOrEmpty(argument))
                        {
                            float.TryParse(argument, out rate);
                        }

                        Vector3 org = GetCaptureValue("org", target.transform.localPosition);
                        float distance = GetCaptureValue("distance", target.height * rate);
                        // Mirrors MoveUpDown downward: with the same numbers downY is org.y - 10.
                        float downY = GetCaptureValue("downY", org.y - distance);
                        int remaining = loopCount > 0 ? loopCount : -1;

                        while (remaining != 0)
                        {
                            remaining--;
                            
                            m_seqence = DOTween.Sequence();
                            m_seqence.SetDelay(delay);
                            m_seqence.Append(target.transform.DOLocalMoveY(downY, duration).SetEase(Ease.OutQuad));
                            m_seqence.Append(target.transform.DOLocalMoveY(org.y, duration).SetEase(Ease.InQuad));
                            yield return m_seqence.WaitForCompletion();
                            m_seqence = null;
                        }
                    }
                    break;
                case TweenType.SpreadFadeOut:
                    {
                        float rate = 0.15f;

                        if (!string.IsNullOrEmpty(argument))
                        {
                            float.TryParse(argument, out rate);
                        }

                        // Each pass resets alpha and scale to the captured values, then scales to
                        // a uniform 1 + rate, e.g. 1.15, whatever the starting scale, while fading
                        // out over the same duration.
                        float begAlpha = GetCaptureValue("beganAlpha", target.alpha);
                        Vector3 begScale = GetCaptureValue("beganScale", target.transform.localScale);
                        int remaining = loopCount > 0 ? loopCount : -1;

                        while (remaining != 0)
                        {
                            remaining--;

                            target.alpha = begAlpha;
                            target.transform.localScale = begScale;

                            m_seqence = DOTween.Sequence();
                            m_seqence.SetDelay(delay);
                            m_seqence.Append(target.transform.DOScale(1f + rate, duration));
                            m_seqence.Join(target.FadeOut(duration, Ease.Linear));
                            yield return m_seqence.WaitForCompletion();
                            m_seqence = null;
                        }
                    }
                    break;
                case TweenType.ScaleUpDown:
                    {
                        float rate = 0.1f;

                        if (!string.IsNullOrEmpty(argument))
                        {
                            float.TryParse(argument, out rate);
                        }

                        Vector3 beg = GetCaptureValue("beg", target.transform.localScale);
                        // E.g. beg (2,2,1) with rate 0.1 gives end (2.2,2.2,1.1).
                        Vector3 end = GetCaptureValue("end", beg + (beg * rate));
                        int remaining = loopCount > 0 ? loopCount : -1;

                        while (remaining != 0)
                        {
                            remaining--;

                            m_seqence = DOTween.Sequence();
                            m_seqence.SetDelay(delay);
                            m_seqence.Append(target.transform.DOScale(end, duration).SetEase(Ease.OutQuad));
                            m_seqence.Append(target.transform.DOScale(beg, duration).SetEase(Ease.InQuad));
                            yield return m_seqence.WaitForCompletion();
                            m_seqence = null;
                        }
                    }
                    break;
                case TweenType.Shake:
                    // A nested iterator, which Unity runs to completion before CoPlay goes on.
                    yield return DoPlayShake();
                    break;
                case TweenType.Blink:
                    yield return DoPlayBlink();
                    break;
            }
        }

        private T GetCaptureValue<T>(string key, T defaultValue)
        {
            // The first call for a key stores its default; later calls ignore the default and
            // return the stored value cast to T, so a key must always be read with the same type.
            if (!m_capture.ContainsKey(key))
            {
                m_capture.Add(key, defaultValue);
                return defaultValue;
            }

            return (T)m_capture[key];
        }

        protected void Awake()
        {
            // Because of ExecuteInEditMode this fallback fills target in edit mode as well.
            if (target == null)
            {
                target = GetComponent<UIWidget>();
            }
        }

        protected override void OnDisable()
        {
            // Kill(false) leaves the widget wherever the tween stopped; the captured values let
            // the next play start from the original pose.
            if (Application.isPlaying && m_seqence != null && m_seqence.IsPlaying())
            {
                m_seqence.Kill(false);
                m_seqence = null;
            }

            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            // Unlike OnDisable, this kills the sequence in edit mode too.
            if (m_seqence != null && m_seqence.IsPlaying())
            {
                m_seqence.Kill(false);
            }

            base.OnDestroy();
        }
    }
}
