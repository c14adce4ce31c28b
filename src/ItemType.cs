/// <summary>
/// Item TIDs used through a cast to int (CandyController).
/// </summary>
public enum ItemType
{
    Candy = TypeID.TID_CANDY,
}
