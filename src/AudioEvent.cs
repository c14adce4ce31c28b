/// <summary>
/// Hit sound events sent by GameRule for the brick kind that was hit.
/// </summary>
public static class AudioEvent
{
    public const int HIT_CRYSTAL = 19301;
    public const int HIT_DIRT = 19302;
    public const int HIT_STONE = 19303;
}
