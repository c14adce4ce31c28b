/// <summary>
/// Event ids of the stage and land controllers and the mission manager (GameEventID). Values are
/// shared with the other event containers wherever the same event goes by another name.
/// </summary>
public static class GameEventID
{
    public const int BRICK_INDEX_CHANGED = (int)EventIDs.BRICK_UPDATED;
    public const int BRICK_INDEX_MOVED = 1003;              // TreasureBoxSpawnManager and UCGasSlider hear it
    public const int BRICK_INDEX_MOVE_START = 1002;         // TreasureBoxSpawnManager hears it
    public const int ENTER_EVENT_STAGE = 1010;              // UCHud sends it, SceneGameMain and others hear it
    public const int EXIT_EVENT_STAGE = 1011;               // UCEventHud sends it
    public const int HERO_GROUND_ATTACK = GameEvent.GAME_BRICK_OBSTACLE_HIT_DRILL;
    public const int OBSTACLE_HIT = GameEvent.GAME_BRICK_OBSTACLE_HIT_DYNAMITE;
    public const int PLAYER_STAGE_CHNAGED = (int)EventIDs.PLAYER_STAGE_CHANGED;
    public const int PUZZLE_COUNT_CHANGED = (int)EventIDs.OBTAIN_PUZZLE_PIECE;
    public const int RULE_STAGE_CHANGED = GameEvent.GAME_STAGE_AFTER_CHANGED;
    public const int RULE_STAGE_CHANGING = GameEvent.GAME_STAGE_BEFORE_CHANGED;
    public const int SPECIAL_UNIT_MISSION_LAST_TIME = 4111; // SpecialTimeBubble hears it
}
