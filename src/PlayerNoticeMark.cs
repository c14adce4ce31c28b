/*
 * Keeps the set of notice items currently flagged, serialized under "ItemSet", and raises
 * NOTICE_MARK_ENABLE or NOTICE_MARK_DISABLE when an item is turned on or off.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DorroNo;

public class PlayerNoticeMark : IDataSource
{
    /// <summary>
    /// Notice mark item set.
    /// </summary>
    [JsonProperty("ItemSet")]
    private HashSet<NoticeItem> m_itemSet = new HashSet<NoticeItem>();

    public PlayerNoticeMark()
    {
    }

    /// <summary>
    /// 비우기
    /// </summary>
    public void Empty()
    {
        // Clears every item without raising the disable events.
        m_itemSet.Clear();
    }

    /// <summary>
    /// 비었는지 확인
    /// </summary>
    public bool IsEmpty()
    {
        return (m_itemSet.Count == 0);
    }

    /// <summary>
    /// 알림 활성화 여부 확인
    /// </summary>
    public bool IsEnable(NoticeItem item)
    {
        return m_itemSet.Contains(item);
    }

    /// <summary>
    /// 알림 활성화 시키기
    /// </summary>
    public void SetEnable(NoticeItem item, bool enable)
    {
        // Events fire only on a real change, so enabling an item that is already enabled, or
        // disabling one that is absent, is silent.
        if (enable)
        {
            if (!m_itemSet.Contains(item))
            {
                m_itemSet.Add(item);
                var handler = new GameEventArgs();
                handler.Add("ItemID", item);
                NotifyPropertyChanged(EventIDs.NOTICE_MARK_ENABLE, handler);
            }
        }
        else
        {
            if (m_itemSet.Contains(item))
            {
                m_itemSet.Remove(item);
                var handler = new GameEventArgs();
                handler.Add("ItemID", item);
                NotifyPropertyChanged(EventIDs.NOTICE_MARK_DISABLE, handler);
            }
        }
    }
}
