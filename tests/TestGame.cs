using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game in process as the start does, on a fresh data folder (or a given one, to start
/// the program a second time on the same data).
/// </summary>
public static class TestGame
{
    public static string Boot(string dataFolder = null)
    {
        // The last run's dialogs leave the game's static panel stack, and the run quits, so its
        // scripts unhook themselves from the static events.
        DorroNo.EzPanel.CloseAll();
        Engine.Quit();
        Engine.Reset();
        PlayFab.Internal.PlayFabServer.Reset();
        Engine.DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        // What a new process starts without: the login cookie read afresh (its file path is fixed at
        // the first use in this process, so a fresh run removes it) and Play Games not set up yet.
        const System.Reflection.BindingFlags statics = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
        var cookie = typeof(DorroNo.Cookie);
        cookie.GetField("mData", statics).SetValue(null, null);
        if (dataFolder == null)
            File.Delete((string)cookie.GetNestedType("CookieData", statics).GetField("FilePath").GetValue(null));
        typeof(DorroNo.External.GooglePlayLogin).GetField("mInited", statics).SetValue(null, false);
        // The data models' cached services (found once per process) belong to the last run.
        typeof(IDataSource).GetField("mDataService", statics).SetValue(null, null);
        typeof(IDataSource).GetField("mEventService", statics).SetValue(null, null);
        Engine.Boot(typeof(GameApp).Assembly);
        CoinSerf.PartnerServer.Install();
        Engine.RunFrames(1);
        return Engine.DataFolder;
    }

    /// <summary>
    /// Boots and gives the inputs a player gives the title (tap, terms OK, guest login, nickname,
    /// the prologue's taps) until "GameMain" is entered; returns the data folder. On a second start
    /// (same folder) the saved login and name make the title skip those steps. `login` is the title's
    /// login button (TapGuestLogin, TapFacebookLogin, TapTwitterLogin, TapGooglePlayLogin).
    /// </summary>
    public static string EnterMain(string dataFolder = null, string nickname = "Digger", string login = "TapGuestLogin")
    {
        string folder = Boot(dataFolder);
        PlayTitleToMain(nickname, login);
        return folder;
    }

    /// <summary>The title's inputs (see EnterMain) until "GameMain" is entered, in the running game.</summary>
    public static void PlayTitleToMain(string nickname = "Digger", string login = "TapGuestLogin")
    {
        for (int step = 0; step < 600 && UnityEngine.Object.FindObjectOfType<SceneGameMain>() == null; step++)
        {
            Engine.Wait(0.5f);
            if (Send("CP_DlgTerms(Clone)/toggleAgreement_1", "OnClick"))
            {
                Send("CP_DlgTerms(Clone)/toggleAgreement_2", "OnClick");
                Send("CP_DlgTerms(Clone)", "OnClickOK");
            }
            else if (Send("CP_DlgMessageBox(Clone)", "ButtonNo_Click")) { }   // guest warnings: stay a guest
            else if (Program.FindObject("CP_DlgNickName_Change(Clone)") is GameObject nick)
            {
                var dlg = nick.GetComponent<DlgChangeNick>();
                dlg.labelName.text = nickname;
                dlg.OnChangedInput(dlg.labelName);
                Send("CP_DlgNickName_Change(Clone)", "OnClickButton");
            }
            else if (Send("CP_Prologue(Clone)", "OnClick")) { }
            else if (Send("SceneGameTitle/loginButtonGroup", null))
                Send("SceneGameTitle", login);
            else if (Program.FindObject("SceneGameTitle") != null && Program.FindObject("NetWait(Clone)") == null)
            {
                HedgehogTeam.EasyTouch.EasyTouch.SimulateTap(new Vector2(100, 100));
                Engine.RunFrames(1);
            }
        }
        Engine.Wait(1);
    }

    // The start's `send`/`click`: a message to an active object; false when there is none.
    static bool Send(string path, string method)
    {
        GameObject target = Program.FindObject(path);
        if (target == null) return false;
        if (method != null)
        {
            target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
            Engine.RunFrames(1);
        }
        return true;
    }
}
