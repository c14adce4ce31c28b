/// <summary>
/// Event ids of the HUD sliders, ranking and tutorial cargo (EventId). Values are shared with the
/// other event containers wherever the same event goes by another name.
/// </summary>
public static class EventId
{
    public const int ActiveStageChanged = (int)EventIDs.PLAYER_STAGE_CHANGED;
    public const int BrickChanged = GameEventID.BRICK_INDEX_MOVED;
    public const int BrickIndexChanged = (int)EventIDs.BRICK_UPDATED;
    public const int Changed_Language = GameEventId.LOCALE_CHANGED;
    public const int MyRankingUpdated = (int)ApplicationEvent.TitleRankingChanged;
    public const int NextStage = GameEvent.GAME_FORWARD_BUTTON;
    public const int ObstacleHpChanged = (int)EventIDs.BRICK_OBSTACLE_HP_CHANGED;
    public const int PrevStage = GameEvent.GAME_BACK_BUTTON;
    public const int PuzzleCountUpdated = (int)EventIDs.OBTAIN_PUZZLE_PIECE;
    public const int PuzzleMined = 16001;
    public const int PuzzlePieceMined = PuzzleMined;
    public const int StageChanged = GameEvent.GAME_STAGE_AFTER_CHANGED;
    public const int StageChanging = GameEvent.GAME_STAGE_BEFORE_CHANGED;
    public const int StarMined = 5011;                      // StarAction hears it
    public const int TitleRankingUpdated = (int)ApplicationEvent.TitleRankingInfoChanged;
    public const int TutorialCleared = (int)EventIDs.TUTORIAL_CLEAR;
    public const int TutorialTIDChanged = (int)EventIDs.TUTORIAL_TID_UPDATED;
    public const int Tutorial_Cargotap_CargoUpgrade_Click = (int)EventIDs.ON_TAP_UPGRADE_CARGO;
    public const int Tutorial_Cargotap_Open = 2006;         // StageCargo sends it, SceneGameMain opens the cargo page
    public const int Tutorial_Cargotap_SellOre_Click = (int)EventIDs.ON_TAP_SELL_ORE_ALL;
    public const int UseItemCountChanged = (int)EventIDs.ITEM_UPDATE;
}
