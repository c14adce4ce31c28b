using DorroNo;

/// <summary>
/// The defaults (390 touches per ten seconds, 100 same-position touches) apply until Instance is
/// replaced.
/// </summary>
public class PlayerLimits
{
    static PlayerLimits mInstance
        = new PlayerLimits();

    public static PlayerLimits Instance
    {
        get { return mInstance; }
        set
        {
            mInstance = null;
            mInstance = value;
        }
    }

    /// <summary>
    /// 10초 기준 인터렉션 제한
    /// </summary>
    public int TouchLimitPerTenSec { get; set; } = 390;

    /// <summary>
    /// 동일 위치 터치 제한
    /// </summary>
    public int TouchSamePosCount { get; set; } = 100;
}
