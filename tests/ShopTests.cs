using System;
using System.IO;
using System.Reflection;
using DorroNo;
using PlayFab.Internal;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Shop and offers: each driven as the start drives it, through the game's code.</summary>
public class ShopTests
{
    /// <summary>A new account in GameMain with the tutorial cleared (the game's own debug cheat), where the offers live.</summary>
    static void EnterMainCleared(double giftWaitStartedMinutesAgo = 0)
    {
        EnterMain();
        Send("WebView(Clone)", "Close");   // the day's web notice: with the tutorial not cleared, the entry is then complete
        PlayFabServer.ClockOffset = TimeSpan.FromMinutes(-giftWaitStartedMinutesAgo);
        SROptions.Current.ClearTutorial();   // UCPlayTimeGift asks CS:GetPlayTimeGiftInfo now: the wait starts
        Engine.Wait(1);
        PlayFabServer.ClockOffset = TimeSpan.Zero;
    }

    static void EnterMain(string dataFolder = null)
    {
        TestGame.EnterMain(dataFolder);
    }

    // The start's `send`: a message to an active object, then a frame.
    static void Send(string path, string method, object arg = null)
    {
        var go = Program.FindObject(path);
        Assert.True(go != null, "no active " + path);
        if (arg == null) go.SendMessage(method); else go.SendMessage(method, arg);
        Engine.RunFrames(1);
    }

    // The shop opened on a tab as the game opens it (2007 with a Category: CandyController, SceneGameMain.HandleTapItemShop).
    static void OpenShop(string category)
    {
        ServiceBase<EventService>.Instance.SendEvent(null, EventID.ShopOpen, new GameEventArgs { { "Category", category } });
        Engine.Wait(1);
    }

    static void CloseMessageBox()
    {
        Engine.Wait(4);   // the reward popup closes itself after 3 s
        Send("CP_DlgMessageBox(Clone)", "ButtonOK_Click");
        Engine.Wait(1);
    }

    [Fact]
    public void BuyingWithCookiesPaysTheServerAndAddsTheBundle_TooFewCookiesIsRefused()
    {
        EnterMainCleared();
        var gold = GameApp.User.GameMoney;
        OpenShop("Gold");
        Send("ShopGrid/3110002", "NotifyButtonClick");   // 30 cookies for FomulaBuyGold(5)
        Engine.Wait(1);

        Assert.Equal(70, GameApp.User.Cash);
        Assert.Equal(70, PlayFabServer.CurrentAccount.CK);
        Assert.Equal(gold + GameApp.User.FomulaBuyGold(5), GameApp.User.GameMoney);
        Assert.Contains("labelValue \"x500\"", Program.Show());   // the reward popup
        CloseMessageBox();

        Send("ShopGrid/3110004", "NotifyButtonClick");   // 250 (on sale) > 70: the client refuses
        Engine.Wait(1);
        Assert.Contains(Localization.Get("SYS_ERR_COOKIE"), Program.Show());
        Assert.Equal(70, PlayFabServer.CurrentAccount.CK);
        Send("CP_DlgMessageBox(Clone)", "ButtonOK_Click");

        PlayFabServer.CurrentAccount.CK = 10;   // spent elsewhere: the client's balance is stale, the server refuses
        gold = GameApp.User.GameMoney;
        Send("ShopGrid/3110002", "NotifyButtonClick");
        Engine.Wait(1);
        Assert.Equal(gold, GameApp.User.GameMoney);
        Assert.Equal(10, PlayFabServer.CurrentAccount.CK);
    }

    [Fact]
    public void StorePurchaseIsDeclinedUnpaid_APaidOneIsValidatedAndItsCookiesSynced()
    {
        EnterMainCleared();
        OpenShop("Cookie");
        Assert.Contains("4.99", Program.Show());
        Send("ShopGrid/3120002", "NotifyButtonClick");   // cookie_tier_5: 550 cookies
        Engine.Wait(1);
        Assert.Equal(100, GameApp.User.Cash);
        Assert.Empty(PlayFabServer.CurrentAccount.Receipts);

        StandInBilling.PayNextPurchase = true;
        Send("ShopGrid/3120002", "NotifyButtonClick");
        Engine.Wait(1);
        Assert.Equal(650, GameApp.User.Cash);
        Assert.Single(PlayFabServer.CurrentAccount.Receipts);
        Assert.Contains("x550", Program.Show());
    }

    [Fact]
    public void PackageOfferOpensAfterEntry_ALimitedPackageIsBoughtOnce()
    {
        EnterMainCleared();
        Engine.Wait(11);   // UCHudPackage retries every 10 s until the scene's entry is complete
        Assert.Contains("CP_Event_Popup", Program.Show());
        Assert.Contains("itemPriceValue \"4.99\"", Program.Show());   // package_a_tier_5 (ShopData 3140001)

        Send("CP_Event_Popup(Clone)", "Purchase");   // unpaid
        Engine.Wait(1);
        Assert.Contains(Localization.Get("TEXT_BUY_FAILED"), Program.Show());
        Send("CP_DlgMessageBox(Clone)", "ButtonOK_Click");
        Engine.Wait(1);

        var potions = GameApp.User.UseItem.FeverPotionCount;
        StandInBilling.PayNextPurchase = true;
        Send("CP_Event_Popup(Clone)", "Purchase");
        Engine.Wait(1);
        Assert.Equal(potions + 5, GameApp.User.UseItem.FeverPotionCount);
        Assert.True(GameApp.User.FindPlayerPet(500101).IsOwned);
        Assert.Equal(1, PlayerPrefs.GetInt("Buy_3140001"));
        Assert.Equal(1, PlayFabServer.CurrentAccount.Stat("Buy_3140001"));

        StandInBilling.PayNextPurchase = true;   // bought once: refused before the store is asked
        Send("CP_Event_Popup(Clone)", "Purchase");
        Engine.Wait(1);
        Assert.True(StandInBilling.PayNextPurchase);
        Assert.Equal(potions + 5, GameApp.User.UseItem.FeverPotionCount);
        StandInBilling.PayNextPurchase = false;
    }

    [Fact]
    public void EventPackageOffersTheScheduledOne_AfterItsPurchaseTheNextOne()
    {
        EnterMainCleared();
        Send("CP_Event_Popup(Clone)", "Close");   // the 30-day package offered on entry
        Engine.Wait(1);
        Send("UCEventPackage", "OnClickButton");
        Engine.Wait(1);
        Assert.Contains("itemPriceValue \"2.99\"", Program.Show());   // package_hw_a_tier_3 (ShopData 3150001)
        Assert.Contains("labelWarningEvent", Program.Show());

        StandInBilling.PayNextPurchase = true;
        Send("CP_Event_Popup(Clone)", "Purchase");
        Engine.Wait(5);
        Send("CP_Event_Popup(Clone)", "Close");
        Engine.Wait(1);
        Assert.Equal(1, PlayerPrefs.GetInt("Buy_3150001"));
        Assert.Contains("\"ItemTid\":3150002", PlayerPrefs.GetString("LimitedSaleSchedule"));
    }

    [Fact]
    public void FreeGoldVideoPaysOncePerCoolDown_TheNasWallPaysCookies()
    {
        EnterMainCleared();
        var gold = GameApp.User.GameMoney;
        OpenShop("Gold");
        Send("ShopGrid/3110001", "NotifyButtonClick");   // video ad, then CS:UpdateAdReward
        Engine.Wait(1);
        Assert.Equal(gold + GameApp.User.FomulaBuyGold(1), GameApp.User.GameMoney);

        // Within the 300 s cool-down the button is off; pressed anyway, the server refuses (CS:UpdateAdReward).
        Assert.False(Program.FindObject("ShopGrid/3110001/buttonAd").GetComponent<UIButton>().isEnabled);
        Send("ShopGrid/3110001", "NotifyButtonClick");
        Engine.Wait(1);
        Assert.Equal(gold + GameApp.User.FomulaBuyGold(1), GameApp.User.GameMoney);

        OpenShop("Cookie");
        Send("ShopGrid/3120006", "NotifyButtonClick");   // NAS wall: one offer done, one point
        Engine.Wait(2);
        Assert.Equal(101, GameApp.User.Cash);
        Assert.Equal(101, PlayFabServer.CurrentAccount.CK);
    }

    [Fact]
    public void PlayTimeGiftOpensWhenDue_OneBoxFreeThenOneAfterAVideo()
    {
        EnterMainCleared(giftWaitStartedMinutesAgo: 31);
        Engine.Wait(2);
        var before = GameApp.User.UseItem.FeverPotionCount + GameApp.User.UseItem.DynamiteCount + GameApp.User.UseItem.CandyCount;

        Send("UCPlayTimeGift", "NotifyTap");
        Engine.Wait(1);
        Send("CP_DlgPlayTimeGift(Clone)/box1", "OnClickRecieve");
        Engine.Wait(4);
        Send("CP_DlgPlayTimeGift(Clone)/box2", "OnClickAd");
        Engine.Wait(5);
        Assert.Equal(before + 2, GameApp.User.UseItem.FeverPotionCount + GameApp.User.UseItem.DynamiteCount + GameApp.User.UseItem.CandyCount);
        Assert.DoesNotContain("CP_DlgPlayTimeGift", Program.Show());

        Send("UCPlayTimeGift", "NotifyTap");   // the next gift is 30 minutes away
        Engine.Wait(1);
        Assert.DoesNotContain("CP_DlgPlayTimeGift", Program.Show());
    }

    [Fact]
    public void StoreReviewIsAskedOnceFromTheThirdStage()
    {
        EnterMainCleared();
        Send("CP_Event_Popup(Clone)", "Close");
        NextStage();   // to stage 2, saved when the game quits
        EnterMain(Engine.DataFolder);   // a second start on the same data, at stage 2
        Engine.Wait(5);   // the login bonus's reward pop-up opens and closes itself
        Send("CP_DlgCalender(Clone)", "Close");   // the day's login bonus; then no dialog is up and the review may open
        NextStage();
        Assert.Equal(400003, GameApp.User.CurrentStageTID);
        Engine.Wait(10);
        var output = Console.Out;
        var console = new StringWriter();
        Console.SetOut(console);
        try { Send("CP_DlgReview(Clone)", "OnClickOK"); }
        finally { Console.SetOut(output); }
        Assert.Contains("OpenURL: market://details?id=", console.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("OpenedStoreReview"));   // asked once: the flag is kept
    }

    // The HUD's next-stage button: the first press opens the next stage, the second moves to it.
    static void NextStage()
    {
        Send("Hud", "NotifyClickButtonTryNextStage");
        Send("Hud", "NotifyClickButtonTryNextStage");
        Engine.Wait(1);
    }
}
