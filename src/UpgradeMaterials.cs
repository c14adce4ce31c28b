/// <summary>
/// Holds an upgrade's gold price and two ore TID/count pairs; Initialize sets every field to zero.
/// </summary>
public class UpgradeMaterials {
    public long goldPrice;
    public int ore1TID;
    public int ore2TID;
    public int ore1Count;
    public int ore2Count;

	public void Initialize()
	{
        goldPrice = 0;
        ore1TID = 0;
        ore2TID = 0;
        ore1Count = 0;
        ore2Count = 0;
	}
}
