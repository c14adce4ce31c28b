using System;

/// <summary>
/// Obstacle 처리를 목적으로 하는 Brick 정보
/// </summary>
public class PlayerObstacleBrick : IPlayerBrick
{
    private PlayerObstacleBrick()
    {
    }

    /// <summary>
    /// HP and item counts start full from the brick data; StarRemainCount starts at zero.
    /// </summary>
    public static PlayerObstacleBrick Create(DataModel.BrickData brick, int index)
    {
        var playerBrick = new PlayerObstacleBrick
        {
            TID = brick.TID,
            Index = index,
            m_currentHp = brick.ObstacleHp,
            MaxHp = brick.ObstacleHp,
            MaxAppearItemCount = brick.PuzzlePieceCount,
            RemainItemCount = brick.PuzzlePieceCount,
        };
        return playerBrick;
    }

    /// <summary>
    /// 현재 Brick에서 발생할수 있는 최대 아이템 개수
    /// </summary>
    public int MaxAppearItemCount { get; set; }
    /// <summary>
    /// 현재 Brick에서 발생할수 있는 남은 아이템 개수
    /// </summary>
    public int RemainItemCount { get; set; }

    /// <summary>
    /// 현재 Brick으로부터 발생할 수 있는 별의 개수
    /// </summary>
    public int StarRemainCount { get; set; }

    private long m_currentHp { get; set; }
    public long CurrentHp
    {
        get
        {
            return this.m_currentHp;
        }
        set
        {
            // Setting the same value raises no event; values below zero are stored as 0.
            if (this.m_currentHp != value)
            {
                this.m_currentHp = Math.Max(0, value);
                NotifyPropertyChanged(EventIDs.BRICK_OBSTACLE_HP_CHANGED);
            }
        }
    }
    public long MaxHp { get; private set; }

    public override string ToString()
    {
        return string.Format("Obstacle Brick(ID:{0}, Index:{1})", TID, Index);
    }
}
