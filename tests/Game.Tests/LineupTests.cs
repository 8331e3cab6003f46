using System.Linq;
using Xunit;

/// <summary>The fleet lineup and commander appointment through the start, with the shared fixture Play.</summary>
public class LineupTests
{
    // A level-10 player with troops (given on the server, as training and levelling would leave them).
    static void PlayerWithTroops()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            Play.Record.Level = 10;
            Play.Record.Troops.Add(new StandInServer.CountRecord { Id = 1, Num = 5 });
            Play.Record.Troops.Add(new StandInServer.CountRecord { Id = 2, Num = 5 });
        }
        Play.SignInAgain();
    }

    // The formation's flagship slot opens the own ship tip (the Vanguard's values as the tip works them out,
    // its set skill Cannon, put on the record); the skill opens the skill tip; a click closes each. A stat held
    // shows how it is made up (table value + bonus) until let go. A troop of the bar opens the troop tip (ShipTips), a
    // click on it closes it. With the Fighters' attack strengthened once (on the record) the Fighter's tip
    // shows it (20, +5 a level as TroopStrengthen 1 gives), the Vanguard's tip its own.
    [Fact]
    public void ShipTips()
    {
        PlayerWithTroops();
        lock (Play.Servers.Sync)
        {
            Play.Record.Ships[0].Skills[0] = 9001;
            Play.Record.TroopStrengthen.Add(new StandInServer.StrengthenRecord { Troop = 1, Levels = new ushort[] { 1, 0, 0, 0 } });
        }
        Play.SignInAgain();
        Play.Do("click DisposeBtn", "wait battleBtn 300", "run 10", "click Slot0", "wait MYShipTipsUI", "run 5");
        string tip = Play.Do("show MYShipTipsUI");
        Assert.Contains("mName \"Vanguard\"", tip);
        Assert.Contains("mAtkNum \"100\"", tip);
        Assert.Contains("mCrtDmgNum \"150%\"", tip);
        Assert.Contains("mShipSpellLabel \"Cannon\"", tip);
        string spell = Play.Do("click mShipSpellSp[0]", "wait ShipSpellTips", "run 5", "show ShipSpellTips");
        Assert.Contains("mName \"Cannon\"", spell);
        Assert.Contains("mCDLabel \"CD: 1s\"", spell);
        Play.Do("click ShipSpellTips", "waitgone ShipSpellTips 10");
        Assert.Contains("mDetailLabel \"100 + 0\"", Play.Do("press AtkDetailBtn", "show MYShipTipsUI"));
        Assert.Contains("mDetailLabel \"1000 + 0\"", Play.Do("release", "press SldDetailBtn", "show MYShipTipsUI"));
        Assert.DoesNotContain("mDetailLabel", Play.Do("release", "show MYShipTipsUI"));
        Play.Do("click MYShipTipsUI/CloseBtn", "waitgone MYShipTipsUI 10");
        string troop = Play.Do("click TroopBar_7_1", "wait ShipTips", "run 5", "show ShipTips");
        Assert.Contains("mSkill_Name \"Strafe\"", troop);
        Assert.Contains("mAtkNum \"25\"", troop);
        Play.Do("click ShipTips", "waitgone ShipTips 10");
    }

    // Fleet (HomeMainDispose) opens the formation; a fighter (command 10) and a frigate (20) fill, with the main ship (10), the
    // commander's 40; a second fighter is refused; Save sends CGTeamData, which the server keeps for the next sign-in.
    [Fact]
    public void SetLineup()
    {
        Play.NewPlayerAtHome();
        Assert.Contains("Reach level 10", Play.Do("click DisposeBtn", "run 5", "show"));
        PlayerWithTroops();
        Play.Do("click DisposeBtn", "wait battleBtn 300", "run 10",
            "drop TroopBar_7_1 Slot1 0 100", "run 5", "drop TroopBar_7_2 Slot2 0 100", "run 5");
        string shown = Play.Do("drop TroopBar_7_1 Slot3 0 100", "run 5", "show");
        Assert.Contains("Not enough command for this troop.", shown);
        Assert.Contains("CommandText \"0/4\"", shown);
        Play.Do("click saveBtn", "waitgone BattleDispose 300", "run 10");
        Assert.Equal(new uint[] { 1, 2, uint.MaxValue }, Play.Record.Team.Skip(1).Take(3));
        Play.SignInAgain();
        Assert.Equal(Play.Record.Team, Player.Team.Troop);
    }

    // A fight lost (deploy 902) with a fighter in the fleet loses it, on the server too; the layout opened after
    // it flies a spare fighter into its slot (FlyToTarget), and Auto fills the open slots as the command allows (two more
    // fighters); Save keeps the team for the next sign-in.
    [Fact]
    public void LayoutAfterLosingATroop()
    {
        PlayerWithTroops();
        Player.TargetID = 902;
        BattleDelegate.BattleStart(new NavigateBattleCommand { Condition = new NavigateBattleCondition() });
        Play.Do("wait battleBtn 300", "run 10", "drop TroopBar_7_1 Slot1 0 100", "run 5", "click battleBtn",
            "wait Failed_NewUI 3000", "run 30", "click uiOverBtn", "waitgone Failed_NewUI 300", "run 60");
        Assert.Equal(4u, Play.Record.Troops.Find(t => t.Id == 1).Num);
        Assert.Contains("mSlotSign [fighter]", Play.Do("click DisposeBtn", "wait saveBtn 300", "run 30", "show Slot1"));
        Play.Do("click AutoBtnShine", "run 5", "click saveBtn", "waitgone BattleDispose 300", "run 10");
        Assert.Equal(new uint[] { 1, 1, 1, uint.MaxValue }, Play.Record.Team.Skip(1).Take(4));
        Play.SignInAgain();
        Assert.Equal(Play.Record.Team, Player.Team.Troop);
        Assert.Equal(4u, Player.Troops.Single(t => t.muTroopsType == 1).muTroopsNum);
    }

    // The formation's commander head opens the commander tips, and its head the commander's page, whose
    // Appoint refuses the commander already in office; a recruit appointed from My commanders takes the fleet, also
    // after signing in again.
    [Fact]
    public void AppointCommander()
    {
        PlayerWithTroops();
        Play.Do("click DisposeBtn", "wait battleBtn 300", "run 10", "click CommanderheadBtn", "wait CommanderTipsUI 300", "run 5");
        Assert.Contains("Name \"Aria Vance\"", Play.Do("show CommanderTipsUI"));
        string shown = Play.Do("click CommanderTipsUI/Head", "wait BaseAttrPage/AppointBtn 300", "run 5", "click AppointBtn", "run 5", "show");
        Assert.Contains(Table<StrDicField>.GetField(139).mStrContent, shown);
        Play.Do("click CommanderUI/ExitBtn", "run 10", "click mBtDspMainObj/CloseBtn", "waitgone BattleDispose 300", "run 10",
            "click Commond1", "click FunctionBtn", "wait CommanderRecruitUI 300", "run 30",
            "click CommanderTemplate(Clone)[2]/RecruitButton", "wait AgainToVerifyUI/OKButton 60",
            "click AgainToVerifyUI/OKButton", "run 30", "click SelfPageBtn", "run 30");
        CommanderArchive recruit = Player.Commander.Values.Single(c => c.mParam == 0);
        Play.Do("click CommanderTemplate(Clone)[1]/AppointButton", "run 10");
        Assert.Equal(recruit.muCommanderGUID.Value, Player.CurCommanderGUID);
        string name = Table<CommanderField>.GetField(recruit.muCommanderType).mCommanderName;
        Play.Do("click CommanderRecruitUI/mExitBtn", "waitgone CommanderRecruitUI 300", "run 10", "click DisposeBtn", "wait battleBtn 300", "run 10");
        Assert.Contains("CommanderNameText \"" + name + "(1)\"", Play.Do("show CommanderNameText"));
        CommanderTests.SameAfterSignIn();
        Assert.Equal(recruit.muCommanderGUID.Value, Player.CurCommanderGUID);
    }
}
