/// <summary>
/// Treasure box grade, read from TreasureBoxData.Type. TreasureBoxTypeEx draws every type other
/// than Silver and Gold as bronze, so Bronze is the zero value; Resources/Data/TreasureBoxData gives
/// types 0, 1, 2 rising rewards.
/// </summary>
public enum TreasureBoxType
{
    Bronze,
    Silver,
    Gold,
}
