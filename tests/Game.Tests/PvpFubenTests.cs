using Xunit;
using Xunit.Abstractions;

/// <summary>The defend-in-time stage's job (issue 11, job 6), played through the start against the stand-in servers.</summary>
public class PvpFubenTests
{
    readonly ITestOutputHelper mOut;
    public PvpFubenTests(ITestOutputHelper o) { mOut = o; }

    [Fact]
    public void DefendTheBastion()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) Play.Record.Level = 3;
        Play.SignInAgain();
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star112 300", "run 90", "click Star112", "wait StageArriveUI 60");
        Play.Do("click mComfirmBtn", "wait TimeStageUI 3000", "run 30");
        mOut.WriteLine(Host.Execute("show TimeStageUI"));
        Play.Do("click objBtnEnter", "wait StageBuffUI 60", "run 10");
        Play.Do("click objEnter", "wait fubenPanel 900", "run 200");
        mOut.WriteLine(Host.Execute("show"));
        mOut.WriteLine(Host.Execute("show all"));
    }
}
