/*
 * Tracks one gas brick's hit points, created from BrickData at full HP for a given index. Create
 * fills the backing property directly, so no HP event fires at construction.
 */
using System;


/// <summary>
/// Gas 처리를 목적으로 하는 Brick 정보
/// </summary>
[System.Serializable]
public class PlayerGasBrick : IPlayerBrick
{
    private PlayerGasBrick()
    {
    }

    public static PlayerGasBrick Create(DataModel.BrickData brick, int index)
    {
        var playerBrick = new PlayerGasBrick
        {
            TID = brick.TID,
            Index = index,
            m_currentHp = brick.GasHp,
            MaxHp = brick.GasHp
        };
        return playerBrick;
    }

    private long m_currentHp { get; set; }
    public long CurrentHp
    {
        get
        {
            return this.m_currentHp;
        }
        set
        {
            // Equal values are ignored; other values are clamped to 0 or more and raise
            // BRICK_GAS_HP_CHANGED. Example: at 0, setting -5 stores 0 but still raises the event.
            if (this.m_currentHp != value)
            {
                this.m_currentHp = Math.Max(0, value);
                NotifyPropertyChanged(EventIDs.BRICK_GAS_HP_CHANGED);
            }
        }
    }
    public long MaxHp { get; private set; }
    public float LastTime { get; set; }

    public override string ToString()
    {
        return string.Format("Gas Brick(ID:{0}, Index:{1})", TID, Index);
    }
}
