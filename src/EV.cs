/// <summary>
/// Event ids of the state machines. Values are shared with the other event containers wherever
/// the same event goes by another name.
/// </summary>
public static class EV
{
    public const int CellChangeStateFromCurrentStage = 17001;
    public const int Cell_SpineAnimationEvent = 17002;
    public const int Event_Landrobotone_Enter = GameEventID.ENTER_EVENT_STAGE;
    public const int Event_Landrobotone_Exit = GameEventID.EXIT_EVENT_STAGE;
    public const int FeverBegan = (int)CommonEvents.FeverBegan;
    public const int FeverEnded = (int)CommonEvents.FeverEnded;
    public const int HeroGroggyBegan = (int)EventIDs.HERO_GROGGY_ENTER;
    public const int HeroGroggyEnded = (int)EventIDs.HERO_GROGGY_EXIT;
    public const int MenuClosed = EventID.MenuClosed;
    public const int RestHeroBegan = EventID.RestHero;
    public const int RestHeroEnded = EventID.ExitRestHero;
    public const int SkinChanged = (int)EventIDs.PLAYER_SKIN_USED;
    public const int SpecialUnitStateUpdated = (int)EventIDs.UNIT_STATE_CHANGED;
    public const int StageChanged = GameEvent.GAME_STAGE_AFTER_CHANGED;
    public const int StageDiggingCompleted = (int)EventIDs.STAGE_DIGGING_COMPLETE;
}
