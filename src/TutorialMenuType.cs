/// <summary>
/// Menu page indices (the "PageIndex" that TutorialMenuItem sends for the unit, drill and cargo
/// tabs and that TutorialManager tracks).
/// </summary>
public static class TutorialMenuType
{
    public const int Unit = 0;
    public const int Drill = 1;
    public const int Cargo = 2;
}
