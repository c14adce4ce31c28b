/// <summary>
/// Event ids of the quest, pet, puzzle and event-coin managers. Values are shared with the other
/// event containers wherever the same event goes by another name.
/// </summary>
public static class EventConst
{
    public const int ActivePetChanged = (int)EventIDs.PLAYER_ACTIVE_PET_CHANGED;
    /// <summary>
    /// These two are the event-stage brick ids 12001 and 12002, not the brick-index ids behind
    /// GameEvents.BrickChanged and BrickChanging.
    /// </summary>
    public const int BrickChanged = GameEventId.OnEventBrickChanged;
    public const int BrickChanging = GameEventId.OnEventStageBrickNext;
    public const int CargoChanged = (int)EventIDs.CARGO_CHANGED;
    /// <summary>
    /// A listener on CheckClearQuest hears GameEvent.OnQuestRewarded, since the two share one
    /// value.
    /// </summary>
    public const int CheckClearQuest = GameEvent.OnQuestRewarded;
    public const int CurrentDepthChanged = (int)EventIDs.DEPTH_UPDATED;
    public const int DrillChanged = (int)EventIDs.DRILL_LEVEL_CHANGED;
    public const int EnterEventStage = GameEventID.ENTER_EVENT_STAGE;
    public const int EventCoinMinedId = 15002;
    public const int EventUFORewardsRequested = GameEventEnum.UFOEventReward;
    public const int ExitEventStage = GameEventID.EXIT_EVENT_STAGE;
    public const int FlagPuzzlePlayFinished = 15003;
    public const int GainRelic = (int)EventIDs.OWEND_RELIC_ADDED;
    /// <summary>
    /// GameMoneyGeted is COST_GOLD_INCREASE, a different id from the COST_GOLD_UPDATED that
    /// GameEventId and GameEvents use for money.
    /// </summary>
    public const int GameMoneyGeted = (int)EventIDs.COST_GOLD_INCREASE;
    public const int HeroLevelChanged = (int)EventIDs.HERO_LEVEL_CHANGED;
    public const int OreAdded = (int)EventIDs.CARGO_ORE_ADDED;
    public const int OwningPetChanged = (int)EventIDs.OWEND_PET_ADDED;
    public const int PlayTimeHour = (int)EventIDs.PLAYTIME_HOUR_UPDATED;
    public const int PuzzleAction = EventId.PuzzleMined;
    public const int PuzzleCountChanged = (int)EventIDs.OBTAIN_PUZZLE_PIECE;
    public const int QuestNoticeVisible = (int)EventIDs.READY_TO_ACCEPT_IN_PAGE_QUEST;
    public const int UsePotionFeverPower = (int)EventIDs.USE_ITEM_FEVER_POTION;
}
