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

    // A player past the tutorial: the first start plays it to the end of its TIDs and saves, the
    // second start on the same data enters the main scene with it cleared.
    static void Enter()
    {
        string folder = TestGame.EnterMain();
        GameApp.User.CurrentTutorialTID = 9000012;
        GameApp.SaveUserData(true);
        Engine.Wait(1f);
        TestGame.EnterMain(folder);
    }

    [Fact]
    public void Scratch()
    {
        Enter();
        System.Console.WriteLine("cleared " + GameApp.User.IsClearTutorial());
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
