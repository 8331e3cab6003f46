using StandInServer;
using Xunit;

/// <summary>The patrol's job, played through the start against the stand-in servers.</summary>
public class PatrolTests
{
    // Home's Patrol button opens the patrol screen (PatrolUI). Start without an order chosen is refused; with
    // the Flight Log cost and a Patrol Order chosen, HangManager.BeginHang takes both and tells the server (CGHang
    // begin, SCRetOperate OP_HANG), which takes them from the record too. Two minutes later the running patrol shows
    // 2 x 9 x 9 x 100 / 100 = 162 experience and 162 / 30 = 5 commander experience; ending it (EndHang) adds them on
    // the client and, by CGHang end, on the server, which keeps the hour's time left.
    [Fact]
    public void PatrolAndComeBack()
    {
        Play.NewPlayerAtHome();
        uint exp, cmdExp;
        lock (Play.Servers.Sync)
        {
            PlayerRecord r = Play.Record;
            r.Level = 9;
            r.Items.Add(new CountRecord { Id = 1101, Num = 2 });
            r.Items.Add(new CountRecord { Id = 1201, Num = 1 });
            exp = r.Exp;
            cmdExp = r.CmdExp;
        }
        Play.SignInAgain();
        Play.Do("click PatrolBtn", "wait PatrolUI 300", "run 10", "click StartBtn", "run 5");
        Assert.Contains("Choose a patrol order.", Host.Execute("show"));
        Play.Do("click CostItems[1]", "click TimeItems[0]", "click StartBtn", "wait beginUI 60", "run 30");
        Assert.Contains("The fleet is out on patrol.", Host.Execute("show"));
        Assert.Equal(1u, Play.Record.Items.Find(x => x.Id == 1101).Num);
        Assert.DoesNotContain(Play.Record.Items, x => x.Id == 1201);
        Host.Speed = 0;
        Play.Do("run 3700");
        Host.Speed = 4;
        string running = Play.Do("run 10", "show beginUI");
        Assert.Contains("playerExpLabel \"162\"", running);
        Assert.Contains("comExpLabel \"5\"", running);
        Play.Do("click beginUI", "wait AgainToVerifyUI 60", "click OKButton", "waitgone PatrolUI 60", "run 30");
        Assert.Equal(exp + 162, Play.Record.Exp);
        Assert.Equal(cmdExp + 5, Play.Record.CmdExp);
        Assert.Equal(exp + 162, Player.PlayerBase.muExp);
        var a = new PlayerBaseArchive();
        Play.Record.MD.CopyTo(a.mMD, 0);
        Assert.Equal(0, a.GetPlayerMD(GameMD.MD_HANG_BEGIN_TIME));
        Assert.InRange(a.GetPlayerMD(GameMD.MD_HANG_LEFT_TIME), 3600 - 130, 3600 - 120);
    }

    // A patrol's experience levels the record up as Player.AddExp does. At level 5 with 490 experience, a
    // patrol of the Patrol Order begun 61 s ago ends at sign-in (LoginHangEnd) with 1 x 5 x 5 x 50 / 100 = 12
    // experience: level 6 with 2, and signing in again shows level 6.
    [Fact]
    public void APatrolPassingALevelKeepsIt()
    {
        Play.NewPlayerAtHome();
        PlayerRecord r = Play.Record;
        var a = new PlayerBaseArchive();
        lock (Play.Servers.Sync)
        {
            (r.Level, r.Exp) = (5, 490);
            r.MD.CopyTo(a.mMD, 0);
            a.SetPlayerMD(GameMD.MD_HANG_BEGIN_TIME, (int)(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + Servers.ClockOffset - 61));
            a.SetPlayerMD(GameMD.MD_HANG_LEFT_TIME, 3600);
            a.SetPlayerMD(GameMD.MD_HANG_ITEM_ID, 1101);
            a.mMD.CopyTo(r.MD, 0);
        }
        Play.SignInAgain();
        Play.Do("run 30");
        Assert.Equal(new uint[] { 6, 2 }, new uint[] { r.Level, r.Exp });
        Play.SignInAgain();
        Assert.Contains("mLevelLabel \"6\"", Play.Do("show HomeMainUI/mRoleBtn"));
    }
}
