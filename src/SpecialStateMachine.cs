/*
 * Picks the special unit's Spine state from the player's data for the current stage. It chooses a
 * random idle variant while the unit waits to search, Search while searching, and a random finish
 * variant when searching is done. The same lookup supplies the initial state and runs again
 * whenever the unit's state updates or a menu closes.
 */
using System;

using DorroNo;
using DataModel;

public class SpecialStateMachine : SpineStateMachine
{
    public override string InitialIdleStateName
    {
        get
        {
            var name = GetStateName();
            return name;
        }
    }

    string GetIdleStateName()
    {
        // Integer Range excludes its upper bound, so this yields 1 to 4, one case per variant;
        // GetFinishStateName works the same way.
        switch (UnityEngine.Random.Range(1, 5))
        {
            case 1: return EnumSpecialState.Idle_1.ToString();
            case 2: return EnumSpecialState.Idle_2.ToString();
            case 3: return EnumSpecialState.Idle_3.ToString();
            case 4: return EnumSpecialState.Idle_4.ToString();
        }

        return EnumSpecialState.Idle_1.ToString();
    }

    string GetFinishStateName()
    {
        switch (UnityEngine.Random.Range(1, 5))
        {
            case 1: return EnumSpecialState.Finish_1.ToString();
            case 2: return EnumSpecialState.Finish_2.ToString();
            case 3: return EnumSpecialState.Finish_3.ToString();
            case 4: return EnumSpecialState.Finish_4.ToString();
        }

        return EnumSpecialState.Finish_1.ToString();
    }

    protected override void OnInit(IFiniteStateRegistrar registrar)
    {
        registrar.Rigster(typeof(EnumSpecialState));

        AddEventListener(EV.SpecialUnitStateUpdated, HandleUnitStateUpdated);

        // StageUnit이 숨겨졌다가 다시 보이는 타이밍에 최신 Stage정보로 갱신할 필요가 있음 
        AddEventListener(EV.MenuClosed, HandleMenuClosed);
    }

    protected override void OnSpineEvent(string key, string value)
    {
              
    }

    void HandleUnitStateUpdated(object sender, GameEventArgs e)
    {
        var name = GetStateName();
        ChangeState(name);
    }

    void HandleMenuClosed(object sender, GameEventArgs e)
    {
        var name = GetStateName();
        ChangeState(name);
    }

    /// <summary>
    /// Returns null when the stage data or the player's special unit is missing, or when the unit's
    /// state is not one of the three handled here. Each call picks the variant again, so an update
    /// that leaves the unit waiting can still switch idle animations.
    /// </summary>
    string GetStateName()
    {
        var stageData = this.FindData<DataModel.StageData>(GameApp.User.CurrentStageTID);
        if (stageData == null)
            return null;

        // The stage's SpecialUnitID links the stage to the player's own unit record, whose State
        // drives the mapping below.
        var playerSpecialUnit = GameApp.User.FindPlayerSpecialUnit(stageData.SpecialUnitID);
        if (playerSpecialUnit == null)
            return null;

        Lw.Debug("GetStateByStage, stage : {0}, unit : {1}", stageData.TID, stageData.SpecialUnitID);

        switch ((SpecialUnitState)playerSpecialUnit.State)
        {
            case SpecialUnitState.WAIT_FOR_SEARCHING: return this.GetIdleStateName();
            case SpecialUnitState.SEARCHING: return EnumSpecialState.Search.ToString();
            case SpecialUnitState.FINISH_SEARCHING: return this.GetFinishStateName();
        }

        return null;
    }
}
