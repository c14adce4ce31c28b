using System.Collections.Generic;
using DorroNo;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

public class DiggingTests
{
    readonly ITestOutputHelper m_out;
    public DiggingTests(ITestOutputHelper o) { m_out = o; }

    // Until TestGame.EnterMain lands: log in past the title and change to GameMain.
    static void Enter()
    {
        TestGame.Boot();
        Engine.Wait(6f);
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest
        {
            CustomId = "dig-test", CreateAccount = true,
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams { GetUserData = true, GetUserVirtualCurrency = true, GetUserAccountInfo = true }
        }, r => GameApp.LoadUserData(r), e => { });
        Engine.RunFrames(5);
        Object.FindObjectOfType<XScene>().ChangeScene("GameMain", "FadeLoading");
        Engine.Wait(3f);
    }

    [Fact]
    public void Scratch()
    {
        Enter();
        var stage = GameApp.User.GetCurrentPlayerStage();
        for (int i = 0; i < 200 && !stage.IsDiggingComplete; i++)
        {
            System.Console.WriteLine("tapping " + i); HedgehogTeam.EasyTouch.EasyTouch.SimulateTap(new Vector2(100, 100));
            Engine.Wait(0.1f);
            System.Console.WriteLine($"tap {i}: brick {stage.CurrentBrick.Index} {stage.CurrentBrick.TypeName} depth {stage.CurrentDepth} cargo {GameApp.User.Cargo.LoadingSize} stamina {GameApp.User.Hero.CurStamina} t={Time.time}");
        }
        m_out.WriteLine($"end: brick {stage.CurrentBrick.Index} complete {stage.IsDiggingComplete} pieces {stage.OwningPuzzlePieces.Length} stars {stage.CollectedStarCount} cargo {GameApp.User.Cargo.LoadingSize}");
        m_out.WriteLine(Program.Show());
    }
}
