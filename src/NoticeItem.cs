/// <summary>
/// Notice badges kept in PlayerNoticeMark (saved with the player data as numbers), in the order
/// NoticeMarkManager sets them up. UCPageButton lights the tab whose index is the value / 10.
/// </summary>
public enum NoticeItem
{
    ExchangeSpecialUnit = 1,            // page 0 (units)
    ClearQuestOrGatherRelic = 31,       // page 3 (quests); PageQuest2 checks 31
    ReadyToUpgradeDrill = 11,           // page 1 (drill)
    ReadyToUpgradeCargo = 21,           // page 2 (cargo)
}
