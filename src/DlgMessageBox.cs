/*
 * Generic notice dialog. Static Show methods open it and pass the text, button caption, title,
 * type and alignment through a Hashtable, which SetDataSource applies to the labels and button
 * groups. Each button handler records a DialogResult and closes the dialog.
 */
using System;
using System.Collections;
using UnityEngine;
using DorroNo;

public partial class DlgMessageBox : EzDialog
{
    public UILabel ButtonLabel;
    public UILabel TextLabel;
    public UILabel TitleLabel;
    public GameObject ButtonOk;
    public GameObject ButtonYN;

    public static void ShowRequestError(Action closeListener = null)
    {
		// Wraps the plain Action in the dialog's close callback and shows the localized request
		// error with an OK button.
		Show($"{Localization.Get("ERR_COINSERF_1000")}", MessageBoxType.Ok, (dlg) =>
		{
			closeListener?.Invoke();
		}, "OK", "TEXT_NOTICE", NGUIText.Alignment.Center);
	}

	public static void Show(string message, MessageBoxType type = MessageBoxType.Ok, UnityEngine.Events.UnityAction<EzDialog> closeListener = null, string buttonLabel = "OK", string title = "TEXT_NOTICE", NGUIText.Alignment align = NGUIText.Alignment.Center)
    {
        var dlg = EzUI.OpenDialog<DlgMessageBox>("CP_DlgMessageBox", closeListener);

        // Only the title is treated as a localization key; the message and button label are shown
        // as passed.
        var titleText = Localization.Get(title);

        dlg.SetDataSource(new Hashtable()
        {
            { "Text", message },
            { "ButtonText", buttonLabel },
            { "Title", titleText },
            { "Type", type },
            { "Align", align},
        });

    }

    public void ButtonCancel_Click()
    {
        // Result is set before Close, so it is already in place while the dialog closes.
        Result = DialogResult.Cancel;
        Close();
    }

    public void ButtonOK_Click()
    {
        Result = DialogResult.OK;
        Close();
    }

    public void ButtonYes_Click()
    {
        Result = DialogResult.Yes;
        Close();
    }

    public void ButtonNo_Click()
    {
        Result = DialogResult.No;
        Close();
    }


    public override void SetDataSource(Hashtable dataSource)
    {
        TextLabel.alignment = dataSource.GetValue<NGUIText.Alignment>("Align");
        TextLabel.text = dataSource.GetValue<string>("Text");
        ButtonLabel.text = dataSource.GetValue<string>("ButtonText");
        TitleLabel.text = dataSource.GetValue<string>("Title");

        // Ok shows only ButtonOk and YesNo shows only ButtonYN; any other type shows neither
        // button group.
        switch (dataSource.GetValue<MessageBoxType>("Type"))
        {
            case MessageBoxType.Ok:
                ButtonOk.SetActive(true);
                break;

            case MessageBoxType.YesNo:
                ButtonYN.SetActive(true);
                break;
        }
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
