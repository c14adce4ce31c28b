/*
 * Unit record with a table ID and a level that starts at 1. LevelUp adds one to it, and each level
 * change raises HERO_LEVEL_CHANGED.
 */
using DorroNo;
using System;
using UnityEngine;

[Serializable]
public class PlayerUnit : IDataSource
{
	public int TID;
    private int m_level = 1;
    public int Level
    {
        get { return m_level; }
        private set
        {
            m_level = value;
            NotifyPropertyChanged(EventIDs.HERO_LEVEL_CHANGED);
        }
    }

    public virtual int LevelUp()
    {
        Level++;
        return Level;
    }
}
