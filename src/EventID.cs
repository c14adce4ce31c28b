/// <summary>
/// Event ids of the tutorial, menu and dialogs; Game and UI hold the ids that the main menu,
/// mail box and mission dialogs listen to. Values are shared with the other event containers
/// wherever the same event goes by another name.
/// </summary>
public static class EventID
{
    public static class Game
    {
        public const int CloseMenu = 11101;
        public const int DlgMailBoxPanelRecieveButtonDown = 11102;
        public const int DlgMissionTapContinueButton = 11103;
        public const int DlgMissionTapMissionButton = 11104;
        public const int DlgMissionTapReceiveButton = 11105;
        public const int DlgMissionTapRewardButton = 11106;
        public const int DlgMissionTapStopButton = 11107;
        public const int MailBoxGetMails = 4610;            // MailBoxManager sends the mail list
        public const int MailBoxOpenMail = 4608;            // MailBoxManager sends the opened mail id
        public const int PageButtonTapped = 11108;
        public const int PageChanged = 11109;
        public const int PuzzlePopupClosed = GameEventId.UI_PUZZLE_DIALOG_CLOSED;
    }

    public static class UI
    {
        public const int SpecialUnitStateUpdate = (int)EventIDs.UNIT_STATE_CHANGED;
    }

    public const int BlockUIDownloadFinished = GameEventId.UI_TOUCHBLOCK_OFF;
    public const int BlockUIDownloadStarted = GameEventId.UI_TOUCHBLOCK_ON;
    public const int CargoOreAdded = (int)EventIDs.CARGO_ORE_ADDED;
    public const int EnterEventStage = GameEventID.ENTER_EVENT_STAGE;
    public const int ExitEventStage = GameEventID.EXIT_EVENT_STAGE;
    public const int ExitRestHero = 5809;                   // UCGasSlider hears it, UCHud/UCEventHud send it
    public const int GameMoneyUpdated = (int)EventIDs.COST_GOLD_UPDATED;
    public const int HeroGroggyExited = (int)EventIDs.HERO_GROGGY_EXIT;
    public const int HeroResetPosition = RestHero;
    public const int HeroSetInitialPosition = ExitRestHero;
    public const int MenuClosed = 11001;
    public const int MenuOpened = 2003;                     // SceneGameMain opens the menu on it
    public const int MenuPageChanged = Game.PageChanged;
    public const int MenuPageClosed = Game.CloseMenu;
    public const int MenuPageOpened = 11002;
    public const int MenuPageUpdated = Game.PageButtonTapped;
    public const int NextDigLand = (int)EventIDs.PLAYER_STAGE_CHANGED;
    public const int NotifyTutorialText = GameEventEnum.TapScreen;
    public const int PlayerStageDepthChanged = (int)EventIDs.BRICK_UPDATED;
    public const int PlayerTutorialCurrentLectureUpdated = (int)EventIDs.TUTORIAL_UPDATE;
    public const int PlayerTutorialCurrentPhaseCompleted = (int)EventIDs.TUTORIAL_PHASE_COMPLETED;
    public const int PlayerTutorialPhaseTIDUpdated = (int)EventIDs.TUTORIAL_TID_UPDATED;
    public const int RestHero = 5808;                       // UCGasSlider hears it, UCHud/UCEventHud/SceneGameMain send it
    public const int ShopOpen = 2007;                       // SceneGameMain opens the shop on it
    public const int StageCurrentDepthUpdated = (int)EventIDs.DEPTH_UPDATED;
    public const int StageDiggingComplete = (int)EventIDs.STAGE_DIGGING_COMPLETE;
    public const int StopCandy = 11004;
    public const int TapUseCandy = 11005;
    public const int TutorialAcceptMission = Game.DlgMissionTapMissionButton;
    public const int TutorialCloseUFOReward = 11006;
    public const int TutorialExchangeSpecialUnit = GameEvents.TapExchangeUnit;
    public const int TutorialFinishMission = Game.DlgMissionTapRewardButton;
    public const int TutorialLevelupDrill = 5020;           // PageDrill levels up on it
    public const int TutorialNextStage = GameEvent.GAME_FORWARD_BUTTON;
    public const int TutorialNotifyMenu = MenuOpened;
    public const int TutorialOpenMenu = 11007;
    public const int TutorialOpenMissionPopup = 11008;
    public const int TutorialOpenUFOReward = 11009;
    public const int TutorialQuestUpdateRate = 11010;
    public const int TutorialRecieveUFORewardCookie = 1009; // RankingManager hears it, ShopHelper sends it
    public const int TutorialTapMenuItem = Game.PageChanged;
    public const int TutorialUpgradeCargo = (int)EventIDs.ON_TAP_UPGRADE_CARGO;
    public const int TutorialUseDynamite = GameEventId.OnTapUseDynamite;
    public const int UseCandy = 11012;
    public const int UseItemCountChanged = (int)EventIDs.ITEM_UPDATE;
}
