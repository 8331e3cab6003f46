using System.Linq;
using StandInServer;
using Xunit;

public class LotteryTests
{
    // The lottery (the Draw button on Home, shut below level 5). At level 5 with 120 Tokens (the test puts both
    // on the record) the token draw's first single draw is free (the first award: 2 supply chests) and starts its
    // one-day timer; the next single draw costs 30 Tokens, the ten draws 90; the record follows each draw the client
    // made with its seeded random; a single draw with no Tokens left is refused (the top-up offer), nothing changes.
    [Fact]
    public void DrawsFreeThenPaidAndRefusesWhenShort()
    {
        Play.NewPlayerAtHome();
        Assert.Contains("The lottery opens at level 5.", Play.Do("click LotterBoxBtn", "run 10", "show PublicinfoUI"));
        PlayerRecord p = Play.Record;
        lock (Play.Servers.Sync) { p.Level = 5; p.Token = 120; }
        uint chests = p.Items.Find(x => x.Id == 1001).Num;
        Play.SignInAgain();
        Assert.Contains("uiCanOpenNum \"2\"", Play.Do("run 10", "show LotterBoxBtn"));
        Play.Do("click LotterBoxBtn", "wait LotteryDrawUI 300", "run 30", "click uiRichLook/uiLookDetails", "run 30");

        string shown = Play.Do("click uiRichBuy/uiBuyOne", "run 200", "show uiRichOpen");
        Assert.Contains("uiOnceResNum \"2\"\n  uiName \"Supply Chest\"", shown);
        Assert.Equal(new uint[] { 120, chests + 2 }, new[] { p.Token, p.Items.Find(x => x.Id == 1001).Num });
        shown = Play.Do("click uiRichOpen/uiInfoObj/uiEnsure", "run 30", "show uiRichBuy");
        Assert.Contains("uiFreeTip \"Free in 23:59:", shown);
        Assert.Contains("uiNeedMoney \"30\"", shown);

        Play.Do("click uiRichBuy/uiBuyOne", "run 200", "click uiRichOpen/uiInfoObj/uiEnsure", "run 30");
        Assert.Equal(90u, p.Token);
        shown = Play.Do("click uiRichBuy/uiBuyMuti", "run 400", "show uiRichOpen/uiMutiResobj");
        Assert.Equal(11, shown.Split("uiMutiResObjList").Length);
        lock (Play.Servers.Sync)
        {
            Assert.Equal(new uint[] { 0, Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY), Player.PlayerBase.GetCurrencyCount(CurrencyType.ORE) },
                new[] { p.Token, p.Money, p.Ore });
            Assert.Equal(new[] { ItemOperate.GetItemNumByItemId(1001), ItemOperate.GetItemNumByItemId(1002) },
                new[] { (int)p.Items.Find(x => x.Id == 1001).Num, (int)p.Items.Find(x => x.Id == 1002).Num });
            Assert.Equal(Player.PlayerBase.mRandSeeds, p.RandSeeds);
        }

        int kits = ItemOperate.GetItemNumByItemId(1002);
        shown = Play.Do("click uiRichOpen/uiInfoObj/uiEnsure", "run 30", "click uiRichBuy/uiBuyOne", "wait MoneyShopTSUI 100", "show MoneyShopTSUI");
        Assert.Contains("You need 30 Tokens. Top up now?", shown);
        Play.Do("click MoneyShopTSUI/uiCancel", "run 10");
        Assert.Equal(new uint[] { 0, (uint)kits }, new[] { p.Token, p.Items.Find(x => x.Id == 1002).Num });
        Assert.Contains("uiCanOpenNum \"1\"", Play.Do("click uiClose", "run 10", "show LotterBoxBtn"));
    }

    // A commander from a supply draw: the alloy draw's first award is Marcus Hale's card. At level 5 (the test puts it on
    // the record) a new player's first draw (free) makes him, shown on the draw's commander panel, whose OK brings the
    // box back; as the first commander gained (MD_FIRST_GET_COMMANDER) he takes the place of the one in office. The
    // record follows with the same commander, and keeps him after signing in again. With the alloy draw's first award
    // due again (its counts cleared on the record), the next card's commander joins with a new GUID.
    [Fact]
    public void AlloyDrawGivesACommander()
    {
        Play.NewPlayerAtHome();
        PlayerRecord p = Play.Record;
        long guid = p.Commanders[0].muCommanderGUID.Value;
        lock (Play.Servers.Sync) p.Level = 5;
        Play.SignInAgain();
        string[] draw = { "click LotterBoxBtn", "wait LotteryDrawUI 300", "run 30", "click uiPoorLook/uiLookDetails", "run 30",
            "click uiPoorBuy/uiBuyOne", "wait uiAdvance/uiInfo/uiEnsure 300" };
        string shown = Play.Do(draw) + Play.Do("show uiAdvance");
        Assert.Contains("uiArchiveCmdName \"Marcus Hale\"", shown);
        shown = Play.Do("click uiAdvance/uiInfo/uiEnsure", "waitgone uiAdvance 30", "wait uiPoorOpen/uiInfoObj/uiEnsure 60", "show uiPoorOpen");
        Assert.Contains("uiExTips \"Marcus Hale has joined your fleet!\"", shown);
        CommanderArchive c = Player.Commander.Values.Single(), kept = p.Commanders.Single();
        Assert.Equal(new object[] { 2u, guid, (ushort)1, c.mAttack, c.mCommandGrowth, c.mBattleEyeAttr[0].mValue },
            new object[] { kept.muCommanderType, kept.muCommanderGUID.Value, kept.mParam, kept.mAttack, kept.mCommandGrowth, kept.mBattleEyeAttr[0].mValue });
        Assert.Equal(Player.PlayerBase.mRandSeeds, p.RandSeeds);

        lock (Play.Servers.Sync)
        {
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            a.SetPlayerMD(GameMD.MD_LOTTER_POOR_FREE_SECT, 0);
            a.SetPlayerMD(GameMD.MD_LOTTER_POOR_LAST_TIME, 0);
            a.mMD.CopyTo(p.MD, 0);
        }
        Play.SignInAgain();
        Assert.Equal(2u, Player.Commander.Values.Single().muCommanderType);
        Play.Do(draw);
        Assert.Equal(2, p.Commanders.Count);
        Assert.Equal(Player.Commander.Keys.Order(), p.Commanders.Select(x => x.muCommanderGUID.Value).Order());
        Assert.Equal(Player.Commander.Values.Last().mAttack, p.Commanders[1].mAttack);
    }

    // An alloy draw short of alloy: at level 5 with 500 Alloy and 100 Tokens, the free draw just used and the first
    // award taken (the test puts these on the record), the draw screen opens with its balances; a draw (1000 Alloy)
    // offers to make up the 500 short with 5 Tokens, and the draw is made: its award, 5 Repair Kits, is shown. The record
    // takes the alloy and the tokens and keeps the draw (its count towards the fixed award) after signing in again.
    [Fact]
    public void AlloyDrawShortOfAlloyIsPaidInTokens()
    {
        Play.NewPlayerAtHome();
        PlayerRecord p = Play.Record;
        uint kits = p.Items.Find(x => x.Id == 1002).Num;
        lock (Play.Servers.Sync)
        {
            p.Level = 5;
            p.Money = 500;
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            a.SetPlayerMD(GameMD.MD_LOTTER_POOR_FREE_SECT, 1);
            a.SetPlayerMD(GameMD.MD_LOTTER_POOR_LAST_TIME, (int)(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + Servers.ClockOffset));
            a.mMD.CopyTo(p.MD, 0);
        }
        Play.SignInAgain();
        string shown = Play.Do("click LotterBoxBtn", "wait LotteryDrawUI 300", "run 30", "show LotteryDrawUI");
        Assert.Contains("uiMoneyCount \"500\"\n  uiOreCount \"1000\"\n  uiSinOreCount \"0\"\n  uiTokenCount \"100\"", shown);

        shown = Play.Do("click uiPoorLook/uiLookDetails", "run 30", "click uiPoorBuy/uiBuyOne", "wait MoneyUI/OKButton 60", "show MoneyUI");
        Assert.Contains("mTipsInfo \"Spend 5 tokens?\"", shown);
        shown = Play.Do("click MoneyUI/OKButton", "run 200", "show uiPoorOpen/uiOnceResObj", "show uiPoorOpen/uiName", "show LotteryDrawUI/uiTokenCount");
        Assert.Contains("uiOnecResIcon [item_repair]\n  uiOnceResNum \"5\"\n> show uiPoorOpen/uiName\nuiName \"Repair Kit\"\n> show LotteryDrawUI/uiTokenCount\nuiTokenCount \"95\"", shown);
        Assert.Equal(new uint[] { 95, 0, kits + 5 }, new[] { p.Token, p.Money, p.Items.Find(x => x.Id == 1002).Num });

        Play.SignInAgain();
        shown = Play.Do("click LotterBoxBtn", "wait LotteryDrawUI 300", "run 30", "click uiPoorLook/uiLookDetails", "run 30", "show LotteryDrawUI");
        Assert.Contains("uiMoneyCount \"0\"\n  uiOreCount \"1000\"\n  uiSinOreCount \"0\"\n  uiTokenCount \"95\"", shown);
        Assert.Contains("uiLeaveGetAward \"9 more draws to the guaranteed award\"", shown);
        Assert.Equal((int)kits + 5, ItemOperate.GetItemNumByItemId(1002));
    }

    // The alloy draw's day of free draws runs from the reset hour (04:00) to the next: the five free draws used up
    // yesterday at 03:00 are free again today at 02:00, as the server counts them (the test puts them on the record).
    [Fact]
    public void FreeDrawsUsedBeforeYesterdaysResetAreFreeAgain()
    {
        Play.MoveServerClockTo(2 * 3600);
        try
        {
            Play.NewPlayerAtHome();
            PlayerRecord p = Play.Record;
            lock (Play.Servers.Sync)
            {
                p.Level = 5;
                var a = new PlayerBaseArchive();
                p.MD.CopyTo(a.mMD, 0);
                a.SetPlayerMD(GameMD.MD_LOTTER_POOR_FREE_SECT, 1);
                a.SetPlayerMD(GameMD.MD_LOTTER_POOR_TODAY_TIMES, 5);
                a.SetPlayerMD(GameMD.MD_LOTTER_POOR_LAST_TIME, (int)(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + Servers.ClockOffset - 23 * 3600));
                a.mMD.CopyTo(p.MD, 0);
            }
            Play.SignInAgain();
            string shown = Play.Do("click LotterBoxBtn", "wait LotteryDrawUI 300", "run 30", "show uiPoorLook");
            Assert.Contains("uiFreeTip \"Free draws today: 5/5\"", shown);
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }
}
