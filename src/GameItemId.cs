/// <summary>
/// Item TIDs used by the item controllers.
/// </summary>
public static class GameItemId
{
    public const int Dynamite = TypeID.TID_DYNAMITE;
}
