using Xunit;

/// <summary>The battle's jobs, played through the start from Home against the stand-in servers.</summary>
public class BattleFightTests
{
    // Job 1: a fight against deploy 902 (lost: the fail screen with its tip and the BattleFail rows of the player's
    // level) and 901 (won: BattleCalculate with the enemy's name and the rewards), from the formation screen through
    // the server's SCRetBattle and the playback; the win's 100 stamina leave 20, too little for 902's 30: no formation screen,
    // the offer to buy stamina instead.
    [Fact]
    public void FightLoseWinAndTooLittleStamina()
    {
        Play.NewPlayerAtHome();
        Fight(902);
        string lost = Play.Do("wait Failed_NewUI 3000", "run 30", "show Failed_NewUI");
        Assert.Contains("uiSmallTips \"Tip: strengthen your fleet before the next fight.\"", lost);
        Assert.Contains("uiTitle \"Upgrade your ship\"", lost);
        Assert.Contains("uiTitle \"Train your commander\"", lost);
        Play.Do("click uiOverBtn", "waitgone Failed_NewUI 300", "run 60");

        Fight(901);
        string won = Play.Do("wait BattleCalculate 3000", "run 30", "show BattleCalculate");
        Assert.Contains("mEnemyName \"Raiders\"", won);
        Play.Do("click CloseBtn", "waitgone BattleCalculate 300", "run 60");
        Assert.Equal(20, PhysicalInterface.GetPhy());

        Player.TargetID = 902;
        BattleDelegate.BattleStart(new NavigateBattleCommand { Condition = new NavigateBattleCondition() });
        Assert.Contains("Not enough stamina.", Play.Do("run 60", "show"));
        Assert.Empty(Host.Find("battleBtn"));
    }

    static void Fight(int deploy)
    {
        Player.TargetID = deploy;
        BattleDelegate.BattleStart(new NavigateBattleCommand { Condition = new NavigateBattleCondition() });
        Play.Do("wait battleBtn 300", "run 10", "click battleBtn");
    }
}
