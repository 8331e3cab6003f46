using System.Linq;
using Xunit;

/// <summary>The battle's jobs, played through the start from Home against the stand-in servers.</summary>
public class BattleFightTests
{
    // A fight against deploy 902 (lost: the fail screen with its tip and the BattleFail rows of the player's
    // level; it costs and gives nothing) and 901 (won: BattleCalculate with the enemy's name and the rewards, 21
    // experience and 5 commander experience), from the formation screen through the server's SCRetBattle and the
    // playback; the win's 100 stamina leave 20, which the record keeps with the rewards, as signing in again shows. 20 is
    // too little for 902's 30: no formation screen, the offer to buy stamina (50 tokens, Currency row 5) instead, which
    // the record keeps when paid.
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
        Assert.Equal(new uint[] { 120, 0 }, new[] { Play.Record.Physical, Play.Record.Exp });

        Fight(901);
        string won = Play.Do("wait BattleCalculate 3000", "run 30", "show BattleCalculate");
        Assert.Contains("mEnemyName \"Raiders\"", won);
        Assert.Contains("moneyCount \"21\"", won);
        Play.Do("click CloseBtn", "waitgone BattleCalculate 300", "run 60");
        Assert.Equal(new uint[] { 20, 21, 5 }, new[] { Play.Record.Physical, Play.Record.Exp, Play.Record.CmdExp });
        Play.SignInAgain();
        Assert.Equal(20, PhysicalInterface.GetPhy());
        Assert.Equal(new uint[] { 21, 5 }, new[] { Player.PlayerBase.muExp, Player.PlayerBase.mCommanderExp });

        Player.TargetID = 902;
        BattleDelegate.BattleStart(new NavigateBattleCommand { Condition = new NavigateBattleCondition() });
        Assert.Contains("mTipsInfo \"Not enough stamina. Buy more for 50 tokens?\"", Play.Do("run 60", "show"));
        Assert.Empty(Host.Find("battleBtn"));
        Play.Do("click MoneyUI/OKButton", "run 10");
        Assert.Equal(new uint[] { 140, 50, 1 }, new[] { Play.Record.Physical, Play.Record.Token, Play.Record.BuyPhysicalCount });
    }

    // After a win, the result screen's loss button opens the statistics (DpsUI) with each ship's damage and
    // healing from the fight's BattleStatistic, and a second click returns to the rewards.
    [Fact]
    public void StatisticsAfterAFight()
    {
        Play.NewPlayerAtHome();
        Fight(901);
        string dps = Play.Do("wait BattleCalculate 3000", "run 30", "click battleLostBtnV", "wait DpsUI 300", "run 30", "show DpsUI");
        Assert.Contains("mEnemyName \"Raiders\"", dps);
        Assert.Contains("RankText \"1\"", dps);
        Assert.Contains("AttackText \"Damage: ", dps);
        Assert.Contains("PosText \"Slot ", dps);
        Play.Do("click battleLostBtnV", "waitgone DpsUI 300");
    }

    // The result screen's replay button plays the same fight again on the client, from the kept balance, and
    // ends on the result screen again, with no second stamina cost.
    [Fact]
    public void ReplayTheLastFight()
    {
        Play.NewPlayerAtHome();
        Fight(901);
        Play.Do("wait BattleCalculate 3000", "run 30");
        int phy = PhysicalInterface.GetPhy();
        Play.Do("click BattleReplay", "waitgone BattleCalculate 600", "wait BattleMainPanel 600");
        Assert.Contains("mEnemyName \"Raiders\"", Play.Do("wait BattleCalculate 3000", "run 30", "show BattleCalculate"));
        Assert.Equal(phy, PhysicalInterface.GetPhy());
    }

    // A fleet with troops (a fighter and a frigate, as the lineup keeps their troop types) fights 901: the server's fight and
    // the client's scene take their Troops rows (type * 100 + technology level), and the fight ends on its result screen.
    [Fact]
    public void FightWithTroopsInTheFleet()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            Play.Record.Level = 10;
            Play.Record.Troops.Add(new StandInServer.CountRecord { Id = 1, Num = 5 });
            Play.Record.Troops.Add(new StandInServer.CountRecord { Id = 2, Num = 5 });
            Play.Record.Team[1] = 1;
            Play.Record.Team[2] = 2;
        }
        Play.SignInAgain();
        Fight(901);
        Assert.Contains("mEnemyName \"Raiders\"", Play.Do("wait BattleCalculate 3000", "run 30", "show BattleCalculate"));
        Assert.Equal(new uint[] { 101, 201 }, BattleManager.TeamArray.Skip(1).Take(2));
        Assert.True(BattleManager.GetMaxHpPro(1) > 0 && BattleManager.GetMaxHpPro(2) > 0);
    }

    // The server builds the player's side from the record as the client builds it for its power: a fighter whose
    // attack is strengthened ten levels (26 + 10 * 5 on its tip) deals more in the fight against the Raider Chief (deploy 902)
    // than one unstrengthened.
    [Fact]
    public void AStrengthenedTroopDealsMoreInTheServersFight()
    {
        Assert.True(FighterDamage(10) > FighterDamage(0));
    }

    /// <summary>What a fighter in slot 1 deals at 902 (the statistics screen's damage), its attack strengthened levels times.</summary>
    static long FighterDamage(ushort levels)
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            Play.Record.Level = 10;
            Play.Record.Troops.Add(new StandInServer.CountRecord { Id = 1, Num = 1 });
            Play.Record.Team[1] = 1;
            Play.Record.TroopStrengthen.Add(new StandInServer.StrengthenRecord { Troop = 1, Levels = new ushort[] { levels, 0, 0, 0 } });
        }
        Play.SignInAgain();
        Fight(902);
        Play.Do("wait Failed_NewUI 3000");
        return BattleManager.mBattleStatistic.mSelfTeam[1].lDPS;
    }

    // A rival's side comes from its record as the player's does: in a duel (BT_LEARNFROM) the rival's fighter,
    // its shield strengthened ten levels (20 a level), comes into the fight with 200 more than unstrengthened.
    [Fact]
    public void ARivalsStrengtheningCountsInADuel()
    {
        Assert.Equal(RivalFighterHp(0) + 200, RivalFighterHp(10));
    }

    /// <summary>The maximum of a rival's fighter in slot 1 in a duel, its shield strengthened levels times.</summary>
    static int RivalFighterHp(ushort levels)
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            Play.Record.Troops.Add(new StandInServer.CountRecord { Id = 1, Num = 1 });
            Play.Record.Team[1] = 1;
            Play.Record.TroopStrengthen.Add(new StandInServer.StrengthenRecord { Troop = 1, Levels = new ushort[] { 0, 0, levels, 0 } });
        }
        uint rival = Play.Record.Guid;
        Play.NewPlayerAtHome();
        BattleDelegate.BattleStart(new BattleLearnFromCmd { mGUID = rival });
        Play.Do("wait battleBtn 300", "run 10", "click battleBtn", "wait BattleMainPanel 600", "run 30");
        return BattleManager.GetMaxHpPro(8 + 1);
    }

    // The battle's speed button. At level 1 a tap only tells the level it needs (StrDic 268). At level 3 with
    // VIP 0 it steps from normal speed to VipInfo 0's double speed and back; the speed a fight ends at is kept for the
    // next. With VIP 1 (on the server's record) the next fight starts at double speed and steps on to VipInfo 1's triple
    // speed, then back to normal.
    [Fact]
    public void SpeedButtonStepsThroughTheSpeedsTheVipLevelAllows()
    {
        Play.NewPlayerAtHome();
        Fight(901);
        Assert.Contains("txtLabel \"Reach level 2 to open this.\"", Play.Do("wait accelerateButton 300", "run 30", "click accelerateButton", "show PublicinfoUI"));
        Assert.Equal(1f, BattlePlayer.RealPlaySpeed);
        lock (Play.Servers.Sync) { Play.Record.Level = 3; Play.Record.Physical = 120; }
        Play.Do("wait BattleCalculate 3000", "run 30", "click CloseBtn", "waitgone BattleCalculate 300", "run 60");
        Play.SignInAgain();
        Fight(901);
        Assert.Equal(new[] { 2f, 1f, 2f }, new[] { Speed(), Speed(), Speed() });
        Play.Do("wait BattleCalculate 3000", "run 30", "click CloseBtn", "waitgone BattleCalculate 300", "run 60");
        lock (Play.Servers.Sync) { Play.Record.RechargeToken = 10; Play.Record.Physical = 120; }
        Play.SignInAgain();
        Fight(901);
        Assert.Contains("accelerateButton [button_speed2]", Play.Do("wait accelerateButton 300", "run 30", "show accelerateButton"));
        Assert.Equal(new[] { 3f, 1f }, new[] { Speed(), Speed() });
    }

    /// <summary>Taps the battle's speed button, once the fight has loaded, and returns the speed it sets.</summary>
    static float Speed()
    {
        Play.Do("wait accelerateButton 300", "run 30", "click accelerateButton");
        return BattlePlayer.RealPlaySpeed;
    }

    static void Fight(int deploy)
    {
        Player.TargetID = deploy;
        BattleDelegate.BattleStart(new NavigateBattleCommand { Condition = new NavigateBattleCondition() });
        Play.Do("wait battleBtn 300", "run 10", "click battleBtn");
    }
}
