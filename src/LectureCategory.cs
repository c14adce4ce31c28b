/// <summary>
/// PlayerTutorial.GetLectureCategory: the lecture TID % 100. Lecture TIDs are 9100000 + category
/// (TutorialManager.GetLectureTID; 9100040 is the epilogue line). A phase's lectures are
/// consecutive TIDs (PlayerTutorial.NextLecture adds one) and phases run in order, so the values
/// rise with the tutorial flow and callers compare them with &lt;, &lt;= and &gt;=.
/// The groggy lectures are 21 to 24: GameRule.IsTutorialStamina locks stamina below 23, so tapping
/// to recover works from READY2 on, and StaminaBar shows the bar above 21, i.e. from BEGAN, where
/// TutorialManager sets stamina to 0. Each value is the lecture of Resources/Data/TutorialData and
/// TutorialLectureData that does what TutorialManager expects of it (quest, guide of the given
/// Induce kind, text that waits through ResultTID, gas ResultTID/ExceptTID jumps).
/// CargoUpgrade and SellOre are the cargo and sell guide lectures (TutorialCargo shows the same
/// arrows as TutorialMenuItem's Cargo_expansion/Chapter2_selling); ReinforceOptions and
/// CollectAutoReward bound the mission-window lectures that DlgMission.isTutorial checks.
/// </summary>
public enum LectureCategory
{
    QUEST_GATHERING_ORE_BEGAN = 4,
    QUEST_GATHERING_ORE_ENDED = 6,
    CargoUpgrade = 8,
    UPGRADE_CARGO_ENDED = 9,
    QUEST_SELL_ALL_ORES_BEGAN = 11,
    SellOre = 12,
    UPGRADE_DRILL_ENDED = 16,
    APPEAR_OBSTACLE_BRICK_READY = 17,
    APPEAR_OBSTACLE_BRICK_ENDED = 20,
    HERO_GROGGY_STATE_READY = 21,
    HERO_GROGGY_STATE_BEGAN = 22,
    HERO_GROGGY_STATE_READY2 = 23,
    HERO_GROGGY_STATE_ENDED = 24,
    MOVE_NEXT_STAGE_READY = 25,
    MOVE_NEXT_STAGE_BEGAN = 26,
    MOVE_NEXT_STAGE_INDUCE = 27,
    EXCHANGE_SPECIAL_UNIT_BEGAN = 28,
    EXCHANGE_SPECIAL_UNIT_INDUCE = 30,
    MISSION_SPECIAL_UNIT_BEGAN = 31,
    MISSION_SPECIAL_UNIT_INDUCE = 32,
    MISSION_SPECIAL_UNIT_INDUCE2 = 33,
    MISSION_SPECIAL_UNIT_ENDED = 34,
    APPEAR_GAS_BRICK_READY = 35,
    APPEAR_GAS_BRICK_BEGAN = 36,
    APPEAR_GAS_BRICK_FAIL = 37,
    APPEAR_GAS_BRICK_ENDED = 38,

    ReinforceOptions = MISSION_SPECIAL_UNIT_BEGAN,
    CollectAutoReward = MISSION_SPECIAL_UNIT_ENDED,
}
