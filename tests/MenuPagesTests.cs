using System.Linq;
using DataModel;
using DorroNo;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The menu pages of GameMain (jobs 29–40): each job runs through the page's own handler, as the
/// start's `send`/`click` reaches it.
/// </summary>
public class MenuPagesTests
{
    // Into GameMain as a new guest account: the title's own login, then its change of scene.
    static void EnterMain()
    {
        TestGame.Boot();
        Engine.Wait(6);
        var title = Object.FindObjectOfType<SceneGameTitle>();
        var login = title.GetComponent<PlayFabLogin>();
        title.StartCoroutine(login.LoginWithDeviceId((error, result) => { }, null, false));
        Engine.Wait(2);
        title.ChangeScene("GameMain", "FadeLoading");
        Engine.Wait(5);
        Assert.Equal("GameMain", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Probe()
    {
        EnterMain();
        System.Console.WriteLine(Program.Show());
    }
}
