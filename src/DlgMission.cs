/*
 * Shows a special unit's mission in one of three sub-panels: mission selection, mission in
 * progress or mission complete. SetDataSource looks up the player's unit, its unit data and its
 * mission data, and closes immediately if any lookup fails. After that, UpdateMissionState picks
 * the panel from the unit's State. Button events from the sub-panels change that State, send the
 * accept request or close the dialog, and a SpecialUnitStateUpdate event redraws the panel. The
 * handlers that end the dialog also remove its listeners.
 */
using DataModel;
using System.Collections;
using UnityEngine;
using DorroNo;
using DorroNo.External;

public partial class DlgMission : EzDialog
{
    public UCMissionSelect missionSelect;
    public UCMissionProgressing missionProgressing;
    public UCMissionComplete missionComplete;
    public GameObject buttonCancle;

    private PlayerSpecialUnit m_playerUnit;

    private SpecialUnitMissionData m_missionData;
    private SpecialUnitData m_specialData;

    public static void Show(int unitTID, SpecialUnitState state, UnityEngine.Events.UnityAction<EzDialog> closeListener = null)
    {
        var dlg = EzUI.OpenDialog<DlgMission>("CP_DlgMission", closeListener);

        dlg.SetDataSource(new Hashtable()
        {
            { "UnitTID", unitTID },
            { "UnitState", state },
        });
    }

    public override void SetDataSource(Hashtable dataSource)
    {
        int unitTID = (int)dataSource["UnitTID"];
        SpecialUnitState unitState = (SpecialUnitState)dataSource["UnitState"];

        // Each lookup below is required: a missing unit, unit data or mission data closes the
        // dialog at once and skips the panel update.
        m_playerUnit = GameApp.User.FindPlayerSpecialUnit(unitTID);

        if (m_playerUnit == null)
        {
            CloseImmediate();
            return;
        }

        //기본 데이터로 찾는다.
        int unitDataTID = TypeID.MakeSpecialUnitTID(unitTID);
        // The unit data is keyed by a TID built from the unit TID, and its MissionID then selects
        // the mission data.
        m_specialData = this.FindData<DataModel.SpecialUnitData>(unitDataTID);

        if (m_specialData == null)
        {
            CloseImmediate();
            return;
        }

        //달성가능한 미션 범위내에서 초기화.
        m_missionData = this.FindData<SpecialUnitMissionData>(m_specialData.MissionID);

        if (m_missionData == null)
        {
            CloseImmediate();
            return;
        }

        UpdateMissionState();
    }

    public void NotifyCloseButton()
    {
        Result = DialogResult.Cancel;
        Close();
    }

    protected override void OnOpening()
    {
        SendEvent(EventID.BlockUIDownloadStarted);
    }

    protected override void OnClosing()
    {
        SendEvent(EventID.BlockUIDownloadFinished);
    }

    protected override void OnOpened()
    {
        // Listens for the sub-panels' button events and for unit state updates, which redraw the
        // current panel.
        AddEventListener(EventID.Game.DlgMissionTapMissionButton, HandleAcceptMission);
        AddEventListener(EventID.Game.DlgMissionTapRewardButton, HandleTapCompleteMission);
        AddEventListener(EventID.Game.DlgMissionTapContinueButton, HandleContinueMission);
        AddEventListener(EventID.Game.DlgMissionTapStopButton, HandleStopMission);
        AddEventListener(EventID.Game.DlgMissionTapReceiveButton, HandleReceiveMissionReward);
        AddEventListener(EventID.UI.SpecialUnitStateUpdate, HandleUnitStateUpdate);
    }


    void UpdateMissionState()
    {
        // All panels and the cancel button are hidden first, so exactly one panel is left visible
        // for the three handled states and none for any other.
        missionComplete.SetActive(false);
        missionSelect.SetActive(false);
        missionProgressing.SetActive(false);

        buttonCancle.SetActive(false);

        var state = (SpecialUnitState)m_playerUnit.State;

        switch (state)
        {
            case SpecialUnitState.WAIT_FOR_SEARCHING:

                missionSelect.SetActive(true);
                buttonCancle.SetActive(true);
                // The select panel receives the three mission durations from the mission data, and
                // the cancel button is shown only in this state.
                missionSelect.SetDataSource(new Hashtable()
                {
                    { "oreDuration", m_missionData.OreMissionDuration },
                    { "relicDuration", m_missionData.ReilcMissionDuration },
                    { "starDuration", m_missionData.StarMissionDuration },
                });
                break;

            case SpecialUnitState.SEARCHING:
                missionProgressing.SetActive(true);
                missionProgressing.SetDataSource(m_playerUnit.TID);
                break;

            case SpecialUnitState.FINISH_SEARCHING:
                missionComplete.SetActive(true);
                missionComplete.SetDataSource(m_playerUnit.TID, m_missionData);
                break;
        }
    }

    private bool isTutorial()
    {
        var playerTutorial = GameApp.User.GetCurrentPlayerTutorial();
        if (playerTutorial == null)
        {
            return false;
        }

        var category = playerTutorial.GetLectureCategory();

        // True only while the current tutorial's category lies in the inclusive range from
        // ReinforceOptions to CollectAutoReward; when there is no tutorial, the result is false.
        if (category >= LectureCategory.ReinforceOptions && category <= LectureCategory.CollectAutoReward)
        {
            return true;
        }

        return false;
    }


    //해당 유닛의 미션을 착수. 완료까지 시간제한이 있는 작업을 시작.
    void HandleAcceptMission(object sender, GameEventArgs e)
    {
        //미션유형(일반, 보너스)
        int missionType = e.GetValue<int>("MissionType");

        // On the reply, the unit takes the returned mission type rather than the requested one and
        // moves to SEARCHING. The accept time is stored under a per-unit key, so TID 7 gives
        // "SpecialUnitMissionStartTime7".
        MissionManager.ReqAcceptHelperMission(this, m_missionData.TID, missionType, (result) =>
        {
            //응시 시간, 미션 유형
            var acceptTime = result.GetDateTimeValue("AcceptTime");
            int missionType2 = result.GetIntValue("MissionType");
            m_playerUnit.MissionType = missionType2; //나온걸로 미션유형을 확정.
            m_playerUnit.State = (int)SpecialUnitState.SEARCHING;

            string key = "SpecialUnitMissionStartTime" + m_playerUnit.TID;
            UtcTimeTable.RecordTime(key, acceptTime); //지금 넘긴 시간으로 저장.
        });
    }


    void HandleReceiveMissionReward(object sender, GameEventArgs e)
    {
        // Closes the dialog and drops its listeners, then returns the unit to WAIT_FOR_SEARCHING
        // so that the next opening shows mission selection.
        Result = DialogResult.Cancel;
        Close();
        RemoveEventListeners();
        m_playerUnit.State = (int)SpecialUnitState.WAIT_FOR_SEARCHING;
    }

    void HandleUnitStateUpdate(object sender, GameEventArgs e)
    {
        UpdateMissionState();
    }

    void HandleStopMission(object sender, GameEventArgs e)
    {
        // Stopping ends the same way as receiving a reward: listeners are removed, the dialog
        // closes and the unit returns to WAIT_FOR_SEARCHING.
        RemoveEventListeners();
        Result = DialogResult.Cancel;
        Close();

        m_playerUnit.State = (int)SpecialUnitState.WAIT_FOR_SEARCHING;
    }

    void HandleContinueMission(object sender, GameEventArgs e)
    {
        // Continuing closes the dialog but leaves the unit's State unchanged.
        RemoveEventListeners();
        //다시 탐사 진입ㅁ;
        Result = DialogResult.Cancel;
        Close();
    }

    void HandleTapCompleteMission(object sender, GameEventArgs e)
    {
        // Only the unit's State changes here; this handler does not redraw the panel itself.
        m_playerUnit.State = (int)SpecialUnitState.FINISH_SEARCHING;
    }
}
