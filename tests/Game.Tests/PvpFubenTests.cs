using Xunit;

/// <summary>The defend-in-time stage's job, played through the start against the stand-in servers.</summary>
public class PvpFubenTests
{
    // The Bastion (deploy 112, PvpFuben defend) opens its entry screen on arrival (TimeStageUI, whose script
    // is PvpFubenDefendEnterUI): one run today. Enter (StageBuffUI -2, PvpDefendDelegate.EnterMap) takes the ship
    // into map 7001, where the server's data (CGPvpFuben RqData -> GCPvpFuben eRetInfo) brings the first rival
    // fleet and 600 s. 300 s are bought for 20 tokens (TimeStageBuyTimeUI, CGPvpFuben BuyTime). Each rival is
    // fought (PvpTeamInfoUI 103 -> PvpFubenDefendCmd, BT_PVPDEFEND) and leaves a chest (EndlessRewardUI ->
    // CGPvpFuben RqAward); the second chest ends the run (TimeStageEndUI), whose exit leaves the map (CGPvpFuben Cannel). A
    // second purchase of time is refused (one a day at VIP 0).
    [Fact]
    public void DefendTheBastion()
    {
        // The rival: another player, whose defence team is its flagship alone, a raider hull (Ship 10901).
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            StandInServer.PlayerRecord r = Play.Record;
            r.Ships.Find(x => x.Guid == r.MainShip).Type = 10901;
            r.ArenaMainIndex = r.MainShipIndex;
            r.ArenaTeam = new uint[8];
            for (int i = 0; i < 8; i++) r.ArenaTeam[i] = i == r.MainShipIndex ? 10901 : uint.MaxValue;
        }
        Play.NewPlayerAtLevel(3);
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star112 300", "run 90", "click Star112", "wait StageArriveUI 60");
        Assert.Contains("labelCount \"1\"", Play.Do("click mComfirmBtn", "wait TimeStageUI 3000", "run 30", "show TimeStageUI"));
        Play.Do("click objBtnEnter", "wait StageBuffUI 60", "run 10", "click objEnter", "wait fubenPanel 900", "run 60");
        Assert.Contains("labelLeftBattleTime \"600s\"", Host.Execute("show fubenPanel"));
        Play.Do("click objBtnBuyTime", "wait TimeStageBuyTimeUI 60", "run 10", "click objBuyBtnExt", "waitgone TimeStageBuyTimeUI 60", "run 30");
        Assert.Contains("labelLeftBattleTime \"900s\"", Host.Execute("show fubenPanel"));
        Assert.Equal(80u, Play.Record.Token);
        Play.Do("click objBtnBuyTime", "wait TimeStageBuyTimeUI 60", "run 10", "click objBuyBtnExt", "run 5");
        Assert.Contains("No more time can be bought today. A higher VIP level buys more.", Host.Execute("show"));
        Play.Do("click objCloseBtn", "waitgone TimeStageBuyTimeUI 60");
        for (int i = 0; i < 2; i++)
        {
            Play.Do("wait objBtnAttack 900", "click objBtnAttack", "wait PvpTeamInfoUI 300", "run 10", "click StartBattle", "wait battleBtn 300", "run 10",
                "click battleBtn", "wait BattleCalculate 6000", "run 30", "click CloseBtn", "waitgone BattleCalculate 300");
            Play.Do("wait objBtnOpenBox 900", "click objBtnOpenBox", "wait EndlessRewardUI 300", "run 10", "click objBtnGet", "run 60");
        }
        string end = Play.Do("wait TimeStageEndUI 300", "run 10", "show TimeStageEndUI");
        Assert.Contains("Rival fleets beaten: 2.", end);
        int[] run = Play.Record.PvpDefend;
        Assert.Equal(4, run[(int)PvpDefendDelegate.PVPDEFEND_PARAM_TYPE.eStep]);
        Assert.Equal(0, run[(int)PvpDefendDelegate.PVPDEFEND_PARAM_TYPE.eFightFlag]);
        Assert.Equal(Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY), Play.Record.Money);
        Assert.Contains(Play.Record.Items, x => x.Id == 1001);
        Play.Do("click TimeStageEndUI(Clone)/objBtnExit", "waitgone fubenPanel 900", "wait Star112 900");
        Assert.Equal(1, Play.Record.MapId);
    }
}
