using System.Linq;
using StandInServer;
using Xunit;

/// <summary>
/// The shipyard, played from Home by a new player (Money 2000, Ore 1000, Token 100; flagship
/// Vanguard 10101). The yard (Build 101, level 1) lists Vanguard, Bastion (10201: 500 Alloy, 300 Crystal, 5 s) and
/// Dreadnought (10301, needs a level 2 yard).
/// </summary>
public class ShipFactoryTests
{
    static void OpenShipyard()
    {
        Play.Do("click ShipFactory1", "run 10", "click FunctionBtn", "wait ShipFactoryUI", "run 30");
    }

    /// <summary>Opens the yard and builds the Bastion.</summary>
    static void BuildBastion()
    {
        OpenShipyard();
        Play.Do("click mDragRightObj", "run 10", "click uiBtMake", "run 30");
    }

    /// <summary>The record's Alloy, Crystal, tokens, ships (the flagship marked *) and the ship under way.</summary>
    static string Record()
    {
        lock (Play.Servers.Sync)
        {
            PlayerRecord p = Play.Record;
            return p.Money + " " + p.Ore + " " + p.Token + " ships " + string.Join(",", p.Ships.Select(s => (s.Guid == p.MainShip ? "*" : "") + s.Type))
                + " making " + string.Join(",", p.Produce.Where(r => r.Type == (ushort)BuildFunCtrlEnum.ShipMake).Select(r => r.DataType));
        }
    }

    /// <summary>Runs frames until the server's record reads want (its requests are on their way).</summary>
    static void ServerHolds(string want)
    {
        string got = Record();
        for (int i = 0; i < 100 && got != want; i++, got = Record()) Play.Do("run 3");
        Assert.Equal(want, got);
    }

    // A troop's info button in the barracks opens its tip with the values the tip works out; its close button
    // closes it. The yard's skill list opens a skill's tip.
    [Fact]
    public void TroopAndSkillTips()
    {
        Play.NewPlayerAtHome();
        Play.Do("click TroopFactory1", "run 10", "click FunctionBtn", "wait TroopFactoryUI", "run 30");
        string tip = Play.Do("click uiTroopTemplete[0]/shipInfo", "wait ShipTips", "run 5", "show ShipTips");
        Assert.Contains("mName \"Fighter\"", tip);
        Assert.Contains("mHitNum \"8%\"", tip);
        Assert.Contains("mSkill_CD \"CD: 1.2s\"", tip);
        Play.Do("click ShipTips/CloseBtn", "waitgone ShipTips 10", "click TroopFactoryUI/CloseBtn", "waitgone TroopFactoryUI 30");
        OpenShipyard();
        string spell = Play.Do("click mShipSkillBtn", "run 30", "click mSpellTemp[1]/mSprite", "wait ShipSpellTips", "run 5", "show ShipSpellTips");
        Assert.Contains("mName \"Broadside\"", spell);
        Play.Do("click ShipSpellTips", "waitgone ShipSpellTips 10");
    }

    // The Dreadnought needs a level 2 yard (no build button); the Bastion is built, cancelled (its cost back),
    // built again and gathered (a click on the yard) once its 5 s are up.
    [Fact]
    public void BuildFlagship()
    {
        Play.NewPlayerAtHome();
        OpenShipyard();
        string dread = Play.Do("click mDragRightObj", "run 10", "click mDragRightObj", "run 10", "show mLvUpObj");
        Assert.Contains("Upgrade the shipyard to level 2 to build this ship.", dread);
        Assert.DoesNotContain("uiBtMake", dread);
        Play.Do("click mDragLeftObj", "run 10", "click uiBtMake", "run 30");
        Assert.Contains("mMoneyLabel \"1500\"", Play.Do("show mResourceInfoBar"));
        ServerHolds("1500 700 100 ships *10101 making 10201");

        Play.Do("click ShipFactory1", "run 10", "click CancelBtn", "wait BuildCancelLevel", "click mBtnOk", "run 30");
        Assert.Contains("mMoneyLabel \"2000\"", Play.Do("show mResourceInfoBar"));
        ServerHolds("2000 1000 100 ships *10101 making ");

        BuildBastion();
        Play.Do("run 200", "click ShipFactory1", "run 10");
        Assert.Equal(new uint[] { 10101, 10201 }, Player.Ships.Select(s => s.muShipType));
        ServerHolds("1500 700 100 ships *10101,10201 making ");
    }

    // At a level 2 yard: the yard's upgrade (300 Alloy, 100 Crystal) is finished at once for 2 tokens; the
    // Dreadnought (1500 Alloy, 800 Crystal) is then built.
    [Fact]
    public void BuildDreadnoughtAtALevel2Yard()
    {
        Play.NewPlayerAtHome();
        Play.Do("click ShipFactory1", "run 10", "click LevelUpBtn", "wait BuildLevelUpUI 100", "click mBtnOk", "run 30");
        Play.Do("click ShipFactory1", "run 10", "click SpeedBtn", "wait BuildSpeedUI 100", "click mBtnOk", "run 30");
        Play.Do("click ShipBtn", "wait ShipFactoryUI", "run 30", "click mDragRightObj", "run 10", "click mDragRightObj", "run 10", "click uiBtMake", "run 30");
        ServerHolds("200 100 98 ships *10101 making 10301");
    }

    // The Bastion is built at once for a token, made the flagship and upgraded to Bastion II
    // (200 Alloy, 200 Crystal); the next upgrade (5000 Alloy) is more than held: the exchange dialog, cancelled, spends
    // nothing. The record's flagship is the ship the client names (the server gives a built ship the client's guid).
    [Fact]
    public void UpgradeAndChangeFlagship()
    {
        Play.NewPlayerAtHome();
        BuildBastion();
        Play.Do("click ShipFactory1", "run 10", "click SpeedBtn", "wait BuildSpeedUI", "click mBtnOk", "run 30");
        ServerHolds("1500 700 99 ships *10101,10201 making ");

        OpenShipyard();
        Play.Do("click mDragRightObj", "run 10", "click uiBtChange", "run 10");
        Assert.Equal(10201, Player.MainShipTabID);
        Play.Do("click uiBtUpGrade", "run 40");
        Assert.Contains("uiShipName \"Bastion II\"", Play.Do("show uiShipName"));
        ServerHolds("1300 500 99 ships 10101,*10202 making ");
        Assert.Contains("Not enough resources", Play.Do("click uiBtUpGrade", "wait MoneyUI", "show MoneyUI"));
        Play.Do("click MoneyUI/CancelButton", "run 30");
        ServerHolds("1300 500 99 ships 10101,*10202 making ");
    }

    // The Bastion built and finished at once rolls its values on the common seed (ShipOperate.CreateShip:
    // attack +6, HP +14, speed +1); the server rolls them again, its seed in step. Signed in again, they and the force
    // shown are the same.
    [Fact]
    public void BuiltShipValuesKept()
    {
        Play.NewPlayerAtHome();
        BuildBastion();
        Play.Do("click ShipFactory1", "run 10", "click SpeedBtn", "wait BuildSpeedUI", "click mBtnOk", "run 30");
        ServerHolds("1500 700 99 ships *10101,10201 making ");
        Assert.Equal("0 0 6 0 14 1", Rolled());
        lock (Play.Servers.Sync) Assert.Equal(Player.PlayerBase.mRandSeeds, Play.Record.RandSeeds);
        OpenShipyard();
        string force = Play.Do("click mDragRightObj", "run 10", "show mBattleEff");

        Play.SignInAgain();
        Assert.Equal("0 0 6 0 14 1", Rolled());
        OpenShipyard();
        Assert.Equal(force, Play.Do("click mDragRightObj", "run 10", "show mBattleEff"));
    }

    /// <summary>The Bastion's rolled values as the client holds them.</summary>
    static string Rolled()
    {
        ShipArchive s = Player.Ships.Find(x => x.muShipType == 10201);
        return string.Join(" ", s.muShoot, s.muMiss, s.muAttack, s.muDefence, s.muShield, s.muSpeed);
    }

    // Of the Vanguard's two skills, Cannon is set in the first slot; the second slot opens at level 10, so
    // Broadside is refused. Signed in again (the yard opened from Home's Shipyard button), Cannon is still set and is
    // cleared.
    [Fact]
    public void FlagshipSkills()
    {
        Play.NewPlayerAtHome();
        OpenShipyard();
        Play.Do("click mShipSkillBtn", "run 30");
        Assert.Contains("Skill set.", Play.Do("click mSpellTemp[0]/mBtn", "run 5", "show PublicinfoUI"));
        Assert.Contains("Reach level 10 to use the second skill slot.", Play.Do("click mSpellTemp[1]/mBtn", "run 5", "show PublicinfoUI"));
        ServerSkills("9001,0");

        Play.SignInAgain();
        Play.Do("click ShipBtn", "wait ShipFactoryUI", "run 30");
        Assert.Contains("mNameLabel \"Cannon\"", Play.Do("click mShipSkillBtn", "run 30", "show mCurSpellObj[0]"));
        Assert.Contains("Skill removed.", Play.Do("click mCurSpellObj[0]/mBtn", "run 5", "show PublicinfoUI"));
        ServerSkills("-1,0");
    }

    /// <summary>Runs frames until the server's record holds the Vanguard's skill slots want.</summary>
    static void ServerSkills(string want)
    {
        string got = Skills();
        for (int i = 0; i < 100 && got != want; i++, got = Skills()) Play.Do("run 3");
        Assert.Equal(want, got);
    }

    static string Skills()
    {
        lock (Play.Servers.Sync) return string.Join(",", Play.Record.Ships[0].Skills);
    }

    // The Dreadnought (written onto the record, with 3000 Alloy): its upgrade (3000 Alloy, 1000 Crystal) makes
    // it Dreadnought II, its top level; signed in again, the yard shows Dreadnought II.
    [Fact]
    public void UpgradeDreadnoughtKept()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) { PlayerRecord p = Play.Record; p.Money = 3000; p.Ships.Add(new ShipRecord { Guid = ((long)p.Guid << 31) | p.GuidSerial++, Type = 10301 }); }
        Play.SignInAgain();
        OpenShipyard();
        Play.Do("click mDragRightObj", "run 10", "click mDragRightObj", "run 10", "click uiBtUpGrade", "run 40");
        ServerHolds("0 0 100 ships *10101,10302 making ");

        Play.SignInAgain();
        OpenShipyard();
        string shown = Play.Do("click mDragRightObj", "run 10", "click mDragRightObj", "run 10", "show");
        Assert.Contains("uiShipName \"Dreadnought II\"", shown);
        Assert.Contains("The ship is at its top level.", shown);
    }

    // The Stage page: Vanguard II (the Vanguard upgraded, 200 Alloy, 200 Crystal) raises its stage (Ship 10102, a stage
    // row: 5 Alloy Plates and its upgrade cost, 200 Alloy, 200 Crystal) to stage +1 (Ship 10103), its top stage; signed
    // in again, the page shows the top stage.
    [Fact]
    public void RaiseFlagshipStage()
    {
        Play.NewPlayerAtHome();
        OpenShipyard();
        Play.Do("click uiBtUpGrade", "run 40");
        Assert.Contains("Num \"10/5\"", Play.Do("click mStageBtn", "run 10", "show mStageObj"));
        Play.Do("click mStageBtnObj", "run 40");
        ServerHolds("1600 600 100 ships *10103 making ");
        lock (Play.Servers.Sync) Assert.Equal(5u, Play.Record.Items.Find(i => i.Id == 2001).Num);

        Play.SignInAgain();
        OpenShipyard();
        Assert.Contains("mStageLvFull \"The ship is at its top stage.\"", Play.Do("click mStageBtn", "run 10", "show mStageObj"));
    }
}
