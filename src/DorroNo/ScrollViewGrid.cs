/*
 * Base for NGUI wrapped scroll lists: a subclass reports how many data items exist and fills
 * recycled item objects, while this class maps the wrap content's indices onto data indices. Awake
 * hooks the wrap callback, runs the subclass hook, reads the scroll direction from the enclosing
 * panel's scroll view, then sets the index range once.
 */
using UnityEngine;

namespace DorroNo
{
    [RequireComponent(typeof(UIWrapContent))]
    public abstract class ScrollViewGrid : MonoBehaviour
    {
        public bool IsVertical { get; private set; }

        private UIWrapContent m_warp;

        protected void Awake()
        {
            m_warp = GetComponent<UIWrapContent>();
            m_warp.onInitializeItem = OnInitializeItem;
            // OnAwake runs before the range is set, so a subclass can load its data there for
            // GetItemCount to count.
            OnAwake();

            // Needs an ancestor UIPanel carrying a UIScrollView; its movement setting fixes the
            // direction for this grid's lifetime.
            var panel = NGUITools.FindInParents<UIPanel>(gameObject);
            var scroll = panel.GetComponent<UIScrollView>();
            IsVertical = scroll.movement == UIScrollView.Movement.Vertical;

            ReindexingRange();
        }

        private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
        {
            // Vertical lists run realIndex from 0 down into negative values, so negating it gives
            // a 0-based data index; e.g. realIndex -3 maps to item 3.
            int index = IsVertical ? -realIndex : realIndex;

            ScrollViewItem item = go.GetComponent<ScrollViewItem>();

            if (item == null)
            {
                Debug.LogError("ScrollView object child");
            }

            SetItemData(item, index);
        }

        private void ReindexingRange()
        {
            int count = GetItemCount();

            // With count 5 the range is -4 to 0 vertically, or 0 to 4 horizontally.
            if (IsVertical)
            {
                m_warp.minIndex = (count - 1) * -1;
                m_warp.maxIndex = 0;
            }
            else
            {
                m_warp.minIndex = 0;
                m_warp.maxIndex = count - 1;
            }
        }

        protected virtual void OnAwake()
        {
        }

        public abstract int GetItemCount();
        protected abstract void SetItemData(ScrollViewItem item, int index);
    }
}
