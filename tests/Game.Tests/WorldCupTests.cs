using System;
using StandInServer;
using Xunit;

/// <summary>The world cup through the start, with the shared fixture Play.</summary>
public class WorldCupTests
{
    // The entry, renting and the sign-up: the Cup Ensign's handbook (Stronger guide, Equipment, Technology) links
    // to the world cup (GoTo 3); the server's data opens WorldCupRentUI, whose shop lists the PvpWorldCupTroops rows. Sign
    // up opens WorldCupDisposeUI against the sparring fleet (GameConfig 170, MapDeploy 951). While the cup runs
    // (ActivityOpen row 13, 23:00-24:00 on the server's clock, which the test moves) its Sign up is refused. At noon the
    // Frigate is rented for 1500 alloy, which the server takes too (the Fighter then costs more than is left); the sign-up
    // places it in the team (CGTeamData op 3), which the server keeps with the sign-up, and the screens offer Save and
    // Arrange instead. Practice fights the sparring fleet with that team (BT_WORLDCUP_SIMULATE, won by the server's win
    // byte); the experience its result screen shows comes with GCBattleAward, and the record keeps it.
    [Fact]
    public void SignUp()
    {
        try
        {
            Play.MoveServerClockTo(23 * 3600 + 1800);
            Play.NewPlayerAtHome();
            string shown = Play.Do(Open());
            Assert.Contains("labelName \"Frigate\"", shown);
            Assert.Contains("labelMoney \"800\"", shown);
            shown = Play.Do("click objRentPanel/objSignUp", "wait WorldCupDisposeUI 300", "run 10", "show WorldCupDisposeUI");
            Assert.Contains("OtherLabelName \"Sparring Fleet\"", shown);
            Play.Do("click WorldCupDisposeUI/objSignUp", "run 30");
            Assert.Contains("txtLabel \"Sign-up for the World Cup is closed.\"", Play.Do("show PublicinfoUI"));
            Assert.Equal(0, Play.Record.WorldCupFlag);

            Play.MoveServerClockTo(12 * 3600);
            Play.SignInAgain();
            Play.Do(Open());
            shown = Play.Do("click objShopItem(Clone)[1]/objSelBtn", "wait AgainToVerifyUI 60", "run 5", "click OKButton", "run 30", "show WorldCupRentUI");
            Assert.Contains("mCurMoneyLabel \"500\"", shown);
            Assert.Equal(500u, Play.Record.Money);
            Assert.Contains("objDisposeItem(Clone)", shown);
            shown = Play.Do("click objShopItem(Clone)[0]/objSelBtn", "wait AgainToVerifyUI 60", "run 5", "click OKButton", "wait MoneyUI 60", "run 5", "show MoneyUI");
            Assert.Contains("mLakeRes \"Not enough resources\"", shown);
            Play.Do("click MoneyUI/CancelButton", "waitgone MoneyUI 60");
            Assert.Equal(new[] { 201 }, Play.Record.WorldCupTroops);
            Play.Do("click objRentPanel/objSignUp", "wait WorldCupDisposeUI 300", "run 10", "click WorldCupDisposeUI/objSignUp", "run 30");
            Assert.Contains("txtLabel \"Signed up for the World Cup.\"", Play.Do("show PublicinfoUI"));
            Assert.Contains("objSave []", Play.Do("show WorldCupDisposeUI"));
            Assert.Contains("objDisposeBtn []", Play.Do("show WorldCupRentUI"));
            Assert.Equal(1, Play.Record.WorldCupFlag);
            Assert.Contains(201u, Play.Record.WorldCupTeam);
            uint exp = Play.Record.Exp;
            shown = Play.Do("click objSimulateBattle", "wait BattleCalculate 6000", "run 10", "show BattleCalculate");
            Assert.Contains("mEnemyName \"Sparring Fleet\"", shown);
            Assert.Contains("moneyCount \"21\"", shown);
            Assert.Equal(new[] { exp + 21, exp + 21 }, new[] { Play.Record.Exp, Player.PlayerBase.muExp });
            Play.Do("click CloseBtn", "waitgone BattleCalculate 300", "wait HomeMainUI 300");
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }

    // The group stage: the cup's Groups tab lists the other signed-up players (GC_WORLDCUPALLENEMY_DATA_SUCC). While
    // the last sixteen play (ActivityOpen row 15, 23:20-23:30) the group stage (row 14, 23:00-23:20) is over and a fight is
    // refused; in it, Fight opens WorldCupDisposeUI against the rival's world cup team (its value reckoned from its
    // slots), and its Fight runs the real fight (WorldCupBattle, BT_LOGCI_WORLDCUP): the result handler
    // (PvpWorldCupManager.BattleRet) marks the row won and pays the senior ore, which the server keeps with the result.
    [Fact]
    public void GroupStage()
    {
        try
        {
            string rival = TwoSignedUp();
            PlayerRecord rec = Play.Record;
            Play.MoveServerClockTo(23 * 3600 + 25 * 60);
            Play.SignInAgain();
            Play.Do(Open());
            Play.Do("click imgBtnTabs[1]", "wait mChildObj(Clone) 300", "run 10", "click mChildObj(Clone)/mAttObj", "run 10");
            Assert.Contains("txtLabel \"The group stage is over.\"", Play.Do("show PublicinfoUI"));

            Play.MoveServerClockTo(23 * 3600 + 5 * 60);
            Play.SignInAgain();
            Play.Do(Open());
            string shown = Play.Do("click imgBtnTabs[1]", "wait mChildObj(Clone) 300", "run 10", "click mChildObj(Clone)/mAttObj", "wait WorldCupDisposeUI 300", "run 10", "show WorldCupDisposeUI");
            Assert.Contains("OtherLabelName \"" + rival + "\"", shown);
            Assert.DoesNotContain("OtherLabelBattle \"0\"", shown);
            uint ore = rec.SeniorOre;
            shown = Play.Do("click objGroupBatBtn", "wait PlayerFightEndUI 6000", "run 10", "show PlayerFightEndUI");
            Assert.Contains("uiWin []", shown);
            Assert.Equal(1, rec.WorldCupGroup[Play.Servers.Store.Players.Find(q => q.Name == rival).Guid]);
            Assert.Equal(ore + 1, rec.SeniorOre);
            shown = Play.Do("click uiOverBtn", "wait mChildObj(Clone)/mWinSprite 600", "run 10", "show objGroupPanel");
            Assert.Contains("mWinLabel \"Wins: 1\"", shown);
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }

    // The knockout rounds and ready: with two in the cup the two meet in the final (ActivityOpen row 18,
    // 23:50-24:00), the earlier rounds byes. The rival opens the Finals tab, the final's Fight (CG_WORLDCUP32ENEMYONT_DATA)
    // and gets ready; leaving then asks first and cancels the ready state; after a tab switch the Fight still has one
    // handler. Ready again, the rival leaves the game. The player sees the rival ready (CG_WORLDCUPBAT_ENEMYREADY), gets
    // ready, and when the count down ends the final is fought (BT_LOGCI_WORLDCUP); the result handler and the server keep
    // it for both.
    [Fact]
    public void Final()
    {
        try
        {
            string rival = ToTheFinal(true);
            Assert.Equal(1, Play.Record.WorldCupRounds[3].Result);
            Assert.Equal(2, Play.Servers.Store.Players.Find(q => q.Name == rival).WorldCupRounds[3].Result);
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }

    // The videos: the Finals tab's Videos, once it is opened again after the final, (WorldCupVideoUI) list the matches both sides were ready for: none in the
    // last sixteen (byes), the final in its tab. Its Watch (CG_WORLDCUPBAT_VIDEO) replays it through BattleVideoManager
    // (WorldCupVideoBattle, BT_REPLAY) with the two names, and ends back in the videos.
    [Fact]
    public void Videos()
    {
        try
        {
            string rival = ToTheFinal(false);
            Play.Do("click uiOverBtn", "wait objFinalPanel 600", "run 10", "click imgBtnTabs[0]", "run 10", "click imgBtnTabs[2]", "wait objFinalPanel 300", "run 10");
            string shown = Play.Do("click objFinalPanel/mVideoBtn", "wait WorldCupVideoUI 300", "run 10", "show WorldCupVideoUI");
            Assert.DoesNotContain("mItem(Clone)", shown);
            shown = Play.Do("click m2_1_Btn", "wait mItem(Clone) 300", "run 10", "show WorldCupVideoUI");
            Assert.Contains("mNameLabel \"" + rival + "\"", shown);
            shown = Play.Do("click mItem(Clone)/mVideoBtn", "wait BattleMainPanel 600", "run 30", "show BattleMainPanel");
            Assert.Contains("mWorldCupAttName \"" + Play.Record.Name + "\"", shown);
            Assert.Contains("mWorldCupDefName \"" + rival + "\"", shown);
            Play.Do("wait WorldCupVideoUI 8000");
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }

    // The rewards: the champion's row of WorldCupRewardUI (table WorldCupReward) can be claimed while the cup runs
    // only: at noon it is refused; at 23:55 it adds its items (the Champion's Case among them) and tokens, which the server
    // keeps, and shows as claimed; claiming again gives nothing. The case, opened in the bag, gives the Cup Ensign.
    [Fact]
    public void Rewards()
    {
        try
        {
            ToTheFinal(false);
            Play.MoveServerClockTo(12 * 3600);
            Play.SignInAgain();
            Play.Do(Open());
            Play.Do("click imgBtnTabs[2]", "wait mList1 300", "run 10", "click objAward", "wait WorldCupRewardUI 300", "run 10", "click itemScipts[0]/imgGetAwardBtn", "run 10");
            Assert.Contains("txtLabel \"World Cup rewards can be claimed only while the cup runs.\"", Play.Do("show PublicinfoUI"));
            Assert.Equal(0, Play.Record.WorldCupAward);

            Play.MoveServerClockTo(23 * 3600 + 55 * 60);
            Play.SignInAgain();
            Play.Do(Open());
            uint tokens = Play.Record.Token, chests = Count(1001);
            string shown = Play.Do("click imgBtnTabs[2]", "wait mList1 300", "run 10", "show mRankLabel", "click objAward", "wait WorldCupRewardUI 300", "run 10",
                "click itemScipts[0]/imgGetAwardBtn", "run 30", "show WorldCupRewardUI");
            Assert.Contains("mRankLabel \"Rank: Champion\"", shown);
            Assert.Contains("objGetAwardFlag [icon_done]", shown);
            Assert.Equal(1, Play.Record.WorldCupAward);
            Assert.Equal(tokens + 200, Play.Record.Token);
            Assert.Equal(new[] { chests + 5, 1u }, new[] { Count(1001), Count(1005) });
            PvpWorldCupManager.GetAward();
            Assert.Equal(tokens + 200, Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN));
            Play.Do("click PackageBtn", "wait PackageMainUI", "run 60", "click CommonItemButton", "run 30", "click ItemSlotPanel/template(Clone)[4]", "run 30", "click UseButton", "run 30");
            Assert.Contains("Cup Ensign", Play.Do("show PublicinfoUI"));
            Assert.Contains(Play.Record.Equips, e => e.TabId == 50902);
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }

    // The rule the rewards rest on (PvpWorldCupManager.IsCanGetAward): the final's result gives the champion's or the
    // runner-up's row; a lost semi-final, once the flag says the player reached it, the third place's and not the fourth's.
    [Fact]
    public void RewardsFollowTheKnockoutResults()
    {
        WorldCupInfo kept = PvpWorldCupManager.Data, d = new WorldCupInfo();
        d.Clear();
        PvpWorldCupManager.Data = d;
        try
        {
            d.m_uFlag = 5;
            d.m_32Enemy[3].m_uFlag = 1;
            Assert.True(PvpWorldCupManager.IsCanGetAward(0));
            Assert.False(PvpWorldCupManager.IsCanGetAward(1));
            d.m_uFlag = 4;
            d.m_32Enemy[3].m_uFlag = 0;
            d.m_32Enemy[2].m_uFlag = 2;
            Assert.True(PvpWorldCupManager.IsCanGetAward(2));
            Assert.False(PvpWorldCupManager.IsCanGetAward(3));
            d.m_uFlag = 3;
            Assert.False(PvpWorldCupManager.IsCanGetAward(2));
        }
        finally { PvpWorldCupManager.Data = kept; }
    }

    static uint Count(uint id)
    {
        CountRecord r = Play.Record.Items.Find(i => i.Id == id);
        return r == null ? 0 : r.Num;
    }

    /// <summary>
    /// Two in the cup (TwoSignedUp) at 23:55: the rival gets ready for the final (and, with leaveOnce, leaves once, which
    /// asks first and cancels the ready state), then leaves the game; the player gets ready and wins the final. The rival's name.
    /// </summary>
    static string ToTheFinal(bool leaveOnce)
    {
        string rival = TwoSignedUp();
        string player = Play.Data;
        PlayerRecord other = Play.Servers.Store.Players.Find(q => q.Name == rival);
        Play.MoveServerClockTo(23 * 3600 + 55 * 60);
        SignIn(sRival);
        Play.Do(Open());
        Play.Do(FinalMatch());
        Play.Do("click objReadyBtn", "wait objCancelReadyBtn 60", "run 5");
        Assert.Equal(1, other.WorldCupRounds[3].Ready);
        if (leaveOnce)
        {
            Assert.Contains("Leaving cancels your ready state. Leave?", Play.Do("click WorldCupDisposeUI/objExit", "wait AgainToVerifyUI 60", "run 5", "show AgainToVerifyUI"));
            Play.Do("click OKButton", "waitgone WorldCupDisposeUI 60");
            Assert.Equal(0, other.WorldCupRounds[3].Ready);
            Play.Do("click imgBtnTabs[0]", "run 10", "click imgBtnTabs[2]", "wait mList1/mBatBtn 300", "run 10");
            Assert.Single(UIEventListener.Get(Host.Find("mList1/mBatBtn")[0]).onClick.GetInvocationList());
            Play.Do("click mList1/mBatBtn", "wait WorldCupDisposeUI 300", "run 10", "click objReadyBtn", "wait objCancelReadyBtn 60", "run 5");
        }

        SignIn(player);
        Play.Do(Open());
        Play.Do(FinalMatch());
        Assert.Contains("OtherLabelName \"" + rival + "\"", Play.Do("run 150", "show WorldCupDisposeUI"));
        Assert.Contains("uiWin []", Play.Do("click objReadyBtn", "wait BattleMainPanel 300", "wait PlayerFightEndUI 8000", "run 10", "show PlayerFightEndUI"));
        return rival;
    }

    static string[] FinalMatch()
    {
        return new[] { "click imgBtnTabs[2]", "wait mList1/mBatBtn 300", "run 10", "click mList1/mBatBtn", "wait WorldCupDisposeUI 300", "run 10" };
    }

    static void SignIn(string data)
    {
        Play.Boot(data);
        Play.Do("click StartGameBtn", "waitstate Home 900", "wait HomeMainUI 900");
    }

    /// <summary>
    /// No one else in the cup; at noon a rival signs up, then a new player, who rents the Frigate first. The rival's name;
    /// the rival's data folder in sRival.
    /// </summary>
    static string TwoSignedUp()
    {
        lock (Play.Servers.Sync) Play.Servers.Store.Players.ForEach(q => q.WorldCupFlag = 0);
        Play.MoveServerClockTo(12 * 3600);
        Play.NewPlayerAtHome();
        string rival = Play.Record.Name;
        sRival = Play.Data;
        Play.Do(Open());
        Play.Do("click objRentPanel/objSignUp", "wait WorldCupDisposeUI 300", "run 10", "click WorldCupDisposeUI/objSignUp", "run 30");
        Play.NewPlayerAtHome();
        Play.Do(Open());
        Play.Do("click objShopItem(Clone)[1]/objSelBtn", "wait AgainToVerifyUI 60", "run 5", "click OKButton", "run 30");
        Play.Do("click objRentPanel/objSignUp", "wait WorldCupDisposeUI 300", "run 10", "click WorldCupDisposeUI/objSignUp", "run 30");
        return rival;
    }

    static string sRival;

    static string[] Open()
    {
        return new[] { "click StrongerBtn", "wait StrongerUI 300", "run 10", "click EquipHelpBtn", "run 10", "click mTechnologyBtn", "run 10",
            "click mChildUI(Clone)[0]", "wait EquiphandbookUI 300", "run 10", "click mGotoBtn", "wait WorldCupRentUI 300", "run 10", "show WorldCupRentUI" };
    }
}
