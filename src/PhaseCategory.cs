/// <summary>
/// PlayerTutorial.GetPhaseCategory: the tutorial (phase) TID % 100. Phases are the TIDs 9000001 to
/// 9000011 in play order (TutorialManager.MovePhase steps CurrentTutorialTID by one; 9000012 means
/// cleared), so the order is the tutorial flow and callers compare with &lt; and &lt;=.
/// Fixed by the code: APPEAR_OBSTACLE_BRICK = 6 (HandleBrickChanged moves to 9000006,
/// UCHudUseItem's obstaclePhaseCategory = 6, DynamiteController blocks below 6), HERO_GROGGY_STATE
/// = 7 (GameRule/StaminaBar stamina lock up to phase 7), APPEAR_GAS_BRICK = 11 (HandleBrickChanged
/// moves to 9000011). The rest follow IsCompletedPhase's numbered order; phase 1 is the opening
/// talk, which the code never names (Resources/Data/TutorialData: lectures 1 and 2).
/// </summary>
public enum PhaseCategory
{
    QUEST_GATHERING_ORE = 2,
    UPGRADE_CARGO = 3,
    QUEST_SELL_ALL_ORES = 4,
    UPGRADE_DRILL = 5,
    APPEAR_OBSTACLE_BRICK = 6,
    HERO_GROGGY_STATE = 7,
    MOVE_NEXT_STAGE = 8,
    EXCHANGE_SPECIAL_UNIT = 9,
    MISSION_SPECIAL_UNIT = 10,
    APPEAR_GAS_BRICK = 11,
}
