/*
 * Holds one event quest entry's progress value and its reward-claimed flag.
 */
using System;
using System.Security;
using DataModel;

[System.Serializable]
public class PlayerEventInfo : IDataSource
{
    public int value;
    public bool rewarded;

    public PlayerEventInfo()
    {

    }

}
