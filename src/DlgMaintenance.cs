/*
 * Shows a maintenance notice with a localized start time and end time, each formatted in the
 * game's current culture.
 */
using Protocol;
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using DorroNo;

public partial class DlgMaintenance : EzDialog
{
    public UILabel labelStart;
    public UILabel labelEnd;

    public static void Show(DateTime startTime, DateTime endTime , UnityEngine.Events.UnityAction<EzDialog> closeListener = null)
    {
        var dlg = EzUI.OpenDialog<DlgMaintenance>("CP_DlgUnderMaintenance", closeListener);

        dlg.SetDataSource(new Hashtable()
        {
            { "StartTime", startTime },
            { "EndTime", endTime },
        });
    }

    public override void SetDataSource(Hashtable dataSource)
    {
        DateTime startTime = (DateTime)dataSource["StartTime"];
        DateTime endTime = (DateTime)dataSource["EndTime"];


        labelStart.text = GetTimeText(startTime,"TEXT_START");
        labelEnd.text = GetTimeText(endTime,"TEXT_EXIT");
    }

    string GetTimeText(DateTime date, string fmtKey)
    {
        // Builds "<localized label> : <long date> <short time>" from the culture's "D" and "t"
        // patterns.
        string format = Localization.Get(fmtKey);

        CultureInfo ci = GameApp.GetCurrentCultureInfo();

        string date_text = date.ToString("D", ci);
        string time_text = date.ToString("t", ci);

        var text = format + " : " + date_text + " " + time_text;
        return text;
    }


    protected override void OnInit()
    {
        // Fills both labels with the current time before base.OnInit, so they hold text even if no
        // times are supplied later.
        SetDataSource(new Hashtable()
        {
            { "StartTime", DateTime.Now },
            { "EndTime", DateTime.Now },
        });

        base.OnInit();
    }

    protected override void OnOpened()
    {
        base.OnOpened();
    }

    protected override void OnOpening()
    {
        // Opening and closing send a paired start and finish block event.
        SendEvent(EventID.BlockUIDownloadStarted);
    }

    protected override void OnClosing()
    {
        SendEvent(EventID.BlockUIDownloadFinished);
    }
}
