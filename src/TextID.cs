/// <summary>
/// Localization keys used by name.
/// </summary>
public static class TextID
{
    public const string TITLE_MISSION_TYPE_ORES = "TITLE_MISSION_TYPE_ORES";
    public const string TITLE_MISSION_TYPE_STAR = "TITLE_MISSION_TYPE_STAR";
    public const string TITLE_MISSION_TYPE_RELIC = "TITLE_MISSION_TYPE_RELIC";
}
