/// <summary>
/// BrickData.BrickType values beyond BrickType's ore (0), obstacle (1), pre-gas (2) and gas (3):
/// bricks that OreSpawnManager fills with no ores.
/// </summary>
public enum BrickTypeKind
{
    Shop = 4,
    Boss = 5,
}
