/*
 * Shows the daily login calendar from a server query result: past days are marked complete,
 * today's cell is checked, and a countdown to the next bonus is shown. It may also add a quest
 * value when the stored last login is under a day old. Events 6013 and 6014 are sent on opening
 * and closing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorroNo;

public class DlgDailyBonus : EzDialog
{
    public const float kGoldPerLevel = 1000f;

    public UIGrid grid;

    public UILabel labelTime;

    private double m_nextTimeDelta;

    public static void Show(PlayerServerData.QueryDailyBonusResult result, UnityEngine.Events.UnityAction<EzDialog> closeListener = null)
    {
        DlgDailyBonus dialog = EzUI.OpenDialog<DlgDailyBonus>("CP_DlgCalender", closeListener);
        dialog.SetDataSource(new Hashtable
        {
            {
                "QueryResult",
                result
            }
        });
    }

    public override void SetDataSource(Hashtable dataSource)
    {
        PlayerServerData.QueryDailyBonusResult queryDailyBonusResult = (PlayerServerData.QueryDailyBonusResult)dataSource["QueryResult"];
        // Index is the 1-based current day. With Index 3, days 1 and 2 are complete and day 3 is
        // checked; day 3 can be received only if CanRecieveBonus is set.
        int completedCount = queryDailyBonusResult.Index - 1;
        int index = queryDailyBonusResult.Index;

        // An empty stored value skips the block. Otherwise the quest value 7100003 is added only
        // while now is earlier than the stored time plus 86400 seconds.
        string lastLoginTime = PlayerPrefs.GetString("LastLoginTime", string.Empty);
        if (!string.IsNullOrEmpty(lastLoginTime))
        {
            DateTime tempNextTime = DateTime.Parse(lastLoginTime);
            DateTime finishTime = tempNextTime.AddSeconds(86400); // 24시간
            DateTime currentTime = DateTime.UtcNow;
            TimeSpan result = finishTime - currentTime;
            double totalSecond = result.TotalSeconds;

            if (totalSecond > 0)
            {
                GameApp.User.ServerData.AddEventQuestValue(7100003);
            }
        }

        // The countdown is held in milliseconds and lowered in FixedUpdate.
        m_nextTimeDelta = queryDailyBonusResult.NextTimeDelta;
        List<Transform> childList = grid.GetChildList();
        for (int i = 0; i < childList.Count; i++)
        {
            int dayNumber = i + 1;
            UCDailyBonusItem item = childList[i].gameObject.GetComponent<UCDailyBonusItem>();
            // Item ids are consecutive by child order: child i gets 5100001 + i, so the grid's
            // first child is day 1.
            UCDailyBonusItem.DataSource itemData = new UCDailyBonusItem.DataSource
            {
                itemTid = 5100001 + i,
                check = (dayNumber == index),
                complete = (dayNumber <= completedCount),
                dayNumber = dayNumber,
                recieveNow = (queryDailyBonusResult.CanRecieveBonus && dayNumber == index)
            };
            item.SetDataSource(itemData);
        }
    }

    protected void FixedUpdate()
    {
        if (m_nextTimeDelta > 0.0)
        {
            // Each fixed step removes its length in ms, e.g. 20 ms for a 0.02 s step. A remainder
            // of 3,723,000 ms shows 01:02:03.
            m_nextTimeDelta -= Time.fixedDeltaTime * 1000f;
            TimeSpan timeSpan = TimeSpan.FromMilliseconds(m_nextTimeDelta);
            labelTime.text = $"{timeSpan.Hours:00}:{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
        }
        else
        {
            labelTime.text = "00:00:00";
        }
    }

    protected override void OnOpening()
    {
        SendEvent(6013);
    }

    protected override void OnClosing()
    {
        SendEvent(6014);
    }
}
