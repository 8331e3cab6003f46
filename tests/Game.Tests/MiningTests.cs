using System;
using StandInServer;
using Xunit;

/// <summary>The mining star's jobs, played through the start against the stand-in servers.</summary>
public class MiningTests
{
    // At the mining star 701 in space (sailed to from its sail dialog; arrival opens its dialog), Enter
    // asks the server (CGStarCapture ReqEnter) and GCStarCapture EnterRet changes to the Mining state: the capture
    // screen with the player's purse and the star's three pits of MiningPoint, each with its float tip
    // (held by the raiders of its EmptyMonster deploy); the next page comes from the server again (ReqSec).
    [Fact]
    public void OpenTheMiningStar()
    {
        Assert.Contains("uiStarName \"Crystal Field\"", AtTheMiningStar());
        Play.Do("click EnterBtn", "waitstate Mining 600", "wait StarCaptureMainUI 600", "run 60");
        string main = Host.Execute("show StarCaptureMainUI");
        Assert.Contains("uiResMoney \"2000\"", main);
        Assert.Contains("uiMiningAreaName \"Core Field\"", main);
        Assert.Equal(3, Host.Find("CaptureFloatTipUI(Clone)").Count);
        Assert.Contains("uiOwnerName \"Raiders\"", main);
        // Paging (ReqSec): one page of pits, so the next page is the first again, asked of the server anew.
        Play.Do("click NextPageBtn", "run 120");
        Assert.Contains("uiPage \"1\"", Host.Execute("show StarCaptureMainUI"));
        Assert.Equal(3, Host.Find("CaptureFloatTipUI(Clone)").Count);
    }

    // A drag on the mining field (handed to the camera's look-at, the rig OreCamera that holds the scene
    // camera) moves the look-at along the field the other way, as far as the field's edge at the last pit (x 200); a
    // drag on a pit's float tip moves it too.
    [Fact]
    public void DragsTheMiningField()
    {
        AtTheMiningStar();
        Play.Do("click EnterBtn", "waitstate Mining 600", "wait StarCaptureMainUI 600", "run 60");
        UnityEngine.Transform lookAt = Host.Find("OreCamera")[0].transform;
        float x = lookAt.localPosition.x;
        Play.Do("drag OreCamera -100 0");
        Assert.True(lookAt.localPosition.x > x);
        x = lookAt.localPosition.x;
        Play.Do("drag CaptureFloatTipUI(Clone) 100 0");
        Assert.True(lookAt.localPosition.x < x);
        Play.Do("drag OreCamera -3000 0");
        Assert.Equal(200f, lookAt.localPosition.x);
    }

    // A pit held by its raiders opens its dialog (ReqPoint); a raid is refused (only a player's pit can be
    // raided); Capture fights the pit's EmptyMonster deploy (StarCaptureBattleCmd, BT_STAR_CAPTURE) and the won fight
    // makes the player its holder (GCStarCapture CaptureOk), on the client and on the server; Gather then takes the
    // pit's stock (GCStarCapture Gathered), and an empty pit has nothing to gather.
    [Fact]
    public void CaptureAPit()
    {
        AtTheMiningStar();
        Play.Do("click EnterBtn", "waitstate Mining 600", "wait StarCaptureMainUI 600", "run 60");
        Play.Do("click Pit(Clone)", "wait CaptureUI 300", "run 10");
        Assert.Contains("uiOwnerName \"Raiders\"", Host.Execute("show CaptureUI"));
        Play.Do("click RobBtn", "run 5");
        Assert.Contains("Only a pit held by a player can be raided.", Host.Execute("show"));
        Play.Do("click CaptureBtn", "wait battleBtn 300", "run 10", "click battleBtn", "wait BattleCalculate 3000", "run 30");
        Assert.Equal(1u, Player.PlayerBase.mCapture.GetCapturedMining());
        Assert.Equal(1u, Play.Record.Mine);
        Play.Do("click CloseBtn", "waitgone BattleCalculate 300", "run 60");
        Assert.Contains("uiOwnerName \"" + Player.PlayerBase.mszName + "\"", Host.Execute("show StarCaptureMainUI"));

        // Gather: the held pit (protected since its capture) shows its stock (1000 alloy), which goes to the purse; then
        // there is nothing left to gather.
        string pit = Play.Do("click Pit(Clone)", "wait CaptureUI 300", "run 10", "show CaptureUI");
        Assert.Contains("uiProtectState \"Protected\"", pit);
        Assert.Contains("uiStock \"1000\"", pit);
        Play.Do("click GatherBtn", "run 30");
        Assert.Equal(3000u, Play.Record.Money);
        Assert.Equal(3000u, Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY));
        Play.Do("run 60", "click Pit(Clone)", "wait CaptureUI 300", "run 10", "click GatherBtn", "run 5");
        Assert.Contains("Nothing to gather yet.", Host.Execute("show"));
    }

    // A raid: the first pit is held by another player (the server's records); its dialog names the holder, and
    // a raid fights the holder's team (BT_STAR_CAPTURE op 1, PVP): won with a stronger flagship, the mining result
    // screen (MineFightEndUI) shows a tenth of the pit's 1000 alloy taken, on the client and on the server, and the
    // holder's stock is down by as much; the raid counts towards the day's five (GameConfig StarRobDayTimesPlayer), on the
    // server too.
    [Fact]
    public void RaidAPlayersPit()
    {
        Play.NewPlayerAtHome();
        PlayerRecord holder = Play.Record;
        lock (Play.Servers.Sync)
        {
            Play.Servers.Store.Players.ForEach(q => { if (q.Mine == 1) q.Mine = 0; });
            holder.Mine = 1;
            holder.MineGathered = 0;
        }
        AtTheMiningStar(10301);
        uint money = Play.Record.Money;
        string main = Play.Do("click EnterBtn", "waitstate Mining 600", "wait StarCaptureMainUI 600", "run 60", "show StarCaptureMainUI");
        Assert.Contains("uiRobTimesNum \"5\"", main);
        Play.Do("click Pit(Clone)", "wait CaptureUI 300", "run 10");
        Assert.Contains("uiOwnerName \"" + holder.Name + "\"", Host.Execute("show CaptureUI"));
        Play.Do("click RobBtn", "wait battleBtn 300", "run 10", "click battleBtn", "wait MineFightEndUI(Clone)/uiRob 5000", "run 30");
        Assert.Contains("uiRobRes \"100\"", Host.Execute("show uiRob"));
        Assert.Equal(money + 100, Play.Record.Money);
        Assert.Equal(money + 100, Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY));
        Assert.Equal(100u, holder.MineGathered);
        var kept = new PlayerBaseArchive();
        Play.Record.MD.CopyTo(kept.mMD, 0);
        Assert.Equal(1, kept.GetPlayerMD(GameMD.MD_CAPTURE_ROBTIME));
        lock (Play.Servers.Sync) holder.Mine = 0;
    }

    // A player's pit captured: the first pit's holder is the server's record; a capture with a stronger flagship
    // wins the pit from the holder, on the server too, and the mining result screen (MineBattleCaptureUI) tells of it and
    // of the pit's protection (GameConfig StarCaptureProtectTime, 60 minutes), which the server keeps with the capture's
    // time (the capture cooldown, StarCapturePlayerCD): signing in again (in space) shows the same cooldown. A third player's
    // Capture of the protected pit is refused.
    [Fact]
    public void CaptureAPlayersPit()
    {
        Play.NewPlayerAtHome();
        PlayerRecord holder = Play.Record;
        lock (Play.Servers.Sync)
        {
            Play.Servers.Store.Players.ForEach(q => q.Mine = 0);
            holder.Mine = 1;
        }
        AtTheMiningStar(10301);
        Play.Do("click EnterBtn", "waitstate Mining 600", "wait StarCaptureMainUI 600", "run 60", "click Pit(Clone)", "wait CaptureUI 300", "run 10",
            "click CaptureBtn", "wait battleBtn 300", "run 10", "click battleBtn", "wait MineFightEndUI(Clone)/uiCapture 5000", "run 30");
        string shown = Host.Execute("show uiCapture");
        Assert.Contains("uiWinTip \"You hold a pit in Core Field now.\"", shown);
        Assert.Contains("uiProtectTip \"A captured pit is protected for 60 minutes.\"", shown);
        Assert.Equal(1u, Play.Record.Mine);
        Assert.Equal(0u, holder.Mine);
        var kept = new PlayerBaseArchive();
        Play.Record.MD.CopyTo(kept.mMD, 0);
        uint captured = (uint)kept.GetPlayerMD(GameMD.MD_CAPTURE_MINIT_TIME);
        Assert.InRange(captured, Player.GetCurServerTime() - 600, Player.GetCurServerTime());
        Assert.Equal(captured + 3600, Play.Record.MineProtect);
        Play.Boot(Play.Data);
        Play.Do("click StartGameBtn", "waitstate Navigate 900");
        Assert.Equal(captured, Player.PlayerBase.mCapture.GetLastCaptureTime());

        AtTheMiningStar();
        Play.Do("click EnterBtn", "waitstate Mining 600", "wait StarCaptureMainUI 600", "run 60", "click Pit(Clone)", "wait CaptureUI 300", "run 10", "click CaptureBtn", "run 5");
        Assert.Contains("This pit is protected.", Host.Execute("show"));
    }

    // More raids: the holder of a pit buys a raid card (GameConfig CaptureAddRobCountItemID) for 20 tokens on the
    // money shop's Items page, then uses it from the capture screen's picker: a sixth raid today, on the server too, which
    // takes the card; pressed again with no card left, the button says so.
    [Fact]
    public void AddARaid()
    {
        AtTheMiningStar(0, r => { }, "click moneyShopBtn", "wait MoneyShopUI 300", "run 30", "click buttons[2]", "run 30",
            "click itemBarTemplate[0]", "wait AdjustUI 300", "run 10", "click AdjustUI/OKButton", "run 30", "click MoneyShopUI/closeBtn", "run 10");
        Assert.Equal(80u, Play.Record.Token);
        Play.Do("click EnterBtn", "waitstate Mining 600", "wait StarCaptureMainUI 600", "run 60",
            "click uiUseAddRobCount", "wait AdjustUI 300", "click AdjustUI/OKButton", "run 30");
        Assert.Equal(6u, Player.PlayerBase.mCapture.GetRobLeaveTimesToday());
        var kept = new PlayerBaseArchive();
        Play.Record.MD.CopyTo(kept.mMD, 0);
        Assert.Equal(1, kept.GetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT));
        Assert.DoesNotContain(Play.Record.Items, i => i.Id == 1301);
        Play.Do("click uiUseAddRobCount", "run 5");
        Assert.Contains("You have no Raid Card.", Host.Execute("show"));
    }

    // Protection: the holder of a pit (shown at signing in: the server sends it first, then its page) uses a peace
    // token (GameConfig CaptureAddProtectItemID) from the pit's dialog: an hour's protection, kept by the server, which
    // takes the token; pressed again with none left, the button says so.
    [Fact]
    public void ProtectAPit()
    {
        AtTheMiningStar(0, r => r.Items.Add(new CountRecord { Id = 1302, Num = 1 }));
        Assert.Contains("uiSelfName", Play.Do("click EnterBtn", "waitstate Mining 600", "wait StarCaptureMainUI 600", "run 60",
            "click Pit(Clone)", "wait CaptureUI 300", "run 10", "show CaptureUI"));
        Play.Do("click uiAddProtect", "wait AdjustUI 300", "click AdjustUI/OKButton", "run 30");
        // The token picker closes (HideUI) but the pit's dialog stays open: the field still takes no drag.
        Assert.Null(GameInputEx.moveListener);
        Assert.InRange(Play.Record.MineProtect, Player.GetCurServerTime() + 3500, Player.GetCurServerTime() + 3700);
        Assert.DoesNotContain(Play.Record.Items, i => i.Id == 1302);
        Play.Do("click uiAddProtect", "run 5");
        Assert.Contains("You have no Peace Token.", Host.Execute("show"));
    }

    // The mining screen's Leave button goes back to space (StarCaptureMainUILeaveOut). Once the day the player
    // entered on is over, the screen's next request (a page) is answered with GCStarCapture TimeOver, which tells so
    // and goes back to space too.
    [Fact]
    public void LeaveTheMiningScreen()
    {
        AtTheMiningStar();
        Play.Do("click EnterBtn", "waitstate Mining 600", "wait StarCaptureMainUI 600", "run 60", "click LeaveBtn", "waitstate Navigate 600",
            "wait Star701 300", "run 90", "click Star701", "wait MineUI 60", "click EnterBtn", "waitstate Mining 600", "wait StarCaptureMainUI 600", "run 60");
        try
        {
            Play.MoveServerClockTo(60);
            Play.Do("click NextPageBtn", "waitstate Navigate 600");
            Assert.Contains("The mining day is over", Host.Execute("show PublicinfoUI"));
        }
        finally { Servers.ClockOffset = 0; }
    }

    // A level-3 player (with the given flagship type; holding the first pit, with what set writes on the record; first
    // doing the home commands) sails to the mining star 701 (its sail dialog, then its arrival dialog on arriving).
    static string AtTheMiningStar(uint flagship = 0, Action<PlayerRecord> set = null, params string[] home)
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            Play.Record.Level = 3;
            if (flagship != 0) Play.Record.Ships.Find(s => s.Guid == Play.Record.MainShip).Type = flagship;
            if (set != null)
            {
                Play.Servers.Store.Players.ForEach(q => q.Mine = 0);
                Play.Record.Mine = 1;
                set(Play.Record);
            }
        }
        Play.SignInAgain();
        Play.Do(home);
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star701 300", "run 90", "click Star701", "wait BeginMineUI 60");
        return Play.Do("click BeginMineUI/SailBtn", "wait MineUI 3000", "run 10", "show MineUI");
    }
}
