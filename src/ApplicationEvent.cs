/// <summary>
/// Event ids of the reward popups and the ranking board; RankingManager sends the ranking
/// updates as 101 (around-me refresh) and 102 (full sync).
/// </summary>
public enum ApplicationEvent
{
    BoxOpen = 19201,
    TitleRankingChanged = 101,
    TitleRankingInfoChanged = 102,
}
