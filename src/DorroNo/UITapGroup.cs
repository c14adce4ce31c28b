/*
 * Manages tab pages with matching toggle buttons and notice marks. TapPages, TapButtons and
 * TapNoticeMark share one index. OnInit shows every page and hides every mark, and Start hides
 * every page again. ChangeTapPage turns on only the chosen toggle and clears its mark.
 * OnTapChanged shows a page when its toggle is on and clears its notice. UpdateMarkState shows
 * marks for listed pages that are not active.
 */
using UnityEngine;

namespace DorroNo {
    public class UITapGroup : XBehaviour {
        public GameObject[] TapPages;
        public UIToggle[] TapButtons;
        public GameObject[] TapNoticeMark;

        public int GetTapPagesLength()
        {
            return TapPages.Length;
        }

        public bool GetIsMarkOn()
        {
            for (int i = 0; i < TapNoticeMark.Length; ++i)
            {
                if (TapNoticeMark[i].activeSelf)
                {
                    return true;
                }
            }
            return false;
        }

        public void UpdateMarkState(int[] markArray)
        {
            for (int i = 0; i < markArray.Length; ++i)
            {
                int index = markArray[i];
                // Index 0 is never marked by this method, so the first page gets no notice here.
                if (index == 0)
                {
                    continue;
                }
                if (TapNoticeMark[index] == null)
                {
                    continue;
                }
                if (TapPages[index].activeSelf)
                {
                    TapNoticeMark[index].SetActive(false);
                }
                else
                {
                    TapNoticeMark[index].SetActive(true);
                }
            }
        }

        public void ChangeTapPage(int pageIndex)
        {
            for (int i = 0; i < TapButtons.Length; ++i)
            {
                if (i != pageIndex)
                {
                    TapButtons[i].value = false;
                }
                else
                {
                    TapButtons[pageIndex].value = true;
                }
            }

            for (int i = 0; i < TapNoticeMark.Length; ++i)
            {
                // Only the mark whose index equals pageIndex is hidden; the other marks keep their
                // current state.
                if (i == pageIndex)
                {
                    TapNoticeMark[pageIndex].SetActive(false);
                }
            }
        }

        public void OnTapChanged(UIToggle sender, GameObject target, GameObject notice)
        {
            if (target != null)
            {
                // The page follows the toggle, so turning a toggle off also hides its page.
                target.SetActive(sender.value);
            }
            if (notice != null && sender.value)
            {
                notice.SetActive(false);
            }
        }

        public void SetActiveTapButton(bool isActive, int tapIndex)
        {
            // Indices at or beyond the button count are ignored.
            if (TapButtons.Length <= tapIndex)
            {
                return;
            }
            if (TapButtons[tapIndex] == null)
            {
                return;
            }
            TapButtons[tapIndex].SetActive(isActive);
        }

        protected override void OnInit()
        {
            // 策划要求，在初始化时需要显示所有的内容
            for (int i = 0; i < TapPages.Length; ++i)
            {
                TapPages[i].SetActive(true);
            }

            for (int i = 0; i < TapNoticeMark.Length; ++i)
            {
                TapNoticeMark[i].SetActive(false);
            }
        }

        protected void Start()
        {
            // Start 中恢复显示状态
            for (int i = 0; i < TapPages.Length; ++i)
            {
                TapPages[i].SetActive(false);
            }
        }
    }
}
