/// <summary>
/// Event ids of the dialogs, cargo and dynamite controls. Values are shared with the other event
/// containers wherever the same event goes by another name.
/// </summary>
public static class GameEventId
{
    public const int LOCALE_CHANGED = 4701;                 // DlgLanguage and UCHudLanguage send it
    public const int MUTE_BACKGROUND_MUSIC_STATUS_CHANGED = 6001; // SceneGameMain hears it
    public const int OnActiveStageChanged = (int)EventIDs.PLAYER_STAGE_CHANGED;
    /// <summary>
    /// OnBrickChanged is the index-moved id, while OnBrickIndexChanged below is BRICK_UPDATED.
    /// GameEvents keeps the same split as BrickChanged and EVT_DIG_BRICK_INDEX_CHANGED.
    /// </summary>
    public const int OnBrickChanged = GameEventID.BRICK_INDEX_MOVED;
    public const int OnBrickIndexChanged = (int)EventIDs.BRICK_UPDATED;
    public const int OnBrickNext = GameEventID.BRICK_INDEX_MOVE_START;
    public const int OnCargoUpdated = (int)EventIDs.CARGO_CHANGED;
    public const int OnDrillLevelUpdated = (int)EventIDs.DRILL_LEVEL_CHANGED;
    public const int OnEnterEventStage = GameEventID.ENTER_EVENT_STAGE;
    /// <summary>
    /// 12001 to 12007 are this container's own raw ids. EventConst reaches 12001 and 12002 through
    /// these names, so changing them moves both.
    /// </summary>
    public const int OnEventBrickChanged = 12001;
    public const int OnEventStageBrickNext = 12002;
    /// <summary>
    /// The exhaust and have pairs are the UI not-ready and ready ids for upgrading cargo or drill.
    /// </summary>
    public const int OnExhaustCargoMaterials = (int)EventIDs.UI_NOT_READY_TO_UPGRADE_CARGO;
    public const int OnExhaustDrillMaterials = (int)EventIDs.UI_NOT_READY_TO_UPGRADE_DRILL;
    public const int OnExitEventStage = GameEventID.EXIT_EVENT_STAGE;
    public const int OnGameMoneyUpdated = (int)EventIDs.COST_GOLD_UPDATED;
    public const int OnHaveCargoMaterials = (int)EventIDs.UI_READY_TO_UPGRADE_CARGO;
    public const int OnHaveDrillMaterials = (int)EventIDs.UI_READY_TO_UPGRADE_DRILL;
    public const int OnHideExchangeSpecialUnitMark = 12003;
    /// <summary>
    /// OnHideStage matches GameEvents.StageChanging (before the change), and OnShowStageFinished
    /// matches StageChanged (after it).
    /// </summary>
    public const int OnHideStage = GameEvent.GAME_STAGE_BEFORE_CHANGED;
    public const int OnOpenShop = EventID.ShopOpen;
    public const int OnOreUpdated = (int)EventIDs.CARGO_ORE_CHANGED;
    public const int OnShowStageFinished = GameEvent.GAME_STAGE_AFTER_CHANGED;
    public const int OnStageDiggingComplete = (int)EventIDs.STAGE_DIGGING_COMPLETE;
    public const int OnStarCountChanged = (int)EventIDs.STAR_COLLECTED;
    public const int OnTapUseDynamite = 12004;
    public const int UI_PUZZLE_DIALOG_CLOSED = 12005;
    public const int UI_PUZZLE_DIALOG_OPENED = 12006;
    public const int UI_PUZZLE_EXPLORER_CLICK = 12007;
    public const int UI_SELL_ALL_ORE_CLOSED = (int)EventIDs.DIALOG_SELL_ALL_ORES_CLOSED;
    public const int UI_TOUCHBLOCK_OFF = 6014;              // dialogs send 6014 on closing
    public const int UI_TOUCHBLOCK_ON = 6013;               // dialogs send 6013 on opening
    public const int USE_ITEM_COUNT_CHANGED = (int)EventIDs.ITEM_UPDATE;
}
