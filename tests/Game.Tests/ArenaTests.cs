using System.Linq;
using Xunit;

/// <summary>The arena's jobs, played through the start from Home against the stand-in servers.</summary>
public class ArenaTests
{
    // The arena opens from its building with the duel list the server ranks (every player, in the order made):
    // the first player on the server alone, with no rival and one name on top; a fifth player, four others before it
    // and four rivals; the defence team is set; the day's rank reward is taken (not twice, nor after signing in again the
    // same day: the record keeps it taken); a challenge of rank 1 fights
    // that rival's team from the server's records and, won with a stronger flagship, swaps the ranks on the arena result
    // screen, and the four ranked below are the rivals then; the one challenge of a level-1 arena is then spent: the
    // next challenge is refused, and signing in again the same day shows none left. The server's clock is at noon: a new
    // player's challenges come at the day's reset, 00:10 (ArenaFlushTime), and before it there are none.
    [Fact]
    public void ChallengeARival()
    {
        Play.MoveServerClockTo(12 * 3600);
        try
        {
            Play.NewPlayerAtHome();
            string arena = Play.Do("click Sports1", "click FunctionBtn", "wait ArenaUI 300", "run 60", "show ArenaUI");
            Assert.Contains("SelfRanking \"1\"", arena);
            Assert.DoesNotContain("TempLate(Clone)", arena);
            Assert.Single(Host.Find("PlayerNameList"));
            for (int i = 0; i < 4; i++) Play.NewPlayerAtHome();
            lock (Play.Servers.Sync) Play.Record.Ships.Find(s => s.Guid == Play.Record.MainShip).Type = 10301;
            arena = Play.Do("click Sports1", "click FunctionBtn", "wait ArenaUI 300", "run 60", "show ArenaUI");
            Assert.Contains("SelfRanking \"5\"", arena);
            Assert.Contains("NumberText \"1\"", arena);
            string rival = Play.Servers.Store.Players[0].Name;
            Assert.Contains("RankText \"1\"\n    PlayerName \"" + rival + "\"", arena);

            // The defence team: the team with empty slots is asked about, then kept by the server.
            Play.Do("click UpDatePVPBtn", "wait PvpTeamInfoUI 300", "run 10", "click UpTeamBtn", "wait AgainToVerifyUI 60");
            Play.Do("click AgainToVerifyUI/OKButton", "run 30");
            Assert.Equal(Player.Team.Troop, Play.Record.ArenaTeam);

            // The day's rank reward (ArenaReward row of ranks 2-5: 50 tokens, 2000 alloy), once a day (its count down to the
            // next shows once it is taken).
            string reward = Play.Do("click ReAwardBtn", "wait RewardUI 300", "run 30", "show RewardUI");
            Assert.Contains("SelfRank \"5\"", reward);
            Assert.DoesNotContain("Countdown", reward);
            Play.Do("click ObtainRewardBtn", "run 30");
            Assert.Equal(150u, Play.Record.Token);
            Assert.Equal(150u, Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN));
            Play.SignInAgain();
            Play.Do("click Sports1", "click FunctionBtn", "wait ArenaUI 300", "run 60", "click ReAwardBtn", "wait RewardUI 300", "run 30");
            Assert.Contains("alreadyDraw \"Taken today\"", Play.Do("show RewardUI"));
            Play.Do("click ObtainRewardBtn", "run 5");
            Assert.Contains("You have already taken today's arena reward.", Host.Execute("show"));
            Assert.Equal(150u, Play.Record.Token);
            Play.Do("click RewardUI/ExitBtn", "run 10");

            Play.Do("click ChallengeBtn", "wait battleBtn 300", "run 10", "click battleBtn");
            string end = Play.Do("wait ArenaEndUI 5000", "run 30", "show ArenaEndUI");
            Assert.Contains("MyRank \"1\"", end);
            Assert.Contains("TargetName \"" + rival + "\"", end);
            Assert.Contains("TargetRank \"5\"", end);
            Assert.Equal(Play.Record.Guid, Play.Servers.Store.ArenaRanks[0]);

            Play.Do("click OverBtn", "wait ArenaUI 600", "run 60");
            Assert.Equal(4, Host.Find("TempLate(Clone)").Select(t => t.GetComponent<ArenaDataUI>().PlayerName.text).Distinct().Count());
            Play.Do("click ChallengeBtn", "run 5");
            Assert.Contains("No challenges left today.", Host.Execute("show"));
            Assert.Empty(Host.Find("battleBtn"));
            // Signing in again the same day shows the challenge spent: the server keeps the count and its reset day.
            Play.SignInAgain();
            Assert.Contains("NumberText \"0\"", Play.Do("click Sports1", "click FunctionBtn", "wait ArenaUI 300", "run 60", "show ArenaUI"));

            // The exchange: the arena point of the win (kept by the server too) buys the Lv 20 page's item, once the
            // exchange is confirmed; its equipment (100 points) is then refused and the bag keeps what it had.
            int chests = ItemOperate.GetItemNumByItemId(1001), equips = Play.Record.Equips.Count;
            Play.Do("click ExchangeBtn", "wait ArenaExchangeUI 300", "run 30");
            Assert.Contains("ScoreText \"Arena points: 1\"", Host.Execute("show ArenaExchangeUI"));
            Assert.Equal(1u, Play.Record.ArenaScore);
            Play.Do("click EquipListObj/EquipTemplate[1]", "wait AgainToVerifyUI 60", "click AgainToVerifyUI/OKButton", "run 30");
            Assert.Contains("ScoreText \"Arena points: 0\"", Host.Execute("show ArenaExchangeUI"));
            Assert.Equal(chests + 1, ItemOperate.GetItemNumByItemId(1001));
            lock (Play.Servers.Sync)
            {
                Assert.Equal(0u, Play.Record.ArenaScore);
                Assert.Equal((uint)chests + 1, Play.Record.Items.Find(c => c.Id == 1001).Num);
            }
            Play.Do("click EquipListObj/EquipTemplate[0]", "wait AgainToVerifyUI 60", "click AgainToVerifyUI/OKButton", "run 5");
            Assert.Contains("Not enough arena points.", Host.Execute("show"));
            Assert.Equal(equips, Play.Record.Equips.Count);
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }
}

/// <summary>In a process of its own: ChallengeARival's first player is the first on the server.</summary>
public class ArenaTipTests
{
    // A rival's team tapped while the own team's icons are still loading shows the rival commander's rank icon.
    [Fact]
    public void ARivalTappedWhileTheOwnTeamLoadsShowsTheRivalsIcons()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) Play.Record.Commanders.Find(c => c.mParam == 1).mUpGradeLv = 1;
        Play.NewPlayerAtHome();
        Play.Do("click Sports1", "click FunctionBtn", "wait ArenaUI 300", "run 60", "click UpDatePVPBtn", "wait PvpTeamInfoUI 300", "run 1");
        Assert.Contains("CommanderStageLv [rank_1]", Play.Do("click TempLate(Clone)[0]", "run 30", "show PvpTeamInfoUI"));
    }
}
