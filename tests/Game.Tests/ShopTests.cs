using System.IO;
using StandInServer;
using Xunit;
using Xunit.Abstractions;

public class ShopTests
{
    readonly ITestOutputHelper mOut;
    public ShopTests(ITestOutputHelper output) { mOut = output; }

    string Run(string line)
    {
        string o = Host.Execute(line);
        mOut.WriteLine("> " + line + "\n" + o);
        return o;
    }

    /// <summary>A new player from the login screen to Home, against the given servers.</summary>
    void EnterHome(Servers servers, string name)
    {
        Host.Speed = 2;
        Host.Reset();
        Host.Boot(servers.Url, Path.Combine(Path.GetTempPath(), name + "_" + System.Guid.NewGuid().ToString("N")));
        Run("waitstate Login 600");
        Run("run 30");
        Play.WaitServerList();
        Run("click StartGameBtn");
        Run("wait SkipButtonUI 600");
        Run("click SkipButtonUI");
        Assert.Contains("state Home", Run("waitstate Home 900"));
        Run("wait HomeMainUI/moneyShopBtn 300");
    }

    static PlayerRecord Record(Servers servers)
    {
        lock (servers.Sync) return servers.Store.Players[0];
    }

    // The money shop's resource page; 1000 Crystal (50 tokens) and 1000 Alloy (40) bought after the confirm
    // dialog, then 500 Fuel (60) with the tokens left short: the exchange dialog, its tip, and nothing changes.
    [Fact]
    public void MoneyShopBuysWithTokensAndRefusesWhenShort()
    {
        using (var servers = new Servers(new Settings()))
        {
            servers.Start();
            EnterHome(servers, "shop_money");
            PlayerRecord p = Record(servers);
            lock (servers.Sync) p.Token = 100;
            uint ore = p.Ore, money = p.Money, fuel = p.SeniorOre;
            Player.PlayerBase.SetCurrency(CurrencyType.TOKEN, 100);

            Run("click moneyShopBtn");
            Run("wait MoneyShopUI 300");
            Run("run 30");
            foreach (int bar in new[] { 0, 1 })
            {
                Run("click itemBarTemplate[" + bar + "]");
                Run("run 10");
                Run("click AgainToVerifyUI/OKButton");
                Run("run 30");
            }
            Assert.Contains("mTokenLable \"10\"", Run("show TokenBtn"));
            Assert.Equal(new uint[] { 10, ore + 1000, money + 1000 }, new[] { p.Token, p.Ore, p.Money });

            Run("click itemBarTemplate[2]");
            Run("run 30");
            Assert.Contains("Spend 60 Tokens to buy 500 Fuel", Run("show MoneyUI"));
            Run("click MoneyUI/OKButton");
            Run("run 10");
            Assert.Contains("You do not have enough tokens.", Run("show PublicinfoUI"));
            Assert.Equal(new uint[] { 10, fuel }, new[] { p.Token, p.SeniorOre });
            Assert.Equal(10u, Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN));
            Host.Reset();
        }
    }

    // The black market (building type 14) lists its four level-1 goods; 500 Alloy (20 Tokens) and two
    // supply crates (30 Tokens) are bought, a bought slot takes no second click, the rare cannon (300 Tokens) is
    // refused for want of tokens (the top-up offer); a paid refresh (1 Token) clears the bought marks.
    [Fact]
    public void BlackMarketBuysRefusesWhenShortAndRefreshes()
    {
        Play.NewPlayerAtHome();
        uint items = Play.Record.Items.Find(x => x.Id == 1001)?.Num ?? 0;
        string shown = Play.Do("click BlackMarket1", "click FunctionBtn", "wait BlackStoreUI 300", "run 30", "show BlackStoreUI");
        Assert.Contains("mNameLabe \"Rare cannon\"\n      mCountLabe \"300\"", shown);
        Assert.Contains("Buy this from the black market?", Play.Do("click mChildObj[0]", "run 10", "show MoneyUI"));
        Play.Do("click MoneyUI/OKButton", "run 30", "click mChildObj[2]", "run 10", "click MoneyUI/OKButton", "run 30");
        Assert.Contains("no active object", Play.Do("click mChildObj[0]", "run 10") + Host.Execute("show MoneyUI"));
        PlayerRecord p = Play.Record;
        Assert.Equal(new uint[] { 50, 2500, items + 2 }, new[] { p.Token, p.Money, p.Items.Find(x => x.Id == 1001).Num });
        Assert.Equal(0xA0000000u, (uint)p.MD[GameMD.MD_BLACKMARKET_BUY.mIndex]);

        int equips = p.Equips.Count;
        Assert.Contains("You need 250 Tokens. Top up now?", Play.Do("click mChildObj[3]", "run 10", "show MoneyShopTSUI"));
        Play.Do("click MoneyShopTSUI/uiCancel", "run 10");
        Assert.Equal(equips, p.Equips.Count);
        Assert.Equal(50u, Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN));

        Play.Do("click mRefBtn", "run 10", "click AgainToVerifyUI/OKButton", "run 30");
        Assert.Equal(49u, p.Token);
        Assert.Equal(0, p.MD[GameMD.MD_BLACKMARKET_BUY.mIndex]);
        Assert.Equal(49u, Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN));
    }

    // The rare cannon bought at the black market keeps the attack the client rolled for it (the server draws
    // it again on the common seed, which stays in step); signing in again shows the same piece.
    [Fact]
    public void ABlackMarketPieceKeepsItsRolledAttack()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) Play.Record.Token = 300;
        Play.SignInAgain();
        Play.Do("click BlackMarket1", "click FunctionBtn", "wait BlackStoreUI 300", "run 30", "click mChildObj[3]", "run 10", "click MoneyUI/OKButton", "run 30");
        EquipRecord kept;
        lock (Play.Servers.Sync)
        {
            kept = Play.Record.Equips[4];
            Assert.Equal(Player.PlayerBase.mRandSeeds, Play.Record.RandSeeds);
        }
        Assert.NotEqual(0, kept.Attack);
        Assert.Equal(kept.Attack, ItemOperate.GetEquipArchiveByGUID(kept.Guid).mAttack);
        Play.SignInAgain();
        Assert.Equal(kept.Attack, ItemOperate.GetEquipArchiveByGUID(kept.Guid).mAttack);
    }

    // The recharge button opens the top-up screen on its tokens page (60 Tokens); the month card page shows
    // 0 days and its collect button is off. Its buy button leads to the shop's tokens page, where the card and the
    // token pack (cash goods) go to the platform's pay, which answers unpaid: neither the client nor the server
    // grants anything. With a 30-day card the test itself puts on the record, collecting gives the day's 100 Tokens
    // once, and the card is not sold again.
    [Fact]
    public void TopUpShowsItsPagesAndCollectsTheMonthCardOnlyWithACard()
    {
        string[] buyCard = { "click TopUpUI/PanelUIs/BuyBtn", "wait MoneyShopUI 300", "run 30", "click buttons[0]", "run 30", "click tokenBarTemplate[1]" };
        Play.NewPlayerAtHome();
        string shown = Play.Do("click mRechargeBtn", "wait TopUpUI 300", "run 30", "show TopUpUI");
        Assert.Contains("BtnLabel \"Month card\"", shown);
        Assert.Contains("Num \"60\"", shown);
        Assert.Contains("DayLb \"0\"", Play.Do("click MonthCardTab", "run 30", "show TopUpUI"));
        Assert.StartsWith("not clickable", Host.Execute("click RequestAwardBtn"));

        PlayerRecord p = Play.Record;
        int[] md = (int[])p.MD.Clone();
        var paid = new System.Collections.Generic.List<bool>();
        EventMgr.Fun payResult = arg => paid.Add(arg.Get<bool>(0));
        EventMgr.RegisterEvent(EventEnum.OnCashPaySucess, payResult);
        Play.Do(buyCard);
        Play.Do("run 60", "click tokenBarTemplate[0]", "run 60");
        EventMgr.UnRegisterEvent(EventEnum.OnCashPaySucess, payResult);
        Assert.Equal(new[] { false, false }, paid);
        MoneyShopField card = Table<MoneyShopField>.GetField(1002);
        Assert.Equal(new uint[] { 100, 0 }, new uint[] { Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN), (uint)Player.PlayerBase.GetPlayerMD(card.MoneyShopMD[2]) });
        Assert.Equal(100u, p.Token);
        Assert.Equal(md, p.MD);
        var a = new PlayerBaseArchive();

        lock (Play.Servers.Sync)
        {
            p.MD.CopyTo(a.mMD, 0);
            a.SetPlayerMD(card.MoneyShopMD[0], 1);
            a.SetPlayerMD(card.MoneyShopMD[1], GameTool.GetDayCount(Player.GetCurServerTime()));
            a.SetPlayerMD(card.MoneyShopMD[2], 30);
            a.mMD.CopyTo(p.MD, 0);
        }
        Play.SignInAgain();
        Assert.Contains("DayLb \"30\"", Play.Do("click mRechargeBtn", "wait TopUpUI 300", "run 30", "click MonthCardTab", "run 30", "show TopUpUI"));
        Play.Do("click RequestAwardBtn", "run 30");
        Assert.Equal(200u, p.Token);
        Assert.Equal(200u, Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN));
        Assert.StartsWith("not clickable", Host.Execute("click RequestAwardBtn"));
        Play.Do(buyCard);
        Assert.Contains("You cannot buy this any more.", Play.Do("show PublicinfoUI"));
    }

    // Top-up promotions: the top-up total, single top-up and daily top-up pages list their tiers and awards. With no
    // top-up (none is ever paid here) their Collect buttons are off, and the server refuses a tier asked for all the
    // same. With 6 USD topped up, a single top-up of 6 USD to reward and the day's first top-up made (the test writes
    // them on the record), each pays once: the 6 USD total (50 Tokens, 2 chests), the single top-up (30 Tokens, a kit)
    // and the daily one (20 Tokens, a chest); the 30 USD total is refused. Signing in again shows them taken; a new day
    // clears the daily one's mark.
    [Fact]
    public void TopUpPromotionsPayEarnedTiersOnce()
    {
        string[] open = { "click mRechargeBtn", "wait TopUpUI 300", "run 30" };
        Play.NewPlayerAtHome();
        PlayerRecord p = Play.Record;
        string shown = Play.Do(open) + Play.Do("click AddUpTab", "run 30", "show TopUpUI/PanelUIs");
        Assert.Contains("NeedCountLb \"6 USD\"", shown);
        Assert.Contains("NeedCountLb \"30 USD\"", shown);
        Assert.StartsWith("not clickable", Host.Execute("click ListModel[0]/AddonAwardBtn"));
        Singleton<TopUpMgr>.Ins.RequestAward(TopUpType.eAddUp, 101);
        Play.Do("run 30");
        Assert.Equal(100u, p.Token);
        Assert.Contains("MaxCountLb \"3\"", Play.Do("click OnceTab", "run 30", "show TopUpUI/PanelUIs"));
        Assert.StartsWith("not clickable", Host.Execute("click ListModel[0]/AddonAwardBtn"));
        Assert.Contains("NameTxt \"Supply Chest\"", Play.Do("click DailyFirstTab", "run 30", "show TopUpUI/PanelUIs"));
        Assert.StartsWith("not clickable", Host.Execute("click TopUpUI/PanelUIs/AwardBtn"));

        uint chests = p.Items.Find(x => x.Id == 1001).Num, kits = p.Items.Find(x => x.Id == 1002).Num;
        var a = new PlayerBaseArchive();
        lock (Play.Servers.Sync)
        {
            p.MD.CopyTo(a.mMD, 0);
            a.SetPlayerMD(GameMD.MD_TOPUP_ADDON_COUNT, 600);
            a.SetPlayerMD(Table<TopUpField>.GetField(201).mMD, 1);
            a.SetPlayerMD(Table<TopUpField>.GetField(300).mMD, 1);
            a.mMD.CopyTo(p.MD, 0);
        }
        Play.SignInAgain();
        Play.Do(open);
        Play.Do("click AddUpTab", "run 30", "click ListModel[0]/AddonAwardBtn", "run 30", "click OnceTab", "run 30",
            "click ListModel[0]/AddonAwardBtn", "run 30", "click DailyFirstTab", "run 30", "click TopUpUI/PanelUIs/AwardBtn", "run 30");
        Assert.Equal(new uint[] { 200, chests + 3, kits + 1 }, new[] { p.Token, p.Items.Find(x => x.Id == 1001).Num, p.Items.Find(x => x.Id == 1002).Num });
        Assert.StartsWith("not clickable", Host.Execute("click TopUpUI/PanelUIs/AwardBtn"));
        Singleton<TopUpMgr>.Ins.RequestAward(TopUpType.eAddUp, 101);
        Singleton<TopUpMgr>.Ins.RequestAward(TopUpType.eAddUp, 102);
        Play.Do("run 30");
        Assert.Equal(200u, p.Token);
        Assert.Equal(200u, Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN));

        Play.SignInAgain();
        Assert.Contains("AwardDone [done]", Play.Do(open) + Play.Do("click AddUpTab", "run 30", "show ListModel[0]"));
        Assert.Contains("DoneCountLb \"1\"", Play.Do("click OnceTab", "run 30", "show ListModel[0]"));
        Assert.StartsWith("not clickable", Host.Execute("click ListModel[0]/AddonAwardBtn"));

        // A new day (the record's last day check put back a day) clears the daily top-up taken on both sides.
        MDInfo daily = Table<TopUpField>.GetField(300).mMD;
        lock (Play.Servers.Sync) p.CheckDay--;
        for (int i = 0; i < 20 && a.GetPlayerMD(daily) != 0; i++)
        {
            Play.Do("run 30");
            lock (Play.Servers.Sync) p.MD.CopyTo(a.mMD, 0);
        }
        Assert.Equal(new[] { 0, 0 }, new[] { Player.PlayerBase.GetPlayerMD(daily), a.GetPlayerMD(daily) });
    }

    // The top levels (experience shop) in the profile: hidden below level 10; at level 10 with 150 experience
    // (the test puts both on the record) the first track goes up a level for 100 experience and a supply crate; the
    // second then asks 100 experience more than is left: refused, nothing changes.
    [Fact]
    public void ExpShopLevelsATrackAndRefusesWithoutExperience()
    {
        Play.NewPlayerAtHome();
        Assert.DoesNotContain("TopLvBtn", Play.Do("click mRoleBtn", "wait UserinfoUI 300", "show UserinfoUI"));
        PlayerRecord p = Play.Record;
        lock (Play.Servers.Sync) { p.Level = 10; p.Exp = 150; }
        uint items = p.Items.Find(x => x.Id == 1001).Num;
        Play.SignInAgain();
        Play.Do("click mRoleBtn", "wait UserinfoUI 300", "click TopLvBtn", "wait TopLvUI 100", "run 30");
        string shown = Play.Do("click TopLevelBars[0]/NormalLvObjs/ConfirmBtn", "run 30", "show TopLvUI");
        Assert.Contains("LevelLabel \"1\"", shown);
        Assert.Contains("ExpBar \"50\"", shown);
        Assert.Equal(new uint[] { 50, 1, items - 1 }, new uint[] { p.Exp, p.TopLv[0], p.Items.Find(x => x.Id == 1001).Num });

        Assert.Contains("Not enough experience.", Play.Do("click TopLevelBars[1]/NormalLvObjs/ConfirmBtn", "run 10", "show PublicinfoUI"));
        Assert.Equal(new uint[] { 50, 0 }, new uint[] { p.Exp, p.TopLv[1] });
        Assert.Equal(0, Player.PlayerBase.mTopLv[1]);
    }

    // The time-limited sale (the money shop's last tab, open while the server runs it): a supply crate for
    // 20 Tokens is bought; the second good (200 Tokens) is more than the player has: refused, nothing changes.
    [Fact]
    public void TimeShopBuysOnSaleAndRefusesWhenShort()
    {
        Play.NewPlayerAtHome();
        PlayerRecord p = Play.Record;
        uint crates = p.Items.Find(x => x.Id == 1001).Num, kits = p.Items.Find(x => x.Id == 1002).Num;
        string shown = Play.Do("click moneyShopBtn", "wait MoneyShopUI 300", "run 30", "click buttons[3]", "run 30", "show itemList");
        Assert.Contains("goodName \"Repair Kit\"\n    costMoney \"200\"", shown);
        shown = Play.Do("click timeShopBarTemplate[0]", "run 30", "click AdjustUI/OKButton", "run 30", "show PublicinfoUI");
        Assert.Contains("You got Supply Chestx1", shown);
        Assert.Equal(new uint[] { 80, crates + 1 }, new[] { p.Token, p.Items.Find(x => x.Id == 1001).Num });

        shown = Play.Do("click timeShopBarTemplate[1]", "run 30", "click AdjustUI/OKButton", "run 30", "show PublicinfoUI");
        Assert.Contains("You do not have enough tokens.", shown);
        Assert.Equal(new uint[] { 80, kits }, new[] { p.Token, p.Items.Find(x => x.Id == 1002).Num });
    }

    // The commander shop (the dynamic shop of commander experience, from the recruit screen): below level 10 it
    // stays shut; at level 10 with 300 commander experience (the test puts both on the record) its five goods show,
    // a supply crate (100) is bought, the pulse cannon (900) is refused for want of experience.
    [Fact]
    public void CommanderShopBuysAndRefusesWhenShort()
    {
        Play.NewPlayerAtHome();
        Assert.Contains("Reach level 10 to open this.", Play.Do("click Commond1", "click FunctionBtn", "wait CommanderRecruitUI 300",
            "run 30", "click uiCmdShop", "run 5", "show PublicinfoUI"));
        PlayerRecord p = Play.Record;
        lock (Play.Servers.Sync) { p.Level = 10; p.CmdExp = 300; }
        uint crates = p.Items.Find(x => x.Id == 1001).Num;
        Play.SignInAgain();
        string shown = Play.Do("click Commond1", "click FunctionBtn", "wait CommanderRecruitUI 300", "run 30", "click uiCmdShop",
            "wait EndlessShopUI 300", "run 30", "show uiSellPanel");
        string[] slots = shown.Split("uiSellTemplete(Clone)");
        Assert.Equal(6, slots.Length);
        int crate = System.Array.FindIndex(slots, x => x.Contains("A supply crate")) - 1;
        int cannon = System.Array.FindIndex(slots, x => x.Contains("A pulse cannon")) - 1;
        Play.Do("click uiSellTemplete[" + crate + "]", "run 10", "click AgainToVerifyUI/OKButton", "run 30");
        Assert.Equal(new uint[] { 200, crates + 1 }, new[] { p.CmdExp, p.Items.Find(x => x.Id == 1001).Num });
        Assert.Equal(1, p.MD[GameMD.MD_CMDEXP_SHOP_BUY_FLAG.mIndex] >>> (31 - crate) & 1);

        Assert.Contains("Not enough Commander experience.", Play.Do("click uiSellTemplete[" + cannon + "]", "run 10", "show PublicinfoUI"));
        Assert.Equal(200u, p.CmdExp);
    }

    // The top-up tier reward (the VIP page): with 10 Tokens topped up (the test puts them on the record; no
    // payment is made here) the page opens at VIP 1 and its reward (500 Alloy, 50 Tokens, 2 supply crates) is taken;
    // the next tier is not reached: its collect button is off.
    [Fact]
    public void RechargeRewardIsTakenOncePerTierReached()
    {
        Play.NewPlayerAtHome();
        PlayerRecord p = Play.Record;
        lock (Play.Servers.Sync) p.RechargeToken = 10;
        uint crates = p.Items.Find(x => x.Id == 1001).Num, money = p.Money;
        Play.SignInAgain();
        string shown = Play.Do("click mRechargeBtn", "wait TopUpUI 300", "run 30", "show TopUpUI");
        Assert.Contains("mRewarTipsLabel \"500 Alloy, 50 Tokens and 2 supply crates\"", shown);
        Play.Do("click mRewardBtn", "run 30");
        Assert.Equal(new uint[] { 150, money + 500, crates + 2 }, new[] { p.Token, p.Money, p.Items.Find(x => x.Id == 1001).Num });
        Assert.Equal(1, Player.PlayerBase.GetPlayerParam(GameMD.MD_RECHARGE_TABID.mIndex, GameMD.MD_RECHARGE_TABID.mStart, GameMD.MD_RECHARGE_TABID.mLen));
        Assert.StartsWith("not clickable", Host.Execute("click mRewardBtn"));
        Assert.Equal(150u, p.Token);
    }

    // The VIP screens. A new player (VIP 0) with no stamina and no stamina purchase left today (the record's) is
    // offered VIP instead of the fight (VIPTSUI); its VIP button opens the top-up screen, whose VIP page shows the levels
    // (VIPUI, the Recharge rows): VIP 1 and what it gives, then VIP 2.
    [Fact]
    public void VipScreensShowTheLevels()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            Play.Record.Physical = 0;
            Play.Record.PhysicalTime = Play.Record.BuyPhysicalTime = (uint)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Play.Record.BuyPhysicalCount = PhysicalInterface.PhysicalBuyCountMax;
        }
        Play.SignInAgain();
        Player.TargetID = 902;
        BattleDelegate.BattleStart(new NavigateBattleCommand { Condition = new NavigateBattleCondition() });
        Assert.Contains("TipInfo \"Become a VIP to buy more stamina today.\"", Play.Do("wait VIPTSUI 60", "show VIPTSUI"));
        string shown = Play.Do("click VIPInfoBtn", "wait TopUpUI 300", "run 30", "click mLookOnVipRewObj", "wait VIPUI 60", "run 10", "show VIPUI");
        Assert.Contains("mCurVipLvLabel \"Your VIP level: 0\"", shown);
        Assert.Contains("mVipLvLabel \"VIP 1\"\n    mRewardLabel \"A daily VIP gift and the growth fund.\"", shown);
        shown = Play.Do("click mRBtn", "run 60", "show VIPUI");
        Assert.Contains("mVipLvLabel \"VIP 2\"\n    mRewardLabel \"A bigger daily VIP gift.\"", shown);
        Play.Do("click objBtnExit", "waitgone VIPUI 60");
    }

    // Stamina bought up to the cap more than a day ago, the client kept signed in: the count starts again
    // (PhysicalInterface.CheckBuyCount), so a fight short of stamina offers to buy it, not VIP.
    [Fact]
    public void StaminaBoughtDaysAgoCanBeBoughtAgain()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            Play.Record.Physical = 0;
            Play.Record.PhysicalTime = (uint)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
        Play.SignInAgain();
        Player.PlayerBase.mBuyPhysicalTime = Player.GetCurServerTime() - 2 * 24 * 3600;
        Player.PlayerBase.mBuyPhysicalCount = PhysicalInterface.PhysicalBuyCountMax;
        Player.TargetID = 902;
        BattleDelegate.BattleStart(new NavigateBattleCommand { Condition = new NavigateBattleCondition() });
        Assert.Contains("mTipsInfo \"Not enough stamina. Buy more for 50 tokens?\"", Play.Do("run 60", "show"));
    }
}
