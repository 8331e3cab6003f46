using StandInServer;
using UnityEngine;
using Xunit;

/// <summary>The battle records and the share of a fight, played through the start against the stand-in servers.</summary>
public class BattleRecordTests
{
    // A won arena challenge is kept by the server for both players; the arena's Records button opens the list
    // (CGReqBtRecord -> GCRetBtRecord) with the win and the new rank, which the client keeps in its file; Replay plays
    // the kept fight on the client and comes back to the list. After a restart the list comes from the file; a record
    // spoilt there (its time) no longer matches the server's checksum, so the server sends it again and the list is right.
    [Fact]
    public void ArenaRecordsAndReplay()
    {
        Play.MoveServerClockTo(12 * 3600);
        try
        {
            string rival = ChallengeANewRival();
            Play.Do("click OverBtn", "wait ArenaUI 600", "run 60");
            Assert.Single(Play.Servers.Store.Players.Find(q => q.Name == rival).FightRecords);

            string list = Play.Do("click BattleRecordBtn", "wait HistoryUI 300", "run 30", "show HistoryUI");
            Assert.Contains("Desc \"You challenged " + rival + " and won.\"", list);
            Assert.Contains("Rank \"1\"\n        Up [arrow_up]", list);
            Assert.Single(Host.Find("RecordTemplate(Clone)"));
            Play.Do("click ReplayBtn", "wait BattleMainPanel 600", "wait HistoryUI 5000", "run 30");

            string key = Player.PlayerBase.muGUID + "ArenaBtrIndex0";
            Assert.Equal(10001, PlayerPrefs.GetInt(key, 0));
            string time = PlayerPrefs.GetString(key + "100");
            Play.Do("click HistoryUI/ExitBtn", "waitgone HistoryUI 60");
            BattleRecordOperator.BtArenaRecord.Clear();
            PlayerPrefs.SetString(key + "100", (uint.Parse(time) - 2 * 86400).ToString());
            list = Play.Do("click BattleRecordBtn", "wait HistoryUI 300", "run 30", "show HistoryUI");
            Assert.Contains("Desc \"You challenged " + rival + " and won.\"", list);
            Assert.DoesNotContain("2d ago", list);
            Assert.Equal(time, PlayerPrefs.GetString(key + "100"));
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }

    // The arena's result screen offers to share the fight (FightShareUI); the platform reports it shared and the
    // game pays the first share's 50 tokens and the day's 10 alloy a level, the server too (CGShareSucceed). A second
    // share the same day pays nothing.
    [Fact]
    public void ShareAnArenaFight()
    {
        Play.MoveServerClockTo(12 * 3600);
        try
        {
            ChallengeANewRival();
            Play.Do("click ArenaEndUI/ShareBtn", "wait FightShareUI 60", "run 5");
            uint token = Play.Record.Token, money = Play.Record.Money;
            Assert.Contains("First share! You get 50 tokens.", Play.Do("click FriendsShareBtn", "run 30", "show"));
            Assert.Equal(token + 50, Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN));
            Assert.Equal(token + 50, Play.Record.Token);
            Assert.Equal(money + 10, Play.Record.Money);
            Play.Do("click OneFriendShareBtn", "run 30", "click ColseBtn", "waitgone FightShareUI 60");
            Assert.Equal(token + 50, Play.Record.Token);
            Assert.Equal(money + 10, Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY));
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }

    // Mining: a pit taken from its raiders (a capture at the mining star, as MiningTests plays it) is kept by the
    // server; the capture screen's record button opens the list of mining records (CGReqBtRecord op 1), without ranks,
    // and Replay plays the fight against the pit's raiders again. A raid of that pit by another player is kept for both.
    [Fact]
    public void MiningRecords()
    {
        Play.NewPlayerAtLevel(3);
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait naviInfoPanel 300", "run 30");
        Player.TargetID = 701;
        UIMgr.GetInstence().ShowUI(PathConfig.SpaceFlight_ArriveMiningDlg);
        Play.Do("wait MineUI 300", "run 10", "click EnterBtn", "waitstate Mining 600", "wait StarCaptureMainUI 600", "run 60");
        Play.Do("click Pit(Clone)", "wait CaptureUI 300", "run 10", "click CaptureBtn", "wait battleBtn 300", "run 10", "click battleBtn");
        Play.Do("wait BattleCalculate 3000", "run 30", "click CloseBtn", "waitgone BattleCalculate 300", "run 60");

        string list = Play.Do("click btRecordBtn", "wait HistoryUI 300", "run 30", "show HistoryUI");
        Assert.Contains("Desc \"You took a pit from Raiders.\"", list);
        Assert.DoesNotContain("RankObj", list);
        Play.Do("click ReplayBtn", "wait BattleMainPanel 600", "wait HistoryUI 5000");

        // Another player with a stronger flagship raids the pit once its capture's protection is over: kept for both
        // (the holder's "raided" record too).
        PlayerRecord holder = Play.Record;
        lock (Play.Servers.Sync) holder.MineProtect = 0;
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) { Play.Record.Level = 3; Play.Record.Ships.Find(s => s.Guid == Play.Record.MainShip).Type = 10301; }
        Play.SignInAgain();
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait naviInfoPanel 300", "run 30");
        Player.TargetID = 701;
        UIMgr.GetInstence().ShowUI(PathConfig.SpaceFlight_ArriveMiningDlg);
        Play.Do("wait MineUI 300", "run 10", "click EnterBtn", "waitstate Mining 600", "wait StarCaptureMainUI 600", "run 60");
        Play.Do("click Pit(Clone)", "wait CaptureUI 300", "run 10", "click RobBtn", "wait battleBtn 300", "run 10", "click battleBtn");
        Play.Do("wait MineFightEndUI(Clone)/uiRob 5000", "run 30", "click uiOverBtn", "waitgone MineFightEndUI 300", "run 60");
        list = Play.Do("click btRecordBtn", "wait HistoryUI 300", "run 30", "show HistoryUI");
        Assert.Contains("Desc \"You raided " + holder.Name + " for 100 Alloy.\"", list);
        Assert.Equal(2, holder.FightRecords.Count);
    }

    // The rule the list rests on (BattleRecordOperator): newest first, a record of a slot the client has replaces it,
    // and only the ten newest are kept.
    [Fact]
    public void TenNewestRecordsKept()
    {
        BattleRecordOperator.BtMiningRecord.Clear();
        var list = new System.Collections.Generic.List<BTRecordArchive>();
        for (int i = 0; i < 12; i++) list.Add(new BTRecordArchive { mTime = (uint)(100 + i), mIndex = (byte)(i % 11) });
        BattleRecordOperator.AddMiningBTR(list);
        Assert.Equal(10, BattleRecordOperator.BtMiningRecord.Count);
        Assert.Equal(111u, BattleRecordOperator.BtMiningRecord[0].mTime);
        Assert.Equal(102u, BattleRecordOperator.BtMiningRecord[9].mTime);
        Assert.DoesNotContain(BattleRecordOperator.BtMiningRecord, r => r.mTime == 100);
        BattleRecordOperator.BtMiningRecord.Clear();
    }

    // Two new players ranked first and second in the arena; the second, with a far stronger flagship (Ship 10301 against
    // the rival's 10901), challenges and beats the first (its name is returned) and sees the arena result screen. The
    // tests that call it set the server's clock at noon: a new player's challenges come at the day's reset, 00:10
    // (ArenaFlushTime), and before it there are none.
    static string ChallengeANewRival()
    {
        Play.NewPlayerAtHome();
        PlayerRecord rival = Play.Record;
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            Play.Record.Ships.Find(s => s.Guid == Play.Record.MainShip).Type = 10301;
            rival.Ships.Find(s => s.Guid == rival.MainShip).Type = 10901;
            Play.Servers.Store.ArenaRanks.RemoveAll(g => g == rival.Guid || g == Play.Record.Guid);
            Play.Servers.Store.ArenaRanks.InsertRange(0, new[] { rival.Guid, Play.Record.Guid });
        }
        Play.Do("click Sports1", "click FunctionBtn", "wait ArenaUI 300", "run 60", "click ChallengeBtn", "wait battleBtn 300", "run 10", "click battleBtn");
        Play.Do("wait ArenaEndUI 5000", "run 30");
        return rival.Name;
    }
}
