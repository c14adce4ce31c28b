/// <summary>
/// Quest TIDs (QuestData.TID; PlayerQuest.TID is cast to and from this). Quest level TIDs are
/// TID + 100000 + level (TypeID.MakeQuestLevelTID, whose example is quest 10), so the quests are
/// spaced by ten, in the order QuestManager lists them.
/// </summary>
public enum QuestKind
{
    REACHING_METER_DEPTH = 10,
    UPGRADE_CARGO = 20,
    GATHERING_ORES = 30,
    GATHERING_MONEY = 40,
    LEVEL_UP_DRILL = 50,
    GATHERING_PUZZLE = 60,
    LEVEL_UP_HERO = 70,
    GATHERING_NEW_RELIC = 80,
    PLAY_TIME = 90,
    USE_FEVER_POTION = 100,
}
