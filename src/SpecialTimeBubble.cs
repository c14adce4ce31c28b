/*
 * Shows a remaining time as HH:MM:SS each time event 4111 reports one. It acts only when the
 * event's UnitTID equals the current stage's SpecialUnitID.
 */
using UnityEngine;
using UnityEngine.Events;
using DorroNo;

public class SpecialTimeBubble : XBehaviour
{
	public UILabel timeLabel;

    protected override void OnInit()
    {
        base.OnInit();
        AddEventListener(4111, HandleMissionLastTimeUpdated);
    }

    void HandleMissionLastTimeUpdated(object sender, GameEventArgs e)
    {
		var currentStageTid = GameApp.User.CurrentStageTID;
		DataModel.StageData currentStageData = FindData<DataModel.StageData>(currentStageTid);
		if (currentStageData.SpecialUnitID != e.GetValue<int>("UnitTID"))
		{
			return;
		}

		var time = e.GetValue<double>("LastTime");
		var timeSpan = System.TimeSpan.FromSeconds(time);
		// TimeSpan.Hours leaves out whole days and fractions are dropped. For example, 90061
		// seconds is 1 day, 1 h, 1 min and 1 s, and shows as 01:01:01.
		timeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", 
            timeSpan.Hours, 
            timeSpan.Minutes, 
            timeSpan.Seconds);
    }
}
