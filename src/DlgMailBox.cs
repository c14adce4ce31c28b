/*
 * Shows the player's mailbox as a scrolling grid of mail panels and hands out mail rewards. On
 * init it shows a loading state and asks the scene's MailBoxManager for mails, and the
 * MailBoxGetMails event then rebuilds the grid. Pressing a panel's receive button sends an open
 * request. The MailBoxOpenMail reply finds that panel by mail id, shows its message if it has one,
 * grants the item and removes the panel after the reward popup closes. The count label and the
 * three visual states are kept in step with the grid's children as panels are added and destroyed.
 */
using DataModel;
using Protocol;
using System.Collections;
using UnityEngine;
using DorroNo;

public partial class DlgMailBox : EzDialog
{
    public UILabel labelMailCount = null;
    public UIGrid grid = null;
    public UIScrollView scrollView = null;
    public GameObject iconMail;
    public GameObject iconLoading;
    public UILabel labelText;
    private MailBoxManager m_mailBoxManager;

    /// <summary>
    /// Three visual states; UpdateUI treats any value other than Loading and NoMail as HasMail.
    /// </summary>
    enum MailBoxState
    {
        Loading,
        NoMail,
        HasMail,
    }

    public static void Show(UnityEngine.Events.UnityAction<EzDialog> closeListener = null)
    {
        var dlg = EzUI.OpenDialog<DlgMailBox>("CP_MailBox", closeListener);

        Hashtable data = new Hashtable();

        dlg.SetDataSource(data);
    }

    public override void SetDataSource(Hashtable dataSource)
    {
    }

    /// <summary>
    /// Toggles the icons and status text for a state. The HasMail branch leaves labelMailCount
    /// untouched, so callers set the count themselves after calling it.
    /// </summary>
    void UpdateUI(MailBoxState state)
    {
        switch (state)
        {
            case MailBoxState.Loading:
                iconMail.SetActive(false);
                iconLoading.SetActive(true);
                labelText.SetActive(true);
                labelText.text = Localization.Get("TEXT_LOAD_MAIL");
                labelMailCount.text = "-";
                break;

            case MailBoxState.NoMail:
                iconMail.SetActive(true);
                iconLoading.SetActive(false);
                labelText.SetActive(true);
                labelText.text = Localization.Get("TEXT_NOT_EXIST_MAIL");
                labelMailCount.text = "0";
                break;

            default:
                labelText.SetActive(false);
                iconMail.SetActive(true);
                iconLoading.SetActive(false);
                break;
        }


    }

    protected override void OnInit()
    {
        base.OnInit();

        // Listeners are registered before RequestGetMails is called, so a reply raised during that
        // call is still handled.
        AddEventListener(EventID.Game.MailBoxGetMails, HandleGetMails);
        AddEventListener(EventID.Game.MailBoxOpenMail, HandleOpenMailResult);

        AddEventListener(EventID.Game.DlgMailBoxPanelRecieveButtonDown, HandleOpenMail);


        UpdateUI(MailBoxState.Loading);

        // The manager is looked up in the scene on every init; one must exist, or the request call
        // below is made on null.
        m_mailBoxManager = GameObject.FindObjectOfType<MailBoxManager>();
        m_mailBoxManager.RequestGetMails();
    }

    void RemoveChildrenAll()
    {
        // Walks backwards because DestroyImmediate detaches each child at once, which would shift
        // the remaining indices under a forward loop.
        for (int i = grid.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = grid.transform.GetChild(i);
            DestroyImmediate(child.gameObject);
        }

    }

    void Reposition()
    {
        // Re-enables the scroll view, snaps it back to its start and forces the grid to lay out
        // its current children again; it is called after each add or removal.
        scrollView.enabled = true;
        scrollView.ResetPosition();

        grid.repositionNow = true;
        grid.Reposition();
    }

    void HandleGetMails(object sender, GameEventArgs e)
    {
        // Expects a PlayerMailList under "MailList". The grid is cleared first so that a repeated
        // reply does not duplicate panels.
        PlayerMailList mails = e["MailList"] as PlayerMailList;

        RemoveChildrenAll();

        for (int i = 0; i < mails.Count; i++)
        {
            UCMailPanel.Create(grid, mails[i]);
        }

        // An empty list shows the no-mail text and "0"; otherwise the label shows the count, so 5
        // mails give "5".
        if (mails.Count == 0)
        {
            UpdateUI(MailBoxState.NoMail);
        }
        else
        {
            UpdateUI(MailBoxState.HasMail);
            labelMailCount.text = mails.Count.ToString(); ;
        }

        Reposition();
    }

    void HandleOpenMail(object sender, GameEventArgs e)
    {
        // The event sender is the panel whose receive button was pressed; any other sender is
        // ignored.
        UCMailPanel mailPanel = sender as UCMailPanel;

        if (mailPanel != null)
        {
            m_mailBoxManager.RequestOpenMail(mailPanel.Mail);
        }
    }

    void HandleOpenMailResult(object sender, GameEventArgs e)
    {
        // Searches the grid for the panel whose mail id matches the reply; if none matches,
        // nothing happens.
        string mailId = (string)e["MailId"];

        UCMailPanel targetPanel = null;

        var panelList = grid.GetChildList();

        for (int i = 0; i < panelList.Count; i++)
        {
            var child = panelList[i];

            var panel = child.GetComponent<UCMailPanel>();

            if ( panel.Mail.Id == mailId)
            {
                targetPanel = panel;
                break;
            }
        }

        if (targetPanel != null)
        {
            // The receive button is hidden at once, so it is gone while the message box is
            // showing.
            targetPanel.SetRecieveButtonVisible(false);

            string mailMessage = targetPanel.Mail.GetLocalizedMessage();

            if ( string.IsNullOrEmpty( mailMessage) == false)
            {
                // Single-line messages are centred, and any newline switches to left alignment:
                // "Hi" stays centred, while "A\nB" is left-aligned.
                NGUIText.Alignment align = NGUIText.Alignment.Center;

                if (mailMessage.IndexOf('\n') != -1)
                {
                    align = NGUIText.Alignment.Left;
                }


                string message = mailMessage;
                string title = targetPanel.Mail.GetLocalizedTitle();


                NGUIText.Alignment defaultAlignment = align;
                // With a message, the reward is granted only after the message box closes; with
                // none, it is granted right away.
                DlgMessageBox.Show(message, MessageBoxType.Ok, (dlg) =>
                {
                    OpenMail(targetPanel);
                }, "OK", title, defaultAlignment);
            }
            else
            {
                OpenMail(targetPanel);
            }


        }
    }

    void OpenMail(UCMailPanel panel)
    {
        // Ordinary items are added to the local inventory, while the cookie item is refreshed from
        // server data through SyncCash instead.
        if (panel.Mail.ItemId != TypeID.TID_COOKIE)
        {
            GameApp.User.AddItem(panel.Mail.ItemId, panel.Mail.ItemCount);
        }
        else
        {
            GameApp.User.ServerData.SyncCash();
        }


        var childList = grid.GetChildList();
        // The panel is destroyed only when the reward popup closes. The count shown is the child
        // list taken before the popup minus one, so three panels leave "2", and reaching zero
        // switches to the no-mail state.
        ShopRewardPopup.Show(panel.Mail.ItemId, panel.Mail.ItemCount, (popup) =>
        {
            DestroyImmediate(panel.gameObject);

            var count = childList.Count - 1;
            labelMailCount.text = count.ToString();

            if (count == 0)
            {
                UpdateUI(MailBoxState.NoMail);
            }

            Reposition();
        });

    }

    protected void OnExpiredPlayerMail(System.Object param)
    {
        // Expects the expiring panel as its parameter and otherwise logs an error and stops. It
        // asks the server to delete the mail and removes the panel straight away.
        var targetMailPanel = param as UCMailPanel;
        if (targetMailPanel == null)
        {
            Log.Error("UCMailPanel 에서 보내는 메세지가 아닌것 같다!");
            return;
        }

        m_mailBoxManager.RequestDeleteExpiredMail(targetMailPanel.Mail);
        DestroyImmediate(targetMailPanel.gameObject);

        Reposition();
    }

}
