using UnityEngine;
using Xunit;

/// <summary>The stages' jobs, played through the start from space against the stand-in servers.</summary>
public class StageTests
{
    // A new player of the given level, with fighters in the fleet's first troop slots, sails to the star (a deploy of
    // map 1) and is asked to confirm the arrival.
    static void SailTo(ushort level, int star, int fighters = 0)
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            Play.Record.Level = level;
            if (fighters > 0) Play.Record.Troops.Add(new StandInServer.CountRecord { Id = 1, Num = (uint)fighters });
            for (int i = 1; i <= fighters; i++) Play.Record.Team[i] = 1;
        }
        Play.SignInAgain();
        ClickStar(star, "StageArriveUI");
    }

    // From Home, the star is clicked in space and opens the screen.
    static void ClickStar(int star, string screen)
    {
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star" + star + " 300", "run 90", "click Star" + star, "wait " + screen + " 60");
    }

    // A new player of the given level sails to the raider outpost (deploy 105), whose arrival opens the story
    // stage screen of its chapter.
    static void ToTheOutpost(ushort level)
    {
        SailTo(level, 105);
        Play.Do("click mComfirmBtn", "wait StoryStageUI 900", "run 30");
    }

    // The chapter shows its first stage open and its second locked; Enter opens the stage buff screen with the
    // stage's enemies and stamina, and its Enter takes the ship into the stage (map 1001), where the server's two
    // monsters come alive and the first is the target.
    [Fact]
    public void EnterAStoryStage()
    {
        ToTheOutpost(3);
        Assert.Contains("labelText \"Outpost Core\"", Play.Do("show objTemplateBoss"));
        Assert.StartsWith("not clickable", Host.Execute("click objTemplateBoss"));
        string buff = Play.Do("click objBtnEnter", "wait StageBuffUI 60", "run 10", "show objFubenPanel");
        Assert.Contains("labelName \"Outpost Gate\"", buff);
        Assert.Contains("labelNum \"Enemies: 2\"", buff);
        Assert.Contains("labelCost \"Stamina: 20\"", buff);
        string stage = Play.Do("click objEnter", "wait fubenPanel 900", "wait objBtnAttack 900", "show fubenPanel");
        Assert.Contains("labelName \"Outpost Gate\"", stage);
        Assert.Contains("labelMonsterNum \"1/2\"", stage);
        Assert.Equal(1001, Play.Record.MapId);
        Assert.Equal(1101, FubenMgr.GetNextAttackMonster());
    }

    // A stage buff is bought for tokens (20 of the new player's 100); a second one replaces it after the
    // confirmation (60); a third (50) is more than the 20 tokens left: refused, with the offer to buy tokens. The stage
    // shows the buff bought; the record has paid for both.
    [Fact]
    public void BuyAStageBuff()
    {
        ToTheOutpost(3);
        Play.Do("click objBtnEnter", "wait StageBuffUI 60", "run 10", "click uiStaticBuyTemplete[0]/BuyBtn", "run 10");
        Assert.Contains("uiBuyedTip \"Attack +10% in this stage.\"", Play.Do("show StageBuffUI"));
        Play.Do("click uiStaticBuyTemplete[4]/BuyBtn", "wait AgainToVerifyUI 60", "click OKButton", "run 10");
        string bought = Play.Do("show StageBuffUI");
        Assert.Contains("uiBuyedTip \"Speed +10% in this stage.\"", bought);
        Assert.Contains("uiTokenCount \"20\"", bought);
        Play.Do("click uiStaticBuyTemplete[3]/BuyBtn", "wait AgainToVerifyUI 60", "click OKButton", "run 10");
        string refused = Play.Do("wait MoneyShopTSUI 60", "show");
        Assert.Contains("uiBuyedTip \"Speed +10% in this stage.\"", refused);
        Assert.Contains("uiTokenCount \"20\"", refused);
        Assert.Contains("uiTips \"You need 30 Tokens. Top up now?\"", refused);
        Assert.Contains("uiFubenBuffLabel \"Speed +10% in this stage.\"", Play.Do("click uiCancel", "click objEnter", "wait objBtnAttack 900", "show fubenPanel"));
        Assert.Equal(20u, Play.Record.Token);
    }

    // A stage buff bought (Shield Boost, 803) is kept on the server's record: signing in again, the stage buff
    // screen shows it and the stage's fight counts it (the flagship comes in with 10% more than without it). Leaving the
    // stage clears it on the server as on the client.
    [Fact]
    public void ABoughtStageBuffIsKeptUntilTheStageIsLeft()
    {
        int plain = FlagshipInTheStage();
        Play.Do("wait BattleCalculate 3000");
        ToTheOutpost(5);
        Play.Do("click objBtnEnter", "wait StageBuffUI 60", "run 10", "click uiStaticBuyTemplete[2]/BuyBtn", "run 10",
            "click StageBuffUI/objClose", "waitgone StageBuffUI 60", "click objBtnExit", "click spaceToHomeBtn", "waitstate Home 300");
        Play.SignInAgain();
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait StoryStageUI 900", "run 30", "click objBtnEnter", "wait StageBuffUI 60", "run 10");
        Assert.Contains("uiBuyedTip \"Shield +10% in this stage.\"", Play.Do("show StageBuffUI"));
        Assert.Equal(plain + plain / 10, FlagshipInTheStage(false));
        Play.Do("wait BattleCalculate 3000", "run 30", "click CloseBtn", "waitgone BattleCalculate 300",
            "click objBtnExit", "wait StoryStageUI 900", "run 30");
        Assert.Equal(uint.MaxValue, Play.Record.FubenBuff);
    }

    // An hour's patrol (Patrol Order 1101) started an hour ago ends at sign-in, and its end draws twice on the
    // common seed (HangManager.CalculateLastAward), as the server does: the random stage buff bought next (a roll of
    // that seed) is the one the record keeps, also after signing in again.
    [Fact]
    public void ARandomStageBuffAfterAPatrolsEnd()
    {
        ToTheOutpost(3);
        lock (Play.Servers.Sync)
        {
            var a = new PlayerBaseArchive();
            Play.Record.MD.CopyTo(a.mMD, 0);
            a.SetPlayerMD(GameMD.MD_HANG_BEGIN_TIME, (int)(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + StandInServer.Servers.ClockOffset - 3600));
            a.SetPlayerMD(GameMD.MD_HANG_LEFT_TIME, 3600);
            a.SetPlayerMD(GameMD.MD_HANG_ITEM_ID, 1101);
            a.mMD.CopyTo(Play.Record.MD, 0);
        }
        string[] toTheBuffs = { "click StartGameBtn", "waitstate Navigate 900", "wait StoryStageUI 900", "run 30", "click objBtnEnter", "wait StageBuffUI 60", "run 10" };
        Play.Boot(Play.Data);
        Play.Do(toTheBuffs);
        string tip = Play.Do("click uiRamdomBuyTemplete/BuyBtn", "run 10", "show uiBuyedTip");
        Assert.Equal(Player.PlayerBase.muFubenBuffID, Play.Record.FubenBuff);
        Assert.Equal(Player.PlayerBase.mRandSeeds[0], Play.Record.RandSeeds[0]);
        Play.Boot(Play.Data);
        Play.Do(toTheBuffs);
        Assert.EndsWith(Host.Execute("show uiBuyedTip"), tip);
    }

    /// <summary>The flagship's maximum in the first fight of the outpost's first stage (a new level 5 player's, or, with
    /// fresh false, from the open stage buff screen).</summary>
    static int FlagshipInTheStage(bool fresh = true)
    {
        if (fresh)
        {
            ToTheOutpost(5);
            Play.Do("click objBtnEnter", "wait StageBuffUI 60", "run 10");
        }
        Play.Do("click objEnter", "wait objBtnAttack 900", "click objBtnAttack", "wait battleBtn 300", "run 10", "click battleBtn", "wait BattleMainPanel 600", "run 30");
        return BattleManager.GetMaxHpPro(Player.Team.mMainShipIndex);
    }

    // The stage buff screen's close button hides it, the stage not entered; the chapter's Enter opens it again.
    [Fact]
    public void CloseTheStageBuffScreen()
    {
        ToTheOutpost(3);
        Play.Do("click objBtnEnter", "wait StageBuffUI 60", "run 10", "click StageBuffUI/objClose", "waitgone StageBuffUI 60");
        Assert.Equal(1, Play.Record.MapId);
        Play.Do("click objBtnEnter", "wait StageBuffUI 60");
    }

    // A player of level 10 and VIP 1 (10 tokens bought before) who has won the first stage with three stars
    // sweeps it with a sweep card: the sweep screen shows the two monsters beaten and the rewards. A second sweep
    // is refused while the sweep cools down, with the offer to clear the cooldown for tokens (FubenMgr.
    // ClearFubenWipeCoolTime); paid, the stage sweeps again with the second card. The record keeps each sweep's
    // stamina (20), experience, the cooldown and its tokens.
    [Fact]
    public void SweepAStageAndClearTheCooldown()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            StandInServer.PlayerRecord r = Play.Record;
            r.Level = 10;
            r.RechargeToken = 10;
            r.FubenStars[0] = 3;
            r.FubenMapId = 1002;
            r.Items.Add(new StandInServer.CountRecord { Id = 600, Num = 2 });
        }
        Play.SignInAgain();
        ClickStar(105, "StageArriveUI");
        Play.Do("click mComfirmBtn", "wait StoryStageUI 900", "run 30", "click objTemplateNormal", "wait StageBuffUI 60", "run 10");
        uint money = Play.Record.Money, tokens = Play.Record.Token;
        string swept = Play.Do("click objWipe", "wait StageSweepUI 60", "wait objFinal 3000", "show StageSweepUI");
        Assert.Contains("labelName \"Outpost Gate\"", swept);
        Assert.Contains("labelMoneyLabel \"500\"", swept);
        Assert.Equal(2, Host.Find("objMosnterKills").Count);
        Assert.Equal(money + 500, Play.Record.Money);
        Assert.True(Play.Record.FubenWipeCool[0] > Player.GetCurServerTime());
        string cooling = Play.Do("click objReturn", "run 10", "click objWipe", "wait MoneyUI 60", "show");
        Assert.Contains("The sweep is cooling down.", cooling);
        Assert.Contains("mTipsInfo \"Spend 10 Tokens?\"", cooling);
        Play.Do("click MoneyUI/OKButton", "run 10", "click objWipe", "wait StageSweepUI 60", "wait objFinal 3000");
        Assert.Contains("labelWipeItemCount \"Sweep cards: 0\"", Play.Do("show StageBuffUI"));
        Assert.Null(Play.Record.Items.Find(x => x.Id == 600));
        Assert.Equal(new uint[] { tokens - 10, 80 }, new[] { Play.Record.Token, Play.Record.Physical });
        // Each sweep's experience (the stage's 50 and 21 a monster) and commander experience (5 a monster), drawn on the
        // common seed as the client draws them, are kept: signing in again shows them.
        Assert.Equal(new uint[] { 2 * 92, 2 * 10 }, new[] { Play.Record.Exp, Play.Record.CmdExp });
        Assert.Equal(Player.PlayerBase.mRandSeeds[0], Play.Record.RandSeeds[0]);
        Play.Do("click objReturn", "run 10", "click objBtnExit", "click spaceToHomeBtn", "waitstate Home 300");
        Play.SignInAgain();
        Assert.Equal(new uint[] { 2 * 92, 2 * 10 }, new[] { Player.PlayerBase.muExp, Player.PlayerBase.mCommanderExp });
    }

    // The sweep count's reset: a VIP 1 player who has swept the first stage ten times today (the record's
    // count) gets the reset button instead of the sweep; the reset (20 tokens) is more than the 10 tokens held: refused,
    // with the offer to buy tokens. With 100 tokens it is paid: ten sweeps again, and the record keeps the count at 0
    // with one reset.
    [Fact]
    public void ResetTheDaysSweeps()
    {
        Play.NewPlayerAtHome();
        ushort today = (ushort)GameTool.GetDayCount(Player.GetCurServerTime());
        lock (Play.Servers.Sync)
        {
            StandInServer.PlayerRecord r = Play.Record;
            r.Level = 10;
            r.RechargeToken = 10;
            r.Token = 10;
            r.FubenStars[0] = 3;
            r.FubenMapId = 1002;
            r.FubenWipes[0] = 10;
            r.FubenWipeDay = today;
        }
        Play.SignInAgain();
        ClickStar(105, "StageArriveUI");
        Play.Do("click mComfirmBtn", "wait StoryStageUI 900", "run 30", "click objTemplateNormal", "wait StageBuffUI 60", "run 10");
        Assert.Contains("labelWipeCount \"Sweeps left today: 0\"", Play.Do("show StageBuffUI"));
        Assert.Contains("Reset the sweeps for 20 tokens? (1 resets left today)", Play.Do("click objClearWipeCool", "wait AgainToVerifyUI 60", "show AgainToVerifyUI"));
        Assert.Contains("uiTips \"You need 10 Tokens. Top up now?\"", Play.Do("click OKButton", "wait MoneyShopTSUI 60", "show MoneyShopTSUI"));
        Play.Do("click uiCancel", "click objBtnExit", "click spaceToHomeBtn", "waitstate Home 300", "wait HomeMainUI 900");
        lock (Play.Servers.Sync) Play.Record.Token = 100;
        Play.SignInAgain();
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait StoryStageUI 900", "run 30", "click objTemplateNormal", "wait StageBuffUI 60", "run 10");
        string reset = Play.Do("click objClearWipeCool", "wait AgainToVerifyUI 60", "click OKButton", "run 10", "show StageBuffUI");
        Assert.Contains("labelWipeCount \"Sweeps left today: 10\"", reset);
        Assert.Contains("objWipe", reset);
        Assert.Equal(80u, Play.Record.Token);
        Assert.Equal(0x10, Play.Record.FubenWipes[0]);
    }

    // The full-star award: with 5 of the chapter's 6 stars the award button is off; with all 6 it pays the
    // chapter's StageEnter award (1000 alloy) once, which the record keeps with the award flag.
    [Fact]
    public void TakeTheFullStarAward()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) { Play.Record.Level = 3; Play.Record.FubenStars[0] = 3; Play.Record.FubenStars[1] = 2; Play.Record.FubenMapId = 1002; }
        Play.SignInAgain();
        ClickStar(105, "StageArriveUI");
        Assert.Contains("labelStart \"5/6\"", Play.Do("click mComfirmBtn", "wait StoryStageUI 900", "run 30", "show StoryStageUI"));
        Assert.StartsWith("not clickable", Host.Execute("click imgBtnAward"));
        Play.Do("click objBtnExit", "click spaceToHomeBtn", "waitstate Home 300", "wait HomeMainUI 900");
        lock (Play.Servers.Sync) Play.Record.FubenStars[1] = 3;
        Play.SignInAgain();
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait StoryStageUI 900", "run 30");
        uint money = Play.Record.Money;
        Assert.Contains("labelStart \"6/6\"", Play.Do("show StoryStageUI"));
        Assert.Contains("MoneyLabel \"1000\"", Play.Do("click imgBtnAward", "wait QuestcompleteUI 60", "show QuestcompleteUI"));
        Assert.StartsWith("not clickable", Host.Execute("click imgBtnAward"));
        Assert.Equal(money + 1000, Play.Record.Money);
        Assert.Equal(0x83, Play.Record.FubenStars[0]);
    }

    // The tower reset: a player on the spire's second floor resets it after the confirmation: back on the
    // first floor, one of the day's five resets used, as the record keeps. With all five used the reset is off.
    [Fact]
    public void ResetTheTower()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) { Play.Record.Level = 3; Play.Record.TowerMapId = 2002; }
        Play.SignInAgain();
        ClickStar(106, "StageArriveUI");
        string tower = Play.Do("click mComfirmBtn", "wait TowerStageUI 900", "run 30", "show TowerStageUI");
        Assert.Contains("labelFloor \"Floor 2/2\"", tower);
        Assert.Contains("labeldaycount \"Resets left today: 5/5\"", tower);
        string reset = Play.Do("click objReset", "wait AgainToVerifyUI 60", "click OKButton", "run 10", "show TowerStageUI");
        Assert.Contains("labelFloor \"Floor 1/2\"", reset);
        Assert.Contains("labeldaycount \"Resets left today: 4/5\"", reset);
        Assert.Equal(0, Play.Record.TowerMapId);
        Assert.Equal(1, Play.Record.TowerResets);
        Play.Do("click objBtnExit", "click spaceToHomeBtn", "waitstate Home 300", "wait HomeMainUI 900");
        lock (Play.Servers.Sync) Play.Record.TowerResets = 5;
        Play.SignInAgain();
        Assert.Contains("labeldaycount \"Resets left today: 0/5\"", Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait TowerStageUI 900", "run 30", "show TowerStageUI"));
        Assert.StartsWith("not clickable", Host.Execute("click objReset"));
    }

    // The trial reset: a level 5 player enters the fire trial from the proving grounds (one of its three
    // entries a day) and leaves it unfinished; back at the trials, the ice trial, never entered, needs no reset, and
    // the fire trial's reset (after the confirmation) ends the entry, leaving two; the record keeps the entry and its
    // end, as signing in again shows.
    [Fact]
    public void ResetATrial()
    {
        SailTo(5, 107);
        Assert.Contains("labelCount \"3\"", Play.Do("click mComfirmBtn", "wait TrialStageUI 900", "run 30", "show Fire"));
        Play.Do("click Fire/objEnters", "wait StageBuffUI 60", "run 10", "click objEnter", "wait objBtnAttack 900");
        Assert.Equal(4001, Play.Record.MapId);
        Play.Do("click objBtnExit", "wait TrialStageUI 900", "run 30");
        Assert.Contains("This trial needs no reset.", Play.Do("click Ice/objResets", "run 5", "show PublicinfoUI"));
        Play.Do("click Fire/objResets", "wait AgainToVerifyUI 60", "click OKButton", "run 10");
        Assert.Contains("labelCount \"2\"", Play.Do("show Fire"));
        Play.Do("click objExit", "click spaceToHomeBtn", "waitstate Home 300");
        Play.SignInAgain();
        int day, week;
        FubenMgr.GetCurCountInfoByFubenID(3, 1, out day, out week);
        Assert.Equal(new[] { 1, 1 }, new[] { day, week });
        Assert.False(FubenMgr.IsBattleFlag(4001));
    }

    // A death bought back in a seal stage: the sealed vault takes a Repair Kit to enter; its keeper beats the
    // fleet, the death is offered back for 5 tokens and bought (the record pays); beaten again, the second death costs
    // 10, more than the 3 tokens left: refused, with the offer to buy tokens.
    [Fact]
    public void BuyBackADeathInASealStage()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) { Play.Record.Level = 5; Play.Record.Token = 8; }
        Play.SignInAgain();
        ClickStar(108, "StageArriveUI");
        Assert.Contains("labelCount \"5/1\"", Play.Do("click mComfirmBtn", "wait SealStageUI 900", "run 30", "show sealItemScript"));
        Play.Do("click sealItemScript/objEnter", "wait StageBuffUI 60", "run 10", "click StageBuffUI/objEnter", "wait objBtnAttack 900");
        Assert.Equal(4, ItemOperate.GetItemNumByItemId(1002));
        Assert.Contains("labelCost \"You were beaten. Spend 5 Tokens to fight on?\"", LoseAFight());
        Play.Do("click objContinue", "run 10");
        Assert.Equal(new uint[] { 3, 3 }, new[] { Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN), Play.Record.Token });
        Assert.Contains("labelCost \"You were beaten. Spend 10 Tokens to fight on?\"", LoseAFight());
        Assert.Contains("MoneyShopTSUI", Play.Do("click objContinue", "wait MoneyShopTSUI 60", "show"));
    }

    // The seal vault's entry: the Repair Kit the entry takes (5 to 4) is taken from the server's record too, so
    // that the bag holds 4 after signing in again; the ship, back at the vault, opens it again at a click.
    [Fact]
    public void EnterTheSealVault()
    {
        SailTo(5, 108);
        Play.Do("click mComfirmBtn", "wait SealStageUI 900", "run 30", "click sealItemScript/objEnter", "wait StageBuffUI 60", "run 10");
        Play.Do("click StageBuffUI/objEnter", "wait objBtnAttack 900");
        Assert.Equal(4u, Play.Record.Items.Find(x => x.Id == 1002).Num);
        Play.Do("click objBtnExit", "wait AgainToVerifyUI 60", "click AgainToVerifyUI/OKButton", "wait SealStageUI 900", "run 90");
        Play.Do("click SealStageUI/objExit", "click spaceToHomeBtn", "waitstate Home 300");
        Play.SignInAgain();
        Assert.Equal(4, ItemOperate.GetItemNumByItemId(1002));
        ClickStar(108, "SealStageUI");
    }

    static string LoseAFight()
    {
        Play.Do("wait objBtnAttack 900", "click objBtnAttack", "wait battleBtn 300", "run 10", "click battleBtn");
        Play.Do("wait Failed_NewUI 3000", "run 30", "click uiOverBtn", "waitgone Failed_NewUI 300");
        return Play.Do("wait SealFailUI 600", "run 10", "show SealFailUI");
    }

    // The rule the stars rest on: a stage's stars (by its save index) never go down, and the full-star award flag
    // (bit 7) is kept apart from them.
    [Fact]
    public void StarsNeverGoDownAndKeepTheAwardFlag()
    {
        FubenArchive saved = new FubenArchive();
        Player.FubenData.CopyTo(saved);
        try
        {
            FubenArchive empty = new FubenArchive();
            for (int i = 0; i < 300; i++) empty.mData.Add(new FubenSubData());
            Player.FubenData = empty;
            FubenMgr.SetStar(0, 3);
            FubenMgr.SetAwardFlag(0, true);
            FubenMgr.SetStar(0, 2);
            Assert.Equal(3, FubenMgr.GetStar(0));
            Assert.True(FubenMgr.GetAwardFlag(0));
            Assert.Equal(0x83, Player.FubenData.mData[0].mbyStar);
        }
        finally { Player.FubenData = saved; }
    }

    // Leaving a stage below level 5 is refused with a tip; both monsters are fought and won (each fight lays out
    // its eight battle eyes), the server ends the stage (SCFubenFinalResult: its alloy and experience, the fights' 65 s,
    // one star: the clear, not the time), the end screen shows them, and its Leave button takes the ship back to the
    // outpost, where the chapter opens with the second stage now open and the record holds the rewards (the stage's 50
    // experience and each fight's 21) and the fights' stamina (10 each).
    [Fact]
    public void FightThroughAStage()
    {
        ToTheOutpost(3);
        Play.Do("click objBtnEnter", "wait StageBuffUI 60", "run 10", "click objEnter", "wait objBtnAttack 900");
        Assert.Contains("Reach level 5", Play.Do("click objBtnExit", "run 5", "show PublicinfoUI"));
        uint money = Play.Record.Money, exp = Play.Record.Exp;
        for (int i = 0; i < 2; i++)
        {
            Play.Do("wait objBtnAttack 900", "click objBtnAttack", "wait battleBtn 300", "run 10", "click battleBtn");
            Play.Do("wait zhandoubeijing_zhenyan8 300", "wait BattleCalculate 3000", "run 30", "click CloseBtn",
                "waitgone BattleCalculate 300");
        }
        string end = Play.Do("wait StageEndUI 900", "run 120", "show StageEndUI");
        Assert.Contains("labelMoney \"500\"", end);
        Assert.Contains("Text \"Clear within 60 s (took 65 s)\"", end);
        Assert.Contains("objStar [stars_1]", end);
        Assert.Equal(1, FubenMgr.GetStarByFubenMapID(1001));
        Play.Do("animevent objStar FinishEvent", "click objExitBtn", "wait StoryStageUI 900", "run 30");
        Assert.DoesNotContain("not clickable", Play.Do("show objTemplateBoss"));
        Assert.Equal(1, Play.Record.MapId);
        Assert.Equal(money + 500, Play.Record.Money);
        Assert.Equal(new uint[] { exp + 50 + 2 * 21, 100 }, new[] { Play.Record.Exp, Play.Record.Physical });
        Assert.Equal(1, Play.Record.FubenStars[0]);
        Assert.Equal(1002, Play.Record.FubenMapId);
    }

    // The boss stage: the Corsair Den's arrival opens its screen: the boss's model, the full-star award (1500
    // alloy, 0 of 3 stars: off), two entries left today and none used this week, and the info panel. Challenge opens the
    // stage buff screen and its Enter the stage (map 3001), whose boss is fought and won with a fighter in the fleet,
    // which is lost (500/1000 of the fleet, shown as 255 in the result's byte; over the 200 the stage allows): two stars
    // (the clear and the time), no card draw, the stage's 300 alloy. Signing in again, the screen shows the entry counted
    // and the stars kept.
    [Fact]
    public void FightABossStage()
    {
        SailTo(10, 114, 1);
        string boss = Play.Do("click mComfirmBtn", "wait BossStageUI 1500", "run 30", "show BossStageUI");
        Assert.Contains("objAwardMoneyNum \"1500\"", boss);
        Assert.Contains("labelDay \"Left today: 2/2\"", boss);
        Assert.Contains("labelWeek \"Entered this week: 0/10\"", boss);
        Assert.Contains("labelStart \"0/3\"", boss);
        Assert.StartsWith("not clickable", Host.Execute("click imgBtnAward"));
        Assert.Equal("Ship/Model/Monster/Raider", Host.Find("scriptUIModel")[0].GetComponent<UIModelLoader>().ShipPath);
        Assert.Contains("labelName \"Corsair Den\"", Play.Do("click objBtnInfo", "run 5", "show objPanelInfo"));
        Play.Do("click objPanelInfo/objExitBtn", "waitgone objPanelInfo 30");
        Assert.Contains("labelNum \"Enemies: 1\"", Play.Do("click objBtnRester", "wait StageBuffUI 60", "run 10", "show objFubenPanel"));
        uint money = Play.Record.Money;
        Play.Do("click StageBuffUI/objEnter", "wait objBtnAttack 900");
        Assert.Equal(3001, Play.Record.MapId);
        Play.Do("click objBtnAttack", "wait battleBtn 300", "run 10", "click battleBtn", "wait BattleCalculate 3000", "run 30",
            "click CloseBtn", "waitgone BattleCalculate 300");
        string end = Play.Do("wait StageEndUI 900", "run 120", "show StageEndUI");
        Assert.Contains("Text \"Lose at most 200/1000 of the fleet (lost 255/1000)\"", end);
        Assert.Contains("objStar [stars_2]", end);
        Play.Do("animevent objStar FinishEvent", "run 5");
        Assert.Empty(Host.Find("objRandAwardPanel"));
        Play.Do("click objExitBtn", "waitstate Navigate 300", "run 60");
        Assert.Equal(new uint[] { 1, 2, money + 300 }, new uint[] { (uint)Play.Record.MapId, Play.Record.FubenStars[7], Play.Record.Money });
        Play.Do("click spaceToHomeBtn", "waitstate Home 300");
        Play.SignInAgain();
        ClickStar(114, "BossStageUI");
        string again = Play.Do("run 30", "show BossStageUI");
        Assert.Contains("labelDay \"Left today: 1/2\"", again);
        Assert.Contains("labelWeek \"Entered this week: 1/10\"", again);
        Assert.Contains("labelStart \"2/3\"", again);
    }

    // The boss stage's stars: the Corsair Den won with the lead ship alone loses none of the fleet: three
    // stars, and the end screen's card draw. A card picked turns to the award the server drew from the stage's pool
    // (AwardPool 3001: 1000 alloy, 800 crystal or 3 Alloy Plates) and gave on the record with GCRandAward; the others
    // show awards of the pool. Leave goes back to space. Signing in again, the player holds the award beside the stage's
    // 300 alloy, and the boss screen shows the three stars with its full-star award on.
    [Fact]
    public void ClearTheBossStageWithThreeStarsAndDrawACard()
    {
        SailTo(3, 114);
        Play.Do("click mComfirmBtn", "wait BossStageUI 1500", "run 30", "click objBtnRester", "wait StageBuffUI 60", "run 10",
            "click StageBuffUI/objEnter", "wait objBtnAttack 900");
        uint[] had = { Play.Record.Money, Play.Record.Ore, (uint)ItemOperate.GetItemNumByItemId(2001) };
        Play.Do("click objBtnAttack", "wait battleBtn 300", "run 10", "click battleBtn", "wait BattleCalculate 3000", "run 30",
            "click CloseBtn", "waitgone BattleCalculate 300");
        string end = Play.Do("wait StageEndUI 900", "run 120", "show StageEndUI");
        Assert.Contains("Text \"Lose at most 200/1000 of the fleet (lost 0/1000)\"", end);
        Assert.Contains("objStar [stars_3]", end);
        Assert.Empty(Host.Find("objExitBtn"));
        string cards = Play.Do("animevent objStar FinishEvent", "click objRandAward[1]", "run 30", "show objRandAwardPanel");
        Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(cards, "labelNum \"(1K|800|3)\"").Count);
        string picked = Host.Find("selobj")[0].transform.parent.GetComponentInChildren<UILabel>().text;
        uint[] award = picked == "1K" ? new uint[] { 1000, 0, 0 } : picked == "800" ? new uint[] { 0, 800, 0 } : new uint[] { 0, 0, 3 };
        Play.Do("click objCloseAward", "run 40", "click objExitBtn", "waitstate Navigate 300", "run 60", "click spaceToHomeBtn", "waitstate Home 300");
        Play.SignInAgain();
        Assert.Equal(new[] { had[0] + 300 + award[0], had[1] + award[1], had[2] + award[2] }, new[] { PlayerBaseInfoInterface.GetCurrency(CurrencyType.MONEY),
            PlayerBaseInfoInterface.GetCurrency(CurrencyType.ORE), (uint)ItemOperate.GetItemNumByItemId(2001) });
        ClickStar(114, "BossStageUI");
        Assert.Contains("labelStart \"3/3\"", Play.Do("run 30", "show BossStageUI"));
        Assert.DoesNotContain("not clickable", Play.Do("show imgBtnAward"));
    }

    // The boss stage's limits and award: with both of the day's entries used (the record's), Enter is refused
    // with a tip; with its three stars the full-star award pays the 1500 alloy once, which the record keeps with the flag.
    // As VIP 1 (10 tokens bought), the day allows three entries (VipInfo BossFuBenCount): one is left, and Enter opens
    // the stage buff screen.
    [Fact]
    public void ReachTheBossStagesLimitAndTakeItsAward()
    {
        Play.NewPlayerAtHome();
        uint now = Player.GetCurServerTime();
        int weekday = (int)GameTool.ConvertTime(now, Player.GetCurServerTimeZone()).DayOfWeek;
        lock (Play.Servers.Sync)
        {
            StandInServer.PlayerRecord r = Play.Record;
            r.Level = 3;
            r.FubenStars[7] = 3;
            r.FubenLimits[5] = new FubenLimitData { muWeek = (ushort)GameTool.GetWeekCount(now), mbyDay = (byte)(weekday == 0 ? 7 : weekday), mbyDayCount = 2, mbyWeekCount = 2 };
        }
        Play.SignInAgain();
        ClickStar(114, "StageArriveUI");
        Assert.Contains("labelDay \"Left today: 0/2\"", Play.Do("click mComfirmBtn", "wait BossStageUI 1500", "run 30", "show BossStageUI"));
        Assert.Contains("No entries left today.", Play.Do("click objBtnEnter", "run 5", "show PublicinfoUI"));
        Assert.Empty(Host.Find("StageBuffUI"));
        uint money = Play.Record.Money;
        Assert.Contains("MoneyLabel \"1500\"", Play.Do("click imgBtnAward", "wait QuestcompleteUI 60", "show QuestcompleteUI"));
        Assert.StartsWith("not clickable", Host.Execute("click imgBtnAward"));
        Assert.Equal(new uint[] { money + 1500, 0x83 }, new uint[] { Play.Record.Money, Play.Record.FubenStars[7] });
        Play.Do("click QuestcompleteUI/objExit", "click BossStageUI/objBtnExit", "click spaceToHomeBtn", "waitstate Home 300");
        lock (Play.Servers.Sync) Play.Record.RechargeToken = 10;
        Play.SignInAgain();
        string vip = Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait BossStageUI 1500", "run 30", "show BossStageUI");
        Assert.Contains("labelDay \"Left today: 1/3\"", vip);
        Assert.DoesNotContain("labelStart", vip);
        Assert.StartsWith("not clickable", Host.Execute("click imgBtnAward"));
        Play.Do("click objBtnEnter", "wait StageBuffUI 60");
    }
}
