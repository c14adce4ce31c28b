/*
 * Fills the three mission buttons from a hashtable of durations in minutes. Slot 0 gets the ore
 * mission, slot 1 star and slot 2 relic, each with its localized title.
 */
using System.Collections;
using UnityEngine;
using DorroNo;

public class UCMissionSelect : XBehaviour {

    #region Field
    public UCMissionItem[] missionItems;
    #endregion

    #region Method
    public void SetDataSource(Hashtable dataSource)
    {
        // Each cast unboxes directly, so the key must hold a boxed int. A missing key or another
        // numeric type throws here, before any button is filled.
        int oreMissionDuration = (int)dataSource["oreDuration"];
        int relicMissionDuration = (int)dataSource["relicDuration"];
        int starMissionDuration = (int)dataSource["starDuration"];

        missionItems[0].SetDataSource(MissionType.Ore,
            Localization.Get(TextID.TITLE_MISSION_TYPE_ORES, true),
            oreMissionDuration);

        missionItems[1].SetDataSource(MissionType.Star,
            Localization.Get(TextID.TITLE_MISSION_TYPE_STAR, true),
            starMissionDuration);

        missionItems[2].SetDataSource(MissionType.Relic,
            Localization.Get(TextID.TITLE_MISSION_TYPE_RELIC, true),
            relicMissionDuration);
    }
    #endregion
}
