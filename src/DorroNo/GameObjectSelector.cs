/*
 * Shows one GameObject at a time from Items by index, where -1 means nothing is selected. The
 * SelectedIndex setter deactivates the previous item before activating the new one, and Unselect
 * hides them all. OnValidate, also run from Start, rebuilds every active state from the serialized
 * index, so the scene matches it both in the editor and at play.
 */
using UnityEngine;

namespace DorroNo
{
    /// <summary>
    /// GameObject배열을 가지고 있다가 인덱스에 따라 활성화 할 수 있는 컴포넌트
    /// </summary>
    public class GameObjectSelector : MonoBehaviour
    {
        public GameObject[] Items;

        [SerializeField]
        private int m_selectedIndex = -1;

        /// <summary>
        /// 현재 활성화된 GameObject객체
        /// </summary>
        public GameObject SelectedItem
        {
            get
            {
                // Any index outside the array, including -1, gives null instead of throwing.
                if (m_selectedIndex >= 0 && m_selectedIndex < Items.Length)
                {
                    var item = Items[m_selectedIndex];
                    return item;
                }
                return null;
            }
        }

        /// <summary>
        /// 현재 활성화된 GameObject객체의 인덱스
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return m_selectedIndex;
            }
            set
            {
                // Setting the current index again does nothing, so the item is not toggled off and
                // on.
                if (m_selectedIndex == value)
                {
                    return;
                }

                if (m_selectedIndex != -1)
                {
                    Items[m_selectedIndex].SetActive(false);
                }
                m_selectedIndex = value;
                // value must be a valid index into Items; clearing the selection goes through
                // Unselect instead.
                Items[m_selectedIndex].SetActive(true);
            }
        }

        /// <summary>
        /// 해당 인덱스의 객체를 활성화 시킵니다.
        /// </summary>
        /// <param name="index">활성화 시킬 객체의 인덱스</param>
        public void Select(int index)
        {
            SelectedIndex = index;
        }

        /// <summary>
        /// 모든 객체를 비활성화 시킵니다.
        /// </summary>
        public void Unselect()
        {
            for (int i = 0; i < Items.Length; i++)
            {
                Items[i].SetActive(false);
            }
            m_selectedIndex = -1;
        }

        protected void OnValidate()
        {
            if (Items.Length == 0 || m_selectedIndex == -1)
            {
                return;
            }

            // 모두 끄고
            int i;
            for (i = 0; i < Items.Length; i++)
            {
                if (Items[i] != null)
                {
                    Items[i].SetActive(false);
                }
            }

            // 그 다음 켜기
            m_selectedIndex = Mathf.Clamp(m_selectedIndex, 0, Items.Length - 1);
            // After the clamp, an index past the end selects the last item: 9 with 4 items selects
            // index 3. Null slots are skipped in both passes.
            GameObject selectedItem = Items[m_selectedIndex];
            if (selectedItem != null)
            {
                selectedItem.SetActive(true);
            }
        }

        protected void Start()
        {
            OnValidate();
        }
    }

}
