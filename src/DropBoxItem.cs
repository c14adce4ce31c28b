/*
 * Models a weighted drop table: each DropBoxItem pairs a weight with an item TID and a count
 * range, and DropBoxItems keeps the entries plus their weight total. A table is built from
 * comma-separated "prob:itemID:min:max" text by FromString, or entry by entry with AddItem, and
 * ToString writes that text back. RandomPick draws one entry in proportion to its weight;
 * RandomPickWithSpecificWeight first scales the weight of every entry with one item TID. Landing
 * on an entry whose ItemID is 0 returns null, so such an entry works as an empty slot.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using DorroNo;


[Serializable]
public class DropBoxItem
{
    [BoxGroup]
    [LabelText("Prop")]
    public int Probability;

    [BoxGroup]
    [LabelText("TID")]
    public int ItemID;

    [BoxGroup]
    [LabelText("Min")]
    public int CountMin;

    [BoxGroup]
    [LabelText("Max")]
    public int CountMax;

    public DropBoxItem()
    {
    }

    public DropBoxItem(int prob, int itemID, int countMin, int countMax)
    {
        this.Probability = prob;
        this.ItemID = itemID;
        this.CountMin = countMin;
        this.CountMax = countMax;
    }
}

public class DropBoxItems
{
    /// <summary>
    /// Total of all entry weights; FromString and AddItem keep it in step with m_items, and both
    /// pickers draw against it.
    /// </summary>
    private int m_sumProb;
    private List<DropBoxItem> m_items = new List<DropBoxItem>();

    public DropBoxItems()
    {
    }

    public static DropBoxItems FromString(string value)
    {
        if (string.IsNullOrEmpty(value))
            return null;

        // Empty tokens are dropped, so "10:5,,20:6" gives two entries.
        string[] tokens = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        int sumProb = 0;
        DropBoxItems items = new DropBoxItems();
        for (int i = 0; i < tokens.Length; i++)
        {
            string[] subtokens = tokens[i].Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            // An entry lacking a weight or TID is logged and skipped; a non-numeric field makes
            // int.Parse throw instead.
            if (subtokens.Length < 2)
            {
                Log.Error("tokens.Length >= 2, {0}(index:{1})", value, i);
                continue;
            }
            var prob = int.Parse(subtokens[0]);
            var itemID = int.Parse(subtokens[1]);
            // The count fields are optional and default to 1, so "30:1001" yields an entry with
            // counts 1..1.
            var countMin = 1;
            var countMax = 1;
            if (subtokens.Length >= 3) countMin = int.Parse(subtokens[2]);
            if (subtokens.Length >= 4) countMax = int.Parse(subtokens[3]);

            var item = new DropBoxItem(prob, itemID, countMin, countMax);
            items.m_items.Add(item);

            sumProb += prob;
        }
        items.m_sumProb = sumProb;
        return items;
    }

    public void AddItem(DropBoxItem item)
    {
        m_items.Add(item);
        m_sumProb += item.Probability;
    }

    public DropBoxItem RandomPickWithSpecificWeight(int itemID, float multiply)  
    {
        int offset = 0;
        for (int i = 0; i < m_items.Count; ++i)
        {
            int prob = m_items[i].Probability;
            if (itemID == m_items[i].ItemID)
            {
                // Every entry with a matching ItemID is scaled here, as in the picking loop
                // below.
                offset += (int)(prob * multiply) - prob;
            }
        }

        // Example: weights 10 (TID 5) and 30 (TID 7), with itemID 5 and multiply 2, give offset 10
        // and a total of 50.
        var sumProb = m_sumProb + offset;
        if (sumProb == 0 || m_items.Count == 0)
            return null;

        // The int overload of Random.Range excludes its upper bound, so v runs from 1 to sumProb.
        int v = UnityEngine.Random.Range(1, sumProb + 1);

        int sumItemProb = 0;
        for (int i = 0; i < m_items.Count; ++i)
        {
            int prob = m_items[i].Probability;
            if (itemID == m_items[i].ItemID)
            {
                // Truncating the same way as the offset above makes the running sum end exactly at
                // sumProb.
                prob = (int)(prob * multiply);
            }
            sumItemProb += prob;
            // Continuing the example, v from 1 to 20 lands on TID 5 and v from 21 to 50 on TID 7.
            if (sumItemProb >= v)
                return (m_items[i].ItemID == 0) ? null : m_items[i];
        }

        Log.Error("DropBoxItem, RandomPick failed.");
        return null;
    }

    public DropBoxItem RandomPick()
    {
        // An empty table or a zero weight total returns null without drawing.
        if (m_sumProb == 0 || m_items.Count == 0)
            return null;

        int v = UnityEngine.Random.Range(1, m_sumProb + 1);

        int sumItemProb = 0;
        for (int i = 0; i < m_items.Count; ++i)
        {
            // Weights accumulate in list order; with weights 10 and 30, v up to 10 picks the first
            // entry and 11 to 40 the second.
            sumItemProb += m_items[i].Probability;
            if (sumItemProb >= v)
                return (m_items[i].ItemID == 0) ? null : m_items[i];
        }

        Log.Error("DropBoxItem, RandomPick failed.");
        return null;
    }

    /// <summary>
    /// The FromString format, which DropBoxItemsConverter writes: "prob:itemID:min:max" entries
    /// separated by commas.
    /// </summary>
    public override string ToString()
    {
        var parts = new List<string>();
        foreach (var item in m_items)
            parts.Add(item.Probability + ":" + item.ItemID + ":" + item.CountMin + ":" + item.CountMax);
        return string.Join(",", parts.ToArray());
    }
}
