using System.Linq;
using DorroNo;
using UnityEngine;
using Xunit;

public class OptionsTutorialTests
{
    [Fact]
    public void Scratch()
    {
        TestGame.Boot();
        Engine.Wait(1);
        DlgSoundMute.Show();
        Engine.Wait(1);
        System.Console.WriteLine(Program.Show());
        Program.FindObject("toggleBGM").SendMessage("OnClick");
        Program.FindObject("CP_DlgSound(Clone)").SendMessage("OnChangeMusic", "toggleBGM");
        Engine.Wait(1);
        System.Console.WriteLine("mute=" + PlayerPrefs.GetInt("MuteBackgroundMusic", -1));
        Program.FindObject("CP_DlgSound(Clone)").SendMessage("Close");
        Engine.Wait(1);
        DlgLanguage.Show();
        Engine.Wait(1);
        System.Console.WriteLine(Program.Show());
        Program.FindObject("Us").SendMessage("OnClick");
        Program.FindObject("CP_DlgLanguage(Clone)").SendMessage("ToggleValueChanged", "Us");
        System.Console.WriteLine("lang=" + Localization.language + " " + Localization.Get("OK"));
        DlgHelp.Show();
        Engine.Wait(1);
        Program.FindObject("CP_DlgHelp(Clone)").SendMessage("OnNotifyRightButton");
        System.Console.WriteLine(Program.Show());
    }
}
