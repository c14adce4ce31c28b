/*
 * Shows the current stage's special unit once it has been exchanged, with a speech bubble or a
 * countdown bubble that reflects its state. The unit record is looked up from stage data on init
 * and on each rule change, or replaced by an exchange event. OpenBubble maps the record's state to
 * the bubbles after each load and each matching state update. A tap opens the mission dialog, and
 * a finished helper mission is completed by a request first. Event stages fade the unit out and
 * back in.
 */
using DG.Tweening;
using UnityEngine;
using DorroNo;

public class UnitStageSpecial : UnitBase
{
    #region - Members -

    // 대사 버블
    public SpecialSpeechBubble speechBuble;

    // 카운트다운 타이머 버블
    public SpecialTimeBubble timeBuble;

    private PlayerSpecialUnit m_specialUnit;
    private bool m_isPlayingEventStage = false;

    #endregion

    #region - Methods -

    public void NotifyButtonClick()
    {
        // UI를 열기 전에 헬퍼 미션을 완료시켜 줍니다.
        if (m_specialUnit.State == (int)SpecialUnitState.FINISH_HELPER_MISSION)
        {
            // For a finished helper mission, the completion request comes first and the dialog
            // opens in its callback, using the state read at that moment. The stored TID is
            // converted with MakeSpecialUnitTID before the data lookup.
            int specialUnitTID = TypeID.MakeSpecialUnitTID(m_specialUnit.TID);
            var specialUnitData = FindData<DataModel.SpecialUnitData>(specialUnitTID);
            if (specialUnitData == null)
            {
                Log.Warning("SpecialUnitData not found. {0}", specialUnitTID);
                return;
            }

            var specialUnitMission = FindData<DataModel.SpecialUnitMissionData>(specialUnitData.MissionID);

            MissionManager.ReqCompleteHelperMission(this, specialUnitMission.TID, m_specialUnit.MissionType, (result) =>
            {
                DlgMission.Show(m_specialUnit.TID, (SpecialUnitState)m_specialUnit.State);
            });
        }
        else
        {
            DlgMission.Show(m_specialUnit.TID, (SpecialUnitState)m_specialUnit.State);
        }
    }

    protected override string GetAssetName(int TID)
    {
        var data = FindData<DataModel.UnitData>(TID);
        if (data == null)
        {
            return null;
        }
        return data.Prefab;
    }

    protected override void OnInit()
    {
        // Uses the user's current stage here; after that, stages come from the StageTID carried by
        // rule-changed events.
        LoadFromStageID(GameApp.User.CurrentStageTID);
    }

    protected override void OnLoaded(GameObject instance)
    {
        Lw.Debug("OnLoaded\t:\t{0}", instance.name);

        // Every model load refreshes the bubbles from the current unit record.
        OpenBubble();
    }

    protected override void OnStart()
    {
        AddEventListener(ET_SPECIALUNIT_EXCHANGED, HandleExchangeUnit);
        AddEventListener(ET_SPECIALUNIT_UPDATESTATE, HandleUnitStateUpdated);

        // 스페셜 유닛 터치 ( 스테이지에서 모험가 를 터치 했을때 발생하는 이벤트 )
        AddEventListener(ET_STAGE_SPECIAL_TOUCH, HandleTapOpenMission);

        // Event stage handles
        AddEventListener(ET_EVENTSTAGE_ENTER, HandleEnterEventStage);
        AddEventListener(ET_EVENTSTAGE_EXIT, HandleExitEventStage);
    }

    protected override void OnGameRuleStageChanging(object sender, GameEventArgs e)
    {
        // Bubbles are hidden at once, while the base call fades the unit out over 0.2 s.
        if(speechBuble != null)
        {
            speechBuble.Close();
        }
        if (timeBuble.gameObject.activeSelf)
        {
            timeBuble.SetActive(false);
        }
        base.OnGameRuleStageChanging(sender, e);
    }

    private void HandleEnterEventStage(object sender, GameEventArgs e)
    {
        m_isPlayingEventStage = true;
        // Event-stage fades take 0.25 s, against 0.2 s for rule-change fades.
        FadeTo(0f, 0.25f);
    }

    private void HandleExitEventStage(object sender, GameEventArgs e)
    {
        m_isPlayingEventStage = false;
        FadeTo(1f, 0.25f, Ease.InQuad);
    }

    protected override void OnGameRuleStageChanged(object sender, GameEventArgs e)
    {
        // LoadFromStageID may replace or remove the model. Alpha is then set to 0, so the base
        // fade-in to 1 starts from invisible.
        LoadFromStageID(e.GetValue<int>("StageTID"));

        // 스페셜 유닛이 보이다가 Animation이 바뀌어서 다시 보여지는 경우가 발생하여 코드를 추가함.
        if (Skeleton != null)
        {
            Skeleton.A = 0;
        }

        base.OnGameRuleStageChanged(sender, e);
    }

    private void HandleExchangeUnit(object sender, GameEventArgs e)
    {
        int unitTID = e.GetValue<int>("UnitTID");
        // The record is set before loading so that OpenBubble in OnLoaded uses the new unit. If
        // the TID equals the current one, LoadAsset does nothing and the bubbles are not
        // refreshed.
        m_specialUnit = GameApp.User.FindPlayerSpecialUnit(unitTID);
        LoadAsset(unitTID);
    }

    private void HandleUnitStateUpdated(object sender, GameEventArgs e)
    {
        if (m_specialUnit == null) { return; }

        int unitTID = e.GetValue<int>("UnitTID");
        // State updates for other units are ignored.
        if (m_specialUnit.TID == unitTID)
        {
            OpenBubble();
        }
    }

    //..스페셜 유닛 터치 ( 스테이지에서 모험가 를 터치 했을때 발생하는 이벤트 )
    private void HandleTapOpenMission(object sender, GameEventArgs e)
    {
        DlgMission.Show(m_specialUnit.TID, (SpecialUnitState)m_specialUnit.State);
    }

    private void LoadFromStageID(int stageID)
    {
        var stageData = FindData<DataModel.StageData>(stageID);
        if (stageData == null)
        {
            Log.Warning("Invalid stageTID - {0}", GameApp.User.CurrentStageTID);
            return;
        }

        m_specialUnit = GameApp.User.FindPlayerSpecialUnit(stageData.SpecialUnitID);
        // Only an exchanged unit gets a model; otherwise LoadAsset(0) removes any current one.
        if (m_specialUnit != null && m_specialUnit.IsExchanged)
        {
            LoadAsset(m_specialUnit.TID);
        }
        else
        {
            LoadAsset(0);
        }
    }

    private void OpenBubble()
    {
        if (m_specialUnit == null) { return; }

        // 01: 안 바뀐 상태 - 말풍선 닫힘, 카운트타이머 없음
        // 02: 바뀐 상태 - 말품선은 물음표 또는 느낌표, 상황에 따라 카운트타이머가 보이면 안됨
        if (!m_specialUnit.IsExchanged)
        {
            speechBuble.Close();
            timeBuble.SetActive(false);
            return;
        }

        // A state not listed below leaves both bubbles as they were. For example,
        // FINISH_HELPER_MISSION keeps whatever was shown before.
        switch (m_specialUnit.State)
        {
            // 느낌표
            case (int)SpecialUnitState.WAIT_FOR_SEARCHING:
                timeBuble.SetActive(false);
                speechBuble.Open("icon_exmark");
                break;

            // 카운트타이머
            case (int)SpecialUnitState.SEARCHING:
                speechBuble.Close();
                timeBuble.SetActive(true);
                break;

            // 물음표
            case (int)SpecialUnitState.FINISH_SEARCHING:
                timeBuble.SetActive(false);
                speechBuble.Open("icon_question_mark");
                break;
        }
    }

    #endregion
}
