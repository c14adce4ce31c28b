/*
 * Hands out items in a random order with no repeats until every item has been given once, then
 * reshuffles and starts a new round. Append and Shuffle both restart the round.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Peak에서 선택된 아이템을 배제시킨 리스트를 반환한다.
/// </summary>
public class Dealer<T>
{
    int m_peakIndex = 0;
    List<T> m_items = new List<T>();

    public Dealer()
    {
    }

    public Dealer(T[] items)
    {
        Append(items);
    }

    public bool Empty()
    {
        return m_items.Count == 0;
    }

    //각 트랙스의 오브젝트 목록을 더한다..
    public void Append(T[] items)
    {
        m_items.InsertRange(m_items.Count, items);
        Shuffle();
    }

    public void Shuffle()
    {
        m_peakIndex = 0;
        int amount = m_items.Count;
        for (int i = 0; i < amount; ++i)
        {
            int randomIndex = Random.Range(0, amount);
            m_items.Swap(i, randomIndex);
        }
    }

    /// <summary>
    /// 중첩되지 않는값 리턴
    /// </summary>
    public T Peak()
    {
        if (m_items.Count == 0)
        {
            return default(T);
        }

        // With 3 items, the fourth call finds the index equal to Count, reshuffles, and returns
        // the new first item.
        if (m_peakIndex == m_items.Count)
        {
            Shuffle();
        }
        return m_items[m_peakIndex++];
    }
}
