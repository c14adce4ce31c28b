/// <summary>
/// BrickData.BrickType values as EventLandController names them. GAS shows the gas decoration and
/// GASDATA the gas image, as LandController does for BrickType.GAS and BrickType.PREV_GAS.
/// </summary>
public static class BRICK_TYPE
{
    public const int NORMAL = (int)BrickType.ORE;
    public const int OBSTACLE = (int)BrickType.OBSTACLE;
    public const int GAS = (int)BrickType.GAS;
    public const int GASDATA = (int)BrickType.GAS_PREV;
}
