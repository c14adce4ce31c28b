/*
 * Turns an NGUI widget's visibility changes into OnVisible and OnInvisible messages sent to every
 * component on the same object. Awake reads the starting state and each fixed step rechecks it;
 * the Visible setter sends a message only when the value flips.
 */
using UnityEngine;

namespace DorroNo
{
    [RequireComponent(typeof(UIWidget))]
    public class UIVisibleListener : MonoBehaviour
    {
        public UIWidget Target;

        public bool Visible
        {
            get
            {
                return m_visible;
            }
            set
            {
                if (m_visible != value)
                {
                    m_visible = value;

                    if (m_visible)
                    {
                        SendMessage(@"OnVisible", SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        SendMessage(@"OnInvisible", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

        private bool m_visible = false;

        protected void Awake()
        {
            if (Target == null)
            {
                Target = GetComponent<UIWidget>();
            }

            // Since m_visible starts false, a widget visible at Awake sends OnVisible right away;
            // a hidden one sends nothing.
            Visible = Target.isVisible;
        }

        protected void FixedUpdate()
        {
            Visible = Target.isVisible;
        }

        protected void OnValidate()
        {
            if (Target == null)
            {
                Target = GetComponent<UIWidget>();
                // Runs only when Target was empty, syncing the state to the newly found widget.
                Visible = Target.isVisible;
            }
        }
    }
}
