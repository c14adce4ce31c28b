using System.Linq;
using DataModel;
using DorroNo;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The menu pages of GameMain: each job runs through the page's own handler, reached
/// as the start's `send`/`click` reaches it.
/// </summary>
public class MenuPagesTests
{
    // Into GameMain as a new guest account, through the title as a player goes.
    static void EnterMain()
    {
        // A new guest account with a fresh save, entered through the title screen.
        TestGame.EnterMain();
        Assert.Equal("GameMain", SceneManager.GetActiveScene().name);
    }

    // The start's `send <path> <method>`.
    static void Send(string path, string method)
    {
        // Fails with the path in the message when no active object matches, instead of a null
        // reference inside SendMessage.
        var target = Program.FindObject(path);
        Assert.True(target != null, "no active " + path);
        target.SendMessage(method);
        // One frame, so the checks that follow see the frame after the handler ran.
        Engine.RunFrames(1);
    }

    // The message box that a refusal shows, read and closed.
    static string TakeMessage()
    {
        // The newest box is read. Null means no refusal was shown, and callers compare that
        // against the expected text.
        var box = Object.FindObjectsOfType<DlgMessageBox>().LastOrDefault();
        if (box == null) return null;
        string text = box.TextLabel.text;
        // Closed, so a later TakeMessage does not read this same box again.
        box.Close();
        Engine.Wait(1);
        return text;
    }

    /// <summary>
    /// Opens the main menu at the given page. The cargo tap already lands on page 2, so Open is
    /// called only for the other pages.
    /// </summary>
    static void OpenMenu(int page)
    {
        Send("Rule/Cargo", "OnNotifyTapCargo");
        if (page != 2) Object.FindObjectOfType<DlgMainMenu>().Open(page);
        Engine.Wait(1);
    }

    [Fact]
    public void CargoTapOpensMenuAndReadyCargoUpgradeLightsItsNotice()
    {
        EnterMain();
        Send("Rule/Cargo", "OnNotifyTapCargo");
        var menu = Object.FindObjectOfType<DlgMainMenu>();
        Assert.True(menu.gameObject.activeSelf);
        Assert.Equal(2, menu.pageIndex);
        // Off while the cargo holds none of the gold and ores set below.
        Assert.False(GameApp.User.IsNoticeEnabled(NoticeItem.ReadyToUpgradeCargo));
        GameApp.User.Cargo.UsedCargoTID = 300002;   // the next cargo: 150 gold, 5 coal, 3 copper
        // The cargo's room is set before AddOre, so the ores below have space.
        GameApp.User.Cargo.LoadingMaxSize = 40;
        GameApp.User.Cargo.AddOre(700001, 5);
        GameApp.User.Cargo.AddOre(700002, 3);
        GameApp.User.GameMoney = 150;
        // One frame for the notice to be checked against the new gold and ores.
        Engine.RunFrames(1);
        Assert.True(GameApp.User.IsNoticeEnabled(NoticeItem.ReadyToUpgradeCargo));
        // The mark shows on the cargo's tab only.
        Assert.Contains("TabMark2", Program.Show());
        Assert.DoesNotContain("TabMark1", Program.Show());
        // 10 gold is under the 150 the upgrade needs, so the notice goes off again.
        GameApp.User.GameMoney = 10;
        Engine.RunFrames(1);
        Assert.False(GameApp.User.IsNoticeEnabled(NoticeItem.ReadyToUpgradeCargo));
        Assert.DoesNotContain("TabMark2", Program.Show());
        menu.Close();
        Assert.False(menu.gameObject.activeSelf);
        Send("Hud/ButtonMenu", "OnClick");   // the HUD's menu button opens it too
        Assert.True(menu.gameObject.activeSelf);
    }

    [Fact]
    public void SellOneOreThenAllButTheUpgradeMaterials()
    {
        EnterMain();
        var cargo = GameApp.User.Cargo;
        cargo.LoadingMaxSize = 100;
        cargo.AddOre(700001, 10);    // 3 gold each
        cargo.AddOre(700002, 6);     // 4 gold each
        OpenMenu(2);
        var panel = Object.FindObjectsOfType<UCPanelOre>().First(p => p.OreTID == 700001);
        // 10 coal at 3 gold each.
        Assert.Equal(30L, panel.SellPrice);
        panel.OnNotifyButtonSell();
        Engine.RunFrames(1);
        Assert.Equal(30L, GameApp.User.GameMoney);
        Assert.Equal(0, cargo.GetOresCountByTID(700001));

        // Drill level 2 → 3 needs 5 of 700001 and 2 of 700002; the next cargo needs 0 ores.
        GameApp.User.Drill.Level = 2;
        // Refilled to 10, beside the 6 of 700002 still aboard.
        cargo.AddOre(700001, 10);
        Send("UCPanelUsingCargo", "OnNotifyOpenDlgSellingOres");
        // Keeps 5 of 700001 and 2 of 700002, and sells 5 and 4 of them: 5·3 + 4·4 = 31 gold.
        Send("CP_DlgOreSell(Clone)", "OnNotifySellAllOresExceptMaterial");
        Engine.Wait(1);
        Assert.Equal(5, cargo.GetOresCountByTID(700001));
        Assert.Equal(2, cargo.GetOresCountByTID(700002));
        Assert.Equal(30L + 5 * 3 + 4 * 4, GameApp.User.GameMoney);

        Send("UCPanelUsingCargo", "OnNotifyOpenDlgSellingOres");
        // Sells what was kept: 5·3 + 2·4 = 23 gold, and the cargo is left empty.
        Send("CP_DlgOreSell(Clone)", "OnNotifySellAllOres");
        Engine.Wait(1);
        Assert.Equal(0, cargo.LoadingSize);
        Assert.Equal(30L + 31 + 15 + 8, GameApp.User.GameMoney);
    }

    [Fact]
    public void MaterialsKeptFromASaleAddUpWhenDrillAndCargoNeedTheSameOre()
    {
        EnterMain();
        var cargo = GameApp.User.Cargo;
        GameApp.User.Drill.Level = 2;          // level 3: 5 coal, 2 copper
        cargo.UsedCargoTID = 300002;           // cargo 3: 5 coal, 3 copper
        cargo.LoadingMaxSize = 100;
        // Kept are the sums of both needs: 5 + 5 = 10 coal and 2 + 3 = 5 copper.
        cargo.AddOre(700001, 12);
        cargo.AddOre(700002, 4);
        OpenMenu(2);

        Send("UCPanelUsingCargo", "OnNotifyOpenDlgSellingOres");
        Object.FindObjectOfType<DlgSellOres>().Close();      // closed without a choice: nothing is sold
        Engine.Wait(1);
        // 12 + 4 ores, all still aboard.
        Assert.Equal(16, cargo.LoadingSize);

        Send("UCPanelUsingCargo", "OnNotifyOpenDlgSellingOres");
        Send("CP_DlgOreSell(Clone)", "OnNotifySellAllOresExceptMaterial");
        Engine.Wait(1);
        // 12 - 10 = 2 coal sold, at 3 gold each.
        Assert.Equal(10, cargo.GetOresCountByTID(700001));
        Assert.Equal(4, cargo.GetOresCountByTID(700002));  // fewer than the 5 kept: none sold
        Assert.Equal(2L * 3, GameApp.User.GameMoney);
    }

    // The debug panel's FreeLevelUp for the level-ups given; the flag is static, so it is
    // switched off again for the next test.
    static void WithFreeLevelUp(System.Action levelUps)
    {
        // Opens the debug panel; the option below sets the static flag.
        Send("SRDebugger", "OnClick");
        Send("SRDebugger/Options/PlayerData/FreeLevelUp", "OnClick");
        try
        {
            levelUps();
        }
        finally
        {
            // Reset in finally, so a failed assertion inside levelUps cannot leave upgrades free
            // for later tests.
            SROptions.kFreeLevelUp = false;
        }
    }

    [Fact]
    public void CargoUpgradeIsRefusedWithoutGoldThenPaid()
    {
        EnterMain();
        OpenMenu(2);
        // Taken before the upgrades. The notice turns on only at the cap.
        var maxNotice = Object.FindObjectOfType<UCPanelNextCargo>().MaxNotice;
        Assert.False(maxNotice.activeSelf);
        // One under the 50 gold the first upgrade costs (60 - 10 below).
        GameApp.User.GameMoney = 49;
        Send("UCPanelNextCargo", "OnNotifyUpgrade");
        Assert.Equal(Localization.Get("SYS_ERR_GOLD"), TakeMessage());
        // A refusal leaves the starting cargo in place.
        Assert.Equal(300001, GameApp.User.Cargo.UsedCargoTID);

        GameApp.User.GameMoney = 60;
        Send("UCPanelNextCargo", "OnNotifyUpgrade");
        Assert.Equal(300002, GameApp.User.Cargo.UsedCargoTID);
        Assert.Equal(40, GameApp.User.Cargo.LoadingMaxSize);
        Assert.Equal(10L, GameApp.User.GameMoney);

        // FreeLevelUp takes the cargo past 300005 to the panel's cap, 300030.
        WithFreeLevelUp(() =>
        {
            // 300002 plus 28 upgrades reaches 300030. The 29th upgrade is refused with the
            // max-level message.
            for (int i = 0; i < 29; i++)
                Send("UCPanelNextCargo", "OnNotifyUpgrade");
        });
        Assert.Equal(Localization.Get("SYS_ERR_MAX_LEVEL"), TakeMessage());
        Assert.Equal(300030, GameApp.User.Cargo.UsedCargoTID);
        Assert.Equal(110000, GameApp.User.Cargo.LoadingMaxSize);
        Assert.True(maxNotice.activeSelf);
        Assert.Equal("화물 열차 26", Program.FindObject("UCPanelUsingCargoLabelCargoName").GetComponent<UILabel>().text);
    }

    [Fact]
    public void DrillLevelUpIsRefusedWithoutGoldOrOresThenPaid()
    {
        string folder = TestGame.EnterMain();
        OpenMenu(1);
        // One under the 30 gold that level 2 costs (1000 - 970 below).
        GameApp.User.GameMoney = 29;
        Send("PageDrill", "OnNotifyLevelUp");
        Assert.Equal(Localization.Get("SYS_ERR_GOLD"), TakeMessage());
        Assert.Equal(1, GameApp.User.Drill.Level);

        GameApp.User.GameMoney = 1000;
        Send("PageDrill", "OnNotifyLevelUp");
        Assert.Equal(2, GameApp.User.Drill.Level);
        Assert.Equal(970L, GameApp.User.GameMoney);

        Send("PageDrill", "OnNotifyLevelUp");     // level 3 wants 5 coal and 2 copper
        Assert.Equal(Localization.Get("SYS_ERR_ORE"), TakeMessage());
        Assert.Equal(2, GameApp.User.Drill.Level);

        // The debug option FreeLevelUp takes the drill past level 20; on the next start
        // (tutorial cleared) the hero digs with it.
        WithFreeLevelUp(() =>
        {
            // Cleared, so the restart below does not run the tutorial.
            Send("SRDebugger/Options/PlayerData/ClearTutorial", "OnClick");
            // Set straight to 20, so a single free level-up passes level 20.
            GameApp.User.Drill.Level = 20;
            Send("PageDrill", "OnNotifyLevelUp");
        });
        Assert.Equal(21, GameApp.User.Drill.Level);
        // The page shows the level after the current one: level 21 shows Lv.22.
        Assert.Equal("Lv.22", Program.FindObject("PageDrill/LabelNextLevel").GetComponent<UILabel>().text);
        Assert.Equal("드릴 데미지", Program.FindObject("PageDrill/DrillNextAbilityName").GetComponent<UILabel>().text);
        // Saved, then restarted from the same folder, so the drill level comes from the save.
        GameApp.SaveUserData(true);
        Engine.Wait(1f);
        TestGame.EnterMain(folder);
        var brick = (PlayerOreBrick)GameApp.User.GetCurrentPlayerStage().CurrentBrick;
        Assert.True(brick.TryGetFocusedOre(out var ore));
        float hp = ore.CurrentHp;
        Engine.Wait(1f);
        // Either the focused ore lost health within a second, or it was already broken.
        Assert.True(ore.CurrentHp < hp || ore.CurrentHp <= 0);
    }

    [Fact]
    public void HeroLevelUpIsRefusedWithoutGoldThenPaid()
    {
        EnterMain();
        OpenMenu(0);
        // The price is read from the hero data, so the test follows the sheet's value.
        long cost = XGameApp.FindService<DataService>().Find<HeroData>(110001).LevelUpCost;
        GameApp.User.GameMoney = cost - 1;
        Send("Hero", "OnNotifyButtonLevelUp");
        Assert.Equal(Localization.Get("SYS_ERR_GOLD"), TakeMessage());
        Assert.Equal(1, GameApp.User.Hero.Level);

        GameApp.User.GameMoney = cost;
        Send("Hero", "OnNotifyButtonLevelUp");
        Assert.Equal(2, GameApp.User.Hero.Level);
        // Paying exactly the cost leaves nothing.
        Assert.Equal(0L, GameApp.User.GameMoney);
    }

    // Stage 2, whose helper is unit 100002 (3 stars to exchange).
    static PlayerSpecialUnit ToStageTwo()
    {
        GameApp.User.CurrentStageTID = 400002;
        // A frame for the stage change before its helper is looked up.
        Engine.RunFrames(1);
        return GameApp.User.FindPlayerSpecialUnit(100002);
    }

    [Fact]
    public void StarsBuyTheHelperThenLevelItUpWhileStarsLast()
    {
        EnterMain();
        var unit = ToStageTwo();
        OpenMenu(0);
        // Exactly the 3 stars the exchange costs, so none are left for a level-up.
        GameApp.User.GetCurrentPlayerStage().AddStar(3);
        Send("PageUnit", "TapButtonExchange");
        Assert.True(unit.IsExchanged);
        Assert.Equal(0, GameApp.User.GetCurrentPlayerStage().CollectedStarCount);

        Send("SpecialUnit", "OnNotifyButtonLevelUp");
        Assert.Equal(Localization.Get("SYS_ERR_STAR"), TakeMessage());
        Assert.Equal(1, unit.Level);

        // With 5 stars, level 2 is paid and at least one star is spent.
        GameApp.User.GetCurrentPlayerStage().AddStar(5);
        Send("SpecialUnit", "OnNotifyButtonLevelUp");
        Assert.Equal(2, unit.Level);
        Assert.True(GameApp.User.GetCurrentPlayerStage().CollectedStarCount < 5);
    }

    [Fact]
    public void HelperMissionIsAcceptedStoppedThenCompletedThroughTheServer()
    {
        EnterMain();
        var unit = ToStageTwo();
        GameApp.User.GetCurrentPlayerStage().AddStar(3);
        OpenMenu(0);
        Send("PageUnit", "TapButtonExchange");
        // The menu is closed, so the helper on the stage can be clicked.
        Object.FindObjectOfType<DlgMainMenu>().Close();

        Send("UnitStageSpecial", "NotifyButtonClick");
        Engine.Wait(1);
        Send("CP_DlgMission(Clone)/missionSelect/ItemOre", "AcceptMission");
        Engine.Wait(1);
        // State and MissionType are ints, so the enums are cast to compare.
        Assert.Equal((int)SpecialUnitState.SEARCHING, unit.State);
        Assert.Equal((int)MissionType.Ore, unit.MissionType);

        Send("CP_DlgMission(Clone)/missionProgressing", "OnNotifyStopButton");
        // Stopping asks for confirmation; the newest box's Yes confirms it.
        Object.FindObjectsOfType<DlgMessageBox>().Last().ButtonYes_Click();
        Engine.Wait(1);
        Assert.Equal((int)SpecialUnitState.WAIT_FOR_SEARCHING, unit.State);

        Send("UnitStageSpecial", "NotifyButtonClick");
        Engine.Wait(1);
        Send("CP_DlgMission(Clone)/missionSelect/ItemStar", "AcceptMission");
        Engine.Wait(1);
        Send("CP_DlgMission(Clone)/missionProgressing", "OnNotifyContinueButton");
        Engine.Wait(1);
        // The star mission takes two minutes: its start is put back, as if they had passed.
        UtcTimeTable.RecordTime("SpecialUnitMissionStartTime100002", System.DateTime.UtcNow.AddMinutes(-3));
        Engine.Wait(2);
        Assert.Equal((int)SpecialUnitState.FINISH_SEARCHING, unit.State);

        int stars = GameApp.User.GetCurrentPlayerStage().CollectedStarCount;
        Send("UnitStageSpecial", "NotifyButtonClick");
        Engine.Wait(1);
        Send("CP_DlgMission(Clone)/missionComplete", "Receive");
        Engine.Wait(1);
        // Collecting the reward adds stars, and the helper goes back to waiting for a mission.
        Assert.True(GameApp.User.GetCurrentPlayerStage().CollectedStarCount > stars);
        Assert.Equal((int)SpecialUnitState.WAIT_FOR_SEARCHING, unit.State);
    }

    // Cookies are the server's: the account is credited there, then the game syncs its balance.
    static void GiveCookies(int count)
    {
        // CK is the server-side cookie balance. SyncCash pulls it into GameApp.User.Cash.
        PlayFab.Internal.PlayFabServer.CurrentAccount.CK = count;
        GameApp.User.ServerData.SyncCash();
        Engine.Wait(1);
        Assert.Equal(count, GameApp.User.Cash);
    }

    [Fact]
    public void PetIsBoughtWithCookiesThenUsedHiddenAndItsAbilitySwitchedOff()
    {
        EnterMain();
        OpenMenu(4);
        var page = Object.FindObjectOfType<PagePet>();
        Program.FindObject("PagePet").SendMessage("SetDataSource", 500005);   // 1200 cookies, auto fever potion
        Send("PagePet", "OnNotifyButtonBuy");
        // The guest has no cookies yet.
        Assert.Equal(Localization.Get("SYS_ERR_COOKIE"), TakeMessage());
        Assert.False(GameApp.User.FindPlayerPet(500005).IsOwned);

        GiveCookies(1700);
        Send("PagePet", "OnNotifyButtonBuy");
        Engine.Wait(1);
        // The purchase shows a message, which is closed before the checks.
        TakeMessage();
        var pet = GameApp.User.FindPlayerPet(500005);
        Assert.True(pet.IsOwned);
        Assert.Equal(500005, GameApp.User.ActivePetTID);
        // 1700 - 1200 = 500, both on the server and in the synced cash.
        Assert.Equal(500, PlayFab.Internal.PlayFabServer.CurrentAccount.CK);
        Assert.Equal(500, GameApp.User.Cash);

        page.toggleActiveAbility.value = false;
        // The handler is called with the toggle, as its click would call it.
        page.OnToggleActiveAbility(page.toggleActiveAbility);
        Assert.True(pet.AbilityOff);

        Program.FindObject("PagePet").SendMessage("SetDataSource", 500001);
        Send("PagePet", "OnNotifyButtonBuy");
        Engine.Wait(1);
        TakeMessage();
        // Buying 500001 makes it the active pet.
        Assert.Equal(500001, GameApp.User.ActivePetTID);
        UnitPet[] FieldPets() => Object.FindObjectOfType<PetManager>().GetComponentsInChildren<UnitPet>();
        // One UnitPet under the PetManager.
        Assert.Single(FieldPets());                      // the first pet now walks beside the hero
        // Back to pet 500005, whose visibility the toggle below sets.
        Program.FindObject("PagePet").SendMessage("SetDataSource", 500005);
        page.toggleVisible.value = false;
        page.OnToggleVisible(page.toggleVisible);
        Engine.RunFrames(1);
        Assert.False(pet.Visible);
        Assert.Empty(FieldPets());
        // Using the hidden pet makes it active and shows it again.
        Send("PagePet", "OnNotifyButtonUsing");
        Assert.Equal(500005, GameApp.User.ActivePetTID);
        Assert.True(pet.Visible);
    }

    [Fact]
    public void SkinIsBoughtWithCookiesAndWornOnceTheyCoverItsPrice()
    {
        EnterMain();
        OpenMenu(0);
        Send("Hero", "OnNotifyButtonSkin");
        Engine.Wait(1);
        var shop = Object.FindObjectOfType<DlgSkinShop>();
        Assert.Equal(140002, shop.SelectedSkin.TID);      // 500 cookies
        Send("CP_DlgSkin(Clone)", "BuySelectedSkin");
        // The guest has no cookies yet.
        Assert.Equal(Localization.Get("SYS_ERR_COOKIE"), TakeMessage());
        Assert.False(GameApp.User.Hero.HasSkin(140002));

        GiveCookies(700);
        Send("CP_DlgSkin(Clone)", "BuySelectedSkin");
        Engine.Wait(1);
        TakeMessage();
        Assert.True(GameApp.User.Hero.HasSkin(140002));
        Assert.Equal(140002, GameApp.User.Hero.UsingSkinTID);
        // 700 - 500 = 200 left on the server.
        Assert.Equal(200, PlayFab.Internal.PlayFabServer.CurrentAccount.CK);
    }

    // The reward popup, closed as its button does (its closing pays what it shows).
    static void ClosePopup()
    {
        Engine.Wait(1);
        Object.FindObjectsOfType<ShopRewardPopup>().Last().Close();
        Engine.Wait(1);
    }

    [Fact]
    public void HeroLevelsClearTheirQuestAndTheRewardPaysGoldOnce()
    {
        EnterMain();
        OpenMenu(0);
        var quest = GameApp.User.FindPlayerQuest((int)QuestKind.LEVEL_UP_HERO);
        GameApp.User.GameMoney = 100000;
        Send("Hero", "OnNotifyButtonLevelUp");       // level 2 clears "hero level 2"
        Assert.True(quest.isClear);
        Send("Hero", "OnNotifyButtonLevelUp");       // level 3 already meets the quest's next level

        OpenMenu(3);
        long gold = GameApp.User.GameMoney;
        // m_tid is private, so it is read by reflection to find this quest's panel.
        var tid = typeof(UCPanelQuest).GetField("m_tid", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var panel = Object.FindObjectsOfType<UCPanelQuest>().Single(p => (int)tid.GetValue(p) == quest.TID);
        panel.OnNotifyReward();
        ClosePopup();
        // The first level's reward is 300 gold.
        Assert.Equal(gold + 300, GameApp.User.GameMoney);
        Assert.Equal(2, quest.Level);
        Assert.True(quest.isClear);                  // the reward re-checked the next level
    }

    [Fact]
    public void RelicPaysCookiesFirstThenGold()
    {
        EnterMain();
        ToStageTwo();
        GameApp.User.AddItem(1010001, 1);      // a relic is found one at a time
        GameApp.User.AddItem(1010001, 1);
        OpenMenu(3);
        UCPanelRelic Panel() => Object.FindObjectsOfType<UCPanelRelic>().Single(p => p.LocalizeName.key == "1010001-Name");
        int cookies = GameApp.User.Cash;
        Panel().OnNotifyButtonReward();
        Engine.Wait(1);
        ClosePopup();
        // The first reward pays 10 cookies through the server.
        Assert.Equal(cookies + 10, PlayFab.Internal.PlayFabServer.CurrentAccount.CK);
        Assert.Equal(cookies + 10, GameApp.User.Cash);
        Assert.Equal(1, GameApp.User.FindPlayerRelic(1010001).Count);
        Assert.Equal("1", Panel().LabelRelicCount.text);      // the row shows the count left

        long gold = GameApp.User.GameMoney;
        Panel().OnNotifyButtonReward();
        ClosePopup();
        // The second reward pays 200 gold and uses up the last relic.
        Assert.Equal(gold + 200, GameApp.User.GameMoney);
        Assert.Equal(0, GameApp.User.FindPlayerRelic(1010001).Count);
    }

    [Fact]
    public void EventQuestIsClaimedOnlyOnceItsCountIsReached()
    {
        EnterMain();
        OpenMenu(3);
        var tid = typeof(UCPanelEvent).GetField("m_tid", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        UCPanelEvent Panel() => Object.FindObjectsOfType<UCPanelEvent>().FirstOrDefault(p => (int)tid.GetValue(p) == 7100001);
        // The reward's items are counted as one sum across the four kinds.
        int Items() { var u = GameApp.User.UseItem; return u.FeverPotionCount + u.DynamiteCount + u.CandyCount + u.VideoAdSkipTicketCount; }
        for (int i = 0; i < 4; i++) GameApp.User.ServerData.AddEventQuestValue(7100001);   // the UFO's count
        Engine.Wait(1);
        Panel().OnNotifyReward();                                // 4 of 5: the server refuses
        Engine.Wait(1);
        Assert.False(GameApp.User.GetEventQuestByTID("7100001").rewarded);

        GameApp.User.ServerData.AddEventQuestValue(7100001);
        Engine.Wait(1);
        int before = Items();
        Panel().OnNotifyReward();
        Engine.Wait(1);
        ClosePopup();
        Assert.True(GameApp.User.GetEventQuestByTID("7100001").rewarded);
        // The claim gives 3 items in all.
        Assert.Equal(before + 3, Items());
        // A claimed event leaves the list, so Panel() finds none.
        Assert.Null(Panel());
    }
}
