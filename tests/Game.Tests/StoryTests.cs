using Xunit;

public class StoryTests
{
    // The first arrival at the Ice Moon plays its story over space once the curtain lifts (Story 2, then 3 of
    // the chain); at the end of the chain the client reports the last story and PlayerBase.mnStoryID moves on, so a
    // second arrival plays none.
    [Fact]
    public void ArrivingAtTheIceMoonPlaysItsStoryChainOnce()
    {
        Play.NewPlayerAtLevel(3);
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star104 600", "run 90", "click Star104", "wait BaseDialog 60",
            "click transmitBtn", "wait StoryDescUI 600", "run 150");
        Assert.Contains("The Ice Moon.", Play.Do("show StoryDescUI"));
        Play.Do("click StoryDescUI", "run 60");
        Assert.Contains("Scan the ice", Play.Do("show StoryDescUI"));
        Assert.Equal(1, Play.Record.StoryId);
        Play.Do("click StoryDescUI", "waitgone StoryDescUI 300", "run 30");
        Assert.Equal(3, Player.PlayerBase.mnStoryID);
        Assert.Equal(3, Play.Record.StoryId);
        Play.Do("wait Star201 600", "run 90", "click Star201", "wait BaseDialog 60", "click transmitBtn",
            "wait Star104 600", "run 60", "click Star104", "wait BaseDialog 60", "click transmitBtn", "wait Star201 600", "run 150");
        Assert.DoesNotContain("StoryDescUI", Play.Do("show"));
    }

    // A story fight: entering the outpost's second stage plays story 4 in the Story state: StoryBattleUI replays
    // the fight of the shipped record file (English/Story/StoryBattle1, saved by BattleManager.SaveBalance from a won
    // fight against the raiders) without the speed-up button and the clock, as a replay; at its end the client reports
    // the story and goes back to space, into the stage with its warden.
    [Fact]
    public void EnteringTheOutpostCorePlaysAStoryFight()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) { Play.Record.Level = 3; Play.Record.FubenStars[0] = 3; Play.Record.FubenMapId = 1002; }
        Play.SignInAgain();
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star105 300", "run 90", "click Star105", "wait StageArriveUI 60");
        Play.Do("click mComfirmBtn", "wait StoryStageUI 900", "run 30", "click objTemplateBoss", "run 10", "click objBtnEnter", "wait StageBuffUI 60", "run 10");
        string fight = Play.Do("click objEnter", "waitstate Story 600", "wait HpBar(Clone) 900", "run 10", "show");
        Assert.Contains("StoryBattleUI", fight);
        Assert.DoesNotContain("accelerateButton", fight);
        Assert.Equal("Ship/Model/Ship/Vanguard", BattleManager.mShipResDirList[0]);
        Assert.Contains("labelName \"Outpost Core\"", Play.Do("waitstate Navigate 3000", "wait objBtnAttack 900", "show fubenPanel"));
        Assert.Equal(4, Player.PlayerBase.mnStoryID);
        Assert.Equal(4, Play.Record.StoryId);
        Assert.Equal(1002, Play.Record.MapId);
    }

    // A story dialog in a stage's fight: the won fight against the Outpost Core's warden plays Story 5 through
    // StoryManager.StoryEnterBattle (map 1002, one monster down) a second after it begins: StoryDialogUI pauses the fight
    // and its lines come in turn, the warden's on the right, the player's (its head icon) on the left. A click while a
    // portrait slides in is ignored; the last line's click closes the dialog, the fight goes on to its end, and the
    // client reports the story, as signing in again shows.
    [Fact]
    public void TheWardensFightPlaysADialog()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) { Play.Record.Level = 3; Play.Record.FubenStars[0] = 3; Play.Record.FubenMapId = 1002; Play.Record.StoryId = 4; }
        Play.SignInAgain();
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star105 300", "run 90", "click Star105", "wait StageArriveUI 60",
            "click mComfirmBtn", "wait StoryStageUI 900", "run 30", "click objTemplateBoss", "run 10", "click objBtnEnter", "wait StageBuffUI 60",
            "run 10", "click objEnter", "wait objBtnAttack 900", "click objBtnAttack", "wait battleBtn 300", "run 10", "click battleBtn",
            "wait StoryDialogUI 600", "click StoryDialogUI");
        string warden = Play.Do("wait StoryDialogUI/EndObj 300", "show StoryDialogUI");
        Assert.Contains("HeadRight [warden]\n  DialogText \"Another ship from the Reach.", warden);
        Assert.Equal(0f, BattlePlayer.PlaySpeed);
        string player = Play.Do("click StoryDialogUI", "wait LeftObj/HeadLeft 300", "wait StoryDialogUI/EndObj 300", "show StoryDialogUI");
        Assert.Contains("HeadLeft [head_m1_big]\n  RightObj\n  DialogText \"The colonies went silent", player);
        Play.Do("click StoryDialogUI", "wait RightObj/HeadRight 300", "wait StoryDialogUI/EndObj 300", "click StoryDialogUI",
            "waitgone StoryDialogUI 300", "wait BattleCalculate 3000");
        Assert.Equal(5, Play.Record.StoryId);
        Play.Boot(Play.Data);
        Play.Do("click StartGameBtn", "waitstate Navigate 900");
        Assert.Equal(5, Player.PlayerBase.mnStoryID);
    }
}
