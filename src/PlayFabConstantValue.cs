/// <summary>
/// PlayFab Event ID에 관련됨
/// </summary>
public class PlayFabEventID
{
    /// <summary>
    /// These strings are the event names actually sent, so renaming a value changes what is
    /// reported.
    /// </summary>
    public const string RewardedVideo = "player_rewarded_video";
    public const string MacroAbuse = "player_macro_abuse";
    public const string PatternAbuse = "player_pattern_abuse";
    public const string TapCountAbuse = "player_tapcount_abuse";
}


/// <summary>
/// PlayFab Statistics ID에 관련됨
/// </summary>
public class PlayFabStatisticID
{
    public const string InputMacroAbuse = "Input_Macro_Abuse";
}
