using Xunit;

/// <summary>Sign-in, awards, missions, achievements and rank lists through the start, with the shared fixture Play.</summary>
public class EventTests
{
    static uint Md(MDInfo md) { var a = new PlayerBaseArchive(); Play.Record.MD.CopyTo(a.mMD, 0); return (uint)a.GetPlayerParam(md); }

    // The gifts button's sign-in page; today's cell (DailySign row 0, 500 Alloy) signs in, and the client and the
    // server's record agree; the same cell again only shows its tip. The new-server page opens day 1 and grants it.
    [Fact]
    public void DailySigninAndNewServerAward()
    {
        Play.NewPlayerAtHome();
        uint money = Play.Record.Money;
        string shown = Play.Do("click WonderfulAward", "wait uiLogin 60", "click uiLogin", "wait SigninUI 300", "run 10",
            "click Tamplate(Clone)[0]", "run 10", "show SigninUI");
        Assert.Contains("SigninNum \"Signed in 1 times this month\"", shown);
        Assert.Equal(money + 500, Play.Record.Money);
        Assert.Equal(1u, Md(GameMD.MD_SIGNIN_DAY));
        Play.Do("click Tamplate(Clone)[0]", "run 10");
        Assert.Equal(money + 500, Play.Record.Money);

        uint tokens = Play.Record.Token;
        shown = Play.Do("click PublicRewardUI/CloseBtn", "click SigninUI/ExitBtn", "run 5", "click uiNewServerOpen", "wait panelTemplate(Clone) 300", "run 10",
            "click panelTemplate(Clone)[0]/imgbtn", "run 10", "show PublicRewardUI");
        Assert.Contains("Num \"10\"\n      NameTxt \"Tokens\"", shown);
        Assert.Equal(new uint[] { money + 1000, tokens + 10 }, new[] { Play.Record.Money, Play.Record.Token });
    }

    // The mission button lists the new player's main missions: "Raise the Barracks" is done (a Barracks stands)
    // and hands in for 200 Alloy and 10 Tokens; it leads to "Ships of the line" (done: a Shipyard stands). "Commander
    // in training" (level 5) is not done and offers no claim. One mission done gives the first mission points.
    [Fact]
    public void MissionsHandInAndPoints()
    {
        Play.NewPlayerAtHome();
        uint money = Play.Record.Money, tokens = Play.Record.Token;
        string shown = Play.Do("click mObjMission", "wait QuestUI 300", "run 10", "show QuestUI");
        Assert.Contains("mLableName \"Raise the Barracks\"", shown);
        Assert.DoesNotContain("mObjRewardBtn", shown.Substring(shown.IndexOf("Commander in training")));
        Play.Do("click mMissionPoinBtn", "run 5");
        Assert.Contains("not clickable", Host.Execute("click mPoinUI/mRewardObj"));
        var thrown = new System.Collections.Generic.List<string>();   // the handed-in row's Update, before its destroy
        UnityEngine.Application.RegisterLogCallbackThreaded((text, stack, type) => { if (type == UnityEngine.LogType.Exception) thrown.Add(text + stack); });
        shown = Play.Do("click mExitBtn", "click mObjChild(Clone)[0]/mObjComplete/mObjRewardBtn", "wait QuestcompleteUI 60", "run 10", "show QuestUI");
        UnityEngine.Application.RegisterLogCallbackThreaded(null);
        Assert.Empty(thrown);
        Assert.Equal(new uint[] { money + 200, tokens + 10 }, new[] { Play.Record.Money, Play.Record.Token });
        Assert.Contains("mLableName \"Ships of the line\"", shown);
        Assert.Equal(new ushort[] { 2, 3 }, Play.Record.Missions.ConvertAll(m => m.Id).ToArray());
        Play.Do("click QuestcompleteUI/objExit", "click mMissionPoinBtn", "run 5", "click mPoinUI/mRewardObj", "run 5");
        Assert.Equal(new uint[] { money + 300, tokens + 30 }, new[] { Play.Record.Money, Play.Record.Token });
    }

    // The vitality button; entering the game gave 10 vitality, so the first chest (20 Tokens, 300 Alloy,
    // a Supply Chest) is taken, the second (40) is not reached. Then the achievements: "Well supplied" (1000 Alloy) is
    // finished and claimed (20 Tokens); the server's achievements name the players of level 1.
    [Fact]
    public void VitalityAndAchievements()
    {
        Play.NewPlayerAtHome();
        uint money = Play.Record.Money, tokens = Play.Record.Token;
        string shown = Play.Do("click VitalityHomeBtn", "wait VitalityUI 300", "run 10", "show VitalityUI");
        Assert.Contains("labelScore \"10/135\"", shown);
        Assert.Contains("objBtnGet (not clickable)", Play.Do("click imgbtnAward[1]", "run 5", "show objAwardPanel"));
        Play.Do("click objBtnExit", "click imgbtnAward[0]", "run 5", "click objBtnGet", "run 10");
        Assert.Equal(new uint[] { money + 300, tokens + 20 }, new[] { Play.Record.Money, Play.Record.Token });
        shown = Play.Do("click AchievementBtn", "run 10", "show AchievementMainUI");
        Assert.Contains("Name \"Veteran\"\n      Currency\n        CurrencySprite [icon_token]\n        CurrencyText \"50\"\n      underway", shown);
        shown = Play.Do("click Template(Clone)[0]/DrawReward", "run 10", "click ServerAchievement", "run 10", "click LookUpBtn", "run 5", "show PlayerInfo");
        Assert.Equal(tokens + 40, Play.Record.Token);
        Assert.Contains("AchievementName \"Pioneer\"", shown);
        Assert.Contains(Play.Record.Name, shown);
    }

    // Handing in "Raise the Barracks" (100 experience) levels the player up to 2: the congratulation opens and the
    // gifts' level page offers level 2's award (500 Alloy, 20 Tokens, a Supply Chest); level 3's is refused (level too low).
    [Fact]
    public void LevelUpAward()
    {
        Play.NewPlayerAtHome();
        string shown = Play.Do("click mObjMission", "wait QuestUI 300", "run 10", "click mObjChild(Clone)[0]/mObjComplete/mObjRewardBtn",
            "wait GratulationLvUpUI 60", "run 5", "show GratulationLvUpUI");
        Assert.Contains("levelLabel \"Level 2 reached!\"", shown);
        Assert.Equal(2, Play.Record.Level);
        uint money = Play.Record.Money, tokens = Play.Record.Token;
        Play.Do("click GratulationLvUpUI/CloseBtn", "click QuestcompleteUI/objExit", "click QuestUI/mCloseBtn", "run 5", "click WonderfulAward",
            "wait uiLevel 60", "click uiLevel", "wait WonderfulAwardUI 300", "run 10");
        Assert.Contains("Reach level 3 to claim this.", Play.Do("click LvUpAwardBar_03/reqAwardBtn", "run 5", "show PublicinfoUI"));
        Assert.Contains("awardDone [done]", Play.Do("click LvUpAwardBar_02/reqAwardBtn", "run 5", "show LvUpAwardBar_02"));
        Assert.Equal(new uint[] { money + 500, tokens + 20 }, new[] { Play.Record.Money, Play.Record.Token });
    }

    // The ranks button lists the players the server knows, by level: a commander of level 99 leads, the new
    // player (level 1) comes after; the player's own entry is shown apart. The power list (the first tab) has no
    // values: the server keeps no fleet power.
    [Fact]
    public void RankList()
    {
        Play.NewPlayerAtHome();
        string leader = Play.Record.Name;
        lock (Play.Servers.Sync) Play.Record.Level = 99;
        Play.NewPlayerAtHome();
        string shown = Play.Do("click RankBtn", "wait Ranklist 300", "run 10", "click objClassTemplate(Clone)[1]", "run 10", "show Ranklist");
        Assert.Contains("labelRank \"1\"\n      labelName \"" + leader + "\"\n      labelLv \"99\"", shown);
        var self = System.Text.RegularExpressions.Regex.Match(shown, "scriptSelfInfo\n    labelRank \"(\\d+)\"\n    labelName \"Commander\"\n    labelLv \"1\"");
        Assert.True(self.Success && int.Parse(self.Groups[1].Value) > 1, shown);
    }

    // The old list: the arena's ranking button opens TopUI with the server's arena ranks (every player it knows,
    // in the order made until a fight swaps them); the player's own row is marked.
    [Fact]
    public void ArenaRankList()
    {
        Play.NewPlayerAtHome();
        string shown = Play.Do("click Sports1", "click FunctionBtn", "wait ArenaUI 300", "run 60", "click TopListBtn", "wait TopUI 300", "run 10", "show TopUI");
        string first = Play.Servers.Store.PlayerByGuid(Play.Servers.Store.ArenaRanks[0]).Name;
        Assert.Contains("RankText \"1\"\n      NameText \"" + first + "\"", shown);
        int self = Play.Servers.Store.ArenaRanks.IndexOf(Player.PlayerBase.muGUID) + 1;
        Assert.Contains("SelfBG [rank_bg_self]\n      RankText \"" + self + "\"\n      NameText \"" + Play.Record.Name + "\"\n      LevelText \"1\"", shown);
        Play.Do("click TopUI/ExitBtn", "waitgone TopUI 60");
    }

    // The gifts' energy page gives the day's 30 stamina once; then the button waits for its hour (at noon: late
    // in the day the wait runs past midnight and the page tells of the next day instead). The VIP day gift and the
    // growth fund need a VIP level (1), which only a payment gives: refused here.
    [Fact]
    public void DayEnergyAndVipGifts()
    {
        Play.MoveServerClockTo(12 * 3600);
        try
        {
            Play.NewPlayerAtHome();
            uint physical = Play.Record.Physical;
            string shown = Play.Do("click WonderfulAward", "wait uiEnergy 60", "click uiEnergy", "wait WonderfulAwardUI 300", "run 10", "show objPanel");
            Assert.Contains("uiEnergyTimeShow \"(0/2)\"\n  numberLb \"+30\"", shown);
            shown = Play.Do("click GetAwardBtn", "run 10", "show objPanel");
            Assert.Contains("uiEnertyLabel \"More energy in ", shown);
            Assert.Contains("GetAwardBtn (not clickable)", shown);
            Assert.Equal(physical + 30, Play.Record.Physical);
            Assert.Contains("objBtnAward (not clickable)", Play.Do("click objTabBtn[2]", "run 10", "show objPanel"));
            shown = Play.Do("click objTabBtn[3]", "run 10", "click mBuyBtn", "run 5", "show PublicinfoUI");
            Assert.Contains("The growth fund needs VIP level 1.", shown);
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }

    // With a VIP level: 10 Tokens topped up (VIP 1; the test puts them on the record, no payment is made here). The
    // VIP gift page gives VIP 1's gift (20 Tokens, 1000 Alloy, a supply crate) once a day; the growth fund is bought for
    // 20 Tokens and its level-1 row (100 Tokens) taken; the level-5 row cannot be taken at level 1.
    [Fact]
    public void VipDayGiftAndGrowthFund()
    {
        Play.NewPlayerAtHome();
        StandInServer.PlayerRecord p = Play.Record;
        lock (Play.Servers.Sync) p.RechargeToken = 10;
        Play.SignInAgain();
        uint money = p.Money, tokens = p.Token, crates = p.Items.Find(x => x.Id == 1001).Num;
        Play.Do("click WonderfulAward", "wait uiEnergy 60", "click uiEnergy", "wait WonderfulAwardUI 300", "run 10", "click objTabBtn[2]", "run 10",
            "click objBtnAward", "run 10");
        Assert.Equal(new uint[] { tokens + 20, money + 1000, crates + 1 }, new[] { p.Token, p.Money, p.Items.Find(x => x.Id == 1001).Num });
        Assert.Contains("objBtnAward (not clickable)", Play.Do("click PublicRewardUI/CloseBtn", "show objPanel"));

        Assert.Contains("Buy the growth fund for 20 Tokens?", Play.Do("click objTabBtn[3]", "run 10", "click mBuyBtn", "wait MoneyUI 60", "show MoneyUI"));
        Play.Do("click MoneyUI/OKButton", "run 10", "click mChildUI(Clone)[0]/mGetBtn", "run 10");
        Assert.Equal(tokens + 20 - 20 + 100, p.Token);
        Assert.Equal(new uint[] { 1, 1 }, new[] { Md(GameMD.MD_GROWUPFUND_FLAG), Md(GameMD.MD_GROWUPFUND_1) });
        Assert.StartsWith("not clickable", Host.Execute("click mChildUI(Clone)[1]/mGetBtn"));
    }

    // The gifts' holiday page lists the holiday activities (ActivityOpen 5-11); today 5 (500 Alloy, a Supply
    // Chest) and 6 (50 Tokens) are open and each is taken once; the closed ones cannot be claimed.
    [Fact]
    public void HolidayActivityAwards()
    {
        Play.NewPlayerAtHome();
        uint money = Play.Record.Money, tokens = Play.Record.Token;
        Play.Do("click WonderfulAward", "wait uiEnergy 60", "click uiEnergy", "wait WonderfulAwardUI 300", "run 10", "click objTabBtn[1]", "run 10");
        Assert.Contains("not clickable", Host.Execute("click panelTemplate(Clone)[2]/imgbtn"));
        string shown = Play.Do("click panelTemplate(Clone)[0]/imgbtn", "run 10", "click panelTemplate(Clone)[1]/imgbtn", "run 10", "show panelFather");
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(shown, "objGetAwardFlag \\[got\\]").Count);
        Assert.Equal(new uint[] { money + 500, tokens + 50 }, new[] { Play.Record.Money, Play.Record.Token });
    }

    // The events' reward tab: it lists the rewards other areas hold for the player; a new player's arena rank
    // reward (ArenaReward row of its rank, from the server's arena ranks) is claimed there through the arena's own
    // RewardMain.ObtainAward, and the entry goes.
    [Fact]
    public void ActivityRewardTabHandsTheArenaRewardOver()
    {
        Play.NewPlayerAtHome();
        uint tokens = Play.Record.Token;
        string shown = Play.Do("click ActivityBtn", "wait ActivityUI 60", "run 10", "click imgbtnTabAward", "wait objFather/objTemplate(Clone) 300", "show objAwardPanel");
        Assert.Contains("labelName \"Arena rank reward\"", shown);
        Play.Do("click objTemplate(Clone)/objAward", "run 10");
        Assert.True(Play.Record.Token > tokens);
        Assert.Equal(Play.Record.Token, Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN));
        Play.Do("click PublicRewardUI/CloseBtn", "waitgone objFather/objTemplate(Clone) 60");
    }

    // The record says today is signed already (signed on another device), the client does not know and signs in:
    // it grants itself 500 Alloy, the server refuses and its GCSynchData puts the client's currencies back to the record's.
    [Fact]
    public void SynchDataUndoesARefusedSignin()
    {
        Play.NewPlayerAtHome();
        StandInServer.PlayerRecord p = Play.Record;
        lock (Play.Servers.Sync)
        {
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            a.SetPlayerParam(GameMD.MD_SIGNIN_DATE, (uint)GameTool.GetDayCount(Player.GetCurServerTime()));
            a.SetPlayerParam(GameMD.MD_SIGNIN_DAY, 1);
            a.mMD.CopyTo(p.MD, 0);
        }
        uint money = p.Money;
        Play.Do("click WonderfulAward", "wait uiLogin 60", "click uiLogin", "wait SigninUI 300", "run 10", "click Tamplate(Clone)[0]");
        Assert.Equal(money + 500, Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY));
        Play.Do("run 10");
        Assert.Equal(money, p.Money);
        Assert.Equal(money, Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY));
    }
}
