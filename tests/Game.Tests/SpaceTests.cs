using UnityEngine;
using Xunit;

public class SpaceTests
{
    // Space opens from Home at level 3 (refused at level 1), shows the map's deploys, and goes back home.
    [Fact]
    public void ToSpaceAndBackHome()
    {
        Play.NewPlayerAtHome();
        Play.Do("click NavigateBtn");
        Assert.Contains("not Navigate", Host.Execute("waitstate Navigate 30"));
        lock (Play.Servers.Sync) Play.Record.Level = 3;
        Play.SignInAgain();
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait naviInfoPanel 300", "run 60");
        Assert.Contains("\"Ore Moon\"", Play.Do("show naviInfoPanel"));
        Play.Do("click spaceToHomeBtn", "waitstate Home 300", "wait HomeMainUI 900");
    }

    // A target above the player's level is refused with a tip; the Ore Moon (deploy 102) opens its dialog,
    // the voyage is confirmed, paused and resumed (the server keeps the target), and arrival opens its dialog.
    [Fact]
    public void SailPauseResumeAndArrive()
    {
        Play.NewPlayerAtLevel(3);
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star102 300", "run 90", "click Star103", "wait PublicinfoUI 60");
        Assert.Contains("Reach level 30", Play.Do("show PublicinfoUI"));
        Play.Do("run 10", "click Star102", "wait BaseDialog 60");
        Assert.Contains("\"Ore Moon\"", Play.Do("show BaseDialog"));
        Play.Do("click mComfirmBtn", "run 60", "click PauseBtn");
        Assert.Contains("\"Resume\"", Play.Do("show PauseBtn"));
        Play.Do("run 15");
        Assert.Equal(0, Play.Record.SailTargetId);
        Play.Do("click PauseBtn", "run 15");
        Assert.Equal(102, Play.Record.SailTargetId);
        Play.Do("wait ArriveResDialog/beginUI 900");
        Assert.Contains("\"Ore Moon\"", Play.Do("show ArriveResDialog"));
        Play.Do("click spaceToHomeBtn", "waitstate Home 300");
    }

    // The jump gate takes the ship from the other map (where the record has it) to the first and back. With one
    // free jump left today (the record's) the jump is free; the next costs Currency row 6's 10 tokens (the button shows them), asked for in the
    // dialog and paid; the record keeps the count and the tokens, so signing in again shows no free jump, and with no
    // tokens the jump is refused with a tip and the ship stays where it is.
    [Fact]
    public void JumpThroughTheGateUntilNoFreeJumpIsLeft()
    {
        OneFreeJumpAt(2, "Star201", "BaseDialog");
        Play.Do("click transmitBtn", "waitgone Star201 600");
        Assert.Equal(new[] { 1, 0 }, new int[] { Play.Record.MapId, Play.Record.TransmitCount });
        Play.Do("wait Star104 600", "run 90", "click Star104", "wait BaseDialog 60");
        Assert.Contains("tokenIcon [icon_token]", Play.Do("show BaseDialog/transmitBtn"));
        Assert.Contains("tokenNum \"10\"", Play.Do("show BaseDialog/transmitBtn"));
        Assert.Contains("mTipsInfo \"Jump through the gate for 10 tokens?\"", Play.Do("click transmitBtn", "wait MoneyUI 60", "show MoneyUI"));
        Play.Do("click MoneyUI/OKButton", "waitgone Star104 600");
        Assert.Equal(new[] { 2, 0 }, new int[] { Play.Record.MapId, (int)Play.Record.Token });
        Play.Do("click spaceToHomeBtn", "waitstate Home 300");
        Play.SignInAgain();
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star201 600", "run 90", "click Star201", "wait BaseDialog 60");
        Assert.Contains("tokenIcon [icon_token]", Play.Do("show BaseDialog/transmitBtn"));
        Play.Do("click transmitBtn");
        Assert.Contains("Not enough tokens.", Play.Do("show PublicinfoUI"));
        Play.Do("run 90");
        Assert.Equal(2, Play.Record.MapId);
        Play.Do("click spaceToHomeBtn", "waitstate Home 300");
    }

    // The mining star's sail dialog jumps (SailConfrimToMineDialogTrans) as the others do: the free jump first;
    // the ship is at the star at once, where a click opens its arrival dialog. Signing in again away from it (no target on
    // the record), the dialog shows the token price instead and the jump is paid with 10 tokens, kept by the server.
    [Fact]
    public void JumpToTheMiningStar()
    {
        OneFreeJumpAt(1, "Star701", "BeginMineUI");
        Play.Do("click BeginMineUI/transmitBtn", "waitgone BeginMineUI 60", "run 150", "click Star701", "wait MineUI 60");
        Assert.Equal(new[] { 0, 701 }, new int[] { Play.Record.TransmitCount, Play.Record.SailTargetId });
        lock (Play.Servers.Sync) Play.Record.SailTargetId = 0;
        Play.Boot(Play.Data);
        Play.Do("click StartGameBtn", "waitstate Navigate 900", "wait Star701 300", "run 90", "click Star701", "wait BeginMineUI 60");
        Assert.Contains("tokenIcon [icon_token]", Play.Do("show BeginMineUI/transmitBtn"));
        Play.Do("click BeginMineUI/transmitBtn", "wait MoneyUI 60", "click MoneyUI/OKButton", "run 150", "click Star701", "wait MineUI 60");
        Assert.Equal(new[] { 0, 701 }, new int[] { (int)Play.Record.Token, Play.Record.SailTargetId });
    }

    // A level-3 player on the map with one free jump left today (the record's) and 10 tokens: in space, a click on the
    // star opens its sail dialog, whose jump button shows the free jump.
    static void OneFreeJumpAt(short map, string star, string dialog)
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            Play.Record.Level = 3;
            Play.Record.MapId = map;
            Play.Record.Token = 10;
            Play.Record.TransmitCount = 1;
            Play.Record.TransmitTime = (uint)GameTool.GetDayCount(Player.GetCurServerTime());
        }
        Play.SignInAgain();
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait " + star + " 600", "run 90", "click " + star, "wait " + dialog + " 60");
        Assert.Contains("tokenNum \"(1)\"", Play.Do("show " + dialog + "/transmitBtn"));
    }

    // The raiders (deploy 901) patrol in space; a click opens the sail dialog with their force, the stamina the
    // fight costs and the drops, the ship sails there and the arrival dialog's attack button starts the fight, which
    // is won: the raiders are gone until they are reborn. The 20 stamina left are too little for the raider chief
    // (deploy 902, 30 stamina).
    [Fact]
    public void SailToTheRaidersAndFightThem()
    {
        Play.NewPlayerAtLevel(3);
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Monster901 300", "run 90", "click Monster901", "wait MonsterDialog 60");
        string dlg = Play.Do("show MonsterDialog");
        Assert.Contains("title \"Raiders\"", dlg);
        Assert.Contains("battleCost \"100\"", dlg);
        Play.Do("click SailBtn", "wait ArriveMonsterDialog 900", "run 10");
        Assert.Contains("nameLabel \"Raiders\"", Play.Do("show ArriveMonsterDialog"));
        Play.Do("click BattleBtn", "wait battleBtn 300", "run 10", "click battleBtn");
        Assert.Contains("mEnemyName \"Raiders\"", Play.Do("wait BattleCalculate 3000", "run 30", "show BattleCalculate"));
        Play.Do("click CloseBtn", "waitgone BattleCalculate 300", "waitstate Navigate 600", "wait Monster902 300", "run 90");
        Assert.Equal(20, PhysicalInterface.GetPhy());
        Assert.StartsWith("not clickable", Host.Execute("click Monster901"));
        Play.Do("click Monster902", "wait MonsterDialog 60", "click SailBtn", "wait ArriveMonsterDialog 900", "run 10", "click BattleBtn", "run 60");
        Assert.Contains("Not enough stamina.", Play.Do("show"));
        Assert.Empty(Host.Find("battleBtn"));
    }

    // The raiders' arrival dialog closes (MonsterBattleClose): the raiders, stopped while the ship is at them,
    // move on.
    [Fact]
    public void CloseTheRaidersDialogAndTheyMoveOn()
    {
        Play.NewPlayerAtLevel(3);
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Monster901 300", "run 90", "click Monster901", "wait MonsterDialog 60",
            "click SailBtn", "wait ArriveMonsterDialog 900", "run 10");
        Vector3 at = Host.Find("Monster901")[0].transform.position;
        Play.Do("run 30");
        Assert.Equal(at, Host.Find("Monster901")[0].transform.position);
        Play.Do("click ArriveMonsterDialog/CloseBtn", "waitgone ArriveMonsterDialog 60", "run 30");
        Assert.NotEqual(at, Host.Find("Monster901")[0].transform.position);
    }

    // Home's Map button opens the big map; a target above the player's level (Far Beacon, level 30) is refused
    // with a tip; the Ore Moon's dialog sails there from Home, and the voyage goes on after signing in again (the server
    // keeps it with the ship's speed): the big map has the ship still on its way (short of the moon's edge at x 510),
    // and in space the ship arrives and the arrival dialog opens.
    [Fact]
    public void SailFromTheBigMapAndArriveAfterSigningInAgain()
    {
        Play.NewPlayerAtLevel(3);
        Play.Do("click MapBtn", "wait NavigateMap 60", "click Deploy_103", "run 3");
        Assert.Contains("Reach level 30", Play.Do("show PublicinfoUI"));
        Play.Do("run 10", "click Deploy_102", "wait BaseDialog 60", "click mComfirmBtn", "run 10");
        Assert.Contains("TargetName \"Ore Moon\"", Play.Do("show NavigateMap"));
        Assert.Equal(102, Play.Record.SailTargetId);
        try
        {
            // The test's frames run ahead of the wall clock, and the voyage starts at the client's time: the server's
            // clock goes to one second after that start, as it would stand on a device.
            StandInServer.Servers.ClockOffset = Play.Record.SailStartTime + 1 - System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Play.SignInAgain();
            Play.Do("click MapBtn", "wait NavigateMap 60");
            Assert.True(Player.VecPos.x < 500);
            Play.Do("click CloseBtn", "click NavigateBtn", "waitstate Navigate 300", "wait ArriveResDialog/beginUI 900");
            Assert.Contains("\"Ore Moon\"", Play.Do("show ArriveResDialog"));
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }

    // The voyage rule the sailing rests on: the ship moves at its saved speed from where the voyage began towards the
    // target (Ore Moon, deploy 102 at (600 0 0), radius 50) and stops at the target's edge once the time is up.
    [Fact]
    public void ShipSailsAtItsSpeedAndStopsAtTheTargetsEdge()
    {
        Table<MapDeployField>.Load("English/Table/Share/MapDeploy");
        PlayerBaseArchive played = Player.PlayerBase;
        try
        {
            Player.PlayerBase = new PlayerBaseArchive();
            Player.PlayerBase.SetPlayerMD(GameMD.MD_SAIL_BACK_SPEED, 10);
            Player.PlayerBase.SetPlayerMD(GameMD.MD_SAIL_BACK_SHIPID, 0);
            Assert.Equal(new Vector3(100, 0, 0), SpaceFlight.CalcPlayerCurPos(Vector3.zero, 102, 1000, 1010));
            Assert.Equal(new Vector3(550, 0, 0), SpaceFlight.CalcPlayerCurPos(Vector3.zero, 102, 1000, 1056));
            Assert.Equal(new Vector3(7, 0, 0), SpaceFlight.CalcPlayerCurPos(new Vector3(7, 0, 0), 0, 1000, 1010));
        }
        finally { Player.PlayerBase = played; }
    }
}
