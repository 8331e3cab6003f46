using Xunit;

/// <summary>The endless march, played through the start from space against the stand-in servers.</summary>
public class EndlessTests
{
    // Another commander (a scout hull for a flagship) is the march's rival. At the endless void a reset is
    // refused while nothing is played; the first stage (through StageBuffUI) takes the ship into the march map, where the
    // rival's fleet is fought and beaten; its cache pays 300 crystal, 150 alloy and 100 points, and as the stage's last
    // it ends the stage (200 points more). Back at the void the stage is passed and the day's one march used: after a
    // reset, entering is refused.
    [Fact]
    public void MarchThroughAStage()
    {
        Play.NewPlayerAtHome();
        StandInServer.PlayerRecord rival = Play.Record;
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            Play.Record.Level = 3;
            rival.Ships.Find(x => x.Guid == rival.MainShip).Type = 10901;
        }
        Play.SignInAgain();
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star111 300", "run 90", "click Star111", "wait StageArriveUI 60");
        Play.Do("click mComfirmBtn", "wait EndlessStageUI 3000", "run 30");
        Assert.Contains("The march needs no reset.", Play.Do("click objBtnReset", "run 5", "show PublicinfoUI"));
        uint money = Play.Record.Money, ore = Play.Record.Ore;

        Play.Do("click Step1/objBtnEnters", "wait StageBuffUI 60", "run 10", "click objEnter", "wait objBtnAttack 900", "run 30");
        Assert.Equal(8001, Play.Record.MapId);
        Assert.Contains("Name \"" + rival.Name + "\"", Play.Do("click objBtnAttack", "wait PvpTeamInfoUI 60", "run 10", "show PvpTeamInfoUI"));
        Play.Do("click StartBattle", "wait battleBtn 300", "run 10", "click battleBtn", "wait victoryPanel 5000", "run 30");
        string cache = Play.Do("click CloseBtn", "waitgone BattleCalculate 300", "wait objBtnOpenBox 900", "run 30",
            "click objBtnOpenBox", "wait objBtnGet 300", "run 30", "show EndlessRewardUI");
        Assert.Contains("awardNumLabel \"x300\"", cache);
        Assert.Contains("awardNumLabel \"x150\"", cache);
        Assert.Contains("awardNumLabel \"x100\"", cache);
        Assert.Contains("labelMoney \"Endless points: 200\"", Play.Do("click objBtnGet", "wait EndlessEndUI 300", "run 30", "show EndlessEndUI"));

        string back = Play.Do("click EndlessEndUI/objBtnExit", "wait EndlessStageUI 900", "run 30", "show EndlessStageUI");
        Assert.Contains("objPassFlag [flag_pass]", back);
        Assert.Contains("labelEnterCount \"0\"", back);
        Assert.Contains("labelEndlessMoney \"300\"", back);
        Assert.StartsWith("not clickable", Host.Execute("click Step1/objBtnEnters"));
        Assert.Equal(1, Play.Record.MapId);
        Assert.Equal(money + 150, Play.Record.Money);
        Assert.Equal(ore + 300, Play.Record.Ore);
        Assert.Equal(300u, Play.Record.EndlessMoney);

        Play.Do("click objBtnReset", "wait AgainToVerifyUI 60", "click OKButton", "run 10");
        string refused = Play.Do("click Step1/objBtnEnters", "run 5", "show");
        Assert.Contains("No marches left today.", refused);
        Assert.DoesNotContain("StageBuffUI", refused);
    }

    // The rule the march rests on: the big step packs stage and state (stage * 3 + state); stages before it are
    // closed, stages after it not open.
    [Fact]
    public void BigStepPacksStageAndState()
    {
        EndlessMarchMgr march = Singleton<EndlessMarchMgr>.Instance();
        uint saved = (uint)Player.PlayerBase.GetPlayerParam(GameMD.MD_ENDLESSMARCH_BIGSTEP);
        try
        {
            Player.PlayerBase.SetPlayerParam(GameMD.MD_ENDLESSMARCH_BIGSTEP, 4);
            Assert.Equal(1, march.GetCurBigStep());
            Assert.Equal(EndlessMarchMgr.MarchState.eFighting, march.GetBigStepState(1));
            Assert.Equal(EndlessMarchMgr.MarchState.eClose, march.GetBigStepState(0));
            Assert.Equal(EndlessMarchMgr.MarchState.eNotOpen, march.GetBigStepState(2));
        }
        finally { Player.PlayerBase.SetPlayerParam(GameMD.MD_ENDLESSMARCH_BIGSTEP, saved); }
    }
}
