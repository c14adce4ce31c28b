using System.Collections.Generic;
using System.IO;
using DorroNo;
using DorroNo.External;
using PlayFab.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The start up to the main scene (boot, splash, terms, login, nickname, prologue) and the
/// account jobs around it (link, version checks, session, save, entry pop-ups, exit).
/// </summary>
public class StartAndAccountTests
{
    /// <summary>
    /// This returns null once a dialog has closed, and the tests rely on that to prove it closed.
    /// </summary>
    static T Open<T>() where T : Component { return Object.FindObjectOfType<T>(); }

    static void Send(string path, string method, string arg = null)
    {
        GameObject target = Program.FindObject(path);
        // On failure the message carries the scene dump.
        Assert.True(target != null, "no active " + path + "\n" + Program.Show());
        if (arg == null) target.SendMessage(method); else target.SendMessage(method, arg);
        // One frame lets the handler act before the assertions.
        Engine.RunFrames(1);
    }

    static void Tap()
    {
        HedgehogTeam.EasyTouch.EasyTouch.SimulateTap(new Vector2(100, 100));
        Engine.RunFrames(1);
    }

    [Fact]
    public void NewPlayerGoesFromTitleThroughLoginNicknameAndPrologueIntoGameMain()
    {
        TestGame.EnterMain(nickname: "Digger");

        Assert.Equal("GameMain", SceneManager.GetActiveScene().name);
        Assert.NotNull(Open<SceneGameMain>());
        Assert.Equal("Digger", GameApp.User.NickName);
        Assert.Equal("Digger", PlayFabServer.CurrentAccount.DisplayName);
        Assert.Contains(PlayFabServer.CurrentAccount.LastAndroidDeviceId, PlayFabServer.CurrentAccount.AndroidDeviceIds);
    }

    [Fact]
    public void SplashPlaysThenTheTitleLoadsThroughFadeLoading()
    {
        TestGame.Boot();
        Assert.NotNull(Open<SceneSplash>());

        // Six seconds covers the splash and the fade into GameTitle.
        Engine.Wait(6);

        Assert.Equal("GameTitle", SceneManager.GetActiveScene().name);
        Assert.Null(Open<FadeSceneLoader>());
        Assert.Null(Open<SceneSplash>());
    }

    [Fact]
    public void TermsNeedBothBoxesAndOkStoresTheAgreedVersionForTheLanguage()
    {
        TestGame.Boot();
        Engine.Wait(6);
        Tap();
        Assert.NotNull(Open<DlgTerms>());

        // Only one box is ticked, so OK must be refused and no version stored.
        Send("CP_DlgTerms(Clone)/toggleAgreement_1", "OnClick");
        Send("CP_DlgTerms(Clone)", "OnClickOK");
        Assert.Contains(Localization.Get("ERR_NEED_USER_AGREEMENT"), Program.Show());
        Assert.False(PlayerPrefs.HasKey("UserAgreementVersion"));
        // The refusal box has to be closed before the dialog takes input again.
        Send("CP_DlgMessageBox(Clone)", "ButtonOK_Click");

        Send("CP_DlgTerms(Clone)/toggleAgreement_2", "OnClick");
        Send("CP_DlgTerms(Clone)", "OnClickOK");
        Engine.Wait(1);

        Assert.Null(Open<DlgTerms>());
        Assert.Equal("Kr-3", PlayerPrefs.GetString("UserAgreementVersion"));
        Assert.False(DlgTerms.NeedAgreement());
    }

    [Theory]
    [InlineData("TapFacebookLogin", LoginPlatform.Facebook)]
    [InlineData("TapTwitterLogin", LoginPlatform.Twitter)]
    [InlineData("TapGooglePlayLogin", LoginPlatform.GooglePlay)]
    public void PlatformLoginCreatesItsAccountAndTheNextStartFindsIt(string button, LoginPlatform platform)
    {
        string folder = TestGame.Boot();
        // Storing the agreed version skips the terms dialog.
        PlayerPrefs.SetString("UserAgreementVersion", "Kr-3");   // the terms agreed before
        Engine.Wait(6);
        Tap();
        Assert.NotNull(Program.FindObject("SceneGameTitle/loginButtonGroup/grid/button" + platform));
        TestGame.PlayTitleToMain("Platformer", button);
        var account = PlayFabServer.CurrentAccount;
        Assert.Equal(platform, LoginHelper.GetLoginPlatform());
        // A platform login links no Android device id, unlike a guest login.
        Assert.Empty(account.AndroidDeviceIds);
        Assert.True(account.FacebookToken != null || account.CustomId != null);

        // Restarting from the same data folder must find that account, not create a second one.
        TestGame.EnterMain(folder);

        Assert.Equal(account.PlayFabId, PlayFabServer.CurrentPlayFabId);
        Assert.Equal("Platformer", GameApp.User.NickName);
        Assert.Single(PlayFabServer.Accounts);
    }


    [Fact]
    public void AGuestSavedByTheOldVersionLogsInWithoutChoosingAgain()
    {
        TestGame.Boot();
        // A login platform stored under the old key is read once and then removed. The platform
        // stays Reserved and the device id is linked, all without showing the choice again.
        PlayerPrefs.SetInt(PlayerPrefsID.LoginPlatformType, (int)LoginPlatform.Reserved);
        TestGame.PlayTitleToMain();

        Assert.NotNull(Open<SceneGameMain>());
        Assert.False(PlayerPrefs.HasKey(PlayerPrefsID.LoginPlatformType));
        Assert.Equal(LoginPlatform.Reserved, LoginHelper.GetLoginPlatform());
        Assert.NotEmpty(PlayFabServer.CurrentAccount.AndroidDeviceIds);
    }

    /// <summary>
    /// This ends with a second message box still open, which callers answer with Yes (link) or No
    /// (stay a guest).
    /// </summary>
    static void AgreeTermsAndLogInAsGuest(string versionInfo = null)
    {
        TestGame.Boot();
        // The title data is set before the title loads, so the login reads it.
        if (versionInfo != null)
            PlayFabServer.TitleData["_VersionInfo"] = versionInfo;
        Engine.Wait(6);
        Tap();
        Engine.Wait(1);
        Send("CP_DlgTerms(Clone)/toggleAgreement_1", "OnClick");
        Send("CP_DlgTerms(Clone)/toggleAgreement_2", "OnClick");
        Send("CP_DlgTerms(Clone)", "OnClickOK");
        Engine.Wait(1);
        Send("SceneGameTitle", "TapGuestLogin");
        Engine.Wait(1);
        // Declines the first guest question; three seconds later the guest warning is open.
        Send("CP_DlgMessageBox(Clone)", "ButtonNo_Click");
        Engine.Wait(3);
    }

    [Theory]
    [InlineData("TapFacebookLogin", LoginPlatform.Facebook)]
    [InlineData("TapTwitterLogin", LoginPlatform.Twitter)]
    public void GuestWhoChoosesToLinkKeepsTheAccountAndLogsInWithThePlatformNextTime(string button, LoginPlatform platform)
    {
        AgreeTermsAndLogInAsGuest();
        string guest = PlayFabServer.CurrentPlayFabId;
        Send("CP_DlgMessageBox(Clone)", "ButtonYes_Click");   // the guest warning: link an account
        Engine.Wait(1);

        Send("SceneGameTitle", button);
        Engine.Wait(3);

        Assert.Equal(platform, LoginHelper.GetLoginPlatform());
        var account = PlayFabServer.GetAccount(guest);
        Assert.True(account.FacebookToken != null || account.CustomId != null);
        Assert.NotNull(Open<DlgChangeNick>());

        string folder = Engine.DataFolder;
        TestGame.EnterMain(folder, "Linked");
        Assert.Equal(guest, PlayFabServer.CurrentPlayFabId);
        Assert.Single(PlayFabServer.Accounts);
    }

    static void TypeNickname(string name)
    {
        // The input value is set directly, so OnChangedInput is sent to refresh the dialog before
        // the click.
        Program.FindObject("CP_DlgNickName_Change(Clone)/input").GetComponent<UIInput>().value = name;
        Send("CP_DlgNickName_Change(Clone)", "OnChangedInput", "labelName");
        Send("CP_DlgNickName_Change(Clone)", "OnClickButton");
        Engine.Wait(1);
    }

    [Fact]
    public void FirstLoginNicknameRefusesEmptyBannedSpacedOddAndTakenNamesAndKeepsAValidOne()
    {
        AgreeTermsAndLogInAsGuest();
        Send("CP_DlgMessageBox(Clone)", "ButtonNo_Click");   // stay a guest
        Engine.Wait(3);
        var dialog = Open<DlgChangeNick>();

        TypeNickname("");
        // An empty name only disables the button; sending the click anyway still has to be
        // refused.
        Assert.False(dialog.buttonFree.isEnabled);
        // Each refused name must leave DisplayName unset, and its message box must be closed
        // before the next try.
        foreach (var (name, refusal) in new[] { ("", "INFO_NICK_CHANGE_ERR_2"), ("admin", "INFO_NICK_CHANGE_ERR_7"),
            ("dig ger", "INFO_NICK_CHANGE_ERR_4"), ("dig!ger", "INFO_NICK_CHANGE_ERR_6"), ("GoldDigger", "SYS_ERR_RESITERED_NICKNAME") })
        {
            TypeNickname(name);
            Assert.Contains(Localization.Get(refusal), Program.Show());
            Assert.Null(PlayFabServer.CurrentAccount.DisplayName);
            Send("CP_DlgMessageBox(Clone)", "ButtonOK_Click");
            Engine.Wait(1);
        }

        TypeNickname("Digger");

        Assert.Equal("Digger", PlayFabServer.CurrentAccount.DisplayName);
        Assert.Equal("Digger", GameApp.User.NickName);
        Assert.Null(Open<DlgChangeNick>());
        Assert.NotNull(Open<Prologue>());
    }

    /// <summary>
    /// This builds the _VersionInfo JSON with a window from fromHours to toHours around now. For
    /// example, (-1, 1) is running now and (-3, -2) has already ended.
    /// </summary>
    static string Maintenance(int fromHours, int toHours, int forceUpdateVersion = 1)
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(new
        {
            ForceUpdateVersionAOS = forceUpdateVersion,
            Maintenance = new { Began = System.DateTime.UtcNow.AddHours(fromHours), Ended = System.DateTime.UtcNow.AddHours(toHours) }
        });
    }

    [Fact]
    public void MaintenanceInTitleDataRefusesTheLoginAndShowsItsHours()
    {
        AgreeTermsAndLogInAsGuest(Maintenance(-1, 1));

        Assert.NotNull(Open<DlgMaintenance>());
        // A refused login keeps no login data.
        Assert.False(LoginHelper.HasSavedLoginData());
        Assert.Equal("GameTitle", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void UnreadableVersionInfoInTitleDataFailsTheLogin()
    {
        AgreeTermsAndLogInAsGuest("not json");

        Assert.Contains(Localization.Get("TEXT_AUTH_FAILED"), Program.Show());
        Assert.Null(Open<DlgChangeNick>());
        Assert.False(LoginHelper.HasSavedLoginData());
    }

    [Fact]
    public void InGameMainTheHeartbeatSeesAForcedUpdateAndSendsThePlayerBackToSplash()
    {
        TestGame.EnterMain();
        // The window has already ended, so only the forced version 99 applies.
        PlayFabServer.TitleData["_VersionInfo"] = Maintenance(-3, -2, forceUpdateVersion: 99);

        // Twelve seconds lets the heartbeat run and read the new title data.
        Engine.Wait(12);
        Assert.Contains(Localization.Get("SYS_ERR_IS_NOT_LATEST_VERSION"), Program.Show());
        Send("CP_DlgMessageBox(Clone)", "ButtonOK_Click");
        Engine.Wait(2);

        Assert.NotNull(Open<SceneSplash>());
    }

    [Theory]
    [InlineData("TapGuestLogin", true)]
    [InlineData("TapFacebookLogin", false)]
    public void SessionTicketIsRenewedByDeviceLoginOnlyForADeviceAccount(string login, bool renewed)
    {
        TestGame.EnterMain(login: login);
        var scene = Open<SceneGameMain>();
        var lastLogin = PlayFabServer.CurrentAccount.LastLogin;
        // Four hours of the session have passed.
        typeof(SceneGameMain).GetField("m_nextSessionTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(scene, System.DateTime.UtcNow.AddSeconds(-1));

        // Waiting 301 s lets the periodic session check run after the due time set above.
        Engine.Wait(301);

        // Only the guest login is renewed, which shows as a later LastLogin.
        Assert.Equal(renewed, PlayFabServer.CurrentAccount.LastLogin > lastLogin);
        Assert.Single(PlayFabServer.Accounts);
        Assert.Equal("GameMain", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AnExpiredSessionStopsTheGameUntilItsMessageReturnsToTheTitle()
    {
        TestGame.EnterMain();
        // 21 hours of the session have passed.
        typeof(SceneGameMain).GetField("m_maxSessionTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(Open<SceneGameMain>(), System.DateTime.UtcNow.AddSeconds(-1));

        Engine.Wait(301);
        // The game stays stopped until the message is answered, and the scale is back at 1
        // afterwards.
        Assert.Equal(0f, Time.timeScale);
        Send("CP_DlgMessageBox(Clone)", "ButtonOK_Click");
        Engine.Wait(5);

        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("GameTitle", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PauseUploadsTheSaveAHeldBackOneStaysEncryptedLocallyAndTheNextStartLoadsTheNewest()
    {
        string folder = TestGame.EnterMain();
        string temp = Path.Combine(Application.temporaryCachePath, "Temp.dat");
        GameApp.User.GameMoney = 4321;
        Engine.Pause(true);
        Engine.RunFrames(1);

        // The first pause uploads directly, so no temp file is written.
        Assert.False(File.Exists(temp));
        Assert.Contains("\"GameMoney\":4321", PlayFabServer.CurrentAccount.UserData["PlayerData"]);

        // Within 5 s of an upload the save is only written locally.
        Engine.Pause(false);
        GameApp.User.GameMoney = 5555;
        Engine.Pause(true);
        Engine.RunFrames(1);
        Assert.True(File.Exists(temp));
        // The held-back save is written encrypted, so even its field names must not show in plain
        // text.
        Assert.DoesNotContain("GameMoney", File.ReadAllText(temp));
        Assert.Contains("\"GameMoney\":4321", PlayFabServer.CurrentAccount.UserData["PlayerData"]);

        TestGame.EnterMain(folder);
        // The next start prefers the newer local save (5555) over the uploaded one (4321).
        Assert.Equal(5555, GameApp.User.GameMoney);
        Assert.Equal("Digger", GameApp.User.NickName);
    }

    [Fact]
    public void EnteringGameMainShowsTheWebNoticeOnceADay()
    {
        string folder = TestGame.EnterMain();
        Assert.NotNull(Open<UniWebView>());
        // Entry is not complete while the notice is open.
        Assert.False(Open<SceneGameMain>().IsEnterComplete);

        Send("WebView(Clone)", "Close");
        Engine.Wait(1);
        Assert.Null(Open<UniWebView>());
        Assert.True(Open<SceneGameMain>().IsEnterComplete);

        TestGame.EnterMain(folder);
        Assert.Null(Open<UniWebView>());
    }

    // A player past the tutorial, in GameMain, the day's web notice closed.
    static string EnterMainPastTheTutorial()
    {
        string folder = TestGame.EnterMain();
        Send("WebView(Clone)", "Close");
        SROptions.Current.ClearTutorial();
        Engine.Wait(1);
        return folder;
    }

    [Fact]
    public void ResumingAfterAnHourAwayRestartsThroughTheTitleWelcomesBackAndPaysTheOfflineReward()
    {
        EnterMainPastTheTutorial();
        Engine.Pause(true);
        // Recording the pause 90 minutes back makes the resume count as more than an hour away.
        UtcTimeTable.RecordTime("LastPausedTime", System.DateTime.UtcNow.AddMinutes(-90));
        Engine.Pause(false);
        Engine.Wait(1);
        Assert.NotNull(Open<SceneSplash>());

        // The server clock is moved on by the same 90 minutes, so the server agrees with the
        // recorded pause.
        PlayFabServer.ClockOffset = System.TimeSpan.FromMinutes(90);
        TestGame.PlayTitleToMain();

        var dialog = Open<DlgOfflineReward>();
        Assert.NotNull(dialog);
        long reward = long.Parse(dialog.gameMoneyLabel.text);
        Assert.True(reward > 0);
        long before = GameApp.User.GameMoney;
        Send("CP_Offline_Reward(Clone)", "OnClickOK");
        Engine.Wait(4);
        Assert.NotNull(Open<DlgDailyBonus>());   // the next entry pop-up, its day 1 paying 300
        // For example, with before 0 and reward 120, the money is 0 + 120 + 300 = 420.
        Assert.Equal(before + reward + 300, GameApp.User.GameMoney);
    }

    [Fact]
    public void TheFirstEntryOfTheDayOpensTheDailyBonusAndGrantsThatDayOnce()
    {
        string folder = EnterMainPastTheTutorial();

        // The daily bonus opens only once the tutorial is cleared, so this second entry is the
        // first one to show it.
        TestGame.EnterMain(folder);
        Assert.NotNull(Open<DlgDailyBonus>());
        Engine.Wait(1.5f);
        Assert.Contains("labelValue \"x300\"", Program.Show());   // the day's reward pop-up
        Assert.Equal(300, GameApp.User.GameMoney);   // day 1 of DailyBonusData: 300 gold
        Assert.Equal(1, PlayFabServer.CurrentAccount.DailyBonusIndex);

        // A third entry on the same day grants nothing more.
        TestGame.EnterMain(folder);
        Assert.Null(Open<DlgDailyBonus>());
        Assert.Equal(300, GameApp.User.GameMoney);
    }

    [Fact]
    public void EscapeAsksToExitAndOkSavesAndQuits()
    {
        TestGame.EnterMain();
        Send("WebView(Clone)", "Close");
        Engine.Wait(1);
        GameApp.User.GameMoney = 777;

        Engine.PressKey(KeyCode.Escape);
        Engine.Wait(1);
        Assert.NotNull(Open<DlgExitGame>());
        Send("CP_DlgEnd(Clone)", "ClickOK");
        // Two frames let the save upload before the quit is checked.
        Engine.RunFrames(2);

        Assert.True(Engine.QuitRequested);
        Assert.Contains("\"GameMoney\":777", PlayFabServer.CurrentAccount.UserData["PlayerData"]);
    }
}
