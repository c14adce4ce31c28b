/*
 * Shows a number on a UILabel, formatted by ToPriceString. SetValue sets the number at once, while
 * SetTargetValue steps it toward a target. The step is the gap divided by UpdateFrame and is added
 * on each physics step. The count therefore reaches the target in about UpdateFrame fixed steps
 * and is clamped there so it does not overshoot.
 */
using UnityEngine;

namespace DorroNo {
    [RequireComponent(typeof(UILabel))]
    public class UINumberUpdater : MonoBehaviour {
        public UILabel  Label;

        double          m_targetValue;
        double          m_currentValue;
        double          m_deltaValue;
        public float    UpdateFrame = 30;

        public void Awake()
        {
            if (Label == null)
            {
                Label = GetComponent<UILabel>();
            }
        }

        public void SetValue(long value)
        {
            m_targetValue = value;
            m_currentValue = value;
            if (Label != null)
            {
                Label.text = m_currentValue.ToPriceString();
            }
        }

        public void SetValue(float value)
        {
            m_targetValue = value;
            m_currentValue = value;
            if (Label != null) {
                Label.text = m_currentValue.ToPriceString();
            }
        }

        public void SetTargetValue(float value)
        {
            m_targetValue = value;
            // Example: going from 100 to 400 with UpdateFrame 30 gives a step of 10 per fixed
            // update.
            m_deltaValue = (m_targetValue - m_currentValue) / UpdateFrame;
        }

        void FixedUpdate() {
            if (m_currentValue == m_targetValue)
            {
                Label.text = m_currentValue.ToPriceString();
                return;
            }

            m_currentValue += m_deltaValue;
            // The sign of the step decides which direction is tested for overshoot.
            if ((m_deltaValue >= 0 && m_currentValue > m_targetValue) ||
                (m_deltaValue < 0 && m_currentValue < m_targetValue))
            {
                m_currentValue = m_targetValue;
            }

            Label.text = m_currentValue.ToPriceString();
        }

        protected void OnValidate()
        {
            if (Label == null)
            {
                Label = GetComponent<UILabel>();
            }
        }
    }
}
