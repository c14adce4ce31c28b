/// <summary>
/// Treasure box grade, read from TreasureBoxData.Type. TreasureBoxTypeEx draws every type other
/// than Silver and Gold as bronze, so Bronze is the zero value.
/// </summary>
public enum TreasureBoxType
{
    Bronze,
    Silver,
    Gold,
}
