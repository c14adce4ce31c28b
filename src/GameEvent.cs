/// <summary>
/// Event ids of the game rule and the quest pages. Values are shared with the other event
/// containers wherever the same event goes by another name.
/// </summary>
public static class GameEvent
{
    public const int GAME_ACTIVATE_FEVER_MODE = (int)CommonEvents.FeverBegan;
    public const int GAME_ACTIVE_STAGE_CHANGED = (int)EventIDs.PLAYER_STAGE_CHANGED;
    public const int GAME_APPLY_CANDY_POWER = EventID.UseCandy;
    public const int GAME_BACK_BUTTON = 13001;
    public const int GAME_BEGIN_BRICK_CHANGING = GameEventID.BRICK_INDEX_MOVE_START;
    public const int GAME_BRICK_MINED = 13002;
    public const int GAME_BRICK_OBSTACLE_HIT_DRILL = 13003;
    public const int GAME_BRICK_OBSTACLE_HIT_DYNAMITE = 13004;
    public const int GAME_BUY_PUZZLE_BOOK = 13005;
    public const int GAME_DYNAMITE_void = (int)EventIDs.USE_ITEM_DYNAMITE;
    public const int GAME_END_BRICK_CHANGING = GameEventID.BRICK_INDEX_MOVED;
    public const int GAME_ENTER_EVENT_STAGE = GameEventID.ENTER_EVENT_STAGE;
    public const int GAME_EXIT_EVENT_STAGE = GameEventID.EXIT_EVENT_STAGE;
    public const int GAME_FAIL_GAS_BRICK = 1005;            // UCGasSlider sends it when the time runs out
    public const int GAME_FORWARD_BUTTON = 5006;            // UCHud sends it from the next-stage button
    public const int GAME_GROUND_HIT = GameEventEnum.UnitGroundHit;
    public const int GAME_INACTIVATE_FEVER_MODE = (int)CommonEvents.FeverEnded;
    public const int GAME_NEW_STAGE_OPENED = GAME_BUY_PUZZLE_BOOK;   // GameRule.HandleOpenNewStage moves to the opened stage
    public const int GAME_ORE_MINED = (int)EventIDs.SPAWN_ORE_MINED;
    public const int GAME_REMOVE_CANDY_POWER = EventID.StopCandy;
    public const int GAME_STAGE_AFTER_CHANGED = 13007;
    public const int GAME_STAGE_BEFORE_CHANGED = 3001;      // TreasureBoxSpawnManager hears it
    public const int HERO_CHANGED_LEVEL = (int)EventIDs.HERO_LEVEL_CHANGED;
    public const int LocaleChanged = GameEventId.LOCALE_CHANGED;
    public const int OnActiveStageChanged = (int)EventIDs.PLAYER_STAGE_CHANGED;
    public const int OnGatherRelic = (int)EventIDs.OWEND_RELIC_ADDED;
    public const int OnMarkNoticeDisabled = (int)EventIDs.NOTICE_MARK_DISABLE;
    public const int OnMarkNoticeEnabled = (int)EventIDs.NOTICE_MARK_ENABLE;
    public const int OnPetAdded = (int)EventIDs.OWEND_PET_ADDED;
    public const int OnQuestCompleted = (int)EventIDs.QUEST_CLEAR;
    public const int OnQuestNoticeDisabled = (int)EventIDs.ACCEPTED_ALL_REWARD_IN_PAGE_QUEST;
    public const int OnQuestNoticeEnabled = (int)EventIDs.READY_TO_ACCEPT_IN_PAGE_QUEST;
    public const int OnQuestRewarded = 4402;                // UCPanelQuest sends it
    public const int UI_GAS_LAYER_AD_COMPLETED = 4613;      // UCHud sends it after the gas layer ad
    public const int UI_PUZZLE_BOOK_CLOSED = GameEventId.UI_PUZZLE_DIALOG_CLOSED;
    public const int UpdateEventQuest = (int)EventIDs.EVENT_COUNT_UPDATED;
}
