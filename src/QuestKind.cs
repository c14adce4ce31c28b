/// <summary>
/// Quest TIDs (QuestData.TID; PlayerQuest.TID is cast to and from this), in the order QuestManager
/// lists them; the game data (Resources/Data/QuestData.json, QUEST_NAME_* texts) numbers them
/// 2001000 to 2010000 in that order.
/// </summary>
public enum QuestKind
{
    REACHING_METER_DEPTH = 2001000,
    UPGRADE_CARGO = 2002000,
    GATHERING_ORES = 2003000,
    GATHERING_MONEY = 2004000,
    LEVEL_UP_DRILL = 2005000,
    GATHERING_PUZZLE = 2006000,
    LEVEL_UP_HERO = 2007000,
    GATHERING_NEW_RELIC = 2008000,
    PLAY_TIME = 2009000,
    USE_FEVER_POTION = 2010000,
}
