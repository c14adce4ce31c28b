using System.Linq;
using DorroNo;
using PlayFab.Internal;
using UnityEngine;
using Xunit;

/// <summary>Options (sound, language, help), the tutorial, the epilogue and the background checks.</summary>
public class OptionsTutorialTests
{
    static GameObject Find(string path) { return Program.FindObject(path); }
    static string Text(string path) { return Find(path).GetComponent<UILabel>().text; }
    static void Send(string path, string method, object arg = null)
    {
        // An argument is passed only when one is given, so handlers without parameters still
        // match.
        if (arg == null) Find(path).SendMessage(method); else Find(path).SendMessage(method, arg);
        // Half a second for the dialogs the handler opens or closes.
        Engine.Wait(0.5f);
    }
    static void Tap(float x = 300, float y = 300)
    {
        // A simulated tap at a screen point. The default point lands on the ground and digs.
        HedgehogTeam.EasyTouch.EasyTouch.SimulateTap(new Vector2(x, y));
        Engine.RunFrames(1);
    }

    static void OpenOptions()
    {
        Send("Rule/Cargo", "OnNotifyTapCargo");   // the cargo on the screen opens the menu
        // Page 7 holds PageOption.
        Object.FindObjectOfType<DlgMainMenu>().Open(7);
        Engine.Wait(1);
    }

    [Fact]
    public void SoundDialogOfTheOptionsPageMutesTheMusicAndKeepsIt()
    {
        TestGame.EnterMain();
        var music = Object.FindObjectOfType<SceneGameMain>().GetComponent<AudioSource>();
        Assert.True(music.isPlaying);

        OpenOptions();
        Send("PageOption", "OpenDlgSound");
        Assert.True(Find("CP_DlgSound(Clone)/toggleBGM").GetComponent<UIToggle>().value);
        Send("CP_DlgSound(Clone)/toggleBGM", "OnClick");
        // The click flips the toggle, then the dialog's handler is told which toggle changed.
        Send("CP_DlgSound(Clone)", "OnChangeMusic", "toggleBGM");

        // Kept in PlayerPrefs, so the reopened dialog reads it back.
        Assert.Equal(1, PlayerPrefs.GetInt("MuteBackgroundMusic"));
        Assert.False(music.isPlaying);
        Send("CP_DlgSound(Clone)", "Close");
        Send("PageOption", "OpenDlgSound");
        Assert.False(Find("CP_DlgSound(Clone)/toggleBGM").GetComponent<UIToggle>().value);
        // Only the music is muted; effects stay on.
        Assert.True(Find("CP_DlgSound(Clone)/toggleSFX").GetComponent<UIToggle>().value);
    }

    [Fact]
    public void LanguageDialogSwitchesTheLanguageKeepsItForTheNextStartAndRelabels()
    {
        string folder = TestGame.EnterMain();
        Assert.Equal("Kr", Localization.language);
        Assert.Equal("확인", Localization.Get("OK"));                                  // LocaleData row
        Assert.Equal("별을 모아 도우미를 부르고 임무를 맡겨 보세요.", Localization.Get("HELP_TEXT_05"));   // RemoteLocaleData (title data) over the sheet
        OpenOptions();
        Send("PageOption", "OpenDlgLanguage");
        Assert.True(Find("CP_DlgLanguage(Clone)/Kr").GetComponent<UIToggle>().value);

        Send("CP_DlgLanguage(Clone)/Us", "OnClick");
        Send("CP_DlgLanguage(Clone)", "ToggleValueChanged", "Us");

        Assert.Equal("Us", Localization.language);
        Assert.Equal("Us", PlayerPrefs.GetString("Language"));
        Assert.Equal("Collect stars to call helpers, then send them on missions.", Localization.Get("HELP_TEXT_05"));
        Send("CP_DlgLanguage(Clone)", "Close");
        Object.FindObjectOfType<DlgMainMenu>().Open(2);   // the cargo page, opened before the switch
        Engine.Wait(1);
        // Ore names are relabelled in the new language.
        Assert.Equal("Coal", Object.FindObjectsOfType<UCPanelOre>().First(p => p.OreTID == 700001).OreNameLabel.text);

        // A fresh boot from the same folder reads the language from PlayerPrefs.
        TestGame.Boot(folder);
        Assert.Equal("Us", Localization.language);
        Assert.Equal("OK", Localization.Get("OK"));
    }

    [Fact]
    public void HelpDialogShowsHelpDataPagesAndWrapsAround()
    {
        TestGame.EnterMain();
        OpenOptions();
        Send("PageOption", "OpenDlgGuide");
        // Five help pages, and the first is shown on open.
        Assert.Equal("1/5", Text("CP_DlgHelp(Clone)/indexLabel"));
        string first = Text("CP_DlgHelp(Clone)/titleLabel");
        Assert.Equal(Localization.Get("HELP_TITLE_01"), first);

        // Left from page 1 wraps around to page 5.
        Send("CP_DlgHelp(Clone)", "OnNotifyLeftButton");
        Assert.Equal("5/5", Text("CP_DlgHelp(Clone)/indexLabel"));
        Assert.Equal(Localization.Get("HELP_TEXT_05"), Text("CP_DlgHelp(Clone)/contentLabel"));
        // Right from page 5 wraps to page 1, then goes on to page 2.
        Send("CP_DlgHelp(Clone)", "OnNotifyRightButton");
        Send("CP_DlgHelp(Clone)", "OnNotifyRightButton");
        Assert.Equal("2/5", Text("CP_DlgHelp(Clone)/indexLabel"));
        Assert.Equal(Localization.Get("HELP_TITLE_02"), Text("CP_DlgHelp(Clone)/titleLabel"));
    }

    // The input a player gives the tutorial: the button of the guide on the screen, a tap on the reward
    // popup, a touch on the tutorial's block over the ground once a line is typed out, else a tap that digs.
    static readonly string[][] Guides =
    {
        new[] { "Tutorial-Menu(Clone)/menubutton", "OnNotifyTapMenu" },
        new[] { "Tutorial-Menu(Clone)/tapCargo", "OnNotifyTapCargo" },
        new[] { "Tutorial-Menu(Clone)/upgradeCargo", "OnNotifyUpgradeCargo" },
        new[] { "Tutorial-Menu(Clone)/sellingCargoOres", "OnNotifySellCargoOres" },
        new[] { "Tutorial-Menu(Clone)/sellingAllOres", "OnNotifySellCargoAllOres" },
        new[] { "Tutorial-Menu(Clone)/tapDrill", "OnNotifyTapDrill" },
        new[] { "Tutorial-Menu(Clone)/levelUpDrill", "OnNotifyDrillLevelUp" },
        new[] { "Tutorial-Menu(Clone)/tapUnit", "OnNotifyTapUnit" },
        new[] { "Tutorial-Menu(Clone)/exchangeUnit", "OnNotifyExchangeUnit" },
        new[] { "Tutorial-UseItem(Clone)/dynamite", "OnNotifyUseDynamite" },
        new[] { "Tutorial-PuzzleNext(Clone)/NextStage", "OnNotifyClickNextStage" },
        new[] { "Tutorial-Mission(Clone)/bubble", "OnNotifyButtonBubble" },
        new[] { "Tutorial-Mission(Clone)/accept", "OnNotifyButtonAccept" },
        new[] { "Tutorial-Mission(Clone)/complete", "OnNotifyButtonComplete" },
        new[] { "CP_Reward_Popup_Item(Clone)", "ClickReward" },
        new[] { "CP_DlgGasRetry(Clone)", "OnNotifyButtonReward" },   // pushed back by the gas: retry with an ad
        new[] { "Hud/RetryGas", "NotifyClickButtonRetryGas" },
        new[] { "Tutorial-Text(Clone)/next", null },
    };

    [Fact]
    public void NewAccountIsLedByInputThroughEveryPhaseAndTheClearedTutorialShowsItsButtons()
    {
        TestGame.EnterMain();
        Assert.Null(Find("UCHudCalendar"));
        var lectures = new System.Collections.Generic.List<int>();
        // 1500 rounds cap the walk if the tutorial stalls; the asserts below then fail.
        for (int i = 0; i < 1500 && !GameApp.User.IsClearTutorial(); i++)
        {
            // The first guide found wins, so entries higher in the list are served first.
            var guide = Guides.FirstOrDefault(g => Find(g[0]) != null);
            // With no guide and no text, the tap digs. A text line is answered by touching the
            // input block. Any other guide gets its own handler on its root object.
            if (guide == null && Find("Tutorial-Text(Clone)") == null) Tap();   // dig
            else if (guide != null && guide[1] == null) Find("Tutorial/inputBlock").SendMessage("OnClick");
            else if (guide != null) Find(guide[0].Split('/')[0]).SendMessage(guide[1]);
            for (int f = 0; f < (guide != null ? 75 : 15); f++)   // 1.5 s to watch a guide go, 0.3 s between taps
            {
                Engine.RunFrames(1);
                int lecture = GameApp.User.GetCurrentPlayerTutorial()?.LectureTID ?? 0;
                // Recorded only when it changes, so a lecture held over many frames is listed
                // once.
                if (lecture != 0 && (lectures.Count == 0 || lectures[lectures.Count - 1] != lecture))
                    lectures.Add(lecture);
            }
        }
        Assert.Equal(9000012, GameApp.User.CurrentTutorialTID);
        // Every lecture of phases 1-11 in order (9100037 only when the gas timer ran out); passing the
        // gas layer clears the tutorial before its last two lectures.
        Assert.Equal(Enumerable.Range(9100001, 36), lectures.Where(t => t != 9100037));
        Assert.Equal(300002, GameApp.User.Cargo.UsedCargoTID);
        Assert.Equal(2, GameApp.User.Drill.Level);
        Assert.Equal(400002, GameApp.User.CurrentStageTID);
        Assert.True(GameApp.User.FindPlayerSpecialUnit(100002).IsExchanged);
        Engine.Wait(1);
        // The calendar was absent at the start and appears once the tutorial is cleared.
        Assert.NotNull(Find("UCHudCalendar"));
        Assert.NotNull(Find("UCHudRanking"));
        Assert.NotNull(Find("UCPlayTimeGift"));
        Assert.Null(Find("Tutorial-Text(Clone)"));
    }

    [Fact]
    public void AddOresFromTheDebugOptionsAddsTheCountFirstHeldEachTime()
    {
        TestGame.EnterMain();
        GameApp.User.Cargo.AddOre(700002, 5);
        Send("SRDebugger", "OnClick");
        Send("SRDebugger/Options/PlayerCargo/OreTID/+", "OnClick");   // 700001 -> 700002
        Send("SRDebugger/Options/PlayerCargo/AddOres", "OnClick");
        Send("SRDebugger/Options/PlayerCargo/AddOres", "OnClick");
        // 5 held, plus 5 twice: 15.
        Assert.Equal(15, GameApp.User.Cargo.GetOresCountByTID(700002));
    }

    [Fact]
    public void LastStageDugAfterTheTutorialPlaysTheEpilogueOnceThenItsLecture()
    {
        TestGame.EnterMain();
        // The tutorial is cleared first, since the epilogue follows it.
        SROptions.Current.ClearTutorial();
        GameApp.User.CurrentStageTID = 400013;
        Engine.Wait(1);

        GameApp.User.GetCurrentPlayerStage().SetDiggingComplete();   // the last brick of the last stage broken
        Assert.True(GameApp.User.IsShowEpilogue);
        int taps = 0;
        // At most six rounds; the loop ends once the epilogue is gone.
        for (int i = 0; i < 6 && Find("CP_Epilogue(Clone)") != null; i++)
        {
            Engine.Wait(2.5f);   // a clip plays (and the one it chains); the next waits for a tap
            if (Find("CP_Epilogue(Clone)") == null) break;
            Send("CP_Epilogue(Clone)", "OnClick");
            taps++;
        }
        // Two clips wait for a tap.
        Assert.Equal(2, taps);
        Engine.Wait(1);
        Assert.Null(Find("CP_Epilogue(Clone)"));
        Assert.Equal(Localization.Get("91000401_Desc"), Text("Tutorial-Text(Clone)/labelDesc"));

        // Digging the stage out again does not replay the epilogue.
        GameApp.User.GetCurrentPlayerStage().SetDiggingComplete();
        Engine.Wait(0.5f);
        Assert.Null(Find("CP_Epilogue(Clone)"));
    }

    [Fact]
    public void BackgroundChecksReportSpeedHackTapMacroAndRefreshVersionInfo()
    {
        StandInAndroidDevice.Rooted = true;  // NativeAndroid: the Java helper finds the device rooted
        // Rooted only during the entry, and reset even if the entry fails.
        try { TestGame.EnterMain(); }
        finally { StandInAndroidDevice.Rooted = false; }
        var account = PlayFabServer.CurrentAccount;
        var info = Newtonsoft.Json.Linq.JObject.Parse(PlayFabServer.TitleData["_VersionInfo"]);
        // Title data is changed after entry, so only a later refresh can bring in 7.
        info["ForceUpdateVersionIOS"] = 7;
        PlayFabServer.TitleData["_VersionInfo"] = info.ToString();

        Time.timeScale = 2f;                 // NativeAndroid: a second played faster than real time
        Engine.Wait(2f);
        Time.timeScale = 1f;
        Assert.Equal(1, account.Stat("SpeedHackHour"));
        Assert.Equal(1, account.Stat("RootingPlayHour"));
        Assert.Contains(account.PlayFabId + ": Android device rooting", account.Reports);
        Assert.Equal(0, account.Stat("Input_Macro_Abuse"));

        Engine.Wait(60f);                    // TouchAnalystics' first ten-second window opens after a minute
        // 120 taps at one point, one per frame.
        for (int i = 0; i < 120; i++) Tap(500, 80);
        Engine.Wait(10f);
        Assert.Equal(1, account.Stat("Input_Macro_Abuse"));
        Assert.Contains(PlayFabServer.Events, e => e.EventName == "player_pattern_abuse");
        Assert.DoesNotContain(PlayFabServer.Events, e => e.EventName == "player_tapcount_abuse");   // 120 taps stay under 390
        Assert.Equal(7, VersionInfo.Instance.ForceUpdateVersionIOS);   // PlayFabHeartbeat, every ten seconds

        Assert.Null(GameApp.User.GetEventQuestByTID("7100002"));        // the rooted device's video: every 3 minutes
        // With the earlier waits, 2 + 60 + 10 + 110 s, over three minutes have passed since entry.
        Engine.Wait(110f);
        Assert.Equal(1, GameApp.User.GetEventQuestByTID("7100002").value);
    }

    [Fact]
    public void LogEventOfAPurchaseReachesTheEventLoggerOfTheMainScene()
    {
        TestGame.EnterMain();
        SROptions.Current.ClearTutorial();
        Engine.Wait(1);
        ServiceBase<EventService>.Instance.SendEvent(null, EventID.ShopOpen, new GameEventArgs { { "Category", "Gold" } });
        Engine.Wait(1);

        var console = System.Console.Out;
        var log = new System.IO.StringWriter();
        // Console output is captured, then restored in finally so later tests write to the real
        // console.
        System.Console.SetOut(log);
        try
        {
            Send("ShopGrid/3110002", "NotifyButtonClick");   // gold for 30 cookies
            Engine.Wait(1);
        }
        finally { System.Console.SetOut(console); }
        // FirebaseManager (GameMain) set its logger over the start's PlayFab one.
        Assert.Contains("[Firebase Analytics] player_buy_item {id=3110002, name=골드 주머니}", log.ToString());
        Assert.DoesNotContain(PlayFabServer.Events, e => e.EventName == "player_buy_item");
    }
}
