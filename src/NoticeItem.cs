/// <summary>
/// Notice badges kept in PlayerNoticeMark (saved with the player data as numbers), in the order
/// NoticeMarkManager sets them up.
/// </summary>
public enum NoticeItem
{
    ExchangeSpecialUnit,
    ClearQuestOrGatherRelic,
    ReadyToUpgradeDrill,
    ReadyToUpgradeCargo,
}
