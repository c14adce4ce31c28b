/*
 * Stores the equipped drill's TID and level and raises a change event on each assignment; the TID
 * is also saved to PlayerPrefs under "DrillTID" every time it is set.
 */
using UnityEngine;
using DorroNo;

[System.Serializable]
public class PlayerDrill : IDataSource
{
    public PlayerDrill()
    {
    }

    private int m_tid;
    public int TID {
        get
        {
            return m_tid;
        }
        set
        {
            m_tid = value;
            PlayerPrefs.SetInt("DrillTID", m_tid);

            var handler = new GameEventArgs();
            handler.Add("DrillTID", m_tid);
            NotifyPropertyChanged(EventIDs.DRILL_TID_CHANGED, handler);
        }
    }

    private int m_level;
    public int Level
    {
        get
        {
            return m_level;
        }
        set
        {
            m_level = value;

            var handler = new GameEventArgs();
            // The level event carries the drill TID under "DrillTID", not the new level.
            handler.Add("DrillTID", m_tid);
            NotifyPropertyChanged(EventIDs.DRILL_LEVEL_CHANGED, handler);
        }
    }
}
