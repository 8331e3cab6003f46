using Xunit;

/// <summary>The mining star's jobs (issue 11), played through the start against the stand-in servers.</summary>
public class MiningTests
{
    // Job 1: at the mining star 701 in space (sailed to from its sail dialog; arrival opens its dialog), Enter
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

    // Job 2: a pit held by its raiders opens its dialog (ReqPoint); a raid is refused (only a player's pit can be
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

        // Gather: the held pit's stock (1000 alloy) goes to the purse; then there is nothing left to gather.
        Play.Do("click Pit(Clone)", "wait CaptureUI 300", "run 10", "click GatherBtn", "run 30");
        Assert.Equal(3000u, Play.Record.Money);
        Assert.Equal(3000u, Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY));
        Play.Do("run 60", "click Pit(Clone)", "wait CaptureUI 300", "run 10", "click GatherBtn", "run 5");
        Assert.Contains("Nothing to gather yet.", Host.Execute("show"));
    }

    // A level-3 player sails to the mining star 701 (its sail dialog, then its arrival dialog on arriving).
    static string AtTheMiningStar()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) Play.Record.Level = 3;
        Play.SignInAgain();
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star701 300", "run 90", "click Star701", "wait BeginMineUI 60");
        return Play.Do("click BeginMineUI/SailBtn", "wait MineUI 900", "run 10", "show MineUI");
    }
}
