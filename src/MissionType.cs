/// <summary>
/// Helper mission kind, stored as an int in PlayerSpecialUnit.MissionType and sent to the server.
/// A new unit starts with 1 (PlayerData.CreateNew), the first slot of UCMissionSelect (ore).
/// DailyMission is what the tutorial's accept button asks for; it is the first (ore) mission, so
/// that UCMissionProgressing/UCMissionComplete can show it.
/// </summary>
public enum MissionType
{
    Ore = 1,
    Star = 2,
    Relic = 3,

    DailyMission = Ore,
}
