/*
 * Runs a popup's subclass-defined open and close coroutines and reports the close to a listener.
 * Open puts the top panel and each child UIPanel on the "Popup" sorting layer with order 1 and
 * packed depths, then starts OnOpen. Close starts OnClose and calls the listener when it ends. A
 * tap on the overlay closes the popup once when EnableTapClose is set.
 */
using System.Collections;
using UnityEngine.Events;

namespace DorroNo
{
    public abstract class EzPopup : EzControl
    {
        private UnityAction<EzPopup> m_closedListener;
        private bool m_closing;

        protected bool EnableTapClose { get; set; }

        protected abstract IEnumerator OnOpen();

        protected abstract IEnumerator OnClose();

        public void Open(UnityAction<EzPopup> onClosed)
        {
            m_closedListener = onClosed;

            // sorting
            string sortingLayerName = "Popup";
            var sortingLayerValue = UnityEngine.SortingLayer.GetLayerValueFromName(sortingLayerName);
            // With order fixed at 1, layer value 3 gives depth 3100 for the top panel and 3101,
            // 3102 and so on for child panels.
            var baseDepth = sortingLayerValue * 1000 + 100;

            var panel = EzPanel.TopPanel;
            panel.SortingLayerName = sortingLayerName;
            panel.SortingOrder = 1;
            panel.Depth = baseDepth;

            var panels = GetComponentsInChildren<UIPanel>();
            for (int i = 0; i < panels.Length; i++)
            {
                var p = panels[i];
                p.sortingLayerName = sortingLayerName;
                p.sortingOrder = 1;
                p.depth = baseDepth + i + 1;
            }

            StartCoroutine(CoOpen());
        }

        public void Close()
        {
            StartCoroutine(CoClose());
        }

        protected override void OnRelease()
        {
            StopAllCoroutines();
            base.OnRelease();
        }

        protected void OnTapOverlay()
        {
            if (EnableTapClose)
            {
                // m_closing guards only tap closes; a direct Close call does not check or set it.
                if (!m_closing)
                {
                    m_closing = true;
                    Close();
                }
            }
        }

        private IEnumerator CoOpen()
        {
            // Yielding an IEnumerator runs it as a nested coroutine, so this coroutine ends only
            // when OnOpen has finished.
            yield return OnOpen();
        }

        private IEnumerator CoClose()
        {
            yield return OnClose();
            // The listener is called with no null check; EzUI.OpenPopup always passes one, and it
            // pops the popup's panel.
            m_closedListener(this);
        }
    }
}
