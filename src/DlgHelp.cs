/*
 * Pages through help entries whose ids are consecutive from 6100001. Each page shows a title, text
 * and an image, all resolved through Localization, and the left and right buttons wrap at both
 * ends.
 */
using DataModel;
using System.Collections;
using UnityEngine.Events;
using DorroNo;

public class DlgHelp : EzDialog
{
    public UILabel indexLabel;

    public UILocalizeText titleLabel;

    public UILocalizeText contentLabel;

    public UI2DSprite sprite;

    private const int kHelpTID = 6100000;
    private int m_index;
    private int m_indexMax;

    public static void Show(UnityAction<EzDialog> closeListener = null)
    {
        DlgHelp dialog = EzUI.OpenDialog<DlgHelp>("CP_DlgHelp", closeListener);
        dialog.SetDataSource(new Hashtable());
    }

    public override void SetDataSource(Hashtable dataSource)
    {
        HelpData[] data = DataService.Instance.GetValues<HelpData>();
        if (data == null)
        {
            return;
        }
        for (int i = 0; i < data.Length; i++)
        {
            Lw.Debug("@@ tid : {0}", data[i].TID);
        }
        // The page count is the number of HelpData entries, and page n is looked up by id 6100000
        // + n. For example, with 5 entries the last page is 6100005.
        m_indexMax = data.Length;
        m_index = 1;
        UpdateUI(6100000 + m_index);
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
        SendEvent(6013);
    }

    protected override void OnClosing()
    {
        SendEvent(6014);
    }

    private void UpdateUI(int helpTID)
    {
        indexLabel.text = $"{m_index}/{m_indexMax}";
        // If no entry has this id, the "n/max" label changes but the previous title, text and
        // image remain.
        HelpData helpData = this.FindData<HelpData>(helpTID);
        if (helpData != null)
        {
            titleLabel.key = helpData.GuideTitle;
            titleLabel.value = Localization.Get(helpData.GuideTitle);
            contentLabel.key = helpData.GuideText;
            contentLabel.value = Localization.Get(helpData.GuideText);
            // GuideImage is a localization key whose value is the sprite path passed to
            // LoadSprite.
            string text = Localization.Get(helpData.GuideImage);
            sprite.sprite2D = ResourceManager.LoadSprite(text);
        }
    }

    public void OnNotifyLeftButton()
    {
        // Both buttons wrap: with 5 pages, left from 1 goes to 5 and right from 5 goes to 1.
        m_index--;
        if (m_index < 1)
        {
            m_index = m_indexMax;
        }
        UpdateUI(6100000 + m_index);
    }

    public void OnNotifyRightButton()
    {
        m_index++;
        if (m_index > m_indexMax)
        {
            m_index = 1;
        }
        UpdateUI(6100000 + m_index);
    }
}
