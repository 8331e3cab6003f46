using Xunit;

/// <summary>Meeting other players in space, played through the start against the stand-in servers.</summary>
public class SpacePvpTests
{
    // The two players made last sail the Reach at the SPACE_PVP deploys 1501/1502 (the server's GCSpacePVP
    // list). A level-3 player is refused (the deploy asks level 5); at level 5 a click on a rival brings its detail
    // (CGSpacePVP type 1 -> GC_RET_DETAIL_DATA -> PlayerDialog), the ship sails there, the arrival dialog shows the
    // rival's award and its attack fights the rival's team from the server's records (BT_SPACE_PVP); the won fight
    // (a stronger flagship) runs DefeatPlayer: the rival's ship is gone and the SpacePvpAwardInfo row of its level
    // (100 alloy, 10 rare ore, one item 1001) is paid on the client and on the server (PlayerFightEndUI).
    [Fact]
    public void MeetARivalInSpace()
    {
        Play.NewPlayerAtHome();
        Play.NewPlayerAtHome();
        string rival = Play.Record.Name;
        Play.NewPlayerAtLevel(3);
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Deploy_SpacePlayer_1501 300", "run 90", "click Deploy_SpacePlayer_1501", "run 5");
        Assert.Contains("Reach level 5 to sail to this target.", Host.Execute("show"));
        Assert.Empty(Host.Find("PlayerDialog"));
        Play.Do("click spaceToHomeBtn", "waitstate Home 300", "wait HomeMainUI 900");

        lock (Play.Servers.Sync)
        {
            Play.Record.Level = 5;
            Play.Record.Ships.Find(s => s.Guid == Play.Record.MainShip).Type = 10301;
        }
        Play.SignInAgain();
        uint money = Play.Record.Money, ore = Play.Record.SeniorOre;
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Deploy_SpacePlayer_1501 300", "run 90", "click Deploy_SpacePlayer_1501", "wait PlayerDialog 300", "run 10");
        Assert.Contains("title \"" + rival + "\"", Host.Execute("show PlayerDialog"));
        Play.Do("click SailConfirm", "wait ArrivePlayerDialog 900", "run 10");
        string arrive = Host.Execute("show ArrivePlayerDialog");
        Assert.Contains("nameLabel \"" + rival + "\"", arrive);
        Assert.Contains("awardLabel \"10\"", arrive);
        Play.Do("click BattleStartBtn", "wait battleBtn 300", "run 10", "click battleBtn", "wait PlayerFightEndUI 5000", "run 30");
        Assert.Contains("uiListMineyCount \"100\"", Host.Execute("show PlayerFightEndUI"));
        Assert.Equal(money + 100, Play.Record.Money);
        Assert.Equal(ore + 10, Play.Record.SeniorOre);
        Assert.Equal(money + 100, Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY));
        Play.Do("click uiOverBtn", "waitgone PlayerFightEndUI 300", "waitstate Navigate 600", "run 30");
        Assert.Empty(Host.Find("Deploy_SpacePlayer_1501"));
        Assert.Single(Host.Find("Deploy_SpacePlayer_1502"));
    }
}
