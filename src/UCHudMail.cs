/*
 * Polls the mailbox right away and every 301 seconds after that, and shows the notice mark when
 * the mail list holds any mail that has not expired. While the mailbox dialog is open, mail
 * results are ignored and the mark stays off until the dialog closes.
 */
using Protocol;
using System;
using System.Linq;
using UnityEngine;
using DorroNo;

public class UCHudMail : XBehaviour {
    public GameObject notice;
    
    private MailBoxManager m_mailBoxManager;
    private bool m_isOpenedBox = false;

    protected void Start() {
        AddEventListener(GameEvents.EVT_GET_MAILS, HandleGetMails);
        m_mailBoxManager = FindObjectOfType<MailBoxManager>();
        
        InvokeRepeating("RequestGetMails", 0f, 301f);

        notice.SetActive(false);
    }

    private void RequestGetMails() {
        m_mailBoxManager.RequestGetMails();
    }

    /// <summary>
    /// The flag set here stops HandleGetMails from turning the mark on until the dialog callback
    /// clears it.
    /// </summary>
    protected void OnClick() {
        notice.SetActive(false);
        m_isOpenedBox = true;
        m_mailBoxManager.ShowMailBoxDialog(dlg => {
            notice.SetActive(false);
            m_isOpenedBox = false;
        });
    }

    private void HandleGetMails(object sender, GameEventArgs e) {
        if (m_isOpenedBox) {
            return;
        }

        var mailList = e["MailList"] as PlayerMailList;
        // Only the count matters: one or more unexpired mails turn the mark on, none turn it off.
        var ieoUnOpened = mailList.Where(mail => !mail.IsExpired());
        if (ieoUnOpened.Count() != 0) {
            notice.SetActive(true);
        }
        else {
            notice.SetActive(false);
        }
    }
}
