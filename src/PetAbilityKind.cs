/// <summary>
/// Pet ability, read from PetAbilityData.AbilityKinds; Nothing (0) is what PlayerPet returns for a
/// pet without ability data.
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
