using System.Linq;
using StandInServer;
using Xunit;

/// <summary>The home base and its buildings (issue 5), played from Home through the start.</summary>
public class HomeTests
{
    // Builds a Crystal Mine from the shop (the 13th entry): 100 Alloy paid, one build under way.
    internal static BuildingRecord BuildCrystalMine()
    {
        Play.NewPlayerAtHome();
        Play.Do("click BuildShopBtn", "wait HomeShopUI 100", "click mBtn[12]", "run 30", "click OkBtn", "run 30");
        return Play.Record.Buildings.Last();
    }

    // Job 1: a Crystal Mine is built (cost taken, queue busy, the server keeps it under construction); a third mine is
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

    // Job 3: the Ore Mine's level 2 asks 5000 Crystal, more than a new player has: the money screen offers the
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

    // Job 4: an idle building has nothing to speed up (a tip, no panel); the upgrade under way is finished at once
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

    // Job 5: cancelling on an idle building changes nothing; cancelling the upgrade under way gives its cost back.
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

    // Job 7: the Command Post may not be demolished (nothing happens); the Crystal Depot is, and its 100 Alloy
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

    // Job 8: a new player's Crystal Mine has made nothing yet (its icon stays hidden); an hour later (the mine's clock
    // set back on the server) its icon collects 60 Alloy, on both sides, and the mine starts again from nothing.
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
    }
}

/// <summary>Job 2 in a process of its own: the finish icons are counted from a fresh home.</summary>
public class HomeFinishTests
{
    // Job 2: while the build runs its icon shows the time left and no button; once the time is over the icon is a
    // button, and a click finishes the build on both sides.
    [Fact]
    public void FinishesABuildOnceItsTimeIsOver()
    {
        BuildingRecord b = HomeTests.BuildCrystalMine();
        // The clock runs in real time while the reply comes, so a second or two may be gone already.
        Assert.Matches("\"00:00:5[0-9]\"", Play.Do("show mFinishList[5]"));
        Host.Speed = 0;
        Play.Do("run 1800");
        Host.Speed = 4;
        Play.Do("click mFinishList[5]/mBtn", "run 30");
        Assert.Equal(0, Play.Record.Buildings.Find(x => x.Guid == b.Guid).State);
        Assert.Contains("\"Builds 0/1\"", Play.Do("show HomeMainUI/mBuildQueueLab"));
    }
}
