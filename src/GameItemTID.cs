/// <summary>
/// Item TIDs used through a cast to int (FeverController).
/// </summary>
public enum GameItemTID
{
    FeverPotion = TypeID.TID_FEVER_POTION,
}
