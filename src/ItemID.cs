/// <summary>
/// Item TIDs under other names: cash is the cookie currency, game money is gold.
/// </summary>
public static class ItemID
{
    public const int Cash = TypeID.TID_COOKIE;
    public const int GameMoney = TypeID.TID_GOLD;
    public const int VideoAdSkipTicket = TypeID.TID_VIDEO_AD_SKIP_TICKET;
}
