/// <summary>
/// GameEventArgs keys, the same strings the senders use ("PageIndex", "FxPos", …).
/// </summary>
public static class GameEventArgsDefine
{
    public const string FxPos = "FxPos";
    public const string ItemID = "ItemID";
    public const string PageIndex = "PageIndex";
    public const string PieceNumber = "PieceNumber";
    public const string UnitTID = "UnitTID";
}
