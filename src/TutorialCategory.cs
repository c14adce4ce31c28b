/// <summary>
/// Guide lectures as seen by TutorialMenuItem/TutorialMission: TutorialManager.OpenInduce passes
/// (int)PlayerTutorial.GetLectureCategory() as their category, so these are LectureCategory values.
/// </summary>
public static class TutorialCategory
{
    public const int Cargo_expansion = (int)LectureCategory.CargoUpgrade;
    public const int Chapter2_selling = (int)LectureCategory.SellOre;
    /// <summary>
    /// The drill guide lecture (Induce LevelUpDrill, lecture 15 of the tutorial data); no
    /// LectureCategory names it.
    /// </summary>
    public const int Drill_levelup = 15;
    public const int Chapter2_specialunit = (int)LectureCategory.EXCHANGE_SPECIAL_UNIT_INDUCE;
    public const int Daily_mission_pop_up = (int)LectureCategory.MISSION_SPECIAL_UNIT_INDUCE;
    public const int Clear_mission = (int)LectureCategory.MISSION_SPECIAL_UNIT_INDUCE2;
}
