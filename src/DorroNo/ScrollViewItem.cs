/*
 * Base for items in a scrolled list that turns the NGUI widget's visibility into enter and exit
 * callbacks. Each fixed step copies the widget's isVisible into Visible, whose setter fires
 * OnEnterItem or OnExitItem only when the value flips, then the subclass's per-step hook runs.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace DorroNo
{
    [RequireComponent(typeof(UIWidget))]
    [RequireComponent(typeof(UIDragScrollView))]
    public abstract class ScrollViewItem : MonoBehaviour
    {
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
                        OnEnterItem();
                    }
                    else
                    {
                        OnExitItem();
                    }
                }
            }
        }

        /// <summary>
        /// Starts false, so the first fixed step in which the widget is visible fires OnEnterItem,
        /// while an item never seen fires no OnExitItem.
        /// </summary>
        private bool m_visible = false;
        private UIWidget m_widget;

        protected void Awake()
        {
            m_widget = GetComponent<UIWidget>();
            OnAwake();
        }

        protected void FixedUpdate()
        {
            Visible = m_widget.isVisible;
            OnFixedUpdate();
        }

        /// <summary>
        /// Logs setup errors when the object has neither a 3D nor a 2D box collider, or its
        /// UIDragScrollView has no scroll view; calls to it compile away unless DEBUG is defined.
        /// </summary>
        [Conditional("DEBUG")]
        private void Verify()
        {
            if (GetComponent<BoxCollider>() == null && GetComponent<BoxCollider2D>() == null)
            {
                Debug.LogError(@"ScrollViewItem must have collider for scroll.");
            }

            if (GetComponent<UIDragScrollView>().scrollView == null)
            {
                Debug.LogError(@"UIDragScrollView not set.");
            }
        }

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnFixedUpdate()
        {
        }

        protected abstract void OnEnterItem();

        protected abstract void OnExitItem();
    }
}
