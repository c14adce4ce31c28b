/*
 * Keeps the user's notice flags in sync with game events. Each SetupNoticeItem call ties one
 * NoticeItem to a pair of events: the first enables the notice and the second disables it. Four
 * notices are wired this way during OnInit.
 */
using DataModel;
using DorroNo;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

public class NoticeMarkManager : XBehaviour
{
    protected override void OnInit()
    {
        SetupNoticeItem(NoticeItem.ExchangeSpecialUnit, EventIDs.COLLECTED_ALL_STAR_EXCHANGED, EventIDs.SPECIAL_UNIT_EXCHANGED);

        SetupNoticeItem(NoticeItem.ClearQuestOrGatherRelic, EventIDs.READY_TO_ACCEPT_IN_PAGE_QUEST, EventIDs.ACCEPTED_ALL_REWARD_IN_PAGE_QUEST);

        SetupNoticeItem(NoticeItem.ReadyToUpgradeDrill, EventIDs.UI_READY_TO_UPGRADE_DRILL, EventIDs.UI_NOT_READY_TO_UPGRADE_DRILL);

        SetupNoticeItem(NoticeItem.ReadyToUpgradeCargo, EventIDs.UI_READY_TO_UPGRADE_CARGO, EventIDs.UI_NOT_READY_TO_UPGRADE_CARGO);
    }

    private void SetupNoticeItem(NoticeItem item, EventIDs enabled, EventIDs disable)
    {
        // The lambdas capture item, so each pair of listeners toggles only its own notice.
        AddEventListener((int)enabled, (object sender, GameEventArgs e) =>
        {
            GameApp.User.EnableNotice(item);
        });

        AddEventListener((int)disable, (object sender, GameEventArgs e) =>
        {
            GameApp.User.DisableNotice(item);
        });
    }
}
