/*
 * Shows the hero model in UI, fading it in and keeping its drill sprite in line with the user's
 * equipped drill. OnLoaded caches the skeleton and the sprite attachment, starts the fade, sets
 * the idle state and sorting group, then applies the drill. Later drill-change events reapply the
 * drill, and dialog-open events replay the fade.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using DorroNo;

public class UIHeroUnit : UnitBase
{
    private SpineSpriteAttachment m_attachment;

    private Spine.Unity.SkeletonAnimation m_spine;

    // overrides
    protected override void OnInit()
    {
        LoadAsset(100001);

        AddEventListener(ET_EQUIP_DRILL_CHANGED, HandleDrillChanged);
        AddEventListener(ET_DIALOG_OPENED, (s,e) =>
        {
            FadeUnit();
        });
    }

    // fade unit
    private void FadeUnit()
    {
        // Dialog events can arrive before the asset has loaded, so the fade is skipped until the
        // skeleton exists.
        if (m_spine == null || m_spine.skeleton == null)
            return;

        m_spine.skeleton.a = 0f;

        var setter = new DOSetter<float>((x)=>{ m_spine.skeleton.a = x;});

        // Alpha starts at 0, waits 0.35 s, then rises linearly to 1 over 0.35 s, so the unit is
        // fully visible 0.7 s after the call.
        DOTween.To(setter, 0f, 1.0f, 0.35f).SetEase(Ease.Linear).SetDelay(0.35f);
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
        // find skeleton
        m_spine = instance.GetComponent<Spine.Unity.SkeletonAnimation>();

        m_spine.skeleton.a = 0f;
        
        FadeUnit();

        // Load spine sprite attachment
        m_attachment = instance.GetComponent<SpineSpriteAttachment>();

        StateMachine.IdleStateName = EnumUnitState.LookFar.ToString();

        SortingUtil.FollowGroup(instance, "UI:3");

        ChangeEquipDrill();
    }

    private void HandleDrillChanged(object sender, GameEventArgs e)
    {
        ChangeEquipDrill();
    }

    private void ChangeEquipDrill()
    {
        // Drill-change events that arrive before OnLoaded are ignored; OnLoaded applies the
        // current drill once the attachment is cached.
        if (m_attachment == null)
            return;

        var drillTID = GameApp.User.Drill.TID;
        var drillData = FindData<DataModel.DrillData>(drillTID);
        var sprite = ResourceManager.LoadSprite(drillData.Sprite);
        if (sprite == null)
        {
            Lw.Warning("Equip failed - Drill not found. {0}", drillTID);
            return;
        }

        m_attachment.UpdateAttachment("Layer 1", sprite);
        Lw.Trace("Equip drill changed - {0}", drillTID);
    }
}
