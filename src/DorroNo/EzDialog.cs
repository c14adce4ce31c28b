/*
 * Drives a modal dialog from Created through Opening and Opened to Closing and Closed. Open gives
 * the top panel and each child UIPanel a sorting layer, order and packed depth, then fades the
 * dialog in and scales it up before playing the Animator's "Open" state. Close scales the dialog
 * down, while CloseImmediate skips the tween. Both run the OnClosing and OnClosed hooks, then hand
 * the dialog to the closed listener and destroy it. Open relies on EzPanel.TopPanel being
 * non-null, which EzUI.OpenDialog ensures by pushing a panel first. Child objects learn of each
 * step through broadcast messages.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace DorroNo
{
    [RequireComponent(typeof(Animator), typeof(TweenAlpha))]
    public abstract class EzDialog : EzControl
    {
        public enum DialogState
        {
            None,
            Created,
            Opening,
            Opened,
            Closing,
            Closed,
        }

        public enum DialogResult
        {
            Unused = -1,
            Cancel,
            OK,
            Yes,
            No,
        }

        private UnityAction<EzDialog> m_closedListener;
        private Animator m_animator;
        private TweenAlpha m_tweenAlpha;
        public DialogState State { get; set; }
        public string sortingLayerName = "Dialog";
        public int sortingOrder = 1;

        [System.NonSerialized]
        public DialogResult Result = DialogResult.Unused;

        [System.NonSerialized]
        public int ResultCode = -1;

        public abstract void SetDataSource(Hashtable dataSource);

        protected virtual void OnOpening()
        {
        }

        protected virtual void OnOpened()
        {
        }

        /// <summary>
        /// The Animator stays disabled until the open tween completes; Close and CloseImmediate
        /// turn it off again.
        /// </summary>
        protected override void OnInit()
        {
            m_animator = GetComponent<Animator>();
            m_tweenAlpha = GetComponent<TweenAlpha>();
            m_animator.enabled = false;
            m_tweenAlpha.enabled = true;

            State = DialogState.Created;
        }

        public virtual void Open(UnityAction<EzDialog> onClosed = null)
        {
            State = DialogState.Opening;
            m_closedListener = onClosed;

            // find sorting layer
            var sortingLayerValue = SortingLayer.GetLayerValueFromName(sortingLayerName);
            // A sortingOrder of 1 or less counts as unset. It is replaced by one above the highest
            // order on the panel stack, and the result is stored back in the field. For example,
            // stack orders 0 and 3 give 4.
            if (sortingOrder <= 1)
            {
                sortingOrder = EzPanel.GetRecommandSortOrder();
            }
            // Depth packs layer and order. Layer value 2 with order 4 gives 2*1000 + 4*100 = 2400.
            // The top panel takes 2400 and the child panels take 2401, 2402 and so on.
            var baseDepth = sortingLayerValue * 1000 + sortingOrder * 100;

            var panel = EzPanel.TopPanel;
            panel.SortingLayerName = sortingLayerName;
            panel.SortingOrder = sortingOrder;
            panel.Depth = baseDepth;

            var panels = GetComponentsInChildren<UIPanel>();
            for (int i = 0; i < panels.Length; i++)
            {
                var p = panels[i];
                p.sortingLayerName = sortingLayerName;
                p.sortingOrder = sortingOrder;
                p.depth = baseDepth + i + 1;
            }

            OnOpening();

            BroadcastMessage("OnDialogOpening", SendMessageOptions.DontRequireReceiver);
            m_tweenAlpha.PlayForward();
            transform.localScale = Vector3.one * 0.01f;
            // SetUpdate(true) runs the tween on unscaled time, so the dialog still opens while
            // Time.timeScale is zero.
            transform.DOScale(1, 0.25f).SetUpdate(true).SetEase(Ease.OutBack).OnComplete(() =>
            {
                m_animator.enabled = true;
                m_animator.Play("Open");

                OnOpened();

                State = DialogState.Opened;

                BroadcastMessage("OnDialogOpened", SendMessageOptions.DontRequireReceiver);
            });
        }

        protected virtual void OnClosing()
        {
        }

        protected virtual void OnClosed()
        {
        }

        /// <summary>
        /// Runs both close hooks back to back with no tween and broadcasts no close messages.
        /// </summary>
        public virtual void CloseImmediate()
        {
            State = DialogState.Closing;
            m_animator.enabled = false;

            OnClosing();
            OnClosed();

            State = DialogState.Closed;
            // The dialog is destroyed only when a listener was passed to Open; otherwise it stays
            // in the scene in the Closed state.
            if (m_closedListener != null)
            {
                m_closedListener(this);
                Destroy(gameObject);
            }
        }

        public virtual void Close()
        {
            State = DialogState.Closing;
            m_animator.enabled = false;

            OnClosing();

            BroadcastMessage("OnDialogClosing", SendMessageOptions.DontRequireReceiver);
            transform.localScale = Vector3.one;
            transform.DOScale(0, 0.25f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(() =>
            {
                OnClosed();

                State = DialogState.Closed;

                BroadcastMessage("OnDialogClosed", SendMessageOptions.DontRequireReceiver);
                if (m_closedListener != null)
                {
                    m_closedListener(this);
                    Destroy(gameObject);
                }
            });
        }
    }
}
