/// <summary>
/// Event ids of the units and the effect managers. Values are shared with the other event
/// containers wherever the same event goes by another name.
/// </summary>
public static class GameEventEnum
{
    public const int ActiveDrillChanged = (int)EventIDs.DRILL_TID_CHANGED;
    public const int ActiveStageChanged = (int)EventIDs.PLAYER_STAGE_CHANGED;
    public const int BeginGame = 14001;
    public const int BrickFeverBegan = (int)CommonEvents.FeverBegan;
    public const int BrickFeverEnded = (int)CommonEvents.FeverEnded;
    public const int DisabledCandy = EventID.StopCandy;
    public const int DrillPictureDisable = 5807;            // PageDrill sends it on disable
    public const int DrillPictureEnable = 5806;             // PageDrill sends it on enable
    public const int EnabledCandy = EventID.UseCandy;
    public const int EnterHiddenRuby = 14002;
    public const int ExitEventStage = GameEventID.EXIT_EVENT_STAGE;
    public const int GoEventStage = GameEventID.ENTER_EVENT_STAGE;
    public const int OffFeverTime = (int)CommonEvents.FeverEnded;
    public const int OnFeverTime = (int)CommonEvents.FeverBegan;
    public const int SpineGroundHit = EV.Cell_SpineAnimationEvent;
    public const int TapRetry = 5004;                       // UCHud sends it, SceneGameMain hears it
    public const int TapScreen = 14003;
    public const int TapUIButton = GameEvents.UIButtonFX;
    public const int TapUpgradeButton = 5803;               // PageDrill sends it on upgrade
    public const int TutorialClear = (int)EventIDs.TUTORIAL_CLEAR;
    public const int TutorialSkip = 14004;
    public const int UFOEventReward = 14005;
    public const int UFOWink = 14006;
    public const int UnitGroundHit = 14007;
    public const int UnitPictureDisable = GameEvents.UIRemoveArea;
    public const int UnitPictureEnable = GameEvents.UISetArea;
    public const int UpgradeUIButton = GameEvents.UIBuildFX;
}
