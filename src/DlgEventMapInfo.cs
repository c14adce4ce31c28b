/*
 * Lists the event-point exchange rewards. SetDataSource shows the passed point total and adds one
 * UCEventExchange row for each EventStageRewardData entry, in Index order, skipping entries with
 * TID 0 or below and limited rewards already taken. The limited check and later refreshes read the
 * EventCoinManager that OnInit finds, not the passed info. After a row completes an exchange,
 * OnEventPointExchanged refreshes the point label, removes rows that became exhausted and updates
 * the buttons on the rest.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PlayFab.Json;
using DorroNo;
using DorroNo.External;
using Protocol;
using DataModel;

public class DlgEventMapInfo : EzDialog
{
    public UILabel labelPoint = null;
    public UIGrid grid = null;
    public UIScrollView scrollView = null;

    private EventCoinManager m_coinManager = null;

    public static void Show(EventMapPlayInfo playInfo, UnityEngine.Events.UnityAction<EzDialog> closeListener = null)
    {
        var dlg = EzUI.OpenDialog<DlgEventMapInfo>("CP_DlgEventStage_Info", closeListener);
        dlg.SetDataSource(new System.Collections.Hashtable()
        {
            {"PlayInfo", playInfo},
        });
    }

    /// <summary>
    /// Reads LimitedRewarded from the coin manager's current PlayInfo, so it depends on OnInit
    /// having found the manager first.
    /// </summary>
    private bool IsLimitedExchange(int tid)
    {
        return m_coinManager.PlayInfo.LimitedRewarded.Contains(tid);
    }

    public override void SetDataSource(Hashtable dataSource)
    {
        var playInfo = (EventMapPlayInfo)dataSource["PlayInfo"];
        labelPoint.text = playInfo.Point.ToPriceString();

        // Sorting by Index fixes the row order in the grid, whatever order the data service
        // returns.
        var list = from elem in ServiceBase<DataService>.Instance.GetValues<EventStageRewardData>()
                   orderby elem.Index
                   select elem;
        foreach (var elem in list)
        {
            // Rows are only created for positive TIDs that are not yet in the limited-rewarded
            // list.
            if (elem.TID > 0 && !IsLimitedExchange(elem.TID))
            {
                var g = ResourceManager.Instantiate("Panel_EventExchange", grid.transform);
                var com_exchange = g.GetComponent<UCEventExchange>();
                com_exchange.SetDataSource(m_coinManager, elem);
            }
        }

        // Rows are added first and laid out once at the end.
        Reposition();
    }

    protected override void OnInit()
    {
        base.OnInit();

        m_coinManager = FindObjectOfType<EventCoinManager>();
    }

    /// <summary>
    /// Re-enables the scroll view, resets it to its start and makes the grid lay out its current
    /// children at once.
    /// </summary>
    private void Reposition()
    {
        scrollView.enabled = true;
        scrollView.ResetPosition();

        grid.repositionNow = true;
        grid.Reposition();
    }

    /// <summary>
    /// Reached through SendMessageUpwards from a UCEventExchange row after a successful exchange;
    /// any sender that is not such a row does nothing.
    /// </summary>
    private void OnEventPointExchanged(object sender)
    {
        bool repo = false;

        // 다 돌면서 업데이트 해줌
        var com_exchange = sender as UCEventExchange;
        if (com_exchange != null)
        {
            List<Transform> childList = grid.GetChildList();
            labelPoint.text = m_coinManager.PlayInfo.Point.ToPriceString();

            // Walks the snapshot from the end, so removing a row from the grid does not shift the
            // entries still to be visited.
            for (int i = (childList.Count - 1); i >= 0; i--)
            {
                var childExchange = childList[i].GetComponent<UCEventExchange>();

                int tid = childExchange.DataSource.TID;

                if (IsLimitedExchange(tid))
                {
                    // Destroy only takes effect at the end of the frame, so the row is also
                    // removed from the grid by hand before Reposition lays out the rest.
                    Destroy(childExchange.gameObject);
                    grid.RemoveChild(childExchange.transform);
                    repo = true;
                }
                else
                {
                    childExchange.UpdateButtonState();
                }
            }
        }

        // The list is only laid out again when at least one row was removed; button updates alone
        // need no layout.
        if (repo)
            Reposition();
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
