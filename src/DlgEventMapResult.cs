/*
 * Shows the event-map result and scores collected items by TID through a fixed table of weights.
 * Each child of itemGrids is named with a TID. For every child that has a matching result item,
 * SetDataSource schedules a reveal, one step of defaultDelay apart, that sets the icon and count
 * and adds the item's points to the running and total scores. The OK button stays disabled until a
 * final delayed step, after the last reveal, turns it on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;
using DorroNo.External;
using DataModel;

public struct EventMapResultItem
{
    public int Tid;
    public int Count;

    public EventMapResultItem(int tid, int count)
    {
        Tid = tid;
        Count = count;
    }
}

public class DlgEventMapResult : EzDialog
{
    public GameObject buttonOkOn = null;
    public GameObject buttonOkOff = null;
    public UIGrid itemGrids = null;
    public UINumberUpdater score = null;
    public UINumberUpdater totalScore = null;

    public float defaultDelay = 0.4f;
    
    /// <summary>
    /// Points per unit for each scorable TID. TIDs not in this table score 0.
    /// </summary>
    private static Dictionary<int, int> m_mapScore = new Dictionary<int, int>()
    {
        { 4101001, 1 },
        { 4101002, 3 },
        { 4101003, 7 },
        { 4101004, 10 },
        { 4101005, 15 },
        { 4101006, 30 },
        { 4101007, 50 },
        { 4101008, 100 },
    };

    /// <summary>
    /// Adds weight times count for every item whose TID is in the table; for example, two of
    /// 4101002 plus one of 4101005 gives 3*2 + 15*1 = 21.
    /// </summary>
    public static int CalcScore(EventMapResultItem[] items)
    {
        int result = 0;
        for (int i = 0; i < items.Length; i++)
        {
            var item = items[i];
            int tid = item.Tid;
            int count = item.Count;

            if (m_mapScore.ContainsKey(tid))
                result += m_mapScore[tid] * count;
        }

        return result;
    }

    /// <summary>
    /// Scores a single TID and count with the same table, returning 0 for unknown TIDs and for the
    /// default arguments.
    /// </summary>
    public int GetPoint(int tid = 0, int count = 0)
    {
        if (m_mapScore.ContainsKey(tid))
            return m_mapScore[tid] * count;

        return 0;
    }

    public static void Show(EventMapPlayInfo playInfo, EventMapResultItem[] items, UnityAction<EzDialog> closeListener = null)
    {
        var dlg = EzUI.OpenDialog<DlgEventMapResult>("CP_DlgEventStage_Result", closeListener);
        dlg.SetDataSource(new Hashtable()
        {
            { "playInfo", playInfo },
            { "items", items },
        });
    }

    public override void SetDataSource(Hashtable dataSource)
    {
        // Starts with the OK button shown but disabled, so it cannot be pressed while the reveal
        // runs.
        buttonOkOn.SetActive(false);
        buttonOkOff.SetActive(true);
        buttonOkOff.GetComponent<UIButton>().isEnabled = false;

        var playInfo = (EventMapPlayInfo)dataSource["playInfo"];
        var items = (EventMapResultItem[])dataSource["items"];

        var childList = itemGrids.GetChildList();

        // Both running counters start from the points already held; score_ only adds points earned
        // in this result.
        totalScore.SetValue(playInfo.Point);
        int score_ = 0;
        int totalScore_ = playInfo.Point;

        int index = 0;
        for (int i = 0; i < childList.Count; i++)
        {
            string name = childList[i].gameObject.name;
            // int.Parse throws if a child object's name is not an integer, so every grid child
            // must be named with its TID.
            int currentTid = int.Parse(name);

            for (int j = 0; j < items.Length; j++)
            {
                var item = items[j];
                if (item.Tid == currentTid)
                {
                    // index counts only children that matched an item, and it spaces their reveals
                    // in that order.
                    index++;
                    var data = FindData<RankingCoinData>(item.Tid);
                    var sprite = childList[i].gameObject.GetComponent<UISprite>();
                    var label = childList[i].gameObject.GetComponentInChildren<UINumberUpdater>();

                    // With the default 0.4 s, the first matched child appears at 0.8 s, the second
                    // at 1.2 s and the third at 1.6 s.
                    PerformWithDelay(defaultDelay + index * defaultDelay, () =>
                    {
                        if (sprite != null)
                            sprite.spriteName = data.Icon;

                        if (label != null)
                            label.SetTargetValue(item.Count);

                        // 획득 점수 업데이트
                        score_ += GetPoint(item.Tid, item.Count);
                        score.SetTargetValue(score_);

                        // 총 합계
                        totalScore_ = score_ + playInfo.Point;
                        totalScore.SetTargetValue(totalScore_);

                    }, 1);
                    // Only the first matching item is used for each child; items whose TID matches
                    // no child are neither shown nor scored here.
                    break;
                }
            }
        }

        // The button step runs at 1.0 s plus 0.4 s per match; with three matches it runs at 2.2 s,
        // after the last reveal at 1.6 s.
        PerformWithDelay((defaultDelay * 2.5f) + index * defaultDelay, () =>
        {
            buttonOkOn.SetActive(true);
            buttonOkOff.GetComponent<TweenAlpha>().PlayForward();
        }, 1);
    }

    public void SetEnableButtonByTrue(GameObject go)
    {
        go.SetActive(true);
    }

    public void SetEnableButtonByFalse(GameObject go)
    {
        go.SetActive(false);
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    protected override void OnOpened()
    {
        base.OnOpened();
    }

    protected override void OnOpening()
    {
        SendEvent((int)DlgGlobalEvents.DialogOpening);
    }

    protected override void OnClosing()
    {
        SendEvent((int)DlgGlobalEvents.DialogClosing);
    }
}
