using System.Linq;
using StandInServer;
using Xunit;

/// <summary>The home base and its buildings, played from Home through the start.</summary>
public class HomeTests
{
    // Builds a Crystal Mine from the shop (the 13th entry): 100 Alloy paid, one build under way.
    internal static BuildingRecord BuildCrystalMine()
    {
        Play.NewPlayerAtHome();
        Play.Do("click BuildShopBtn", "wait HomeShopUI 100", "click mBtn[12]", "run 30", "click OkBtn", "run 30");
        return Play.Record.Buildings.Last();
    }

    // A Crystal Mine is built (cost taken, queue busy, the server keeps it under construction); a third mine is
    // above what level 1 allows: the shop says so and a click builds nothing.
    [Fact]
    public void BuildsAMineAndRefusesOneAboveTheLevelLimit()
    {
        BuildingRecord b = BuildCrystalMine();
        Assert.Equal(401u, b.Type);
        Assert.Equal(2, b.State);
        Assert.Equal(1900u, Play.Record.Money);
        Assert.Contains("\"Builds 1/1\"", Play.Do("show HomeMainUI/mBuildQueueLab"));

        int count = Play.Record.Buildings.Count;
        Assert.Contains("\"Your level is too low\"", Play.Do("click BuildShopBtn", "wait HomeShopUI 100", "show mBtn[12]"));
        Play.Do("click mBtn[12]", "run 30");
        Assert.Contains("no active object", Host.Execute("show CreateBuildUI/OkBtn"));
        Assert.Equal(count, Play.Record.Buildings.Count);
        Assert.Equal(1900u, Play.Record.Money);
    }

    // The first Crystal Mine (401) of a new player, its upgrade to level 2 (300 Alloy, 100 Crystal) under way.
    static BuildingRecord UpgradeCrystalMine()
    {
        Play.Do("click ResFactory1", "run 10", "click LevelUpBtn", "wait BuildLevelUpUI 100", "click mBtnOk", "run 30");
        return Play.Record.Buildings.Find(x => x.Type == 401);
    }

    // A Crystal Mine the record can't pay for (no Alloy, no tokens) is refused: the client gives its cost back
    // and takes the new building off the map and out of its data.
    [Fact]
    public void RefusesABuildTheRecordCannotPay()
    {
        Play.NewPlayerAtHome();
        int count = Home.BuildMap.Count;
        lock (Play.Servers.Sync) { Play.Record.Money = 50; Play.Record.Token = 0; }
        Play.Do("click BuildShopBtn", "wait HomeShopUI 100", "click mBtn[12]", "run 30", "click OkBtn", "run 30");
        Assert.Contains("\"Builds 0/1\"", Play.Do("show HomeMainUI/mBuildQueueLab"));
        Assert.Equal(count, Home.BuildMap.Count);
        Assert.Equal(count, HomeDataSource.BuildDataList.Count);
    }

    // The Ore Mine's level 2 asks 5000 Crystal, more than a new player has: the money screen offers the
    // exchange, Cancel leaves everything as it was; the Crystal Mine's upgrade starts (cost taken, queue busy).
    [Fact]
    public void UpgradesAMineAndSendsTheShortToTheMoneyScreen()
    {
        Play.NewPlayerAtHome();
        Play.Do("click OreFactory1", "run 10", "click LevelUpBtn", "wait BuildLevelUpUI 100", "click mBtnOk", "run 30");
        Assert.Contains("\"Not enough resources\"", Play.Do("show MoneyUI"));
        Play.Do("click MoneyUI/CancelButton", "run 10", "click BuildLevelUpUI/mBtnExit", "run 10");
        Assert.Equal(1000u, Play.Record.Ore);

        BuildingRecord b = UpgradeCrystalMine();
        Assert.Equal(1, b.State);
        Assert.Equal(1700u, Play.Record.Money);
        Assert.Equal(900u, Play.Record.Ore);
        Assert.Contains("\"Builds 1/1\"", Play.Do("show HomeMainUI/mBuildQueueLab"));
    }

    // The Ore Depot's level 2 (300 Alloy, 100 Crystal) with 100 Alloy: the 200 short are made up in 2 tokens;
    // the record keeps Alloy 0 and the tokens the screen shows, also after signing in again.
    [Fact]
    public void UpgradesADepotShortOfAlloyForTokens()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) Play.Record.Money = 100;
        Play.SignInAgain();
        Play.Do("click OreStorage1", "run 10", "click LevelUpBtn", "wait BuildLevelUpUI 100", "click mBtnOk", "wait MoneyUI 30");
        Assert.Contains("\"Spend 2 tokens?\"", Play.Do("show MoneyUI/mTipsInfo"));
        Play.Do("click MoneyUI/OKButton", "run 30");
        Assert.Equal(0u, Play.Record.Money);
        Assert.Equal(98u, Play.Record.Token);
        Play.SignInAgain();
        Assert.Contains("mMoneyLabel \"0\"", Play.Do("show mResourceInfoBar"));
        Assert.Contains("\"98\"", Play.Do("show TokenBtn/mTokenLable"));
    }

    // An idle building has nothing to speed up (a tip, no panel); the upgrade under way is finished at once
    // for its 2 minutes' tokens, at level 2 on both sides.
    [Fact]
    public void SpeedsUpAnUpgradeWithTokens()
    {
        Play.NewPlayerAtHome();
        Assert.Contains("\"Nothing to speed up\"", Play.Do("click OreFactory1", "run 10", "click SpeedBtn", "run 10", "show PublicinfoUI"));

        ulong guid = UpgradeCrystalMine().Guid;
        Assert.Contains("\"Finish now for 2 tokens?\"", Play.Do("click ResFactory1", "run 10", "click SpeedBtn", "wait BuildSpeedUI 100", "show BuildSpeedUI"));
        Play.Do("click mBtnOk", "run 30");
        BuildingRecord b = Play.Record.Buildings.Find(x => x.Guid == guid);
        Assert.Equal(402u, b.Type);
        Assert.Equal(0, b.State);
        Assert.Equal(98u, Play.Record.Token);
        Assert.Contains("\"98\"", Play.Do("show TokenBtn/mTokenLable"));
    }

    // The speed-up's 2 tokens with 1 token on the record (the screen shows 100): refused, the record keeps its
    // token and the upgrade under way, also after signing in again. The refusal comes with the record's
    // building, so the client gives its tokens back and keeps the upgrade under way (the level-1 model with its upgrade
    // overlay), with no exception.
    [Fact]
    public void RefusesASpeedUpTheRecordCannotPay()
    {
        Play.NewPlayerAtHome();
        ulong guid = UpgradeCrystalMine().Guid;
        lock (Play.Servers.Sync) Play.Record.Token = 1;
        var thrown = new System.Collections.Generic.List<string>();
        UnityEngine.Application.RegisterLogCallbackThreaded((text, stack, type) => { if (type == UnityEngine.LogType.Exception) thrown.Add(text + stack); });
        string screen = Play.Do("click ResFactory1", "run 10", "click SpeedBtn", "wait BuildSpeedUI 100", "click mBtnOk", "run 30",
            "show TokenBtn/mTokenLable", "show HomeMainUI/mBuildQueueLab", "show ResFactory");
        UnityEngine.Application.RegisterLogCallbackThreaded(null);
        Assert.Empty(thrown);
        Assert.Contains("mTokenLable \"100\"", screen);
        Assert.Contains("\"Builds 1/1\"", screen);
        Assert.Contains("ResFactory1(Clone)\n    Leveling(Clone)", screen);
        Assert.Equal(1u, Play.Record.Token);
        Assert.Equal(1, Play.Record.Buildings.Find(x => x.Guid == guid).State);
        Play.SignInAgain();
        Assert.Contains("\"1\"", Play.Do("show TokenBtn/mTokenLable"));
    }

    // Cancelling on an idle building changes nothing; cancelling the upgrade under way gives its cost back.
    [Fact]
    public void CancelsAnUpgradeAndRefundsIt()
    {
        Play.NewPlayerAtHome();
        Play.Do("click OreFactory1", "run 10", "click CancelBtn", "wait BuildCancelLevel 100", "click mBtnOk", "run 30");
        Assert.Equal(0, Play.Record.Buildings.Find(x => x.Type == 501).State);

        ulong guid = UpgradeCrystalMine().Guid;
        Play.Do("click ResFactory1", "run 10", "click CancelBtn", "wait BuildCancelLevel 100", "click mBtnOk", "run 30");
        BuildingRecord b = Play.Record.Buildings.Find(x => x.Guid == guid);
        Assert.Equal(401u, b.Type);
        Assert.Equal(0, b.State);
        Assert.Equal(2000u, Play.Record.Money);
        Assert.Equal(1000u, Play.Record.Ore);
    }

    // The Command Post may not be demolished (nothing happens); the Crystal Depot is, and its 100 Alloy
    // come back.
    [Fact]
    public void DemolishesADepotButNotTheCommandPost()
    {
        Play.NewPlayerAtHome();
        int count = Play.Record.Buildings.Count;
        Play.Do("click Commond1", "run 10", "click DelBtn", "wait BuildDelUI 100", "click mBtnOk", "run 30");
        Assert.Equal(count, Play.Record.Buildings.Count);

        Play.Do("click ResStorage1", "run 10", "click DelBtn", "wait BuildDelUI 100", "show BuildDelUI", "click mBtnOk", "run 30");
        Assert.Null(Play.Record.Buildings.Find(x => x.Type == 601));
        Assert.Equal(2100u, Play.Record.Money);
        Assert.Contains("no active object", Host.Execute("show ResStorage1"));
    }

    // A new player's Crystal Mine has made nothing yet (its icon stays hidden); an hour later (the mine's clock
    // set back on the server) its icon collects 60 Alloy, on both sides, and the mine starts again from nothing. Its
    // function button opens the mine's panel.
    [Fact]
    public void CollectsWhatTheMineMade()
    {
        Play.NewPlayerAtHome();
        BuildingRecord mine = Play.Record.Buildings.Find(x => x.Type == 401);
        Assert.DoesNotContain("icon_collect", Play.Do("show BuildFinishUI"));
        lock (Play.Servers.Sync) Play.Record.Produce.Find(x => x.BuildGuid == mine.Guid).FinishTime -= 3600;
        Play.SignInAgain();
        Play.Do("run 60");
        Assert.Equal(2000u, Play.Record.Money);
        Play.Do("click mFinishList[1]/mBtn", "run 30");
        Assert.Equal(2060u, Play.Record.Money);
        Assert.Equal(2060u, Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY));
        Assert.Equal(0u, Play.Record.Produce.Find(x => x.BuildGuid == mine.Guid).Data);
        Play.Do("click ResFactory1", "run 10", "click FunctionBtn", "wait ResMineUI 100");
    }

    // A Crystal Mine holding 9 (its clock set back on the server) is upgraded, signed in again during the
    // upgrade and sped up: the record keeps the 9, as the client does, and makes at level 2's rate; 100 minutes on,
    // signed in again, a tap collects 9 + 200 on both sides.
    [Fact]
    public void AnUpgradedMineKeepsWhatItMadeAndMakesAtItsNewRate()
    {
        Play.NewPlayerAtHome();
        ulong guid = Play.Record.Buildings.Find(x => x.Type == 401).Guid;
        lock (Play.Servers.Sync) Play.Record.Produce.Find(x => x.BuildGuid == guid).FinishTime -= 570;
        Play.SignInAgain();
        UpgradeCrystalMine();
        Play.SignInAgain();
        Play.Do("click ResFactory1", "run 10", "click SpeedBtn", "wait BuildSpeedUI 100", "click mBtnOk", "run 30");
        ProduceRecord r = Play.Record.Produce.Find(x => x.BuildGuid == guid);
        Assert.Equal(new uint[] { 9, 200 }, new[] { r.Data, r.Time });
        Assert.Equal(9u, HomeData.GetProduceByBuildGUID(guid).mResFactory.m_nResCount);
        lock (Play.Servers.Sync) r.FinishTime -= 6030;
        Play.SignInAgain();
        Play.Do("run 60", "click mFinishList[1]/mBtn", "run 30");
        Assert.Equal(1909u, Play.Record.Money);
        Assert.Contains("mMoneyLabel \"1909\"", Play.Do("show mResourceInfoBar"));
    }

    // A new player has no Fuel, so the resource bar blinks; a tap shows the resources tip (Moneytips) and
    // stops the blink; the tip closes, and its shop button opens the money shop.
    [Fact]
    public void ResourceBarTipOpensTheShop()
    {
        Play.NewPlayerAtHome();
        SimpleBlinkBtn blink = Host.Find("mMoneyBlink")[0].GetComponent<SimpleBlinkBtn>();
        Assert.True(blink.toggle);
        Play.Do("click mResourceInfoBar", "wait Moneytips 30", "click Moneytips/closeBtn", "waitgone Moneytips 5");
        Assert.False(blink.toggle);
        Play.Do("click mResourceInfoBar", "wait Moneytips 30", "click Moneytips/shopBtn", "wait MoneyShopUI 60", "waitgone Moneytips 5");
    }

    // The resource bar shows the stamina: a new player's is full, with no refill time; 20 points short and
    // 100 s into the 300 s refill (on the record), it shows 100/120 and the time to the next point.
    [Fact]
    public void ResourceBarShowsStaminaAndItsRefillTime()
    {
        Play.NewPlayerAtHome();
        Assert.DoesNotContain("physicalTime", Play.Do("run 30", "show mPhysicalLab"));
        Assert.Equal("120/120", Host.Find("mPhysicalLab")[0].GetComponent<UILabel>().text);
        lock (Play.Servers.Sync)
        {
            Play.Record.Physical = 100;
            Play.Record.PhysicalTime = Player.GetCurServerTime() - 100;
        }
        Play.SignInAgain();
        Assert.Matches("mPhysicalLab \"100/120\"\n  physicalTime \"3:[12][0-9]\"", Play.Do("run 30", "show mPhysicalLab"));
    }

    // The state panel (the open button's bars) lists the Crystal Mine under construction. With no tokens (on
    // the record) its building bar's speed-up is refused with the top-up offer; with them all buildings under way are
    // finished for their token, on both sides, and signing in again shows the queue free.
    [Fact]
    public void StatePanelFinishesAllBuildingsForTokens()
    {
        ulong guid = BuildCrystalMine().Guid;
        lock (Play.Servers.Sync) Play.Record.Token = 0;
        Play.SignInAgain();
        Assert.Contains("\"Crystal Mine under construction: 00:00:", Play.Do("click mTriBtn", "run 60", "show infoBars[0]"));
        Play.Do("click infoBars[0]/SpeedUpBtn", "wait MoneyUI 30", "click MoneyUI/OKButton", "wait MoneyShopTSUI 30", "click MoneyShopTSUI/uiCancel", "run 10");
        Assert.Equal(2, Play.Record.Buildings.Find(x => x.Guid == guid).State);

        lock (Play.Servers.Sync) Play.Record.Token = 100;
        Play.SignInAgain();
        Play.Do("click mTriBtn", "run 60");
        Assert.Contains("mTipsInfo \"Finish all buildings now for 1 tokens?\"", Play.Do("click infoBars[0]/SpeedUpBtn", "wait MoneyUI 30", "show MoneyUI"));
        Play.Do("click MoneyUI/OKButton", "run 30");
        Assert.Equal(0, Play.Record.Buildings.Find(x => x.Guid == guid).State);
        Assert.Equal(99u, Play.Record.Token);
        Play.SignInAgain();
        Assert.Contains("\"Builds 0/1 ", Play.Do("click mTriBtn", "run 60", "show infoBars[0]"));
    }

    // The state panel's voyage bar (level 3, sailing from the big map): the Ore Moon, a star not yet open,
    // cannot be jumped to (a tip); the voyage to the raider outpost jumps there at once for one of the day's free jumps,
    // which the server takes, keeping the ship at the outpost.
    [Fact]
    public void StatePanelJumpsAVoyageUnderWay()
    {
        Play.NewPlayerAtHome();
        byte jumps = Play.Record.TransmitCount;
        lock (Play.Servers.Sync) Play.Record.Level = 3;
        Play.SignInAgain();
        Play.Do("click MapBtn", "wait NavigateMap 60", "click Deploy_102", "wait BaseDialog 60", "click mComfirmBtn", "run 10", "click CloseBtn", "run 10");
        Assert.Contains("\"Sailing: 00:00:", Play.Do("click mTriBtn", "run 60", "show infoBars[3]"));
        Assert.Contains("This destination cannot be jumped to.", Play.Do("click infoBars[3]/SpeedUpBtn", "run 5", "show PublicinfoUI"));

        Play.Do("click MapBtn", "wait NavigateMap 60", "click Deploy_105", "wait StageArriveUI 60", "click mComfirmBtn", "run 10", "click CloseBtn", "run 10");
        Assert.Contains("\"Use 1 free jump to get there at once?\"", Play.Do("click mTriBtn", "run 60", "click infoBars[3]/SpeedUpBtn", "wait MoneyUI 30", "show MoneyUI"));
        Play.Do("click MoneyUI/OKButton", "run 30");
        Assert.Equal(new[] { jumps - 1, 105, 0 }, new[] { Play.Record.TransmitCount, Play.Record.SailTargetId, (int)Play.Record.SailStartTime });
    }

    // The Tech Center's Fighter level-up needs Alloy Plates; a tap on their icon lists where they come from
    // (StuffUI: Stages) and its close button hides the list after its tween.
    [Fact]
    public void TechCenterShowsWhereAnItemComesFrom()
    {
        Play.NewPlayerAtHome();
        Play.Do("click TechCenter1", "run 10");
        if (Host.Find("TechnologyUI").Count == 0) Play.Do("click FunctionBtn");
        Play.Do("wait TechnologyUI", "run 30", "click tabBtnLv", "run 10");
        string list = Play.Do("click panelLvupObj/TechCenterDynUIElem0/imgItemIcon", "wait StuffUI 30", "show StuffUI");
        Assert.Contains("uiName \"Alloy Plate\"\n      uiBirthTips \"Stages\"", list);
        Play.Do("click StuffUI/uiClose", "waitgone StuffUI 60");
    }

    // The Crystal Mine (top-left cell 12), selected and dragged down onto another building's cells, stays there
    // unplaced and nothing is sent; dragged on to free ground (cell 212) it is placed, on both sides.
    [Fact]
    public void MovesABuildingToFreeGroundButNotOntoAnother()
    {
        Play.NewPlayerAtHome();
        ulong guid = Play.Record.Buildings.Find(x => x.Type == 401).Guid;
        Play.Do("click ResFactory1", "run 10", "drag ResFactory1 0 -100", "run 30");
        Assert.Equal(12, Play.Record.Buildings.Find(x => x.Guid == guid).Pos);
        Assert.True(Home.IsMove);

        Play.Do("drag ResFactory1 0 -100", "run 30");
        Assert.Equal(212, Play.Record.Buildings.Find(x => x.Guid == guid).Pos);
        Assert.Equal(212, HomeData.GetBuild(guid, -1).m_nBuildPos);
        Assert.False(Home.IsMove);
    }

    // A drag on empty ground (handed to the camera's look-at, the rig HomeCamera that holds the scene camera)
    // moves the look-at the other way, so the base follows the finger; the Crystal Mine, selected and dragged into the
    // band along the screen's lower edge, pans the base on (the look-at moves down the map).
    [Fact]
    public void DragsTheBaseAndPansItAtTheScreensEdge()
    {
        Play.NewPlayerAtHome();
        UnityEngine.Transform lookAt = Host.Find("HomeCamera")[0].transform;
        Play.Do("drag HomeCamera 200 -100", "run 5");
        Assert.True(lookAt.localPosition.x < -100 && lookAt.localPosition.z > 50);

        float z = lookAt.localPosition.z;
        Play.Do("click ResFactory1", "run 10", "drag ResFactory1 0 -380", "run 10");
        Assert.True(lookAt.localPosition.z < z - 10);
    }

    // The guidance step after the mailbox (Guidance 3, from level 2) looks at the Command Post: the view moves
    // there; a tap on the Command Post ends the step (kept on the server), and a drag moves the base again.
    [Fact]
    public void GuidanceLooksAtTheCommandPost()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) { Play.Record.Level = 2; Play.Record.StoryId = 1001; Play.Record.GuidanceId = 2; }
        Play.SignInAgain();
        Play.Do("wait GuidanceHelperUI", "run 45");
        UnityEngine.Transform lookAt = Host.Find("HomeCamera")[0].transform;
        UnityEngine.Vector3 post = Host.Find("Commond")[0].transform.localPosition;
        Assert.Equal(new[] { post.x, post.z }, new[] { lookAt.localPosition.x, lookAt.localPosition.z });
        Assert.Contains("The Command Post runs the whole base", Play.Do("show NewGuidanceHelpDialogUI"));

        Play.Do("click Commond1", "run 30", "drag HomeCamera 100 0", "run 5");
        lock (Play.Servers.Sync) Assert.Equal(3, Play.Record.GuidanceId);
        Assert.True(lookAt.localPosition.x < post.x - 50);
    }

    // A Beacon (its halo spans the map) is built: the client finds the mines' gains changed and reports them,
    // and the server keeps them (resources and build time +10%); a depot, which takes no gain, gets none. While the
    // Beacon is dragged, the halo panel lists the buildings it boosts: the two mines alone.
    [Fact]
    public void BuildsABeaconThatBoostsTheMinesAlone()
    {
        Play.NewPlayerAtHome();
        Play.Do("click BuildShopBtn", "wait HomeShopUI 100", "run 5", "click mUsefulBtn", "run 10", "click mTran/mBtn[0]", "run 30", "click OkBtn", "run 30");
        BuildingRecord mine = Play.Record.Buildings.Find(x => x.Type == 401), depot = Play.Record.Buildings.Find(x => x.Type == 601);
        Assert.Equal(new[] { 10, 10, 0 }, new int[] { mine.ResGain, mine.BuildGain, mine.ProduceGain });
        Assert.Equal(new[] { 0, 0, 0 }, new int[] { depot.ResGain, depot.BuildGain, depot.ProduceGain });

        Play.Do("click Halo1", "run 10", "drag Halo1 0 -50", "run 10");
        HaloGainInfoTempete[] tips = Host.Find("HaloEffectInfoUI")[0].GetComponentsInChildren<HaloGainInfoTempete>(true);
        Assert.Equal(2, tips.Count(t => t.name == "TempleteObj(Clone)"));
        Assert.All(tips.Where(t => t.name == "TempleteObj(Clone)"), t => Assert.Equal("10%", t.labels[0].text));
    }

    // With a Beacon on the record the Crystal Mine's build time is cut 10%: its upgrade (120 s) ends 108 s on,
    // on both sides. Signed in again with 60 s left on the server's clock, the screen shows under a minute and the
    // speed-up asks 1 token, which the record loses (it counted 72 s, 2 tokens, before).
    [Fact]
    public void BeaconCutsAnUpgradesTimeAndItsSpeedUp()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
            Play.Record.Buildings.Add(new BuildingRecord { Guid = ((ulong)Play.Record.Guid << 32) | ++Play.Record.GuidSerial, Type = 801, Pos = 52 });
        Play.SignInAgain();
        ulong guid = UpgradeCrystalMine().Guid;
        BuildingRecord b = Play.Record.Buildings.Find(x => x.Guid == guid);
        Assert.Equal(10, b.BuildGain);
        Assert.Equal(HomeData.GetBuildByGUID(guid).m_uFinishTime, b.FinishTime);
        Assert.Contains("under construction: 00:01:4", Play.Do("click mTriBtn", "run 30", "show infoBars[0]"));
        try
        {
            StandInServer.Servers.ClockOffset = b.FinishTime - 60 - System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Play.SignInAgain();
            Assert.Matches("under construction: 00:00:5[5-9]", Play.Do("click mTriBtn", "run 30", "show infoBars[0]"));
            Assert.Contains("\"Finish now for 1 tokens?\"", Play.Do("click ResFactory1", "run 10", "click SpeedBtn", "wait BuildSpeedUI 100", "show BuildSpeedUI"));
            Play.Do("click mBtnOk", "run 30");
            Assert.Equal(402u, b.Type);
            Assert.Equal(99u, Play.Record.Token);
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }

    // Within ten seconds a fighter flies over the base: a click collects its 20 Alloy, a second click nothing;
    // a minute after the base was made a supply craft lands on free ground: a click collects its 50 Alloy, on both
    // sides, and it does not come back at the next sign-in. After two minutes a treasure chest comes: its box lists the
    // rewards; closing it takes nothing, and the chest can be opened again; picking the second reward (a Repair Kit)
    // puts it in the bag.
    [Fact]
    public void CollectsFlyingEventsAndAChestsReward()
    {
        Play.NewPlayerAtHome();
        // The waits run as fast as they can; the clicks at the pace of the clock, so that the server's answer comes.
        Host.Speed = 0;
        Play.Do("wait Fighter 600");
        Host.Speed = 4;
        Play.Do("click Fighter", "click Fighter", "run 30");
        Assert.Equal(2020u, Play.Record.Money);

        Host.Speed = 0;
        Play.Do("wait Supply 2400");
        Host.Speed = 4;
        Play.Do("click Supply", "run 30");
        Assert.Equal(2070u, Play.Record.Money);
        Assert.Equal(2070u, Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY));
        // The frames ran ahead of the clock; the base is made a minute earlier on the server, so that the next sign-in
        // comes while the supply's wave is still on.
        lock (Play.Servers.Sync) Play.Record.CreateTime -= 62;
        Play.SignInAgain();
        Assert.Contains("no active object", Play.Do("run 30") + Host.Execute("show Supply"));

        Host.Speed = 0;
        Play.Do("wait TreChest 2400");
        Host.Speed = 4;
        string info = Play.Do("click TreChest", "wait GiftBoxUI 100", "click objInfo", "wait BoxInfo 100", "show BoxInfo");
        Assert.Contains("labelName \"Repair Kit\"", info);
        Play.Do("click objBg", "waitgone BoxInfo 100", "click CloseBtn", "run 10");
        Assert.Equal(5u, Play.Record.Items.Find(x => x.Id == 1002).Num);
        string box = Play.Do("click TreChest", "wait GiftBoxUI 100", "click mTweenRotList[1]", "run 60", "show GiftBoxUI");
        Assert.Contains("mNameLabel \"Repair Kit\"", box);
        Assert.Equal(6u, Play.Record.Items.Find(x => x.Id == 1002).Num);
        Assert.Equal(6, ItemOperate.GetItemNumByItemId(1002));
        Assert.Contains("no active object", Host.Execute("show TreChest"));
    }
}

/// <summary>In a process of its own: the finish icons are counted from a fresh home (six, the Tech Center's research
/// hint among them, before the new mine's).</summary>
public class HomeFinishTests
{
    // While the build runs its icon shows the time left and no button; once the time is over the icon is a
    // button, and a click finishes the build on both sides.
    [Fact]
    public void FinishesABuildOnceItsTimeIsOver()
    {
        BuildingRecord b = HomeTests.BuildCrystalMine();
        // The clock runs in real time while the reply comes, so a second or two may be gone already (or none yet).
        Assert.Matches("\"00:(00:5[0-9]|01:00)\"", Play.Do("show mFinishList[6]"));
        Host.Speed = 0;
        Play.Do("run 1800");
        Host.Speed = 4;
        Play.Do("click mFinishList[6]/mBtn", "run 30");
        Assert.Equal(0, Play.Record.Buildings.Find(x => x.Guid == b.Guid).State);
        Assert.Contains("\"Builds 0/1\"", Play.Do("show HomeMainUI/mBuildQueueLab"));
    }
}
