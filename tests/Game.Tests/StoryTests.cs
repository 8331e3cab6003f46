using Xunit;

public class StoryTests
{
    // Job 11: the first arrival at the Ice Moon plays its story over space once the curtain lifts (Story 2, then 3 of
    // the chain); at the end of the chain the client reports the last story and PlayerBase.mnStoryID moves on, so a
    // second arrival plays none.
    [Fact]
    public void ArrivingAtTheIceMoonPlaysItsStoryChainOnce()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) Play.Record.Level = 3;
        Play.SignInAgain();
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
}
