/*
 * Tracks effect instances spawned under this object, each paired with a string tag, so they can be
 * checked and destroyed by tag or all at once. CreateFx instantiates a prefab through
 * ResourceManager and records it, and Contains and DestroyFx scan that same list. OnDestroy clears
 * everything when the controller goes away. Tags need not be unique, so one tag can cover several
 * instances.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorroNo
{
    /// <summary>
    /// Fx 컨테이너 컴포넌트 (tag 식별가능)
    /// </summary>
    public class FxController : MonoBehaviour
    {
        // ********************************************************************************
        // 자식 구조체
        private class TagGameObject
        {
            public string Tag { get; set; }
            public GameObject Instance { get; set; }
        }
        // ********************************************************************************

        private List<TagGameObject> m_items = new List<TagGameObject>();

        /// <summary>
        /// An instance destroyed elsewhere compares equal to null under Unity's overloaded
        /// equality, so its entry does not count as present.
        /// </summary>
        public bool Contains(string tag)
        {
            for (int i = 0; i < m_items.Count; i++)
            {
                TagGameObject item = m_items[i];
                if (item.Instance != null && item.Tag == tag)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fx 생성.
        /// </summary>
        /// <param name="prefab">프리팹 이름</param>
        /// <param name="tag">Fx 식별용 태그</param>
        /// <param name="parent">생성될 위치</param>
        public bool CreateFx(string prefab, string tag, Transform parent)
        {
            // A null parent places the effect under this controller's own transform.
            parent = parent ?? transform;
            GameObject fx = ResourceManager.Instantiate(prefab, parent);
            if (fx == null)
            {
                return false;
            }

            TagGameObject item = new TagGameObject { Tag = tag, Instance = fx };
            m_items.Add(item);

            return true;
        }

        /// <summary>
        /// Fx 제거
        /// </summary>
        /// <returns>삭제된 카운트</returns>
        public int DestroyFx(string tag)
        {
            int count = 0;
            // Walks backward so RemoveAt(i) does not shift entries still to be visited. Every
            // entry with the tag is removed, but only live instances are counted: two entries with
            // one already gone return 1.
            for (int i = m_items.Count - 1; i >= 0; i--)
            {
                TagGameObject item = m_items[i];
                if (item.Tag == tag)
                {
                    if (item.Instance != null)
                    {
                        Destroy(item.Instance);
                        item.Instance = null;
                        count++;
                    }
                    m_items.RemoveAt(i);
                }
            }
            return count;
        }

        /// <summary>
        /// 모든 Fx 제거
        /// </summary>
        /// <returns>삭제된 카운트</returns>
        public int DestroyFx()
        {
            int count = 0;
            for (int i = 0; i < m_items.Count; i++)
            {
                TagGameObject item = m_items[i];
                if (item.Instance != null)
                {
                    Destroy(item.Instance);
                    item.Instance = null;
                    count++;
                }
            }
            // The list is cleared once after the loop instead of entry by entry, which keeps the
            // forward index valid.
            m_items.Clear();
            return count;
        }

        protected void OnDestroy()
        {
            DestroyFx();
        }
    }
}
