using System;
using UnityEngine;
using DorroNo;

// 嘐暮 摹啗
// Mission Item button UI 
public class UCMissionItem : XBehaviour {

    #region Field
    public UILabel labelTime;
    public UILabel labelMissionName;

    public UIButton buttonAccept;
    private MissionType m_missionType;
    #endregion

    #region Method
    /// <summary>
    /// UI  撩奢
    /// </summary>
    /// <param name="type">嘐暮 顫殮</param>
    /// <param name="title">嘐暮 檜葷</param>
    /// <param name="timeMinute">嘐暮 衛除(碟)</param>
    public void SetDataSource(MissionType type, string title, int timeMinute)
    {
        // Minutes are turned into a TimeSpan so that values of 60 or more roll into hours: 90
        // shows 01:30:00.
        TimeSpan time = new TimeSpan(0, timeMinute, 0);

        m_missionType = type;
        // Hours only cover 0 to 23, so a duration of a day or more loses the days in this display.
        labelTime.text = string.Format("{0:00}:{1:00}:{2:00}",
            time.Hours, time.Minutes, time.Seconds);

        labelMissionName.text = title;
    }

    
    // 嘐暮 機遽
    public void AcceptMission()
    {
        int eventMenuMissionAccept = GameEvents.MenuMissionAccept;
        GameEventArgs uiArgs = new GameEventArgs();
        // The type is sent as an int under the "MissionType" key; listeners must read it under the
        // same key and type.
        uiArgs.Add("MissionType", (int)m_missionType);
        this.SendEvent(eventMenuMissionAccept, uiArgs);
    }

    #endregion
}
