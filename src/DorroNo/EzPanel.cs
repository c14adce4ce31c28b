/*
 * Keeps a static stack of modal panels, each created under the UIRoot, plus one shared overlay
 * that follows the top panel. PushNewPanel gives the new panel the default sorting layer and
 * order, then creates the overlay under it or moves the overlay onto it. PopPanel removes the top
 * panel and moves the overlay down to the new top, or destroys the overlay when none is left. It
 * then destroys the removed panel. Dialogs and popups read TopPanel and GetRecommandSortOrder to
 * set their own sorting.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorroNo
{
    public class EzPanel : EzControl
    {
        private UIPanel m_panel;

        readonly static Stack<EzPanel> mPanelStack = new Stack<EzPanel>();
        static EzOverlay mOverlay = null;

        public static int DefaultSortingOrder = 0;
        public static string UISortingLayer = "Default";

        public static int PanelStackCount
        {
            get
            {
                return mPanelStack.Count;
            }
        }

        /// <summary>
        /// Returns one more than the highest sorting order on the stack, with 1 as the floor.
        /// Orders 0, 5 and 2 give 6; an empty stack gives 1.
        /// </summary>
        public static int GetRecommandSortOrder()
        {
            int sortOrder = 1;
            foreach (var p in mPanelStack)
            {
                if (sortOrder <= p.SortingOrder)
                {
                    sortOrder = p.SortingOrder + 1;
                }
            }

            return sortOrder;
        }

        public static EzPanel TopPanel
        {
            get
            {
                if (mPanelStack.Count > 0)
                {
                    return mPanelStack.Peek();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Setting either sorting value also turns on useSortingOrder, so the UIPanel applies it.
        /// </summary>
        public string SortingLayerName
        {
            get
            {
                return m_panel.sortingLayerName;
            }
            set
            {
                m_panel.sortingLayerName = value;
                m_panel.useSortingOrder = true;
            }
        }

        public int SortingOrder
        {
            get
            {
                return m_panel.sortingOrder;
            }
            set
            {
                m_panel.sortingOrder = value;
                m_panel.useSortingOrder = true;
            }
        }

        /// <summary>
        /// Depth tolerates a missing UIPanel reference: reads return 0 and writes are dropped.
        /// </summary>
        public int Depth
        {
            get
            {
                if (m_panel != null)
                {
                    return m_panel.depth;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (m_panel != null)
                {
                    m_panel.depth = value;
                }
            }
        }

        public static void PopPanel()
        {
            EzPanel pnl = null;
            if (mPanelStack.Count > 0)
            {
                pnl = mPanelStack.Pop();
            }

            if (mPanelStack.Count > 0 && mOverlay != null)
            {
                EzPanel top = mPanelStack.Peek();
                // If the new top entry was destroyed elsewhere, Unity's null check treats it as
                // null and the overlay is destroyed instead of moved.
                if (top != null)
                {
                    mOverlay.SetParent(mPanelStack.Peek());
                }
                else
                {
                    Destroy(mOverlay.gameObject);
                    mOverlay = null;
                }
            }
            else if (mOverlay != null)
            {
                Destroy(mOverlay.gameObject);
                mOverlay = null;
            }

            // The popped panel is destroyed last, after the overlay has been moved off it, so the
            // overlay, its child until then, is not taken with it.
            if (pnl != null)
            {
                EzPanel.Destroy(pnl.gameObject);
            }
        }

        public static EzPanel PushNewPanel()
        {
            EzPanel pnl = Create<EzPanel>("EzPanel");
            mPanelStack.Push(pnl);

            var panel = pnl.GetComponent<UIPanel>();
            panel.sortingLayerName = UISortingLayer;
            panel.sortingOrder = DefaultSortingOrder;
            panel.useSortingOrder = true;

            // Only the first push creates the overlay and fades it in; later pushes just move it
            // onto the new panel.
            if (mOverlay == null)
            {
                mOverlay = Create<EzOverlay>("EzOverlay", pnl);
                mOverlay.FadeIn();
            }
            else
            {
                mOverlay.SetParent(pnl);
            }

            return pnl;
        }

        /// <summary>
        /// Pops until the stack is empty, which destroys every panel and, on the last pop, the
        /// overlay.
        /// </summary>
        public static void CloseAll()
        {
            while (mPanelStack.Count > 0)
            {
                PopPanel();
            }
        }

        protected override void OnInit()
        {
            m_panel = GetComponent<UIPanel>();
        }
    }
}
