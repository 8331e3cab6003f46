using System.Linq;
using Xunit;

/// <summary>Commanders through the start, with the shared fixture Play.</summary>
public class CommanderTests
{
    // A new player comes to Home with the server's commander in office: the one Player.CurCommanderGUID takes.
    [Fact]
    public void NewPlayerHasCommanderInOffice()
    {
        Play.NewPlayerAtHome();
        CommanderArchive c = Player.Commander.Values.Single();
        Assert.Equal(c.muCommanderGUID.Value, Player.CurCommanderGUID);
        Assert.Equal(1, Play.Record.Commanders.Single().mParam);
    }

    // The Command Post's recruit page lists the rolled pool; recruiting one pays its price and adds it. The server
    // rolls the pool again from the same seeds, so the recruit and the offers left are there after signing in again.
    [Fact]
    public void RecruitCommander()
    {
        Play.NewPlayerAtHome();
        Play.Do("click Commond1", "click FunctionBtn", "wait CommanderRecruitUI 300", "run 30");
        CommanderArchive offer = CommanderOpeater.GetRecruitPoolCommander(2);
        int price = Table<CommanderRecruitField>.GetField(offer.muCommanderType).mCostMoney;
        Play.Do("click CommanderTemplate(Clone)[2]/RecruitButton", "wait AgainToVerifyUI/OKButton 60",
            "click AgainToVerifyUI/OKButton", "run 30", "click SelfPageBtn", "run 30");
        Assert.Equal(2, Player.Commander.Count);
        Assert.Contains(Player.Commander.Values, x => x.muCommanderType == offer.muCommanderType && x.mParam == 0);
        Assert.Equal(2000u - (uint)price, Player.PlayerBase.muMoney);
        Assert.Contains("Appoint", Play.Do("show CommanderList"));
        SameAfterSignIn();
    }

    // The refresh: each paid refresh costs RefurbishCostMoney tokens (after the confirmation); with too few
    // tokens left the spend opens the top-up page (CurrencyMain: MoneyShopTSUI) instead, and nothing is paid. The server
    // takes the same tokens and keeps the last pool.
    [Fact]
    public void RefreshUntilTokensRunOut()
    {
        Play.NewPlayerAtHome();
        Play.Do("click Commond1", "click FunctionBtn", "wait CommanderRecruitUI 300", "run 30");
        uint cost = GameConfigField.GetValue(Logic.GameConfigKeys.RefurbishCostMoney);
        uint tokens = Player.PlayerBase.muToken;
        for (; Player.PlayerBase.muToken >= cost; tokens -= cost)
        {
            System.Threading.Thread.Sleep(1100);
            Play.Do("click RefurbishBtn", "wait AgainToVerifyUI/OKButton 60", "click AgainToVerifyUI/OKButton", "run 30");
            Assert.Equal(tokens - cost, Player.PlayerBase.muToken);
        }
        System.Threading.Thread.Sleep(1100);
        Play.Do("click RefurbishBtn", "wait MoneyShopTSUI 60");
        Assert.Equal(tokens, Player.PlayerBase.muToken);
        SameAfterSignIn();
    }

    // A commander's page opens from its card under My commanders; with too little commander experience in
    // the pool, levelling up only tips so and changes nothing.
    [Fact]
    public void LevelUpNeedsExperience()
    {
        Play.NewPlayerAtHome();
        CommanderArchive c = Player.Commander.Values.Single();
        Play.Do("click Commond1", "click FunctionBtn", "wait CommanderRecruitUI 300", "run 30", "click SelfPageBtn", "run 30",
            "click CommanderTemplate(Clone)[0]", "wait BaseAttrPage/LevelUpBtn 300", "run 10");
        string shown = Play.Do("click LevelUpBtn", "run 5", "show");
        Assert.Contains(Table<StrDicField>.GetField(124).mStrContent, shown);
        Assert.Equal(1, c.muLevel);
    }

    // Dismissing a recruit returns commander experience and alloy (CommanderDel), and the experience levels
    // the commander in office up on its page; the server keeps both.
    [Fact]
    public void DismissRecruitThenLevelUp()
    {
        Play.NewPlayerAtHome();
        CommanderArchive c = Player.Commander.Values.Single();
        Play.Do("click Commond1", "click FunctionBtn", "wait CommanderRecruitUI 300", "run 30",
            "click CommanderTemplate(Clone)[2]/RecruitButton", "wait AgainToVerifyUI/OKButton 60",
            "click AgainToVerifyUI/OKButton", "run 30", "click SelfPageBtn", "run 30");
        Play.Do("click CommanderTemplate(Clone)[1]/DismissalBtn", "wait CommanderDelUI/OKBtn 60", "click CommanderDelUI/OKBtn", "run 30");
        Assert.Single(Player.Commander);
        uint exp = Player.PlayerBase.mCommanderExp;
        Play.Do("click CommanderTemplate(Clone)[0]", "wait BaseAttrPage/LevelUpBtn 300", "run 10", "click LevelUpBtn", "run 30");
        Assert.Equal(2, c.muLevel);
        Assert.Equal(exp - 100, Player.PlayerBase.mCommanderExp);
        SameAfterSignIn();
    }

    // The rank-up page (Rank up on the commander's page) refuses a commander below the rank's level (10);
    // at level 10 it pays the row's alloy and item, adds the rank's attributes, and the server keeps the rank.
    [Fact]
    public void RankUpCommander()
    {
        Play.NewPlayerAtHome();
        Play.Do(OpenRankUp());
        Assert.Contains("Level 10 is needed.", Play.Do("click UpGradeBtn", "run 5", "show"));
        lock (Play.Servers.Sync) Play.Record.Commanders[0].muLevel = 10;
        Play.SignInAgain();
        CommanderArchive c = Player.Commander.Values.Single();
        uint attack = c.mAttack, money = Player.PlayerBase.muMoney;
        int items = ItemOperate.GetItemNumByItemId(2001);
        Play.Do(OpenRankUp());
        Play.Do("click UpGradeBtn", "wait SuccesUI 60");
        Assert.Equal(1, c.mUpGradeLv);
        Assert.Equal(attack + 20, c.mAttack);
        Assert.Equal(money - 500, Player.PlayerBase.muMoney);
        Assert.Equal(items - 1, ItemOperate.GetItemNumByItemId(2001));
        SameAfterSignIn();
    }

    // What the commander screens showed: the commanders, the recruit offers, commander experience, the currencies,
    // alloy plates (2001) and the commander handbook (a dismissed recruit's entry stays). Signing in again must show the
    // same, as the server kept it (a commander's recruit slot, mIndex, is not shown).
    internal static void SameAfterSignIn()
    {
        System.Func<string> shown = () => System.Text.RegularExpressions.Regex.Replace(System.Text.Json.JsonSerializer.Serialize(new object[] {
            Player.Commander.Values.OrderBy(c => c.muCommanderGUID.Value), Player.CommanderRecruit, Player.PlayerBase.mCommanderExp,
            Player.PlayerBase.muToken, Player.PlayerBase.muMoney, Player.PlayerBase.muSeniorOre, ItemOperate.GetItemNumByItemId(2001), Player.PlayerBase.m_CommanderHandBook },
            new System.Text.Json.JsonSerializerOptions { IncludeFields = true }), "\"mIndex\":\\d+", "");
        string before = shown();
        Play.SignInAgain();
        Assert.Equal(before, shown());
    }

    static string[] OpenRankUp()
    {
        return new[] { "click Commond1", "click FunctionBtn", "wait CommanderRecruitUI 300", "run 30", "click SelfPageBtn", "run 30",
            "click CommanderTemplate(Clone)[0]", "wait BaseAttrPage/UpGrageBtn 300", "run 10", "click UpGrageBtn", "wait UpGradePage/UpGradeBtn 60", "run 5" };
    }

    // 8 commander shards in the bag; the shard's tip offers Compose (CommanderPieceUI); the rare choice (10)
    // is refused, the common one (5, after the confirmation) composes one of its commanders and takes the shards,
    // on the server too.
    [Fact]
    public void ComposeFromShards()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) Play.Record.Items.Add(new StandInServer.CountRecord { Id = 2101, Num = 8 });
        Play.SignInAgain();
        Play.Do("click PackageBtn", "wait PackageMainUI", "run 60", "click CommonItemButton", "run 30",
            "click ItemSlotPanel/template(Clone)[4]", "run 30", "click ComposeBtn", "wait CommanderPieceUI 60", "run 5");
        Assert.Contains("Not enough shards.", Play.Do("click CommanderPieceUI/button[1]", "run 5", "show"));
        string shown = Play.Do("click CommanderPieceUI/button[0]", "wait AgainToVerifyUI/OKButton 60", "click AgainToVerifyUI/OKButton", "run 10", "show");
        CommanderArchive made = Player.Commander.Values.Single(c => c.mParam == 0);
        Assert.Contains(made.muCommanderType, new uint[] { 2, 3 });
        Assert.Contains(Table<CommanderField>.GetField(made.muCommanderType).mCommanderName + " joins your fleet.", shown);
        Assert.Equal(3, ItemOperate.GetItemNumByItemId(2101));
        Assert.Equal(3u, Play.Record.Items.Find(i => i.Id == 2101).Num);
        SameAfterSignIn();
    }

    // Reset skills on the commander's page rebuilds its skills (the first changed here, as a rank-up's skill swap
    // would) from CommanderSkillBuild for the table's 1500 alloy; with 500 left the second reset offers to make up the
    // alloy in tokens (CommanderSkillCmd's dialog), and Cancel pays nothing; OK pays the 500 and 10 tokens.
    [Fact]
    public void ResetSkills()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) Play.Record.Commanders[0].mSkillList[0].m_uSkillID = 2;
        Play.SignInAgain();
        string[] open = { "click Commond1", "click FunctionBtn", "wait CommanderRecruitUI 300", "run 30", "click SelfPageBtn", "run 30",
            "click CommanderTemplate(Clone)[0]", "wait ResetSkillBtn 300", "run 10" };
        Play.Do(open);
        Play.Do("click ResetSkillBtn", "run 10");
        Assert.Equal(1, Player.Commander.Values.Single().mSkillList[0].m_uSkillID);
        Assert.Equal(500u, Player.PlayerBase.muMoney);
        lock (Play.Servers.Sync) Play.Record.Commanders[0].mSkillList[0].m_uSkillID = 2;
        Play.SignInAgain();
        Play.Do(open);
        Assert.Contains("Spend 10 tokens?", Play.Do("click ResetSkillBtn", "wait MoneyUI/OKButton 60", "show MoneyUI"));
        Play.Do("click MoneyUI/CancelButton", "waitgone MoneyUI 60");
        Assert.Equal(2, Player.Commander.Values.Single().mSkillList[0].m_uSkillID);
        Assert.Equal(500u, Player.PlayerBase.muMoney);
        Play.Do("click ResetSkillBtn", "wait MoneyUI/OKButton 60", "click MoneyUI/OKButton", "waitgone MoneyUI 60", "run 10");
        Assert.Equal(1, Player.Commander.Values.Single().mSkillList[0].m_uSkillID);
        Assert.Equal(0u, Player.PlayerBase.muMoney);
        Assert.Equal(90u, Player.PlayerBase.muToken);
        SameAfterSignIn();
    }

    // Growth: a growth's + on the commander's page opens CommanderGroupUI; the command growth wants 20 alloy
    // plates (the player holds 10) and is refused; the attack growth takes 2 plates and 200 alloy, rises to the top
    // (10) and rebuilds the attack from the row's top (60 at level 1), on the server too.
    [Fact]
    public void RaiseGrowth()
    {
        Play.NewPlayerAtHome();
        CommanderArchive c = Player.Commander.Values.Single();
        Play.Do("click Commond1", "click FunctionBtn", "wait CommanderRecruitUI 300", "run 30", "click SelfPageBtn", "run 30",
            "click CommanderTemplate(Clone)[0]", "wait BaseAttrPage/LevelUpBtn 300", "run 10",
            "click GrowLvUpBtnRoot/GrowLvUpBtn[3]", "wait CommanderGroupUI/OkBtn 60", "run 5");
        Assert.Contains("Not enough items.", Play.Do("click CommanderGroupUI/OkBtn", "run 5", "show"));
        Play.Do("click CommanderGroupUI/ExitBtn", "waitgone CommanderGroupUI 60",
            "click GrowLvUpBtnRoot/GrowLvUpBtn[0]", "wait CommanderGroupUI/OkBtn 60", "run 5", "click CommanderGroupUI/OkBtn", "run 10");
        Assert.Equal(10, c.mAttackGrowth);
        Assert.Equal(60u, c.mAttack);
        Assert.Equal(8, ItemOperate.GetItemNumByItemId(2001));
        Assert.Equal(1800u, Player.PlayerBase.muMoney);
        SameAfterSignIn();
    }

    // Battle eyes: below level 4 the Battle eye tab only tips so. At level 4 an eye opens its level-up (EyeLvUpMain):
    // the first (attack 1) takes a plate and 100 alloy to 2, on the server too; the second wants 20 plates and is
    // refused. Reset (after the confirmation) pays 100 alloy and rolls the eyes again, as the server does from the same seed.
    [Fact]
    public void BattleEyes()
    {
        Play.NewPlayerAtHome();
        Assert.Contains("Reach level 4", Play.Do(OpenCommander("LineupButton")));
        lock (Play.Servers.Sync) Play.Record.Level = 4;
        Play.SignInAgain();
        CommanderArchive c = Player.Commander.Values.Single();
        Play.Do(OpenCommander("LineupButton"));
        Play.Do("click EyeClickObj[0]", "wait EyeLvUpTip/LevelUpBtn 60", "run 5", "click EyeLvUpTip/LevelUpBtn", "run 10");
        Assert.Equal(2, c.mBattleEyeAttr[0].mValue);
        Assert.Equal(2, Play.Record.Commanders[0].mBattleEyeAttr[0].mValue);
        Assert.Equal(9, ItemOperate.GetItemNumByItemId(2001));
        Assert.Equal(1900u, Player.PlayerBase.muMoney);
        Play.Do("click EyeLvUpTip", "run 30", "click EyeClickObj[1]", "wait EyeLvUpTip/LevelUpBtn 60", "run 5");
        Assert.Contains("Not enough items for this battle eye.", Play.Do("click EyeLvUpTip/LevelUpBtn", "run 5", "show"));
        Play.Do("click EyeLvUpTip", "run 30", "click ResetEyeBtn", "wait AgainToVerifyUI/OKButton 60", "click AgainToVerifyUI/OKButton", "run 10");
        Assert.Equal(1800u, Player.PlayerBase.muMoney);
        Assert.All(c.mBattleEyeAttr, e => Assert.InRange(e.mValue, 1, 5));
        Assert.Contains("BattleEyeText \"Shield:", Play.Do("show LineUpPage"));
        SameAfterSignIn();
    }

    // Battle-eye locks: an eye's open lock locks it after the confirmation (EyeCost row 1: 50 tokens more a
    // reset), and a reset pays 100 alloy and the 50 tokens and rolls the other eyes; the server keeps the lock with it. A
    // second lock makes the reset cost 100 tokens, more than the 50 left: the spend opens, then the top-up page, and
    // nothing is paid. Unlocked again, the second lock is gone as it came, on the client alone.
    [Fact]
    public void LockABattleEye()
    {
        Play.NewPlayerAtLevel(4);
        CommanderArchive c = Player.Commander.Values.Single();
        Play.Do(OpenCommander("LineupButton"));
        Assert.Contains("With 1 locked, each reset costs 50 more Tokens",
            Play.Do("click UnLockButton[0]", "wait AgainToVerifyUI/OKButton 60", "show AgainToVerifyUI"));
        string kept = c.mBattleEyeAttr[0].mAttrID + ":" + c.mBattleEyeAttr[0].mValue;
        Play.Do("click AgainToVerifyUI/OKButton", "run 10", "click ResetEyeBtn", "wait AgainToVerifyUI/OKButton 60", "click AgainToVerifyUI/OKButton", "run 10");
        Assert.Equal(new uint[] { 50, 1900 }, new[] { Player.PlayerBase.muToken, Player.PlayerBase.muMoney });
        AttrValue eye = Play.Record.Commanders[0].mBattleEyeAttr[0];
        Assert.Equal(kept, eye.mAttrID + ":" + eye.mValue);
        Assert.Equal(1, Play.Record.Commanders[0].mEyeLock);
        Play.Do("run 30", "click UnLockButton[0]", "wait AgainToVerifyUI/OKButton 60", "click AgainToVerifyUI/OKButton", "run 10");
        Assert.Contains("mTipsInfo \"Keep the locked eyes (2) for 100 Tokens\"",
            Play.Do("click ResetEyeBtn", "wait MoneyUI 60", "run 5", "show MoneyUI"));
        Play.Do("click MoneyUI/OKButton", "wait MoneyShopTSUI 60",
            "click LockButton[1]", "wait AgainToVerifyUI/OKButton 60", "click AgainToVerifyUI/OKButton", "run 10");
        Assert.Equal(new uint[] { 50, 1 }, new uint[] { Player.PlayerBase.muToken, c.mEyeLock });
        SameAfterSignIn();
    }

    static string[] OpenCommander(string tab)
    {
        return new[] { "click Commond1", "click FunctionBtn", "wait CommanderRecruitUI 300", "run 30", "click SelfPageBtn", "run 30",
            "click CommanderTemplate(Clone)[0]", "wait BaseAttrPage/LevelUpBtn 300", "run 10", "click " + tab, "run 10", "show" };
    }

    // A recruit's details: a tap on an offer's card opens them (CommanderInfoUI) with the offer's name, attack and
    // price; recruiting there closes them and recruits as the card's button does.
    [Fact]
    public void RecruitFromDetails()
    {
        Play.NewPlayerAtHome();
        Play.Do("click Commond1", "click FunctionBtn", "wait CommanderRecruitUI 300", "run 30", "click CommanderTemplate(Clone)[2]",
            "wait CommanderInfoUI 60", "run 5");
        CommanderArchive offer = CommanderOpeater.GetRecruitPoolCommander(2);
        string shown = Play.Do("show CommanderInfoUI");
        Assert.Contains("Name \"" + Table<CommanderField>.GetField(offer.muCommanderType).mCommanderName + "\"", shown);
        Assert.Contains("Attack \"" + offer.mAttack + "\"", shown);
        Assert.Contains("CostMoney \"" + Table<CommanderRecruitField>.GetField(offer.muCommanderType).mCostMoney + "\"", shown);
        Play.Do("click CommanderInfoUI/RecruitButton", "waitgone CommanderInfoUI 30", "wait AgainToVerifyUI/OKButton 60",
            "click AgainToVerifyUI/OKButton", "run 30");
        Assert.Contains(Player.Commander.Values, x => x.muCommanderType == offer.muCommanderType && x.mParam == 0);
        SameAfterSignIn();
    }

    // The fleet formation's team info (BattleDisposeTeamInfo; in this class, as BattleJobTests' emulator test needs the
    // first boot of its process): its button (FormationIntroductionBtn) opens it; the close button shuts it, and so
    // does a tap on the panel.
    [Fact]
    public void FormationTeamInfo()
    {
        Play.NewPlayerAtLevel(10);
        Play.Do("click DisposeBtn", "wait battleBtn 300", "run 10", "click IntroductionBtn", "wait BattleDisposeTeamInfo 60",
            "click BattleDisposeTeamInfo/CloseBtn", "waitgone BattleDisposeTeamInfo 30", "click IntroductionBtn",
            "wait BattleDisposeTeamInfo 60", "click BattleDisposeTeamInfo", "waitgone BattleDisposeTeamInfo 30");
    }

    // The alliance battle captain's commander (AlnBatCommanderSkillActive): a skill whose SkillActive row asks for two
    // battle eyes is active only with both, as SkillIsActiveByEye counts it (the shipped table holds no row).
    [Fact]
    public void BattleSkillNeedsEveryBattleEyeOfItsRow()
    {
        Table<SkillActiveField>.LoadFormContent("SkillID\r\n9001" + string.Concat(Enumerable.Repeat("\t0", 16)) + "\t1\t1\t2\t1"
            + string.Concat(Enumerable.Repeat("\t-1\t0", 6)), "SkillActive");
        try
        {
            CommanderArchive c = new CommanderArchive();
            c.mSkillList[0].m_uSkillID = 9001;
            c.mSkillList[0].m_uSkillType = (byte)CommanderSkillType.SKILL_TYPE_ACTIVE;
            c.mBattleEyeAttr[0].mAttrID = 1;
            CommanderOpeater.AlnBatCommanderSkillActive(c);
            Assert.Equal(0, c.mSkillList[0].m_IsActive);
            c.mBattleEyeAttr[1].mAttrID = 2;
            CommanderOpeater.AlnBatCommanderSkillActive(c);
            Assert.Equal(1, c.mSkillList[0].m_IsActive);
        }
        finally { Table<SkillActiveField>.LoadFormContent("SkillID", "SkillActive"); }
    }
}
