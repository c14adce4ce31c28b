/// <summary>
/// The game's event table. Member names are data: EventSender, EventPrefabFactory, EventAnimtor,
/// EventSoundPlayer, EventTiltController and EventTransformFollwer parse them from strings, and the
/// value is the id sent through EventService. Ids that the code also uses as raw numbers keep that
/// number (e.g. 4518 heard by TreasureBoxSpawnManager); the others use the 7000 block. Two names
/// share one value only where a listener's name differs from its sender's (marked below); the
/// listener's name stays right after the sender's, so ToString of the value gives the sender's.
/// </summary>
public enum EventIDs
{
    UNDEFINDED = 0,

    COST_GOLD_UPDATED = 4001,
    PLAYER_PROPERTY_CHANGED = COST_GOLD_UPDATED,       // heard by UCPanelNextCargo
    CASH_UPDATED = 4003,
    PLAYER_SKIN_ADDED = 4106,
    CARGO_CHANGED = 4301,
    CARGO_LOADING_SIZE = 4302,
    CARGO_ORE_CHANGED = 4303,
    PLAYER_MATERIAL_CHANGED = CARGO_ORE_CHANGED,       // heard by UCPanelOre, UCPanelNextCargo
    OWEND_RELIC_PIECE_COUNT_CHANGED = 4405,
    PLAYER_STAGE_CHANGED = 4501,
    BRICK_GAS_HP_CHANGED = 4512,
    BRICK_UPDATED = 4513,
    DETERMINE_TREASURE_BOX = 4518,
    OWEND_PET_ADDED = 4606,
    PET_VISIBLE_CHANGED = OWEND_PET_ADDED,            // sent by PlayerPet.Visible; PetManager reloads the field on it
    USE_ITEM_VIDEO_SKIP = 4607,
    TUTORIAL_CLEAR = 4904,

    ACCEPTED_ALL_REWARD_IN_PAGE_QUEST = 7001,
    READY_TO_ACCEPT_IN_PAGE_QUEST = 7002,
    BRICK_OBSTACLE_HP_CHANGED = 7003,
    CARGO_ORE_ADDED = 7004,
    COLLECTED_ALL_STAR_EXCHANGED = 7005,
    COST_GOLD_INCREASE = 7006,
    DEPTH_UPDATED = 7007,
    DETERMINE_SPAWN_RANKING_COIN = 7008,
    DIALOG_SELL_ALL_ORES_CLOSED = 7009,
    DRILL_LEVEL_CHANGED = 7010,
    DRILL_TID_CHANGED = 7011,
    EVENT_COUNT_UPDATED = 7012,
    HERO_GROGGY_ENTER = 7013,
    HERO_GROGGY_EXIT = 7014,
    HERO_LEVEL_CHANGED = 7015,
    HERO_STAMINA_CHANGED = 7016,
    ITEM_UPDATE = 7017,
    NOTICE_MARK_DISABLE = 7018,
    NOTICE_MARK_ENABLE = 7019,
    OBTAIN_PUZZLE_PIECE = 7020,
    ON_TAP_ORE_SELL = 7021,
    ON_TAP_SELL_ORE_ALL = 7022,
    ON_TAP_SELL_ORE_ALL_EXCEPT_MATERIAL = 7023,
    ON_TAP_UPGRADE_CARGO = 7024,
    OWEND_RELIC_ADDED = 7025,
    OWEND_RELIC_UPDATED = 7026,
    PLAYER_ACTIVE_PET_CHANGED = 7028,
    PLAYER_SKIN_USED = 7029,
    PLAYTIME_HOUR_UPDATED = 7030,
    QUEST_CLEAR = 7031,
    SPAWN_ORE_FOCUSED = 7032,
    SPAWN_ORE_HIT = 7033,
    SPAWN_ORE_MINED = 7034,
    STAGE_DIGGING_COMPLETE = 7035,
    STAR_COLLECTED = 7036,
    TUTORIAL_PHASE_COMPLETED = 7037,
    TUTORIAL_TID_UPDATED = 7038,
    TUTORIAL_UPDATE = 7039,
    UI_NOT_READY_TO_UPGRADE_CARGO = 7040,
    UI_NOT_READY_TO_UPGRADE_DRILL = 7041,
    UI_READY_TO_UPGRADE_CARGO = 7042,
    UI_READY_TO_UPGRADE_DRILL = 7043,
    UNIT_EXCHANGED = 7044,
    SPECIAL_UNIT_EXCHANGED = UNIT_EXCHANGED,           // heard by NoticeMarkManager
    UNIT_LEVEL_CHANGED = 7045,
    UNIT_STATE_CHANGED = 7046,
    USE_ITEM_CANDY = 7047,
    USE_ITEM_DYNAMITE = 7048,
    USE_ITEM_FEVER_POTION = 7049,
}
