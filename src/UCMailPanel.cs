/*
 * One row in the mailbox list. Create instantiates the row under a grid and fills it from a
 * PlayerMail. A timer redraws the remaining time every second while the receive button is shown
 * and reports expiry upward. OnClickOpen sends the MailSelected event for the mailbox dialog.
 */
using UnityEngine;
using Protocol;

using DorroNo;
using DorroNo.External;
using DataModel;

public class UCMailPanel : XBehaviour
{
    public UILabel labelTitle = null;   //< 메일제목표시
    public UISprite iconItem = null;    //< 어떤아이템인가 보여줌
    public UILabel labelTime = null;    //< 만료시간 표시
    public UILabel labelItemCount = null;   //< 아이템 갯수 표시
    public UIButton buttonRecieve = null;   //< 수령할수있는버튼

    private PlayerMail m_mail = null;

    public PlayerMail Mail
    {
        get { return m_mail; }
    }

    public static UCMailPanel Create(UIGrid parent, PlayerMail mail)
    {
        var po = ResourceManager.Instantiate("UC_MailItem", parent.transform);
        var com_mailPanel = po.GetComponent<UCMailPanel>();
        com_mailPanel.SetDataSource(mail);
        return com_mailPanel;
    }

    public void OnClickOpen()
    {
        SendEvent( (int) DlgMailBox.EventIDs.MailSelected );
    }

    public void SetRecieveButtonVisible(bool visible)
    {
        if (visible)
            buttonRecieve.SetActive(true);
        else
            buttonRecieve.SetActive(false);
    }

    private void SetDataSource(PlayerMail mail)
    {
        m_mail = mail;

        // Cancels any earlier timer before starting a new one, so reusing the row never leaves two
        // timers running. The first tick runs at once.
        CancelInvoke("UpdateTimeLabel");
        InvokeRepeating("UpdateTimeLabel", 0f, 1f);
        labelTitle.text = mail.Title.GetText(Localization.language);
        iconItem.spriteName = TypeID.GetIconName(mail.ItemId);
        labelTime.text = m_mail.GetRemainTimeString();
        labelItemCount.text = string.Format("x{0}", mail.ItemCount);
    }

    protected void UpdateTimeLabel()
    {
        // Only rows with a visible receive button show a countdown; for the others the time label
        // is cleared.
        if (buttonRecieve.gameObject.activeSelf)
        {
            labelTime.text = m_mail.GetRemainTimeString();

            // The message is sent on every tick while the mail stays expired, until a parent
            // removes the row or hides its button.
            if (m_mail.IsExpired())
                SendMessageUpwards("OnExpiredPlayerMail", this, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            labelTime.text = string.Empty;
        }
    }
}
