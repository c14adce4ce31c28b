/// <summary>
/// Pet ability, read from PetAbilityData.AbilityKinds; Nothing (0) is what PlayerPet returns for a
/// pet without ability data. 1 to 6 as in Resources/Data/PetAbilityData (ABILITY_NAME_* texts).
/// </summary>
public enum PetAbilityKind
{
    Nothing = 0,
    TOUCH_DAMAGE_BONUS,
    DRILL_DAMAGE_BONUS,
    ORE_FINDED_BONUS,
    ALL_ORE_MINED_BONUS,
    GROGGY_HALF_TIME,
    AUTO_USE_FEVER_POTION,
}
