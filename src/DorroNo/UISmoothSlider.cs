/*
 * Eases an NGUI slider toward a target value in equal steps per fixed update. Setting Duration
 * turns seconds into a tick count, setting TargetValue divides the remaining distance by that
 * count, and FixedUpdate adds one step and snaps onto the target once within a step. SetValue
 * jumps straight there.
 */
using UnityEngine;

namespace DorroNo
{
    [RequireComponent(typeof(UISlider))]
    public class UISmoothSlider : MonoBehaviour
    {
        public float Duration
        {
            get
            {
                return m_duration;
            }
            set
            {
                m_duration = value;
                // With a fixedDeltaTime of 0.02, the default 0.35 seconds gives 17.5 ticks.
                m_tick = m_duration / UnityEngine.Time.fixedDeltaTime;
            }
        }

        public float TargetValue
        {
            get
            {
                return m_targetValue;
            }
            set
            {
                m_targetValue = Mathf.Clamp(value, 0, 1f);
                // Reads m_slider, so Awake must have run first. E.g. from 0.2 to 0.9 over 17.5
                // ticks the step is 0.04; steps smaller than 0.001 either way are raised to 0.001
                // so short moves still finish.
                m_tickAddValue = (m_targetValue - m_slider.value) / m_tick;

                if (m_tickAddValue > 0)
                {
                    if (m_tickAddValue < 0.001f)
                    {
                        m_tickAddValue = 0.001f;
                    }
                }
                else
                {
                    if (m_tickAddValue > -0.001f)
                    {
                        m_tickAddValue = -0.001f;
                    }
                }
            }
        }

        private float m_tick;
        private float m_duration;
        private float m_tickAddValue;
        private float m_targetValue;
        private UISlider m_slider;

        /// <summary>
        /// Sets both the stored target and the slider, so FixedUpdate finds them equal and does not
        /// animate.
        /// </summary>
        public void SetValue(float value)
        {
            m_targetValue = value;

            if (m_slider != null)
            {
                m_slider.value = m_targetValue;
            }
        }

        protected void Awake()
        {
            Duration = 0.35f;
            m_slider = GetComponent<UISlider>();
        }

        protected void FixedUpdate()
        {
            if (m_slider.value == m_targetValue)
            {
                return;
            }

            m_slider.value += m_tickAddValue;

            if (Mathf.Abs(m_targetValue - m_slider.value) < Mathf.Abs(m_tickAddValue))
            {
                m_slider.value = m_targetValue;
            }
        }
    }
}
