/*
 * A minimal Spine state machine for a pet that registers the EnumPetState states, starts in Wait
 * and ignores Spine animation events.
 */
using UnityEngine;
using Spine;
using DorroNo;


public class PetStateMachine : SpineStateMachine
{
    public override string InitialIdleStateName
    {
        get { return EnumPetState.Wait.ToString(); }
    }

    protected override void OnInit(IFiniteStateRegistrar registrar)
    {
        registrar.Rigster(typeof(EnumPetState));//½×¶Î×¢²á
    }

    /// <summary>
    /// ½âÎöspine¶¯»­ÊÂ¼þ
    /// </summary>
    /// <param name="key">ÊÂ¼þÃû³Æ</param>
    /// <param name="value">ÊÂ¼þ²ÎÊý</param>
    protected override void OnSpineEvent(string key, string value)
    {
    }

}
