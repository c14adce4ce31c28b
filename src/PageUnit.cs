/*
 * Chooses which of three stage panels the unit page shows: a lock panel for one fixed stage ID,
 * the special-unit panel once that stage's special unit has been exchanged, or the star-gathering
 * panel otherwise. The choice is recomputed on init, on every enable and on each TapMenuOpen
 * event. An exchange request, arriving as a TapExchangeUnit event or a direct call to
 * TapButtonExchange, runs the stage's star exchange and swaps the gathering panel for the
 * special-unit panel. The Hero panel is never toggled here.
 */
using UnityEngine;
using DorroNo;
using DataModel;

public class PageUnit : XBehaviour
{
    public UCHeroUnit Hero;
    public UCStageSpecialUnit SpecialUnit;
    public UCStarGathering Gathering;
    public UCStarGatheringLock Locked;

    protected override void OnInit()
    {
        UpdateControlActiveState();
    }

    protected void OnEnable()
    {
        UpdateControlActiveState();
    }

    protected void Start()
    {
        AddEventListener((int)GameEvents.TapMenuOpen, HandleTapMenuOpen);
        AddEventListener((int)GameEvents.TapExchangeUnit, HandleTapExchageUnit);
    }

    private void HandleTapMenuOpen(object sender, GameEventArgs e)
    {
        UpdateControlActiveState();
    }

    private void HandleTapExchageUnit(object sender, GameEventArgs e)
    {
        TapButtonExchange();
    }

    /// <summary>
    /// Hides all three panels first so only the chosen one ends up visible; for stage 400001 the
    /// lock panel is shown and the stage data lookup is skipped entirely.
    /// </summary>
    private void UpdateControlActiveState()
    {
        SpecialUnit.SetActive(false);
        Gathering.SetActive(false);
        Locked.SetActive(false);

        if(GameApp.User.CurrentStageTID == 400001)
        {
            Locked.SetActive(true);
            return;
        }
        else
        {
            Locked.SetActive(false);
        }

        // Requires StageData for the current stage TID, since currentStage is dereferenced without
        // a null check.
        var currentStage = this.FindData<DataModel.StageData>(GameApp.User.CurrentStageTID);
        var currentSpecialUnit = GameApp.User.FindPlayerSpecialUnit(currentStage.SpecialUnitID);
        if (currentSpecialUnit != null && currentSpecialUnit.IsExchanged == true)
        {
            SpecialUnit.SetActive(true);
        }
        else
        {
            Gathering.SetActive(true);    
        }
    }

    public void TapButtonExchange()
    {
        // While an event stage is playing, the exchange is refused with a notice box and no state
        // changes.
        if (GameApp.User.IsPlayingEventStage() == true)
        {
            DlgMessageBox.Show(Localization.Get("ERR_UNAVAILABLE_ACTION_EVENT_STAGE"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE", NGUIText.Alignment.Center);
            return;
        }

        var currentStage = GameApp.User.GetCurrentPlayerStage();
        var stageData = this.FindData<DataModel.StageData>(currentStage.TID);
        var currentSpecialUnit = GameApp.User.FindPlayerSpecialUnit(stageData.SpecialUnitID);
        if (currentSpecialUnit == null)
        {
            Lw.Warning("Faild Exchange Unit : {0} ", stageData.SpecialUnitID);
            return;
        }

        // Stops a second exchange so ExchangeStar does not run again for a unit already marked as
        // exchanged.
        if (currentSpecialUnit.IsExchanged == true)
        {
            Lw.Warning("Already Exchange Unit : {0} ", stageData.SpecialUnitID);
            return;
        }

        // ExchangeStar runs on the player stage before the flag is set; the panel swap below
        // matches what UpdateControlActiveState would now choose.
        currentStage.ExchangeStar();
        currentSpecialUnit.IsExchanged = true;

        Gathering.SetActive(false);
        SpecialUnit.SetActive(true);
    }
}
