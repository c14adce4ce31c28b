/*
 * Shows purchased rewards as item tiles in a grid: a small effect for up to three rewards, and a
 * two-step reveal for four or more. Every Show overload opens the same popup prefab and reaches
 * one of two SetDataSource methods. The array path keeps the reward IDs and counts, so ClickReward
 * can later hide the first three tiles, play the large effect and open animation, and add the
 * rest. The popup closes itself three seconds after all rewards are visible, and OnClose stops
 * that timer so a tap close and the timer cannot both close it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;
using DorroNo;

/// <summary>
/// 상점 보상 팝업 아이템 데이터.
/// </summary> 
public struct ShopRewardItem
{
    /// <summary>
    /// 아이템 (Table or Pet or Skin) ID.
    /// </summary>
    public int TID;

    /// <summary>
    /// 갯수.
    /// </summary>
    public int Count;

    /// <summary>
    /// 생성자.
    /// </summary>
    /// <param name="tid"></param>
    /// <param name="count"></param>
    public ShopRewardItem(int tid, int count)
    {
        TID = tid;
        Count = count;
    }
}

/// <summary>
/// 상점 보상 팝업 컨트롤러.
/// </summary>
public class ShopRewardPopup : DorroNo.EzPopup
{
    #region Exported variables
    public UIGrid grid;
    public GameObject effectSmall;
    public GameObject effectLarge;
    public UIButton touchButton;
    #endregion Exported variables

    #region Private variables
    /// <summary>
    /// Set only by the array SetDataSource. It stays null after the single-item Show, which makes
    /// ClickReward and OnOpen treat the popup as fully shown.
    /// </summary>
    private int[] m_rewardTIDs;
    private int[] m_rewardCounts;

    /// <summary>
    /// Holds the first three tiles of a set of four or more rewards, plus the tiles added on tap.
    /// It is created in OnInit, which has to run before the array SetDataSource adds to it.
    /// </summary>
    private List<UCPopupRewardItem> m_rewardItems;

    private Animator m_anim;
    private UIWidget m_wiget;
    private Coroutine m_coroutine;
    #endregion Private variables

    #region public methods

    public static void Show(int tid, int count, UnityAction<DorroNo.EzPopup> onClosed = null)
    {
        Show(new ShopRewardItem(tid, count), onClosed);
    }

    public static void Show(int[] tid, int[] count, UnityAction<DorroNo.EzPopup> onClosed = null)
    {
        // Mismatched arrays log a warning and open no popup; equal arrays are paired index by
        // index.
        if (tid.Length != count.Length)
        {
            DorroNo.Log.Warning("Invalid reward data setting. reward tid length != reward count length");
            return;
        }

        List<ShopRewardItem> items = new List<ShopRewardItem>();
        for (int i = 0; i < tid.Length; i++)
            items.Add(new ShopRewardItem(tid[i], count[i]));

        Show(items.ToArray(), onClosed);
    }

    public static void Show(ShopRewardItem item, UnityAction<DorroNo.EzPopup> onClosed = null)
    {
        var popup = DorroNo.EzUI.OpenPopup<ShopRewardPopup>("CP_Reward_Popup_Item", onClosed);
        popup.SetDataSource(item);
    }

    /// <summary>
    /// 팝업 열기.
    /// </summary>
    /// <param name="items"></param>
    /// <param name="onClosed"></param>
    public static void Show(ShopRewardItem[] items, UnityAction<DorroNo.EzPopup> onClosed = null)
    {
        var popup = DorroNo.EzUI.OpenPopup<ShopRewardPopup>("CP_Reward_Popup_Item", onClosed);
        popup.SetDataSource(items);
    }

    private void SetDataSource(ShopRewardItem item)
    {
        CreateRewardItem(item.TID, item.Count);
        effectSmall.SetActive(true);

        // The single-item path shows its tile and the small effect at once and stores nothing for
        // ClickReward.
        SendEvent((int)ApplicationEvent.BoxOpen);
    }
    #endregion public methods

    #region private methods

    /// <summary>
    /// 리워드 아이템 초기화.
    /// </summary>
    /// <param name="items"></param>
    private void SetDataSource(ShopRewardItem[] items)
    {
        SendEvent((int)ApplicationEvent.BoxOpen);

        // Stored before branching so ClickReward and OnOpen can compare the total against three.
        m_rewardTIDs = items.Select(it => it.TID).ToArray();
        m_rewardCounts = items.Select(it => it.Count).ToArray();

        // 개수가 셋 이하인 경우 (초기 세팅)
        if (items.Length < 4)
        {
            for (int i = 0; i < items.Length; i++)
                CreateRewardItem(items[i].TID, items[i].Count);

            effectSmall.SetActive(true);
            return;
        }

        // 네 개 이상인 경우 세 개만 우선 노출 > 터치 후 나머지 노출
        for (int i = 0; i < 3; i++)
        {
            // With five rewards, for example, tiles 1 to 3 appear now, effectSmall stays off, and
            // ClickReward later adds tiles 4 and 5.
            var item = CreateRewardItem(items[i].TID, items[i].Count);
            m_rewardItems.Add(item);
        }
    }

    /// <summary>
    /// 리워드 아이템 생성.
    /// </summary>
    /// <param name="tid">아이템(또는 펫, 스킨) 테이블 ID.</param>
    /// <param name="count">갯수.</param>
    /// <returns></returns>
    private UCPopupRewardItem CreateRewardItem(int tid, int count)
    {
        // Returns null when the prefab cannot be instantiated or lacks UCPopupRewardItem, so that
        // reward gets no tile.
        var itemObj = DorroNo.ResourceManager.Instantiate("UC_RewardItem", grid.transform);
        if (itemObj == null) return null;

        var item = itemObj.GetComponent<UCPopupRewardItem>();
        if (item == null) return null;

        item.SetDataSource(tid, count.ToPriceString());
        return item;
    }
    #endregion private methods

    #region override methods
    protected override void OnInit()
    {
        base.OnInit();

        m_anim = GetComponent<Animator>();
        // The animator stays off until OnOpen enables it.
        m_anim.enabled = false;

        m_wiget = GetComponent<UIWidget>();

        m_rewardItems = new List<UCPopupRewardItem>();
    }
    #endregion override methods

    #region button clicked methods
    public void ClickReward()
    {
        // With three or fewer rewards, or a single-item popup, a tap simply closes.
        if (m_rewardTIDs == null || m_rewardTIDs.Length <= 3)
        {
            Close();
            return;
        }

        // The first three tiles are hidden, not destroyed, and remain in m_rewardItems alongside
        // the new ones.
        for (int i = 0; i < m_rewardItems.Count; i++)
            m_rewardItems[i].SetActive(false);

        effectLarge.SetActive(true);
        m_anim.Play("Open");

        // Creates tiles for index 3 onward and skips any that fail to instantiate.
        for (int i = 3; i < m_rewardTIDs.Length; i++)
        {
            var itemObj = DorroNo.ResourceManager.Instantiate("UC_RewardItem", grid.transform);
            if (itemObj == null) continue;

            var item = itemObj.GetComponent<UCPopupRewardItem>();
            if (item == null) continue;

            item.SetDataSource(m_rewardTIDs[i], m_rewardCounts[i].ToPriceString());
            m_rewardItems.Add(item);
        }

        grid.Reposition();
        touchButton.SetActive(false);

        // The 3-second auto close starts once the remaining rewards are shown.
        m_coroutine = StartCoroutine(CoWait());
    }

    protected override IEnumerator OnOpen()
    {
        m_anim.enabled = true;
        // Waits for the open animation to finish before allowing a tap to close.
        while (m_anim.IsPlaying("Open"))
            yield return null;

        EnableTapClose = true;

        // The 3-second auto close starts here only when every reward is already shown.
        if (m_rewardTIDs == null || m_rewardTIDs.Length <= 3)
            m_coroutine = StartCoroutine(CoWait());
    }

    protected override IEnumerator OnClose()
    {
        var tween = m_wiget.FadeOut(0.35f, Ease.OutQuad);
        // Stopping the timer keeps a running CoWait from calling Close again during the fade-out.
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
            m_coroutine = null;
        }

        yield return tween.WaitForCompletion();
    }

    private IEnumerator CoWait()
    {
        yield return new WaitForSeconds(3.0f);
        Close();
    }
    #endregion button clicked methods
}
