using System.IO;
using Xunit;
using Xunit.Abstractions;

public class BattleFightTests
{
    readonly ITestOutputHelper mOut;
    public BattleFightTests(ITestOutputHelper output) { mOut = output; }

    string Run(string line)
    {
        string o = Host.Execute(line);
        mOut.WriteLine("> " + line + "\n" + o);
        return o;
    }

    // Job 1: a fight against the monsters of deploy 901 (won) and 902 (lost), from the formation screen to the
    // result screens; then 902 again with too little stamina left after the win, which the check refuses.
    [Fact(Skip = "waits on the Home screen finishing its load (its curtain stays down, so TeamConfirm's curtain callback never runs) and on a new player's commander (ShipOperate.MakeShipCopy)")]
    public void FightWinLoseAndTooLittleStamina()
    {
        using (var servers = new StandInServer.Servers(new StandInServer.Settings()))
        {
            servers.Start();
            Host.Speed = 4;
            Host.Reset();
            Host.Boot(servers.Url, Path.Combine(Path.GetTempPath(), "battle_fight_" + System.Guid.NewGuid().ToString("N")));
            Run("waitstate Login 600");
            Run("run 30");
            Run("click StartGameBtn");
            Run("wait SkipButtonUI 600");
            Run("click SkipButtonUI");
            Run("waitstate Home 900");
            Run("run 30");

            Fight(902);
            Assert.Contains("not so", Run("wait BattleCalculate 30") + "");
            Fight(901);
            Assert.Equal(20, PhysicalInterface.GetPhy());
            Player.TargetID = 902;
            BattleDelegate.BattleStart(new NavigateBattleCommand { Condition = new NavigateBattleCondition() });
            Run("run 5");
            Assert.Contains("not so", Run("wait BattleDispose 5"));
            Host.Reset();
        }
    }

    void Fight(int deploy)
    {
        Player.TargetID = deploy;
        BattleDelegate.BattleStart(new NavigateBattleCommand { Condition = new NavigateBattleCondition() });
        Run("wait battleBtn 300");
        Run("run 10");
        Run("click battleBtn");
        Run("run 600");
        Run("show");
    }
}
