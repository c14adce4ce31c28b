/*
 * Disables the sibling UIButton as soon as it is clicked or pressed, depending on trigger, and
 * switches its enabled state back after delay seconds through Invoke. In press mode, no new toggle
 * is scheduled while one is still pending.
 */
using UnityEngine;

namespace DorroNo {
    [RequireComponent(typeof(UIButton))]
    public class UIButtonClickDelay : MonoBehaviour {
        public enum Trigger
        {
            Click = 0,
            Press = 1,
        }

        public Trigger trigger = Trigger.Click;
        UIButton m_target;

        public float delay = 1;

        protected void Awake()
        {
            if (m_target == null)
            {
                m_target = GetComponent<UIButton>();
            }
        }

        void ToggleEnabled()
        {
            if (m_target != null)
            {
                // Flips the state rather than setting it to true, so the button is restored only
                // if nothing else changed isEnabled in the meantime.
                m_target.isEnabled = !m_target.isEnabled;
            }
        }

        protected void OnClick()
        {
            if (trigger == Trigger.Click)
            {
                if (m_target != null)
                {
                    m_target.isEnabled = false;
                }
                Invoke("ToggleEnabled", delay);
            }
        }

        protected void OnPress()
        {
            if (trigger == Trigger.Press && !IsInvoking("ToggleEnabled"))
            {
                if (m_target != null)
                {
                    m_target.isEnabled = false;
                }
                Invoke("ToggleEnabled", delay);
            }
        }

        protected void OnValidate()
        {
            if (m_target == null)
            {
                m_target = GetComponent<UIButton>();
            }
        }
    }
}
