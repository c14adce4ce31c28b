using System.IO;
using DorroNo;
using DorroNo.External;
using PlayFab.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Issue 4: the start up to the main scene (boot, splash, terms, login, nickname, prologue) and the
/// account jobs around it (link, version checks, session, save, entry pop-ups, exit).
/// </summary>
public class StartAndAccountTests
{
    static T Open<T>() where T : Component { return Object.FindObjectOfType<T>(); }

    static void Send(string path, string method, string arg = null)
    {
        GameObject target = Program.FindObject(path);
        Assert.True(target != null, "no active " + path + "\n" + Program.Show());
        if (arg == null) target.SendMessage(method); else target.SendMessage(method, arg);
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

        Send("CP_DlgTerms(Clone)/toggleAgreement_1", "OnClick");
        Send("CP_DlgTerms(Clone)", "OnClickOK");
        Assert.Contains("ERR_NEED_USER_AGREEMENT", Program.Show());
        Assert.False(PlayerPrefs.HasKey("UserAgreementVersion"));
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
        string folder = TestGame.EnterMain(nickname: "Platformer", login: button);
        var account = PlayFabServer.CurrentAccount;
        Assert.Equal(platform, LoginHelper.GetLoginPlatform());
        Assert.Empty(account.AndroidDeviceIds);
        Assert.True(account.FacebookToken != null || account.CustomId != null);

        TestGame.EnterMain(folder);

        Assert.Equal(account.PlayFabId, PlayFabServer.CurrentPlayFabId);
        Assert.Equal("Platformer", GameApp.User.NickName);
        Assert.Single(PlayFabServer.Accounts);
    }


    static void AgreeTermsAndLogInAsGuest(string versionInfo = null)
    {
        TestGame.Boot();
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
        Assert.False(dialog.buttonFree.isEnabled);
        foreach (var (name, refusal) in new[] { ("", "INFO_NICK_CHANGE_ERR_2"), ("admin", "INFO_NICK_CHANGE_ERR_7"),
            ("dig ger", "INFO_NICK_CHANGE_ERR_4"), ("dig!ger", "INFO_NICK_CHANGE_ERR_6"), ("GoldDigger", "SYS_ERR_RESITERED_NICKNAME") })
        {
            TypeNickname(name);
            Assert.Contains(refusal, Program.Show());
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
        Assert.False(LoginHelper.HasSavedLoginData());
        Assert.Equal("GameTitle", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void InGameMainTheHeartbeatSeesAForcedUpdateAndSendsThePlayerBackToSplash()
    {
        TestGame.EnterMain();
        PlayFabServer.TitleData["_VersionInfo"] = Maintenance(-3, -2, forceUpdateVersion: 99);

        Engine.Wait(12);
        Assert.Contains("SYS_ERR_IS_NOT_LATEST_VERSION", Program.Show());
        Send("CP_DlgMessageBox(Clone)", "ButtonOK_Click");
        Engine.Wait(2);

        Assert.NotNull(Open<SceneSplash>());
    }
}
