/*
 * Runs the dialog for entering the event map. From the player's EventMapPlayInfo it shows the
 * daily reset time and one of three buttons: free entry with the number of free entries left, paid
 * entry with a price, or a disabled button once the price table runs out. Show opens the prefab
 * and passes the info under the key "Info". OnInit stores the scene's EventCoinManager. Both enter
 * handlers replace that manager's PlayInfo with the server reply and close with DialogResult.Yes.
 * While the dialog is open, every PlayerCashUpdated event recolors the price label.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using PlayFab.Json;
using Newtonsoft.Json;
using DorroNo;
using DorroNo.External;
using DataModel;

public class DlgEnterEventMap : EzDialog
{
    public UILabel labelEnterRemain = null;
    public UILabel labelResetTime = null;
    public UILabel labelPrice = null;
    public GameObject buttonDisabled = null;
    public UIButton buttonFreeEnter = null;
    public UIButton buttonCashEnter = null;

    private int m_enterPrice = 0;
    private EventCoinManager m_coinManager = null;

    public static void Show(EventMapPlayInfo info, UnityAction<EzDialog> closeListener = null)
    {
        var dlg = EzUI.OpenDialog<DlgEnterEventMap>("CP_DlgEnterEventStage", closeListener);
        dlg.SetDataSource(new Hashtable()
        {
            {"Info", info},
        });
    }

    public override void SetDataSource(Hashtable dataSource)
    {
        var info = (EventMapPlayInfo)dataSource["Info"];
        DateTime localResetTime = info.GetLocalResetTime();

        // UTC - local 차이
        var utcToLocalSpan = DateTime.Now - DateTime.UtcNow;
        // UTC 기준 15시 = 리셋 시점.
        DateTime resetTime = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 15, 0, 0);
        resetTime.AddMinutes(utcToLocalSpan.TotalMinutes);
        // The DateTime built above has no kind, so ToLocalTime treats it as UTC and moves 15:00
        // UTC to the device clock; at UTC+9 it becomes 00:00 on the next day.
        resetTime = resetTime.ToLocalTime();

        // Whole hours use the hour-only format; otherwise the hour-and-minute format is used, so
        // at UTC+5:30 the label shows 20:30.
        if (resetTime.Minute == 0)
            labelResetTime.text = string.Format(Localization.Get("FMT_EVENTSTAGE_RESET_HH"), resetTime.Hour);
        else
            labelResetTime.text = string.Format(Localization.Get("FMT_EVENTSTAGE_RESET_HM"), resetTime.Hour, resetTime.Minute);

        // Below 3 plays the entry is free. From 3 plays on, the price comes from the
        // EventMapPlayInfo price table.
        int count = info.GetPlayCount();
        // 입장 무료
        if (count < 3)
        {
            buttonDisabled.SetActive(false);
            buttonCashEnter.SetActive(false);
            buttonFreeEnter.SetActive(true);

            // Shows the free entries left, so a count of 1 displays "2/3".
            labelEnterRemain.text = string.Format("{0}/3", 3 - count);
        }
        else
        {
            // The play count indexes the price table: 3 gives 10, 5 gives 40, 7 gives 100, and 8
            // or more gives int.MaxValue.
            m_enterPrice = EventMapPlayInfo.GetNextEnterPrice(count);
            // int.MaxValue marks that no more entries can be bought today.
            if (m_enterPrice == int.MaxValue) // 입장 불가
            {
                buttonDisabled.SetActive(true);
                buttonCashEnter.SetActive(false);
                buttonFreeEnter.SetActive(false);
            }
            else  // 입장 가능
            {
                buttonDisabled.SetActive(false);
                buttonCashEnter.SetActive(true);
                buttonFreeEnter.SetActive(false);
                UpdatePriceLabel();
            }
        }
    }

    /// <summary>
    /// Asks the server for a free entry. On success it stores the returned play info on the coin
    /// manager and closes with Yes; on a null reply it shows the network error and leaves the
    /// dialog open.
    /// </summary>
    public void OnClickEnter()
    {
        // NetWait.Exit is called at the start of the callback, on both the success and the error
        // path, so each Enter is always paired with one Exit.
        NetWait.Enter(this);
        PlayFabService.Execute("EnterEventMapFree", null, (JsonObject jsonObj) =>
        {
            NetWait.Exit(this);
            if (jsonObj != null)
            {
                m_coinManager.PlayInfo = SimpleJsonEx.DeserializeSelf<EventMapPlayInfo>(jsonObj);
                Result = DialogResult.Yes;
                Close();
            }
            else PlayError.NoticeNetError();
        });
    }

    public void OnClickBuyEnterChance()
    {
        NetWait.Enter(this);
        PlayFabService.Execute("EnterEventMapCash", null, (JsonObject jsonObj) =>
        {
            NetWait.Exit(this);
            if (jsonObj != null)
            {
                m_coinManager.PlayInfo = SimpleJsonEx.DeserializeSelf<EventMapPlayInfo>(jsonObj);
                // Besides storing the new play info, a paid entry also resyncs the player's cash,
                // so the local balance follows the server after the charge.
                GameApp.User.ServerData.SyncCash();
                Result = DialogResult.Yes;
                Close();
            }
            else PlayError.NoticeNetError();
        });
    }

    public void OnClickEventInfo()
    {
        DlgEventMapInfo.Show(m_coinManager.PlayInfo, null);
    }

    protected override void OnInit()
    {
        base.OnInit();

        m_coinManager = FindObjectOfType<EventCoinManager>();
    }

    protected override void OnOpened()
    {
        base.OnOpened();

        // Keeps the price color current if cash changes while the dialog is open, for example
        // after a purchase made elsewhere.
        AddEventListener((int)GameEventType.PlayerCashUpdated, (sender, e) =>
        {
            UpdatePriceLabel();
        });
    }

    protected override void OnOpening()
    {
        SendEvent((int)DlgGlobalEvents.DialogOpening);
    }

    protected override void OnClosing()
    {
        SendEvent((int)DlgGlobalEvents.DialogClosing);
    }

    private void UpdatePriceLabel()
    {
        // The price only matters when the paid-entry button is visible, so free and disabled
        // states leave the label untouched.
        if (buttonCashEnter.IsActiveSelf())
        {
            labelPrice.text = m_enterPrice.ToPriceString();

            // White means the player can afford the entry. Red means the cash is below
            // m_enterPrice; with 30 cash and a price of 40 the label turns red.
            if (GameApp.User.Cash >= m_enterPrice)
                labelPrice.color = Color.white;
            else
                labelPrice.color = Color.red;
        }
    }
}
