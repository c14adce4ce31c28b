/// <summary>
/// Event ids of the HUD, field and mission screens. Values are shared with the other event
/// containers wherever the same event goes by another name; raw numbers are the ids the code
/// also sends or hears as literals.
/// </summary>
public static class GameEvents
{
    public const int ActivePetChanged = (int)EventIDs.PLAYER_ACTIVE_PET_CHANGED;
    /// <summary>
    /// ActiveStageChanged, EVT_ACTIVE_STAGE_CHANGED and StageActiveStageChanged are one id.
    /// StageChanged and StageChanging below are separate ids for after and before a stage change.
    /// </summary>
    public const int ActiveStageChanged = (int)EventIDs.PLAYER_STAGE_CHANGED;
    public const int BrickChanged = GameEventID.BRICK_INDEX_MOVED;
    public const int BrickChanging = GameEventID.BRICK_INDEX_MOVE_START;
    public const int DetermineSpawnRankingCoin = (int)EventIDs.DETERMINE_SPAWN_RANKING_COIN;
    public const int EVT_ACTIVE_STAGE_CHANGED = (int)EventIDs.PLAYER_STAGE_CHANGED;
    public const int EVT_BREAK_GAS_BRICK = GameEvent.GAME_FAIL_GAS_BRICK;
    public const int EVT_CARGO_CHANGED = (int)EventIDs.CARGO_CHANGED;
    public const int EVT_CARGO_LOADING_CHANGED = (int)EventIDs.CARGO_LOADING_SIZE;
    public const int EVT_CASH_UPDATED = (int)EventIDs.CASH_UPDATED;
    public const int EVT_COMPLETE_TUTORIAL = (int)EventIDs.TUTORIAL_CLEAR;
    public const int EVT_DIG_ALL_BRICK_FOR_COMPLETE = (int)EventIDs.STAGE_DIGGING_COMPLETE;
    public const int EVT_DIG_BRICK_INDEX_CHANGED = (int)EventIDs.BRICK_UPDATED;
    public const int EVT_ENTERED_EVENT_STAGE = GameEventID.ENTER_EVENT_STAGE;
    public const int EVT_EXIT_EVENT_STAGE = GameEventID.EXIT_EVENT_STAGE;
    public const int EVT_GAME_MONEY_UPDATED = (int)EventIDs.COST_GOLD_UPDATED;
    public const int EVT_GET_MAILS = EventID.Game.MailBoxGetMails;
    /// <summary>
    /// The ranking ids come from the ApplicationEvent enum, so they are cast to int like the
    /// EventIDs values.
    /// </summary>
    public const int EVT_RANKING_ME_UPDATED = (int)ApplicationEvent.TitleRankingChanged;
    public const int EVT_RANKING_TITLE_INFO_UPDATED = (int)ApplicationEvent.TitleRankingInfoChanged;
    public const int EndRest = EventID.ExitRestHero;
    public const int EnterEventStage = GameEventID.ENTER_EVENT_STAGE;
    public const int ExchageStar = (int)EventIDs.UNIT_EXCHANGED;
    public const int ExitEventStage = GameEventID.EXIT_EVENT_STAGE;
    /// <summary>
    /// A const may name one declared further down. FxUnlock is 5801, so FxUnlock and UIButtonFX are
    /// one event and every listener of either hears both.
    /// </summary>
    public const int FxUnlock = UIButtonFX;
    /// <summary>
    /// This has the same value as EVT_GAME_MONEY_UPDATED, and InventoryUpdateCount and
    /// ItemUseCountChanged also share one value, so each pair fires together.
    /// </summary>
    public const int GameMoneyCurrencyChamged = (int)EventIDs.COST_GOLD_UPDATED;
    public const int InventoryUpdateCount = (int)EventIDs.ITEM_UPDATE;
    public const int ItemUseCountChanged = (int)EventIDs.ITEM_UPDATE;
    public const int MenuGetPageWindow = EventID.Game.PageButtonTapped;
    public const int MenuMissionAccept = EventID.Game.DlgMissionTapMissionButton;
    public const int MissionSceneAddTime = EventID.Game.DlgMissionTapContinueButton;
    public const int MissionSceneMasterReward = EventID.Game.DlgMissionTapReceiveButton;
    public const int MissionSceneMissionCancel = EventID.Game.DlgMissionTapStopButton;
    /// <summary>
    /// 10001 to 10006 are this container's own raw ids. A new raw id needs a value that no other
    /// event here or in the shared containers uses.
    /// </summary>
    public const int MissionSceneMissionComplete = 10001;
    public const int OpenShop = EventID.ShopOpen;
    public const int OreFocusChanged = (int)EventIDs.SPAWN_ORE_FOCUSED;
    public const int OreHit = (int)EventIDs.SPAWN_ORE_HIT;
    public const int OreMined = (int)EventIDs.SPAWN_ORE_MINED;
    public const int PageShopUpload = 8006;                 // PageShop: HandleShopItemRefresh
    public const int PetAbilityToggleChanged = 4611;        // PagePet sends (IsActive, PetTID)
    public const int PlayerSpecialUnitMissionLastTime = GameEventID.SPECIAL_UNIT_MISSION_LAST_TIME;
    public const int RankingCoinMined = 10002;
    public const int StageActiveStageChanged = (int)EventIDs.PLAYER_STAGE_CHANGED;
    public const int StageChanged = GameEvent.GAME_STAGE_AFTER_CHANGED;
    public const int StageChanging = GameEvent.GAME_STAGE_BEFORE_CHANGED;
    /// <summary>
    /// StagePieceCollected and StagePuzzleCountChanged share OBTAIN_PUZZLE_PIECE, as
    /// EventConst.PuzzleCountChanged does.
    /// </summary>
    public const int StagePieceCollected = (int)EventIDs.OBTAIN_PUZZLE_PIECE;
    public const int StagePuzzleCountChanged = (int)EventIDs.OBTAIN_PUZZLE_PIECE;
    public const int StarCountChanged = (int)EventIDs.STAR_COLLECTED;
    public const int StartRest = EventID.RestHero;
    public const int TapExchangeUnit = 10003;
    public const int TapMenuOpen = EventID.MenuOpened;
    public const int TapUseFeverPotion = 10004;
    public const int ToySkinNoticeMarkDisabled = (int)EventIDs.NOTICE_MARK_DISABLE;
    public const int ToySkinNoticeMarkEnabled = (int)EventIDs.NOTICE_MARK_ENABLE;
    public const int UIBuildFX = 5802;                      // PageDrill sends it on level up
    public const int UIButtonFX = 5801;                     // UIFxButton, UCHudUseItem, UCHudCalendar send it
    public const int UIRemoveArea = 10005;
    public const int UISetArea = 10006;
}
