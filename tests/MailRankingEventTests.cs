using System.Linq;
using PlayFab.Internal;
using UnityEngine;
using Xunit;

/// <summary>
/// The mailbox, the ranking board, the event map and the partner (CoinSerf) account link,
/// each from GameMain after the title path, as the start drives them.
/// </summary>
public class MailRankingEventTests
{
    static void Send(string path, string method, object arg = null)
    {
        GameObject target = Program.FindObject(path);
        // A missing object fails with the dump of active objects instead of a null reference.
        Assert.True(target != null, "no active " + path + "\n" + Program.Show());
        // A null arg sends the message with no argument.
        if (arg == null) target.SendMessage(method); else target.SendMessage(method, arg);
        Engine.RunFrames(1);
    }

    static string Text(string path)
    {
        return Program.FindObject(path).GetComponent<UILabel>().text;
    }

    /// <summary>The game's own SRDebugger option: the ranking and event-map buttons appear at once.</summary>
    static void ClearTutorial()
    {
        new SROptions().ClearTutorial();
    }

    static EventMapPlayInfo ServerPlayInfo()
    {
        // Reads the server's copy, not the client's state.
        return EventMapPlayInfo.FromJson(PlayFabServer.CurrentAccount.ReadOnlyData["EventMapPlayInfo"]);
    }

    [Fact]
    public void MailboxDeletesTheExpiredMailAndOpeningTheWelcomeMailGivesItsCookies()
    {
        TestGame.EnterMain();
        var account = PlayFabServer.CurrentAccount;
        long gold = GameApp.User.GameMoney;
        // The mail notice shows before the mailbox is opened.
        Assert.True(Object.FindObjectOfType<UCHudMail>().notice.activeSelf);

        Send("UCHudMail", "OnClick");
        Engine.Wait(2);
        // The expired gold mail's panel asked the server to delete it; only the welcome mail is left.
        Assert.Equal(new[] { "welcome" }, account.Mails.Select(m => m.Id));
        Assert.Single(Object.FindObjectsOfType<UCMailPanel>());
        Assert.Equal("x50", Text("UC_MailItem(Clone)/labelItemCount"));

        Send("UC_MailItem(Clone)", "OnClickOpen");
        Engine.Wait(1);
        Assert.Equal("쿠키 50개를 드립니다.", Text("CP_DlgMessageBox(Clone)/TextLabel"));
        Send("CP_DlgMessageBox(Clone)", "ButtonOK_Click");
        Engine.Wait(5);
        // The account starts with 100 cookies (CK): 100 + 50 = 150, and gold is unchanged.
        Assert.Equal(150, account.CK);
        Assert.Equal(150, GameApp.User.Cash);
        Assert.Equal(gold, GameApp.User.GameMoney);
        Assert.Empty(Object.FindObjectsOfType<UCMailPanel>());
        // With the welcome mail taken, the count shows 0.
        Assert.Equal("0", Text("CP_MailBox(Clone)/labelMailCount"));
    }

    [Fact]
    public void RankingBoardPlacesThePlayerAmongTheOthersAndRenamesForFree()
    {
        TestGame.EnterMain();
        var account = PlayFabServer.CurrentAccount;
        account.Statistics["Ranking"] = 2000;   // between DrillSergeant (3200) and OreHunter (1800)
        account.Statistics["GoldCoin"] = 7;
        ClearTutorial();
        Send("UCHudRanking", "OnNotifyButtonClick");
        Engine.Wait(2);

        // Rank 4: three accounts score above 2000.
        Assert.Equal("4", Text("CP_Ranking(Clone)/labelMyRank"));
        Assert.Equal("7", Text("CP_Ranking(Clone)/labelGold"));
        Assert.Equal("4", Text("UCHudMyRanking/myRankLabel"));
        var around = Object.FindObjectsOfType<UCRankUserPanel>();
        // The board shows seven panels around the player, and exactly one is the player.
        Assert.Equal(7, around.Length);
        var me = Assert.Single(around, p => p.IsMe);
        Assert.Equal("Digger", me.labelUserNick.text);
        Assert.True(me.checkMark.gameObject.activeSelf);

        Send("CP_Ranking(Clone)/Top10", "OnClick");
        Send("CP_Ranking(Clone)", "ToggleChanged", Program.FindObject("CP_Ranking(Clone)/Top10").GetComponent<UIToggle>());
        var first = Program.FindObject("CP_Ranking(Clone)/grid").transform.GetChild(0).GetComponent<UCRankUserPanel>();
        // The first of the top ten carries the gold medal sprite.
        Assert.Equal("GoldDigger", first.labelUserNick.text);
        Assert.Equal("icon_medal_gold", first.iconRank.spriteName);

        Send("CP_Ranking(Clone)", "OpenRankingRewardInfo");
        Assert.NotNull(Program.FindObject("CP_Ranking_Reward(Clone)"));
        Object.FindObjectOfType<DlgRankingReward>().Close();
        Engine.Wait(1);

        Send("CP_Ranking(Clone)", "OnClickChangeNick");
        var nick = Object.FindObjectOfType<DlgChangeNick>();
        nick.labelName.text = "Renamed";
        // The input handler is called by hand because setting the label text alone does not raise
        // it.
        nick.OnChangedInput(nick.labelName);
        Send("CP_DlgNickName_Change(Clone)", "OnClickButton");
        Engine.Wait(2);
        Assert.Equal("Renamed", account.DisplayName);
        Assert.Equal(1, GameApp.User.Statistics.NickNameChangeCount);
        // The first rename is free: cookies stay at 100 and the count becomes 1.
        Assert.Equal(100, account.CK);
    }

    [Fact]
    public void EventMapPlaysFiveMinutesAddsItsScoreAndExchangesPointsForCookies()
    {
        TestGame.EnterMain();
        ClearTutorial();
        Engine.Wait(1);
        Send("Hud", "OnClickEnterEventMap");
        Engine.Wait(1);
        // Three free entries are available before any play.
        Assert.Equal("3/3", Text("CP_DlgEnterEventStage(Clone)/labelEnterRemain"));
        Send("CP_DlgEnterEventStage(Clone)", "OnClickEnter");
        Engine.Wait(1);
        Assert.NotNull(GameApp.User.CurrentEventStage);
        // A fresh map holds six or seven coins.
        Assert.InRange(Object.FindObjectsOfType<EventCoin>().Length, 6, 7);

        var coins = Object.FindObjectOfType<EventCoinManager>();
        // The 2000-tap cap, with 3 frames per tap, stops the loop even if the score never reaches
        // 100.
        for (int i = 0; i < 2000 && DlgEventMapResult.CalcScore(coins.GetPlayResultItems()) < 100; i++)
        {
            HedgehogTeam.EasyTouch.EasyTouch.SimulateTap(new Vector2(360, 640));
            Engine.RunFrames(3);
        }

        Engine.Wait(300);   // UCEventHud's five-minute timer
        Assert.NotNull(Program.FindObject("CP_DlgEventStage_Result(Clone)"));
        int score = DlgEventMapResult.CalcScore(coins.GetPlayResultItems());
        Assert.True(score >= 100);
        Assert.Equal(score, ServerPlayInfo().Point);
        // The room id is cleared once the play is scored.
        Assert.Equal("", ServerPlayInfo().RoomId);
        Send("CP_DlgEventStage_Result(Clone)", "Close");
        Engine.Wait(1);
        Assert.Null(GameApp.User.CurrentEventStage);

        Send("Hud", "OnClickEnterEventMap");
        Engine.Wait(1);
        // One entry has been used: 2 of 3 are left.
        Assert.Equal("2/3", Text("CP_DlgEnterEventStage(Clone)/labelEnterRemain"));
        Send("CP_DlgEnterEventStage(Clone)", "OnClickEventInfo");
        Engine.Wait(1);
        var cookies = Object.FindObjectsOfType<UCEventExchange>().Single(x => x.DataSource.TID == 800105);   // 30 cookies for 100 points
        cookies.SendMessage("OnNotifyExchange");
        Engine.Wait(1);
        // 100 points are spent and 30 cookies gained: 100 + 30 = 130.
        Assert.Equal(score - 100, ServerPlayInfo().Point);
        Assert.Equal(130, PlayFabServer.CurrentAccount.CK);
        Assert.Equal((score - 100).ToString("#,##0"), Text("CP_DlgEventStage_Info(Clone)/labelPoint"));
    }

    [Fact]
    public void EventMapAfterThreeFreeEntriesSellsAnEntryAndTheExitDialogLeavesTheMap()
    {
        TestGame.EnterMain();
        ClearTutorial();
        var account = PlayFabServer.CurrentAccount;
        var now = PlayFabServer.Now;
        // Count 3 means the free entries are used up; the reset is 2 hours away, so they do not
        // come back during the test.
        account.ReadOnlyData["EventMapPlayInfo"] = "{\"Version\":\"1\",\"RoomId\":\"\",\"EnterLast\":\"" + now.AddMinutes(-10).ToString("o")
            + "\",\"Reset\":\"" + now.AddHours(2).ToString("o") + "\",\"Point\":0,\"Count\":3,\"Total\":0,\"LimitedRewarded\":[]}";
        Send("Hud", "OnClickEnterEventMap");
        Engine.Wait(1);
        Assert.Null(Program.FindObject("CP_DlgEnterEventStage(Clone)/buttonFreeEnter"));
        // With no free entry left, only the purchase button shows, at a price of 10.
        Assert.Equal("10", Text("CP_DlgEnterEventStage(Clone)/labelPrice"));

        account.CK = 5;   // not enough: the server refuses and the map is not entered
        Send("CP_DlgEnterEventStage(Clone)", "OnClickBuyEnterChance");
        Engine.Wait(1);
        Assert.Null(GameApp.User.CurrentEventStage);
        // The refused purchase leaves the count at 3.
        Assert.Equal(3, ServerPlayInfo().Count);

        Send("CP_DlgMessageBox(Clone)", "ButtonOK_Click");
        account.CK = 100;
        Send("CP_DlgEnterEventStage(Clone)", "OnClickBuyEnterChance");
        Engine.Wait(1);
        // A paid entry: 100 - 10 = 90 cookies, on the server and in the client, and the count
        // rises to 4.
        Assert.Equal(90, account.CK);
        Assert.Equal(90, GameApp.User.Cash);
        Assert.Equal(4, ServerPlayInfo().Count);
        Assert.NotNull(GameApp.User.CurrentEventStage);

        Send("UCEventHud", "OnClickExitEventMap");
        Send("CP_DlgExitEventStage(Clone)", "Exit");
        Engine.Wait(1);
        Assert.Null(GameApp.User.CurrentEventStage);
        // Leaving the map removes its coins.
        Assert.Empty(Object.FindObjectsOfType<EventCoin>());
    }

    [Fact]
    public void PartnerLinkRefusesAMalformedEmailThenLinksAndUnlinks()
    {
        TestGame.EnterMain();
        Send("Rule/Cargo", "OnNotifyTapCargo");
        // The cargo tap opens the menu; page 7 is the options page.
        Send("TapGroup", "ChangeTapPage", 7);
        Engine.Wait(1);

        // An address with no "@" is refused with error 2001.
        Send("PageOption", "SubmitEmail", "digger.mail.example");
        Engine.Wait(1);
        Assert.Equal(Localization.Get("ERR_COINSERF_2001"), Text("GameNotice/label"));
        Assert.NotNull(Program.FindObject("PageOption/rootUnlinked"));
        Assert.False(Object.FindObjectOfType<CoinSerfManager>().IsLinked());

        Send("PageOption", "SubmitEmail", "digger@mail.example");
        Engine.Wait(1);
        // The confirmation box must be closed before the linked view shows.
        Send("CP_DlgMessageBox(Clone)", "ButtonOK_Click");
        Engine.Wait(1);
        Assert.Equal("digger@mail.example", Text("PageOption/rootLinked/coinSerfLinkedEmail"));
        Assert.Equal("digger@mail.example", PlayerPrefs.GetString("CoinSerfLinkEmail"));

        // A second link of the same account is refused by the partner.
        Send("PageOption", "SubmitEmail", "other@mail.example");
        Engine.Wait(1);
        Assert.Equal(Localization.Get("ERR_COINSERF_2002"), Text("GameNotice/label"));

        Send("PageOption", "OnTapUnlink");
        Send("CP_DlgMessageBox(Clone)", "ButtonYes_Click");
        Engine.Wait(1);
        // Yes confirms the unlink; OK closes the result box.
        Send("CP_DlgMessageBox(Clone)", "ButtonOK_Click");
        Engine.Wait(1);
        Assert.NotNull(Program.FindObject("PageOption/rootUnlinked"));
        Assert.Null(Program.FindObject("PageOption/rootLinked"));
        Assert.False(Object.FindObjectOfType<CoinSerfManager>().IsLinked());   // the link is forgotten, saved prefs too
        Assert.False(PlayerPrefs.HasKey("CoinSerfAccessToken"));

        // The partner app is not installed on the device: its market page opens.
        var console = System.Console.Out;
        var log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        try { Send("PageOption", "LaunchCoinSerfApp"); }
        finally { System.Console.SetOut(console); }
        Assert.Contains("OpenURL: market://details?id=com.obnebex.bico", log.ToString());
    }

    [Fact]
    public void ALinkThePartnerNoLongerHoldsIsForgottenWhenTheOptionsPageStartsNextTime()
    {
        string folder = TestGame.EnterMain();
        Send("Rule/Cargo", "OnNotifyTapCargo");
        Send("TapGroup", "ChangeTapPage", 7);
        Send("PageOption", "SubmitEmail", "digger@mail.example");
        Engine.Wait(1);
        Assert.True(Object.FindObjectOfType<CoinSerfManager>().IsLinked());

        TestGame.EnterMain(folder);   // a new process: the partner stand-in starts with no links
        Assert.True(Object.FindObjectOfType<CoinSerfManager>().IsLinked());   // read back from PlayerPrefs
        Send("Rule/Cargo", "OnNotifyTapCargo");
        Send("TapGroup", "ChangeTapPage", 7);
        // Opening the options page asks the partner, which no longer holds the link, so the link
        // and its saved token are dropped.
        Engine.Wait(1);
        Assert.False(Object.FindObjectOfType<CoinSerfManager>().IsLinked());
        Assert.False(PlayerPrefs.HasKey("CoinSerfAccessToken"));
    }
}
