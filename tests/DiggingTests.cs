using DorroNo;
using UnityEngine;
using Xunit;

/// <summary>The digging loop in GameMain, driven as the start drives it.</summary>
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
        // Lets a second of game time pass on the saved state before the same folder is started
        // again.
        Engine.Wait(1f);
        TestGame.EnterMain(folder);
    }

    static void Tap(int count)
    {
        for (int i = 0; i < count; i++)
        {
            HedgehogTeam.EasyTouch.EasyTouch.SimulateTap(new Vector2(100, 100));
            // Each tap is followed by 0.1 s of game time, so 12 taps span 1.2 s.
            Engine.Wait(0.1f);
        }
    }

    static void DigToEnd()
    {
        // The 400-tap cap lets a stage that never completes fail at the assert instead of looping
        // forever.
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
        // Depth is 10 per brick index: brick 3 puts the player at depth 30.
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
        // A hit that breaks the ore passes through either condition.
        Assert.True(ore.CurrentHp < hp || ore.CurrentHp <= 0);
        Assert.True(GameApp.User.Hero.CurStamina < stamina);
    }

    [Fact]
    public void MinedOresLandInTheCargoAndAreLostWhenItIsFull()
    {
        Enter();
        var cargo = GameApp.User.Cargo;
        Tap(15);
        Assert.True(cargo.LoadingSize > 0);
        // At most five full runs of the stage; the loop stops as soon as the cargo is full.
        for (int i = 0; i < 5 && !cargo.IsFull(); i++)
        {
            DigToEnd();
            Send("Hud", "NotifyClickButtonRetryStage");
            Engine.Wait(1f);
        }
        Assert.Equal(cargo.LoadingMaxSize, cargo.LoadingSize);
        int brick = Stage.CurrentBrick.Index;
        // With a full cargo, digging still moves to later bricks, but the load stays at the
        // maximum, so those ores are lost.
        Tap(20);
        Assert.True(Stage.CurrentBrick.Index > brick);
        Assert.Equal(cargo.LoadingMaxSize, cargo.LoadingSize);
    }

    [Fact]
    public void AGroggyHeroGetsStaminaBackByTapsAndOverTime()
    {
        Enter();
        var hero = GameApp.User.Hero;
        hero.CurStamina = 0;
        // Zero stamina makes the hero groggy only after a frame has run.
        Engine.RunFrames(1);
        Assert.True(hero.IsGroggy);
        Tap(1);
        // One tap while groggy gives back at least 2% of the maximum.
        Assert.True(hero.CurStamina >= hero.MaxStamina * 0.02f);
        float after = hero.CurStamina;
        Engine.Wait(1.1f);
        // Over 1.1 s at least 10% of the maximum comes back, less 1 for rounding: with a maximum
        // of 100, at least after + 9.
        Assert.True(hero.CurStamina >= after + hero.MaxStamina * 0.1f - 1f);
    }

    [Fact]
    public void TheObstacleBrickDropsPuzzlePiecesAndTheBookOpensAtNine()
    {
        Enter();
        // The 200-tap cap keeps a stage with no obstacle brick from looping forever.
        for (int i = 0; i < 200 && !Stage.IsObstacleBrick; i++)
            Tap(1);
        Assert.True(Stage.IsObstacleBrick);
        // No pieces are owned before the obstacle brick is dug; all nine come when the stage ends,
        // and the book opens.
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

        // The first click opens stage 400002; the second moves to it.
        Send("Hud", "NotifyClickButtonTryNextStage");
        Assert.True(GameApp.User.FindPlayerStage(400002).IsOpened);
        Send("Hud", "NotifyClickButtonTryNextStage");
        Engine.Wait(1f);
        Assert.Equal(400002, GameApp.User.CurrentStageTID);
        Assert.Contains("currentStageIndex \"STAGE. 2\"", Program.Show());

        // The previous-stage swipe: the slider dragged past 80% and let go.
        var swipe = Object.FindObjectOfType<UCSwipeSlider>();
        swipe.slider.value = 0.9f;
        swipe.slider.onDragFinished();
        Engine.Wait(1f);
        Assert.Equal(400001, GameApp.User.CurrentStageTID);
    }

    [Fact]
    public void DynamiteClearsTheVisibleOresAndWithNoneLeftOffersTheShop()
    {
        Enter();
        // The player starts with no dynamite, so the first click offers a purchase, and "yes"
        // opens the shop.
        Assert.Equal(0, GameApp.User.UseItem.DynamiteCount);
        Assert.Null(Program.FindObject("PageShop"));
        Send("ButtonUseDynamite", "OnClick");
        Engine.Wait(0.5f);
        Send("CP_DlgMessageBox(Clone)", "ButtonYes_Click");
        Engine.Wait(0.5f);
        Assert.NotNull(Program.FindObject("PageShop"));
        Send("MainMenu", "Close");
        // One dynamite (item 1002) is added, and the next click uses it up, leaving 0.
        GameApp.User.AddItem(1002, 1);
        var brick = (PlayerOreBrick)Stage.CurrentBrick;
        Send("ButtonUseDynamite", "OnClick");
        Engine.Wait(0.5f);
        Assert.Equal(0, GameApp.User.UseItem.DynamiteCount);
        Assert.Empty(brick.GetVisibleOres());
    }

    [Fact]
    public void TheFeverPotionGivesStaminaAndThirtySecondsOfFever()
    {
        Enter();
        // At full stamina a tap gains nothing, so a fever seen here could not come from the
        // stamina bar.
        GameApp.User.Hero.CurStamina = GameApp.User.Hero.MaxStamina;
        Tap(1);
        Assert.False(Object.FindObjectOfType<GameUnit>().IsFeverTime);   // the fever meter is not the stamina bar
        GameApp.User.AddItem(1001, 3);
        // The potion gives at least 10 stamina: 50 becomes 60 or more.
        GameApp.User.Hero.CurStamina = 50;
        Send("ButtonUseFeverPotion", "OnClick");
        Engine.Wait(0.5f);
        // Three potions were added and one was used, leaving 2.
        Assert.Equal(2, GameApp.User.UseItem.FeverPotionCount);
        Assert.True(GameApp.User.Hero.CurStamina >= 60);
        Assert.True(Object.FindObjectOfType<GameUnit>().IsFeverTime);
        // 31 s outlasts the potion's 30 s fever.
        Engine.Wait(31f);
        Assert.False(Object.FindObjectOfType<GameUnit>().IsFeverTime);
        Send("ButtonUseFeverPotion", "OnClick");
        Send("ButtonUseFeverPotion", "OnClick");   // a second one during the fever adds 30 s: its "+30" rises and goes
        Assert.Contains("label \"+30\"", Program.Show());
        Engine.Wait(2f);
        // The floating "+30" object is gone within 2 s.
        Assert.Null(Program.FindObject("SCT(Clone)"));
    }

    [Fact]
    public void AFeverPotionUsedInTheHoldAfterTheCountdownStillAddsItsThirtySeconds()
    {
        Enter();
        GameApp.User.AddItem(1001, 2);
        Send("ButtonUseFeverPotion", "OnClick");
        Engine.Wait(30.3f);   // the 30 s have run out: the half-second hold before the fever ends
        // A value at or below zero means the countdown has run out.
        Assert.True(PlayerPrefs.GetFloat("ContinuousUsePotionValue") <= 0f);
        Send("ButtonUseFeverPotion", "OnClick");
        Engine.Wait(1f);
        Assert.Equal(0, GameApp.User.UseItem.FeverPotionCount);
        Assert.True(Object.FindObjectOfType<GameUnit>().IsFeverTime);
        Assert.True(PlayerPrefs.GetFloat("ContinuousUsePotionValue") > 0.9f);
    }

    [Fact]
    public void ThePowerCandyTriplesTheTapDamageForThirtySeconds()
    {
        Enter();
        GameApp.User.AddItem(1003, 2);
        Send("ButtonUseCandy", "OnClick");
        Engine.RunFrames(1);
        Assert.Equal(1, GameApp.User.UseItem.CandyCount);
        // The label shows the seconds left, just under 30 right after use.
        Assert.True(float.Parse(Object.FindObjectOfType<CandyController>().candyTimeLabel.text) > 29f);
        var brick = (PlayerOreBrick)Stage.CurrentBrick;
        brick.TryGetFocusedOre(out var ore);
        float hp = ore.CurrentHp;
        HedgehogTeam.EasyTouch.EasyTouch.SimulateTap(new Vector2(100, 100));
        // A candy tap takes 30 hp, floored at zero: hp 100 becomes 70, and hp 20 becomes 0.
        Assert.Equal(System.Math.Max(0f, hp - 30f), ore.CurrentHp);
        Send("ButtonUseCandy", "OnClick");   // a second one adds 30 s: its "+30" rises and goes
        Assert.Contains("label \"+30\"", Program.Show());
        Engine.Wait(2f);
        Assert.Null(Program.FindObject("SCT(Clone)"));
    }

    static void ToSecondStage()
    {
        DigToEnd();
        // The puzzle book opens after the stage ends and must be closed before the HUD buttons are
        // sent.
        Engine.Wait(1f);
        Send("CP_DlgPuzzleBook(Clone)", "NotifyCloseButton");
        // The first click opens stage 400002; the second moves to it.
        Send("Hud", "NotifyClickButtonTryNextStage");
        Send("Hud", "NotifyClickButtonTryNextStage");
        Engine.Wait(1f);
        Assert.Equal(400002, GameApp.User.CurrentStageTID);
    }

    [Fact]
    public void TheGasBrickFailsWhenTimeRunsOutAndARetryAdHalvesItsGas()
    {
        Enter();
        ToSecondStage();
        for (int i = 0; i < 300 && !Stage.IsGasBrick; i++)
            Tap(1);
        // On the second stage the gas brick is brick 7.
        Assert.Equal(7, Stage.CurrentBrick.Index);
        Assert.True(Stage.IsGasBrick);
        int gasIndex = Stage.CurrentBrick.Index;
        GameApp.User.Hero.CurStamina = GameApp.User.Hero.MaxStamina;   // stamina leaves the gas timer alone
        Engine.Wait(10f);
        // After 10 s about 20 s are left, so the timer starts near 30 s.
        Assert.InRange(((PlayerGasBrick)Stage.CurrentBrick).LastTime, 19f, 21f);
        Engine.Wait(22f);
        // After 32 s in all the timer has run out: the stage falls back one brick and repeats it.
        Assert.Equal(gasIndex - 1, Stage.CurrentBrick.Index);
        Assert.True(Stage.IsRepeatBrick);

        Send("Hud", "NotifyClickButtonRetryGas");
        Send("CP_DlgGasRetry(Clone)", "OnNotifyButtonReward");
        Engine.Wait(2f);
        var gas = (PlayerGasBrick)Stage.CurrentBrick;
        Assert.Equal(gasIndex, gas.Index);
        // The ad retry returns to the gas brick with at most half its hp.
        Assert.True(gas.CurrentHp <= gas.MaxHp / 2);
    }

    [Fact]
    public void ThePuzzleBookOpensTheNextStageWithAnAdAndItsReward()
    {
        Enter();
        DigToEnd();
        Engine.Wait(1f);
        var book = Object.FindObjectOfType<DlgPuzzleBook>();
        Assert.Equal(400002, book.TargetStageTID);
        Assert.NotNull(Program.FindObject("CP_DlgPuzzleBook(Clone)/cancel"));
        Send("CP_DlgPuzzleBook(Clone)/scroll", "MoveLeft");   // browsed back to stage 1, then right again
        Assert.Equal(400001, book.TargetStageTID);
        Send("CP_DlgPuzzleBook(Clone)/moveRight", "OnClick");
        Assert.Equal(400002, book.TargetStageTID);
        var items = GameApp.User.UseItem;
        // The reward is counted as one more of any of the three items.
        int before = items.FeverPotionCount + items.DynamiteCount + items.CandyCount;
        book.NotifyGoToNextStage();
        Engine.Wait(2f);
        Assert.True(GameApp.User.FindPlayerStage(400002).IsOpened);
        Assert.Equal(before + 1, items.FeverPotionCount + items.DynamiteCount + items.CandyCount);
    }

    [Fact]
    public void ATappedTreasureBoxGivesItsItem()
    {
        Enter();
        Engine.Wait(6f);   // the day's login-bonus reward pop-up opens and closes itself
        // The 300-tap cap keeps a stage with no box from looping forever.
        for (int i = 0; i < 300 && Object.FindObjectOfType<TreasureBox>() == null; i++)
            Tap(1);
        var box = Object.FindObjectOfType<TreasureBox>();
        Assert.NotNull(box);
        // A box gives gold, an item, a video-skip ticket or a relic piece (TreasureBoxData).
        System.Func<long> owned = () => GameApp.User.UseItem.FeverPotionCount + GameApp.User.UseItem.DynamiteCount
            + GameApp.User.UseItem.CandyCount + GameApp.User.UseItem.VideoAdSkipTicketCount + System.Linq.Enumerable.Sum(GameApp.User.Relics, r => r.Count);
        long items = owned();
        long money = GameApp.User.GameMoney;
        box.SendMessage("OnClick");
        Engine.Wait(5f);
        // The reward pop-up closes itself within 5 s.
        Assert.Null(Program.FindObject("CP_Reward_Popup(Clone)"));
        // Either reward kind passes: more owned items or more gold.
        Assert.True(owned() > items || GameApp.User.GameMoney > money);
    }

    [Fact]
    public void AMinedRankingCoinIsSentAndTheServerScoresIt()
    {
        Enter();
        var ranking = Object.FindObjectOfType<RankingManager>();
        // Up to ten runs of the stage, each retried when complete, until a ranking coin shows.
        for (int i = 0; i < 10 && Object.FindObjectOfType<RankingCoin>() == null; i++)
        {
            for (int j = 0; j < 400 && !Stage.IsDiggingComplete && Object.FindObjectOfType<RankingCoin>() == null; j++)
                Tap(1);
            if (Stage.IsDiggingComplete)
                Send("Hud", "NotifyClickButtonRetryStage");
            Engine.Wait(1f);
        }
        Assert.NotNull(Object.FindObjectOfType<RankingCoin>());
        // The game allows a ranking request 3 s of wall-clock time after the last one.
        System.Threading.Thread.Sleep(3100);
        for (int i = 0; i < 300 && Object.FindObjectOfType<RankingCoin>() != null; i++)
            Tap(1);
        Engine.Wait(1f);
        var me = ranking.RankingInfo.Me;
        Assert.True(me.Gold + me.Silver + me.Bronze >= 1);
        // Each coin scores its RankingCoinData OreScore: gold 100, silver 30, bronze 10.
        Assert.Equal(100 * me.Gold + 30 * me.Silver + 10 * me.Bronze, me.Score);
    }

    [Fact]
    public void TheUfoTappedOpensItsAdOffer()
    {
        Enter();
        // Up to 600 half-second waits: 300 s of game time.
        for (int i = 0; i < 600 && Program.FindObject("UFO") == null; i++)
            Engine.Wait(0.5f);
        var ufo = Program.FindObject("UFO");
        Assert.NotNull(ufo);
        // The tap lands at the centre of the screen.
        HedgehogTeam.EasyTouch.EasyTouch.SimulateTap(new Vector2(Screen.width / 2, Screen.height / 2));
        Engine.Wait(0.5f);
        Assert.Null(Program.FindObject("UFO"));
        long money = GameApp.User.GameMoney, cash = GameApp.User.Cash;
        Send("CP_DlgAdvertisement(Clone)", "OnNotifyButtonReward");
        Engine.Wait(3f);
        // The ad reward may be gold or cash, so either rise passes.
        Assert.True(GameApp.User.GameMoney > money || GameApp.User.Cash > cash);
    }
}
