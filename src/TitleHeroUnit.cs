/*
 * Loads a fixed unit model for the title screen. Once the model is instantiated, it sets the idle
 * state and puts the drill saved in PlayerPrefs onto the sprite attachment.
 */
using UnityEngine;
using DorroNo;

public class TitleHeroUnit : UnitBase
{
    protected override void OnInit()
    {
        LoadAsset(100001);
    }

    protected override string GetAssetName(int TID)
    {
        var unitData = FindData<DataModel.UnitData>(TID);
        if (unitData == null) { return null; }
        return unitData.Prefab;
    }

    // Handles
    protected override void OnLoaded(GameObject instance)
    {
        // Set before the drill check, so the idle state is kept even when the drill lookup fails
        // and returns early.
        StateMachine.IdleStateName = EnumUnitState.LookFar.ToString();

        var attachment = instance.GetComponent<SpineSpriteAttachment>();

        // Load player's saved drill
        int drillTID = PlayerPrefs.GetInt("DrillTID", 200001);
        // The default 200001 leaves the prefab's own drill sprite unchanged; only other saved TIDs
        // are looked up and attached to "Layer 1".
        if (drillTID != 200001)
        {
            var drillData = FindData<DataModel.DrillData>(drillTID);
            if (drillData == null)
            {
                Lw.Warning("Equip failed - Drill not found. {0}", drillTID);
                return;
            }
            var sprite = ResourceManager.LoadSprite(drillData.Sprite);
            if (sprite == null)
            {
                Lw.Warning("Equip failed - Drill not found. {0}", drillTID);
                return;
            }
            attachment.UpdateAttachment("Layer 1", sprite);
            Lw.Trace("Equip drill changed - {0}", drillTID);
        }
    }
}
