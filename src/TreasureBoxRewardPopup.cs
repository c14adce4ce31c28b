/*
 * Shows a treasure box reward popup. Show sets the closed and opened box sprites from the box type
 * and stores one reward. OnOpen plays the open animation, creates the reward tile once it ends,
 * and waits for the item animation. It then allows tap close and schedules an automatic Close
 * after three seconds. OnClose cancels that scheduled call and fades the widget out.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;

public class TreasureBoxRewardPopup : DorroNo.EzPopup
{
    #region Exported variables
    public UISprite defaultBoxIcon;
    public UISprite defaultBoxScreenIcon;
    public UISprite openedBoxIcon;
    public UISprite openedBoxScreenIcon;
    public UIGrid grid;
    #endregion Exported variables

    #region Private variables
    private Animator m_anim;
    private UIWidget m_wiget;
    private int m_rewardTID;
    private int m_rewardCount;
    #endregion Private variables

    #region public methods
    public static void Show(TreasureBoxType boxType, int tid, int count, UnityAction<DorroNo.EzPopup> onClosed = null)
    {
        var popup = DorroNo.EzUI.OpenPopup<TreasureBoxRewardPopup>("CP_Reward_Popup", onClosed);
        popup.defaultBoxIcon.spriteName = boxType.GetPopupIconDefault();
        popup.defaultBoxScreenIcon.spriteName = boxType.GetPopupIconDefault();
        popup.openedBoxIcon.spriteName = boxType.GetPopupIconOpened();
        popup.openedBoxScreenIcon.spriteName = boxType.GetPopupIconOpened();
        popup.m_rewardTID = tid;
        popup.m_rewardCount = count;
    }
    #endregion public methods

    #region Private methods
    private void CreateRewardItem()
    {
        var itemObj = DorroNo.ResourceManager.Instantiate("UC_RewardItem", grid.transform);
        if (itemObj == null) return;

        var item = itemObj.GetComponent<UCPopupRewardItem>();
        if (item == null) return;

        item.SetDataSource(m_rewardTID, m_rewardCount.ToPriceString());

        // The box-open event is sent only after the tile is filled; a failed instantiate or a
        // missing component sends nothing.
        SendEvent((int)ApplicationEvent.BoxOpen);
    }
    #endregion Private methods

    #region override methods
    protected override void OnInit()
    {
        base.OnInit();

        m_anim = GetComponent<Animator>();
        m_anim.enabled = false;

        m_wiget = GetComponent<UIWidget>();
    }

    protected override IEnumerator OnOpen()
    {
        m_anim.enabled = true;
        m_anim.Play("Open");

        while (m_anim.IsPlaying("Open"))
            yield return null;

        CreateRewardItem();

        while (m_anim.IsPlaying("Show Item"))
            yield return null;

        EnableTapClose = true;

        // Scheduled by method name, so OnClose cancels the same "Close" name; this keeps a tap
        // close from being followed by a second Close.
        Invoke("Close", 3.0f);
    }

    protected override IEnumerator OnClose()
    {
        CancelInvoke("Close");

        var tween = m_wiget.FadeOut(0.35f, Ease.OutQuad);
        yield return tween.WaitForCompletion();
    }
    #endregion override methods
}
