/*
 * Counts down to a UTC target time on a UILabel and fires OnComplete once when it reaches zero.
 * SetTargetTimeUtc computes the remaining seconds from the clock and arms the event. Update then
 * subtracts unscaled frame time, formats the label as hours:minutes:seconds or minutes:seconds,
 * and shows the completion text at zero. OnEnable recomputes the remainder from the clock, as does
 * resuming the app when realTimeMode is on. Label texts are treated as localization keys when such
 * a key exists.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace DorroNo {
    [ExecuteInEditMode()]
    public class UITimeTracker : MonoBehaviour {
        /// <summary>
        /// Values for SetFormatTimeText: 1 shows 00:00:00, 2 (Short) shows 00:00.
        /// </summary>
        public static class FormatType
        {
            public const int Short = 2;
        }

        public string initialTimeText   = "--:--:--";
        public string completeTimeText  = "00:00:00";
        /// <summary>
        /// Paired with timeTextFormatType. SetFormatTimeText sets both together, and GetLabelTimer
        /// passes two or three arguments according to the type.
        /// </summary>
        private string formatTimeText   = "{0:00}:{1:00}:{2:00}";
        private int timeTextFormatType  = 1;

        public UILabel labelTimer;
        public bool realTimeMode = true;

        [Space]
        public UnityEvent OnComplete;

        DateTime m_targetTime           = DateTime.MaxValue;
        float m_remainSeconds;
        bool m_enableInvokeComplete;

        public bool IsComplete {
            get { return m_remainSeconds <= 0; }
        }

        public float RemainSeconds {
            get { return m_remainSeconds; }
        }

        public DateTime GetTargetTimeUtc()
        {
            return m_targetTime;
        }

        public void SetTargetTimeUtc(DateTime targetTime)
        {
            m_targetTime = targetTime;
            UpdateRemainSeconds();
            m_enableInvokeComplete = true;
        }

        /// <summary>
        /// UITimeTracker 的时间文字格式化
        /// </summary>
        /// <param name="FormatType">1: 00:00:00, 2: 00:00</param>
        public void SetFormatTimeText(int FormatType) 
        {
            timeTextFormatType = FormatType;
            // Any other value leaves the format string unchanged, and GetLabelTimer then writes
            // nothing to the label.
            switch (FormatType)
            {
                case 1:
                    formatTimeText = "{0:00}:{1:00}:{2:00}";
                    break;
                case 2:
                    formatTimeText = "{0:00}:{1:00}";
                    break;
            }
        }

        void GetLabelTimer()
        {
            // Only the Hours, Minutes and Seconds components are used. 90,000 seconds shows as
            // 01:00:00 in type 1, dropping the day, and 3,700 seconds shows as 01:40 in type 2,
            // dropping the hour.
            var timer = TimeSpan.FromSeconds(m_remainSeconds);
            switch (timeTextFormatType)
            {
                case 1:
                    labelTimer.text = string.Format(formatTimeText, timer.Hours, timer.Minutes, timer.Seconds);
                    break;
                case 2:
                    labelTimer.text = string.Format(formatTimeText, timer.Minutes, timer.Seconds);
                    break;
            }
        }

        void UpdateRemainSeconds()
        {
            // Subtracting UtcNow requires a UTC target; a target in the past clamps to 0.
            m_remainSeconds = (float)(m_targetTime - DateTime.UtcNow).TotalSeconds;
            m_remainSeconds = Mathf.Max(m_remainSeconds, 0.0f);
        }

        protected void Awake()
        {
            if (labelTimer == null)
            {
                labelTimer = GetComponent<UILabel>();
            }
            if (labelTimer != null)
            {
                // 多语言的支持（主要是在 MAX 的情况下支持）
                if (Localization.Exists(initialTimeText))
                {
                    labelTimer.text = Localization.Get(initialTimeText);
                }
                else
                {
                    labelTimer.text = initialTimeText;
                }
            }
        }

        protected void OnEnable()
        {
            // Edit mode also runs these callbacks under ExecuteInEditMode, so the check keeps the
            // countdown from starting there.
            if (Application.isPlaying)
            {
                UpdateRemainSeconds();
            }
        }

        protected void Update()
        {
            if (!Application.isPlaying)
            {
                return;
            }
            if (m_remainSeconds > 0)
            {
                // Unscaled time keeps the countdown steady when Time.timeScale is 0 or changed.
                m_remainSeconds -= Time.unscaledDeltaTime;
                if (m_remainSeconds <= 0)
                {
                    m_remainSeconds = 0;
                }
                if (labelTimer != null)
                {
                    GetLabelTimer();
                }
            }
            else if (labelTimer != null)
            {
                if (Localization.Exists(completeTimeText))
                {
                    labelTimer.text = Localization.Get(completeTimeText);
                }
                else
                {
                    labelTimer.text = completeTimeText;
                }
            }

            // m_enableInvokeComplete makes OnComplete fire once per SetTargetTimeUtc; without it
            // the event would repeat every frame at zero.
            if (m_enableInvokeComplete && m_remainSeconds <= 0)
            {
                m_enableInvokeComplete = false;
                OnComplete.Invoke();
            }
        }

        protected void OnApplicationPause(bool paused)
        {
            if (!realTimeMode)
            {
                return;
            }
            // 每次切回来后更新时间
            if (!paused && m_remainSeconds > 0)
            {
                UpdateRemainSeconds();
            }
        }

        protected void OnValidate()
        {
            if (labelTimer == null)
            {
                labelTimer = GetComponent<UILabel>();
            }
            if (labelTimer != null)
            {
                // In the editor the text is written as is, without the localization lookup that
                // Awake does.
                labelTimer.text = initialTimeText;
            }
        }
    }
}
