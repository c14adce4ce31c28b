using System.Linq;
using DorroNo;
using PlayFab.Internal;
using UnityEngine;
using Xunit;

/// <summary>Options (sound, language, help), the tutorial, the epilogue and the background checks (issue 9).</summary>
public class OptionsTutorialTests
{
    static GameObject Find(string path) { return Program.FindObject(path); }
    static string Text(string path) { return Find(path).GetComponent<UILabel>().text; }
    static void Send(string path, string method, object arg = null)
    {
        if (arg == null) Find(path).SendMessage(method); else Find(path).SendMessage(method, arg);
        Engine.Wait(0.5f);
    }
    static void Tap(float x = 300, float y = 300)
    {
        HedgehogTeam.EasyTouch.EasyTouch.SimulateTap(new Vector2(x, y));
        Engine.RunFrames(1);
    }

    static void OpenOptions()
    {
        Send("Rule/Cargo", "OnNotifyTapCargo");   // the cargo on the screen opens the menu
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
        Send("CP_DlgSound(Clone)", "OnChangeMusic", "toggleBGM");

        Assert.Equal(1, PlayerPrefs.GetInt("MuteBackgroundMusic"));
        Assert.False(music.isPlaying);
        Send("CP_DlgSound(Clone)", "Close");
        Send("PageOption", "OpenDlgSound");
        Assert.False(Find("CP_DlgSound(Clone)/toggleBGM").GetComponent<UIToggle>().value);
        Assert.True(Find("CP_DlgSound(Clone)/toggleSFX").GetComponent<UIToggle>().value);
    }
}
