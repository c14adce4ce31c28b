/*
 * Shows the player's hero in the UI with the current skin and equipped drill. On start it finds
 * the sprite attachment component, applies the drill sprite and the skin in use, and it reapplies
 * either one when the UpdateSkin or UpdateDrill event arrives.
 */
using UnityEngine;
using Spine;
using DorroNo;
using DataModel;



public class UIUnitStateMachine : SpineStateMachine
{
    private SpineSpriteAttachment m_attachment;

    public override string InitialIdleStateName
    {
        get { return EnumUIUnitState.LookFar.ToString(); }
    }

    protected override void OnInit(IFiniteStateRegistrar registrar)
    {
        registrar.Rigster(typeof(EnumUIUnitState));//½×¶Î×¢²á
        AddEventListener((int)EnumEventId.UpdateSkin, HandleSkinChanged);
        AddEventListener((int)EnumEventId.UpdateDrill, HandleDrillChanged);
    }

    protected override void OnStarted()
    {
        base.OnStarted();
        // The component may be absent; ChangeEquipDrill then returns without changing anything.
        m_attachment = GetComponent<SpineSpriteAttachment>();
        ChangeEquipDrill();
        ChangeSkin(GameApp.User.Hero.UsingSkinTID);
    }

    /// <summary>
    /// ½âÎöspine¶¯»­ÊÂ¼þ
    /// </summary>
    /// <param name="key">ÊÂ¼þÃû³Æ</param>
    /// <param name="value">ÊÂ¼þ²ÎÊý</param>
    protected override void OnSpineEvent(string key, string value)
    {
    }

    private void HandleSkinChanged(object sender, GameEventArgs e)
    {
        // The skin event carries the new skin ID under the "SkinTID" key.
        int id = (int)e["SkinTID"];
        ChangeSkin(id);
    }

    private void HandleDrillChanged(object sender, GameEventArgs e)
    {
        ChangeEquipDrill();
    }

    private void ChangeEquipDrill()
    {
        if(m_attachment == null)
        {
            return;
        }
        int tid = GameApp.User.Drill.TID;
        DrillData data = FindData<DrillData>(tid);
        Sprite sprite = ResourceManager.LoadSprite(data.Sprite);
        if(sprite == null)
        {
            return;
        }
        // Puts the drill sprite on "Layer 1" of the attachment.
        m_attachment.UpdateAttachment("Layer 1", sprite);
    }

    private void ChangeSkin(int skinTID)
    {
        // A skin ID of 0 selects the skeleton skin named "1" instead of looking up skin data.
        if(skinTID == 0)
        {
            Spine.skeleton.SetSkin("1");
            return;
        }
        SkinData data = FindData<SkinData>(skinTID);
        // An ID with no skin data leaves the current skin unchanged.
        if(data != null)
        {
            Spine.Skeleton.SetSkin(data.SpineSkinName);
        }
    }

}
