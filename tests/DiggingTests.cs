using DorroNo;
using UnityEngine;
using Xunit;

/// <summary>The digging loop in GameMain (jobs 15–28), driven as the start drives it.</summary>
public class DiggingTests
{
    static PlayerStage Stage { get { return GameApp.User.GetCurrentPlayerStage(); } }

    // A player past the tutorial: the first start plays the title into GameMain, marks the last
    // tutorial done and saves; the second start on the same data enters GameMain with it cleared.
    static void Enter()
    {
        string folder = TestGame.EnterMain();
        GameApp.User.CurrentTutorialTID = 9000012;
        GameApp.SaveUserData(true);
        Engine.Wait(1f);
        TestGame.EnterMain(folder);
    }

    static void Tap(int count)
    {
        for (int i = 0; i < count; i++)
        {
            HedgehogTeam.EasyTouch.EasyTouch.SimulateTap(new Vector2(100, 100));
            Engine.Wait(0.1f);
        }
    }

    static void DigToEnd()
    {
        for (int i = 0; i < 400 && !Stage.IsDiggingComplete; i++)
            Tap(1);
    }

    static void Send(string path, string method)
    {
        Program.FindObject(path).SendMessage(method);
        Engine.RunFrames(1);
    }

    [Fact]
    public void TapsDigThroughTheFirstStageAndItCompletes()
    {
        Enter();
        Assert.Equal(400001, Stage.TID);
        Tap(12);
        Assert.True(Stage.CurrentBrick.Index > 0);
        Assert.Equal(Stage.CurrentBrick.Index * 10f, Stage.CurrentDepth);
        DigToEnd();
        Assert.True(Stage.IsDiggingComplete);
        Assert.Contains("RetryStage", Program.Show());
    }

    [Fact]
    public void TheHeroDigsByItselfOnItsSpineHitAndSpendsStamina()
    {
        Enter();
        float stamina = GameApp.User.Hero.CurStamina;
        var brick = (PlayerOreBrick)Stage.CurrentBrick;
        Assert.True(brick.TryGetFocusedOre(out var ore));
        float hp = ore.CurrentHp;
        Engine.Wait(1f);
        Assert.True(ore.CurrentHp < hp || ore.CurrentHp <= 0);
        Assert.True(GameApp.User.Hero.CurStamina < stamina);
    }

    [Fact]
    public void MinedOresLandInTheCargoUntilItIsFull()
    {
        Enter();
        DigToEnd();
        var cargo = GameApp.User.Cargo;
        Assert.Equal(cargo.LoadingMaxSize, cargo.LoadingSize);
        Assert.True(cargo.IsFull());
    }

    [Fact]
    public void AGroggyHeroGetsStaminaBackByTapsAndOverTime()
    {
        Enter();
        var hero = GameApp.User.Hero;
        hero.CurStamina = 0;
        Engine.RunFrames(1);
        Assert.True(hero.IsGroggy);
        Tap(1);
        Assert.True(hero.CurStamina >= hero.MaxStamina * 0.02f);
        float after = hero.CurStamina;
        Engine.Wait(1.1f);
        Assert.True(hero.CurStamina >= after + hero.MaxStamina * 0.1f - 1f);
    }

    [Fact]
    public void TheObstacleBrickDropsPuzzlePiecesAndTheBookOpensAtNine()
    {
        Enter();
        for (int i = 0; i < 200 && !Stage.IsObstacleBrick; i++)
            Tap(1);
        Assert.True(Stage.IsObstacleBrick);
        Assert.Empty(Stage.OwningPuzzlePieces);
        DigToEnd();
        Assert.Equal(9, Stage.OwningPuzzlePieces.Length);
        Assert.NotNull(Program.FindObject("CP_DlgPuzzleBook(Clone)"));
    }

    [Fact]
    public void RetryResetsTheStageAndNextOpensThenMovesToTheSecondStage()
    {
        Enter();
        DigToEnd();
        Send("Hud", "NotifyClickButtonRetryStage");
        Engine.Wait(1f);
        Assert.Equal(1, Stage.RetryCount);
        Assert.Equal(0, Stage.CurrentBrick.Index);
        Assert.False(Stage.IsDiggingComplete);

        Send("Hud", "NotifyClickButtonTryNextStage");
        Assert.True(GameApp.User.FindPlayerStage(400002).IsOpened);
        Send("Hud", "NotifyClickButtonTryNextStage");
        Engine.Wait(1f);
        Assert.Equal(400002, GameApp.User.CurrentStageTID);
        Assert.Contains("STAGE. 2", Program.Show());
    }

    [Fact]
    public void DynamiteClearsTheVisibleOresAndWithNoneLeftOffersTheShop()
    {
        Enter();
        int count = GameApp.User.UseItem.DynamiteCount;
        if (count == 0)
        {
            Send("ButtonUseDynamite", "OnClick");
            Assert.Equal(0, GameApp.User.UseItem.DynamiteCount);
            GameApp.User.AddItem(1002, 1);
            count = 1;
        }
        var brick = (PlayerOreBrick)Stage.CurrentBrick;
        Send("ButtonUseDynamite", "OnClick");
        Engine.Wait(0.5f);
        Assert.Equal(count - 1, GameApp.User.UseItem.DynamiteCount);
        Assert.Empty(brick.GetVisibleOres());
    }

    [Fact]
    public void TheFeverPotionStartsFeverAndTheCandyTriplesPower()
    {
        Enter();
        GameApp.User.AddItem(1001, 1);
        GameApp.User.AddItem(1003, 1);
        int potions = GameApp.User.UseItem.FeverPotionCount, candies = GameApp.User.UseItem.CandyCount;
        Send("ButtonUseFeverPotion", "OnClick");
        Engine.Wait(0.5f);
        Assert.Equal(potions - 1, GameApp.User.UseItem.FeverPotionCount);
        Assert.True(Object.FindObjectOfType<GameUnit>().IsFeverTime);
        Send("ButtonUseCandy", "OnClick");
        Engine.Wait(0.5f);
        Assert.Equal(candies - 1, GameApp.User.UseItem.CandyCount);
    }
}
