/*
 * A reward dialog that grants a reward after a video ad or a skip ticket. The static openers
 * create the dialog and pass a Hashtable to SetDataSource, which fixes m_rewardTID and
 * m_rewardCount either from a weighted random pick (gold scaled by levels, or cookies) or from a
 * designated item. The reward button spends a ticket when one is held and otherwise plays a video,
 * and both paths reach HandleWatchFinished. For cookies it calls the server-data cookie call, and
 * for other items it runs the PlayFab "UpdateAdReward" script. A non-null result is turned into an
 * AdCompleteReward and shown in a popup whose callback closes the dialog; a null result closes the
 * dialog directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DataModel;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;
using DorroNo.External;

/// <summary>
/// 광고 시청시 Complete 되면 반환하는 데이터
/// </summary>
public class AdCompleteReward
{
    /// <summary>
    /// 전체 골드
    /// </summary>
    public int Gold;
    /// <summary>
    /// 전체 실버
    /// </summary>
    public int Silver;
    /// <summary>
    /// 전체 브론즈
    /// </summary>
    public int Bronze;
    /// <summary>
    /// 추가 획득 골드
    /// </summary>
    public int AddGold;
    /// <summary>
    /// 추가 획득 실버
    /// </summary>
    public int AddSilver;
    /// <summary>
    /// 추가 획득 브론즈
    /// </summary>
    public int AddBronze;
    /// <summary>
    /// 추가된 스타
    /// </summary>
    public int Score;
    /// <summary>
    /// 스타 변경량
    /// </summary>
    public int? BalanceChange;
    /// <summary>
    /// 스타 보유량
    /// </summary>
    public int? Balance;
    
    /// <summary>
    /// 기본 생성
    /// </summary>
    public AdCompleteReward() {}
    
    /// <summary>
    /// JSON 생성
    /// </summary>
    public AdCompleteReward(JsonObject json)
    {
        // The seven count fields are read unconditionally and are totals or increments of ranking
        // coins and stars, as reported by the server.
        Gold = json.GetIntValue("Gold");
        Silver = json.GetIntValue("Silver");
        Bronze = json.GetIntValue("Bronze");
        AddGold = json.GetIntValue("AddGold");
        AddSilver = json.GetIntValue("AddSilver");
        AddBronze = json.GetIntValue("AddBronze");
        Score = json.GetIntValue("Score");

        // The Contains checks leave the nullable fields null when the key is absent, so a missing
        // star change stays distinct from a reported change of 0.
        if (json.Contains("BalanceChange"))
        {
            BalanceChange = json.GetIntValue("BalanceChange");
        }

        if (json.Contains("Balance"))
        {
            Balance = json.GetIntValue("Balance");
        }
    }
}

/// <summary>
/// m_rewardTID and m_rewardCount are set once in SetDataSource and then read by HandleWatchFinished
/// and ShowRewardPopup, so the granted reward is the one displayed when the dialog opened.
/// </summary>
public class DlgAdvertisement : EzDialog
{
    //============================================================
    // Constants
    //============================================================
    
    /// <summary>
    /// 레벨당 곱해질 수치
    /// </summary>
    public const float kGoldPerLevel = 1000f;
    
    //============================================================
    // Components
    //============================================================
    
    public UILocalizeText itemName;
    public UILabel buttonLabel;
    public UILabel itemCount;
    public UILabel ticketCount;
    public UIButton advertisement;
    public UIButton cancle;
    public UISprite itemIcon;
    public UISprite buttonIcon;

    //============================================================
    // Attributes
    //============================================================

    private int m_rewardTID;
    private int m_rewardCount;
    /// <summary>
    /// Sent as its enum name in the Key argument of the "UpdateAdReward" call for every non-cookie
    /// reward.
    /// </summary>
    private EnumRecordTimeKey m_recordTimeKey;

    //============================================================
    // Static Methods
    //============================================================

    public static void OpenForUFO(int heroLevel, int pickLevel, UnityAction<EzDialog> closeListener = null)
    {
        // 다이얼로그 객체 생성
        DlgAdvertisement dlg = EzUI.OpenDialog<DlgAdvertisement>("CP_DlgAdvertisement", closeListener);

        // 데이터 셋팅
        dlg.SetDataSource(new Hashtable
        {
            {"RecordTimeKey", EnumRecordTimeKey.UFOAdRewardTime},
            {"HeroLevel", heroLevel},
            {"PickLevel", pickLevel},
            {"ItemTID", 0}
        });
    }
    
    /// <summary>
    /// Any non-zero itemTID takes the designated path, so the zero levels go unused; an itemTID of
    /// 0 would instead give a random reward with both levels 0, for a base gold of 1000.
    /// </summary>
    public static void OpenForRetryAd(int itemTID, UnityAction<EzDialog> closeListener = null)
    {
        // 다이얼로그 객체 생성
        DlgAdvertisement dlg = EzUI.OpenDialog<DlgAdvertisement>("CP_DlgAdvertisement", closeListener);

        // 데이터 셋팅
        dlg.SetDataSource(new Hashtable
        {
            {"RecordTimeKey", EnumRecordTimeKey.RetryAdRewardTime},
            {"HeroLevel", 0},
            {"PickLevel", 0},
            {"ItemTID", itemTID}
        });
    }

    /// <summary>
    /// UFO 에서 받아갈 보상 - 골드 공식을 적용합니다.
    /// </summary>
    /// <returns></returns>
    public static int ApplyFomulaGoldReward(int heroLevel, int pickLevel)
    {
        // 유닛의 평균 레벨
        float level = 1f + Mathf.Floor((heroLevel + pickLevel)/10f);
        
        // 골드 만들기
        float gold = Mathf.Pow(level, 2f) * kGoldPerLevel;
        
        // 0되지 않도록, 오버가 조금 나도 괜찮음.
        gold = Mathf.Clamp(gold, 1, int.MaxValue);
        
        // Example: heroLevel 15 and pickLevel 7 give floor(22/10) = 2, so level 3 and gold 3² ×
        // 1000 = 9000; levels 0 and 0 give level 1 and 1000 gold.
        return (int)gold;
    }
    
    /// <summary>
    /// UFO 에서 받아갈 보상 - 스타 공식을 적용합니다.
    /// </summary>
    public static int ApplyFomulaStarReward()
    {
        PlayerStage stage = GameApp.User.GetCurrentPlayerStage();
        
        // Returns between half and half-rounded-up of the exchangeable stars: score 7 gives
        // Range(3, 5), so 3 or 4; score 6 gives Range(3, 4), always 3; score 1 gives 0 or 1.
        int score = stage.GetStarCountForExchange();
        
        // 보상이 없을 수도 있다.
        if (score == 0)
        {
            return 0;
        }

        int half = Mathf.FloorToInt(score / 2f);
        int dif = Mathf.CeilToInt(score / 2f);
        
        // The int overload of Random.Range excludes its upper bound, hence dif+1.
        return UnityEngine.Random.Range(half, dif+1);
    }
    
    //============================================================
    // Overrides
    //============================================================

    public override void SetDataSource(Hashtable dataSource)
    {
        // 설정
        m_recordTimeKey = (EnumRecordTimeKey)dataSource ["RecordTimeKey"];
        // Each key is unboxed with a direct cast, so it must be present and hold an int; both
        // static openers supply all four.
        int heroLevel = (int)dataSource ["HeroLevel"];
        int pickLevel = (int)dataSource ["PickLevel"];
        int itemTID = (int)dataSource ["ItemTID"];

        // 랜덤하게 보상 고르기
        if (itemTID != 0)
        {
            // 무조건 지정된 보상을 받도록
            SetDesignatedRewardItem(itemTID);
        }
        else
        {
            SetRewardItem(heroLevel, pickLevel);
        }

        // 보상 데이터 셋팅
        string name = m_rewardTID + "-Name";
        // The same "<TID>-Name" key goes to the localize component and is also resolved
        // immediately, so the label shows text before the component refreshes.
        itemName.key = name;
        itemName.value = Localization.Get(name);
        itemCount.text = m_rewardCount.ToPriceString();
        itemIcon.spriteName = TypeID.GetIconName(m_rewardTID);

        // 버튼
        UpdateButtonIcon();

        // 이벤트 리스너
        AddEventListener(EventID.UseItemCountChanged, HandleUseitemCountChanged);
        
        // Both buttons stay disabled until OnOpened re-enables them, so a tap during the opening
        // transition cannot start a reward.
        advertisement.isEnabled = false;
        cancle.isEnabled = false;
    }
    
    /// <summary>
    /// 보상 아이템을 설정합니다.
    /// </summary>
    /// <param name="heroLevel"></param>
    /// <param name="pickLevel"></param>
    private void SetRewardItem(int heroLevel, int pickLevel)
    {
        float baseGold = ApplyFomulaGoldReward(heroLevel, pickLevel);
        // Gold varies ±10% around the formula value: a base of 9000 gives 8100 to 9900, with the
        // float products truncated to int.
        int goldMin = (int)(baseGold - (baseGold * 0.1f));
        int goldMax = (int)(baseGold + (baseGold * 0.1f));
        
        DropBoxItems dropBox = new DropBoxItems();
        // Weights 80, 5 and 15 give an 80% chance of gold, 5% of 4–5 cookies and 15% of 2–3
        // cookies, assuming RandomPick draws by weight.
        dropBox.AddItem(new DropBoxItem(80, TypeID.TID_GOLD, goldMin, goldMax));
        dropBox.AddItem(new DropBoxItem(5, TypeID.TID_COOKIE, 4, 5));
        dropBox.AddItem(new DropBoxItem(15, TypeID.TID_COOKIE, 2, 3));
        DropBoxItem item = dropBox.RandomPick();
        
        // 아라이템을 지급할 TID
        m_rewardTID = item.ItemID;

        // 아아템 갯수
        m_rewardCount = UnityEngine.Random.Range(item.CountMin, item.CountMax + 1);
    }
    
    /// <summary>
    /// 지정된 보상 아이템을 설정합니다.
    /// </summary>
    /// <param name="itemTID"></param>
    private void SetDesignatedRewardItem(int itemTID)
    {
        m_rewardTID = itemTID;

        switch (itemTID)
        {
        // Only the current-stage star TID gets a computed amount; any other designated TID is
        // granted with a count of 0.
        case TypeID.TID_CURRENT_STAGE_STAR:
            m_rewardCount = ApplyFomulaStarReward();
            break;
            
        default:
            m_rewardCount = 0;
            break;
        }
    }

    /// <summary>
    /// 버튼 클릭
    /// </summary>
    public void OnNotifyButtonReward()
    {
        int ticket = GameApp.User.UseItem.VideoAdSkipTicketCount;

        // A held skip ticket always takes priority over watching a video.
        if (ticket > 0)
        {
            UseTicket();
        }
        else
        {
            ShowVideo();
        }
    }

    protected override void OnOpening()
    {
        // 이벤트 보내고
        SendEvent(EventID.TutorialOpenUFOReward);
    }

    protected override void OnOpened()
    {
        base.OnOpened();

        // Enabling here, after the base open handling, pairs with the disabling at the end of
        // SetDataSource.
        advertisement.isEnabled = true;
        cancle.isEnabled = true;
    }

    protected override void OnClosing()
    {
        // 이벤트 보내고
        SendEvent(EventID.TutorialCloseUFOReward);
    }

    private void ShowVideo()
    {
        // 비디오 출력
        AdMobManager.ShowVideo(HandleWatchFinished);

        // 보상화면이 투명화. alpha to 0 처리.
        UIWidget content = GetComponent<UIWidget>();
        if (content != null)
        {
            content.alpha = 0;
        }
    }
    
    private void UseTicket()
    {
        // 티켓 사용.
        GameApp.User.UseItem.Use(TypeID.TID_VIDEO_AD_SKIP_TICKET);

        // 보상 지급
        HandleWatchFinished(true);
    }

    /// <summary>
    /// 보상 보여주기
    /// </summary>
    /// <param name="reward"></param>
    private void ShowRewardPopup(AdCompleteReward reward)
    {
        // 이벤트 전달
        GameEventArgs args = new GameEventArgs(new object[] { });
        // The server result is forwarded with the tutorial event so listeners can read the coin
        // and star amounts.
        args.Add("Reward", reward);
        SendEvent(EventID.TutorialRecieveUFORewardCookie, args);

        // 아이템 지급

        List<ShopRewardItem> items = new List<ShopRewardItem>();
        // The chosen item is always the first popup entry; ranking coins are appended only when
        // their added amount is positive, in bronze, silver, gold order.
        items.Add(new ShopRewardItem(m_rewardTID, m_rewardCount));
        if (reward.AddBronze > 0)
        {
            items.Add(new ShopRewardItem(TypeID.TID_RANKING_BRONZECOIN, reward.AddBronze));
        }
        if (reward.AddSilver > 0)
        {
            items.Add(new ShopRewardItem(TypeID.TID_RANKING_SILVERCOIN, reward.AddSilver));
        }
        if (reward.AddGold > 0)
        {
            items.Add(new ShopRewardItem(TypeID.TID_RANKING_GOLDCOIN, reward.AddGold));
        }
        ShopRewardPopup.Show(items.ToArray(), (popup) =>
        {
            // The dialog closes only after the reward popup calls back, not when the popup opens.
            CloseImmediate();
        });
    }

    /// <summary>
    /// 광고 시청 성공 여부.
    /// </summary>
    private void HandleWatchFinished(bool succeeded)
    {
        // 시청 성공
        if (succeeded)
        {
            // 보상 아이템
            PlayFabService.WriteEvent("player_rewarded_video", new { Source = "UFO", ItemTID = m_rewardTID, Count = m_rewardCount });

            // 단순히 쿠키 지급 받을 때
            if (m_rewardTID == TypeID.TID_COOKIE)
            {
                // 네트워킹 대기
                NetWait.Enter(this);

                // The cookie path sends the count to the server-data call and shows its reward; a
                // null result logs an error and closes with no popup.
                GameApp.User.ServerData.CookieRewardFromUFO(m_rewardCount, (reward) =>
                {
                    // 대기 해제
                    NetWait.Exit(this);

                    if (reward != null)
                    {
                        // 지급 알림
                        ShowRewardPopup(reward);
                    }
                    else
                    {
                        Log.Error("UFO Reward result is null!");
                        
                        CloseImmediate();
                    }
                });
            }
            else
            {
                // 네트워킹 대기
                NetWait.Enter(this);

                // Only the record-time key is sent here; the item and count are applied on the
                // client after a non-null result.
                PlayFabService.Execute("UpdateAdReward", new { Key = m_recordTimeKey.ToString() }, (JsonObject result) =>
                {
                    // 대기 해제
                    NetWait.Exit(this);

                    if (result != null)
                    {
                        // 클라 지급
                        GameApp.User.AddItem(m_rewardTID, m_rewardCount);
                        
                        // 지급 알림
                        AdCompleteReward reward = new AdCompleteReward(result);
                        ShowRewardPopup(reward);
                    }
                    else
                    {
                        Log.Warning("Can't recieve UpdateAdReward");
                        
                        CloseImmediate();
                    }
                }, true);
            }
        }
        // 시청 실패
        else
        {
            // A failed or skipped video closes the dialog without granting anything.
            CloseImmediate();
        }
    }

    private void UpdateButtonIcon()
    {
        int ticket = GameApp.User.UseItem.VideoAdSkipTicketCount;

        // The label always shows the current ticket count, and the caption and icon switch between
        // ticket use and video watching.
        ticketCount.text = ticket.ToPriceString();

        if (ticket > 0)
        {
            buttonLabel.text = Localization.Get("TEXT_RIGHTGET");
            buttonIcon.spriteName = "icon_skip_ticket_white";
        }
        else
        {
            buttonLabel.text = Localization.Get("TEXT_WATCHING");
            buttonIcon.spriteName = "icon_advertisement";
        }
    }

    private void HandleUseitemCountChanged(object sender, GameEventArgs e)
    {
        int itemTID = e.GetValue<int>("ItemTID");

        // Only changes to the skip-ticket count refresh the button; other item changes are
        // ignored.
        if (itemTID == TypeID.TID_VIDEO_AD_SKIP_TICKET)
        {
            UpdateButtonIcon();
        }
    }

}
