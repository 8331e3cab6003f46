using Xunit;

/// <summary>Star research, played through the start from space against the stand-in servers.</summary>
public class ResearchTests
{
    // A level-3 player sails to the Ore Moon (deploy 102, not explored yet); its arrival dialog offers the first
    // exploration, which the server keeps (CGStarResearch 0: the star's first flag). The exploration rolls its two
    // opening pools on the client (StarRsIngUIMain) and the server alike: 500 alloy found (kept by the server), then
    // raiders (the monster event, deploy 901), fought from the encounter dialog (StarRsBattleCommond, BT_STARRS) and
    // beaten. After signing in again the star is still explored (its dialog, opened by a click on the star the ship is
    // at, offers the survey) and has the day's research count (one an hour from 00:04, GameConfig StarRsFreshTime and
    // StarRsFreshGap). The survey rolls its four sections on the client and the server alike and uses the count up: a
    // second survey is refused, also after signing in again (the server keeps the day's counts as the client hands them
    // out, CGStarResearch 2, and uses them up).
    [Fact]
    public void ExploreAStar()
    {
        // The server's clock goes to the next 01:30, away from the hourly hand-out at minute 4.
        Play.MoveServerClockTo(3600 + 1800);
        Play.NewPlayerAtLevel(3);
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star102 300", "run 90", "click Star102", "wait BaseDialog 60");
        Play.Do("click mComfirmBtn", "wait ArriveResDialog 900", "run 10");
        Assert.Contains("uiFirstTimeExplore \"First exploration\"", Host.Execute("show ArriveResDialog"));
        uint money = Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY);
        Play.Do("click uiEnsure", "wait ingUI 60", "wait monDlgUI 600", "run 5");
        Assert.Equal(money + 500, Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY));
        Assert.Equal(money + 500, Play.Record.Money);
        Assert.Contains("uiTip \"Hostile ships guard this star.\"", Host.Execute("show monDlgUI"));
        Assert.Equal(2, Play.Record.StarFlags[0]);
        Play.Do("click EnsureBtn", "wait battleBtn 300", "run 10", "click battleBtn");
        Assert.Contains("mEnemyName \"Raiders\"", Play.Do("wait BattleCalculate 3000", "run 30", "show BattleCalculate"));
        Play.Do("click CloseBtn", "waitgone BattleCalculate 300", "waitstate Navigate 600", "run 60", "click spaceToHomeBtn", "waitstate Home 300");

        try
        {
            Play.SignInAgain();
            Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star102 300", "run 90", "click Star102", "wait ArriveResDialog 60", "run 10");
            Assert.Contains("uiResearch \"Resource survey\"\n    uiCanRsState", Host.Execute("show ArriveResDialog"));
            Play.Do("click uiEnsure", "wait uiBtEndResearch 600", "run 5");
            lock (Play.Servers.Sync)
            {
                Assert.Equal(Player.PlayerBase.mRandSeeds, Play.Record.RandSeeds);
                Assert.Equal(Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY), Play.Record.Money);
            }
            Play.Do("click uiBtEndResearch", "run 30", "click Star102", "wait ArriveResDialog 60", "run 10", "click uiEnsure", "run 5");
            Assert.Contains("No more surveys here today.", Host.Execute("show"));
            Assert.Empty(Host.Find("monDlgUI"));
            Play.Do("run 60", "click spaceToHomeBtn", "waitstate Home 300");
            Play.SignInAgain();
            Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait ArriveResDialog 900", "run 10");
            Assert.Contains("uiResearch \"Resource survey\"\n    uiCanotRsState", Host.Execute("show ArriveResDialog"));
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }

    // A player event: the Dust Belt's (deploy 120) one opening pool meets another captain: the client asks the
    // server who (CGStarRsPlayerInfo -> GCRetStarRsPlauerInfo: the player made last) and the encounter dialog names
    // them; the fight against their team (BT_STARRS, PVP) is won with a stronger flagship and pays the player event's
    // award pool for the player's level (300 alloy and an item 1001), on the result screen, the client and the server.
    [Fact]
    public void MeetACaptainWhileExploring()
    {
        Play.NewPlayerAtHome();
        string rival = Play.Record.Name;
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            Play.Record.Level = 3;
            Play.Record.Ships.Find(s => s.Guid == Play.Record.MainShip).Type = 10301;
        }
        Play.SignInAgain();
        uint money = Play.Record.Money;
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star120 300", "run 90", "click Star120", "wait BaseDialog 60");
        Play.Do("click mComfirmBtn", "wait ArriveResDialog 3000", "run 10", "click uiEnsure", "wait monDlgUI 600", "run 10");
        Assert.Contains("TargetName \"" + rival + "\"", Host.Execute("show monDlgUI"));
        Play.Do("click EnsureBtn", "wait battleBtn 300", "run 10", "click battleBtn", "wait PlayerFightEndUI 5000", "run 30");
        Assert.Contains("uiListMineyCount \"300\"", Host.Execute("show PlayerFightEndUI"));
        Assert.Equal(money + 300, Play.Record.Money);
        Assert.Equal(money + 300, Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY));
    }

    // At level 20 the space screen's research button opens the star research list: unexplored stars and
    // explored ones with surveys left today first, then the rest, grey and not to be chosen (the Ore Moon, explored, its
    // surveys used up today: "3/4"). Choosing the Dust Belt sails there as the sail dialog does (the server keeps the
    // target), and arrival opens its dialog.
    [Fact]
    public void SailToAStarFromTheResearchList()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            var r = Play.Record;
            r.Level = 20;
            r.StarFlags[0] = 2;
            r.StarResearchDay = GameTool.GetDayCount(Player.GetCurServerTime());
            r.StarTodayIndex = 24;
        }
        Play.SignInAgain();
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait naviInfoPanel 300", "run 90", "click InvestigateBtn", "wait InvestigateAssistUI 10", "run 5");
        string list = Host.Execute("show InvestigateAssistUI");
        Assert.Contains("InvestigateCount \"3/4\"", list);
        Assert.Contains("\"Ore Moon\"\n        InvestigateBtn (not clickable)", list);
        Assert.StartsWith("not clickable", Host.Execute("click StarListPanel/TempLate[3]/InvestigateBtn"));
        Play.Do("click StarListPanel/TempLate[2]/InvestigateBtn", "waitgone InvestigateAssistUI 10", "run 5");
        Assert.Equal(120, Play.Record.SailTargetId);
        Play.Do("wait ArriveResDialog 3000", "run 10");
        Assert.Contains("uiStarName \"Dust Belt\"", Host.Execute("show ArriveResDialog"));
    }
}
