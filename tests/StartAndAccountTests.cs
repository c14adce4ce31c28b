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
        Assert.True(target != null, "no active " + path);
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
}
