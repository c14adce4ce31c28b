/// <summary>
/// Parameter of the CloudScript "UpdateRankingInfoV2": the ranking coins collected since the last
/// report, with the client's platform ("AOS") and app version.
/// </summary>
public class UpdateRankRequest
{
    public RankingItem[] Items;
    public string Platform;
    public string Version;

    public UpdateRankRequest(RankingItem[] items, string platform, string version)
    {
        Items = items;
        Platform = platform;
        Version = version;
    }
}
