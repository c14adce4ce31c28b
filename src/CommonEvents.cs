/// <summary>
/// Fever events sent by FeverController; SceneGameMain hears them as 2 and 3.
/// </summary>
public enum CommonEvents
{
    FeverBegan = 2,
    FeverEnded = 3,
}
