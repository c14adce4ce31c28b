/// <summary>
/// Event ids heard by the active pet and UI unit state machines.
/// </summary>
public enum EnumEventId
{
    TeamMemberAttack = (int)CommonEvents.FeverBegan,
    TeamMemberAttackStop = (int)CommonEvents.FeverEnded,
    UpdateDrill = (int)EventIDs.DRILL_TID_CHANGED,
    UpdateSkin = (int)EventIDs.PLAYER_SKIN_USED,
}
