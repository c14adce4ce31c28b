/// <summary>
/// Helper mission state, stored as an int in PlayerSpecialUnit.State. A new unit starts at 1
/// (PlayerData.CreateNew: State = 1), which is the waiting state. The tutorial's ACCEPT/PROGRESS/END
/// name the same three states; FINISH_HELPER_MISSION is the finished mission that UnitStageSpecial
/// completes on the server before showing DlgMission's reward panel (MissionManager sets it when the
/// time is up).
/// </summary>
public enum SpecialUnitState
{
    WAIT_FOR_SEARCHING = 1,
    SEARCHING = 2,
    FINISH_SEARCHING = 3,

    ACCEPT = WAIT_FOR_SEARCHING,
    PROGRESS = SEARCHING,
    END = FINISH_SEARCHING,
    FINISH_HELPER_MISSION = FINISH_SEARCHING,
}
