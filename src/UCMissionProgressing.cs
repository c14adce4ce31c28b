/*
 * Shows the mission a special unit is running and its countdown. SetDataSource stores the unit id
 * and sets the localized title from the unit's mission type. The remaining time comes from
 * PlayerSpecialUnitMissionLastTime events, filtered to this unit. The stop button asks for
 * confirmation before sending the cancel event, and the continue button sends the add-time event
 * straight away.
 */
using System;
using UnityEngine;
using DorroNo;

public class UCMissionProgressing : XBehaviour {

    #region Field
    public UILocalizeText missionTitle;
    public UILabel remainingTime;

    private int m_unitTID;
    #endregion

    #region Override
    protected override void OnInit()
    {
        base.OnInit();

        // The listener is registered once at init and only updates the label, so it does no harm
        // before SetDataSource has run.
        AddEventListener(GameEvents.PlayerSpecialUnitMissionLastTime,
            HandleMissionLastTimeUpdated);
    }
    #endregion

    #region Method
    public void SetDataSource(int unitTID)
    {
        m_unitTID = unitTID;
        UpdateMissionTitle();
    }

    public void OnNotifyStopButton()
    {
        DlgMessageBox.Show(Localization.Get("NOTICE_STOP_MISSION", true),
            MessageBoxType.YesNo,
            (self) =>
            {
                EzDialog.DialogResult result = self.Result;
                // Any answer other than Yes leaves the mission running and sends nothing.
                if(result != EzDialog.DialogResult.Yes)
                {
                    return;
                }

                this.SendEvent(GameEvents.MissionSceneMissionCancel);
            },
            "OK",
            "TEXT_NOTICE",
            NGUIText.Alignment.Center);
                
    }

    public void OnNotifyContinueButton()
    {
        this.SendEvent(GameEvents.MissionSceneAddTime);
    }

    private void UpdateMissionTitle()
    {
        PlayerSpecialUnit unit = GameApp.User.FindPlayerSpecialUnit(m_unitTID);
        MissionType type = (MissionType)unit.MissionType;

        // For a mission type outside the three cases the key stays empty, and the title is set
        // from that empty key.
        string key = string.Empty;

        switch (type)
        {
            case MissionType.Ore:
                key = TextID.TITLE_MISSION_TYPE_ORES;
                break;
            case MissionType.Star:
                key = TextID.TITLE_MISSION_TYPE_STAR;
                break;
            case MissionType.Relic:
                key = TextID.TITLE_MISSION_TYPE_RELIC;
                break;
        }

        missionTitle.key = key;
        missionTitle.value = Localization.Get(key, true);
    }

    private void HandleMissionLastTimeUpdated(object sender, GameEventArgs e)
    {
        // Until SetDataSource runs, m_unitTID is 0, so only events carrying unit id 0 pass this
        // check.
        if(m_unitTID != e.GetValue<int>(GameEventArgsDefine.UnitTID))
        {
            return;
        }

        double lastSeconds = e.GetValue<double>("LastTime");

        TimeSpan timeSpan = TimeSpan.FromSeconds(lastSeconds);

        // Hours drops whole days, so 90000 seconds (25 hours) displays as 01:00:00.
        remainingTime.text = string.Format("{0:00}:{1:00}:{2:00}",
            timeSpan.Hours,
            timeSpan.Minutes,
            timeSpan.Seconds);
    }
    #endregion
}
