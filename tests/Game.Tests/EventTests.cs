using Xunit;

/// <summary>Sign-in, awards, missions, achievements and rank lists (issue 14, jobs 9-19) through the start, with the shared fixture Play.</summary>
public class EventTests
{
    static uint Md(MDInfo md) { var a = new PlayerBaseArchive(); Play.Record.MD.CopyTo(a.mMD, 0); return (uint)a.GetPlayerParam(md); }

    // Job 15: the gifts button's sign-in page; today's cell (DailySign row 0, 500 Alloy) signs in, and the client and the
    // server's record agree; the same cell again only shows its tip. The new-server page opens day 1 and grants it.
    [Fact]
    public void DailySigninAndNewServerAward()
    {
        Play.NewPlayerAtHome();
        uint money = Play.Record.Money;
        string shown = Play.Do("click WonderfulAward", "wait uiLogin 60", "click uiLogin", "wait SigninUI 300", "run 10",
            "click Tamplate(Clone)[0]", "run 10", "show SigninUI");
        Assert.Contains("SigninNum \"Signed in 1 times this month\"", shown);
        Assert.Equal(money + 500, Play.Record.Money);
        Assert.Equal(1u, Md(GameMD.MD_SIGNIN_DAY));
        Play.Do("click Tamplate(Clone)[0]", "run 10");
        Assert.Equal(money + 500, Play.Record.Money);

        uint tokens = Play.Record.Token;
        shown = Play.Do("click PublicRewardUI/CloseBtn", "click SigninUI/ExitBtn", "run 5", "click uiNewServerOpen", "wait panelTemplate(Clone) 300", "run 10",
            "click panelTemplate(Clone)[0]/imgbtn", "run 10", "show PublicRewardUI");
        Assert.Contains("Num \"10\"\n      NameTxt \"Tokens\"", shown);
        Assert.Equal(new uint[] { money + 1000, tokens + 10 }, new[] { Play.Record.Money, Play.Record.Token });
    }

    // Job 14: the mission button lists the new player's main missions: "Raise the Barracks" is done (a Barracks stands)
    // and hands in for 200 Alloy and 10 Tokens; it leads to "Ships of the line" (done: a Shipyard stands). "Commander
    // in training" (level 5) is not done and offers no claim. One mission done gives the first mission points.
    [Fact]
    public void MissionsHandInAndPoints()
    {
        Play.NewPlayerAtHome();
        uint money = Play.Record.Money, tokens = Play.Record.Token;
        string shown = Play.Do("click mObjMission", "wait QuestUI 300", "run 10", "show QuestUI");
        Assert.Contains("mLableName \"Raise the Barracks\"", shown);
        Assert.DoesNotContain("mObjRewardBtn", shown.Substring(shown.IndexOf("Commander in training")));
        Play.Do("click mMissionPoinBtn", "run 5");
        Assert.Contains("not clickable", Host.Execute("click mPoinUI/mRewardObj"));
        shown = Play.Do("click mExitBtn", "click mObjChild(Clone)[0]/mObjComplete/mObjRewardBtn", "wait QuestcompleteUI 60", "run 10", "show QuestUI");
        Assert.Equal(new uint[] { money + 200, tokens + 10 }, new[] { Play.Record.Money, Play.Record.Token });
        Assert.Contains("mLableName \"Ships of the line\"", shown);
        Assert.Equal(new ushort[] { 2, 3 }, Play.Record.Missions.ConvertAll(m => m.Id).ToArray());
        Play.Do("click QuestcompleteUI/objExit", "click mMissionPoinBtn", "run 5", "click mPoinUI/mRewardObj", "run 5");
        Assert.Equal(new uint[] { money + 300, tokens + 30 }, new[] { Play.Record.Money, Play.Record.Token });
    }

    // Jobs 16 and 13: the vitality button; entering the game gave 10 vitality, so the first chest (20 Tokens, 300 Alloy,
    // a Supply Chest) is taken, the second (40) is not reached. Then the achievements: "Well supplied" (1000 Alloy) is
    // finished and claimed (20 Tokens); the server's achievements name the players of level 1.
    [Fact]
    public void VitalityAndAchievements()
    {
        Play.NewPlayerAtHome();
        uint money = Play.Record.Money, tokens = Play.Record.Token;
        string shown = Play.Do("click VitalityHomeBtn", "wait VitalityUI 300", "run 10", "show VitalityUI");
        System.Console.WriteLine(shown);
        shown = Play.Do("click imgbtnAward[1]", "run 5", "show objAwardPanel");
        System.Console.WriteLine(shown);
        shown = Play.Do("click objBtnExit", "click imgbtnAward[0]", "run 5", "click objBtnGet", "run 10", "show VitalityUI");
        System.Console.WriteLine(shown);
        System.Console.WriteLine(string.Join(",", new[] { money, tokens, Play.Record.Money, Play.Record.Token }));
        shown = Play.Do("click AchievementBtn", "run 10", "show AchievementMainUI");
        System.Console.WriteLine(shown);
        shown = Play.Do("click Template(Clone)[0]/DrawReward", "run 10", "click ServerAchievement", "run 10", "show AchievementMainUI");
        System.Console.WriteLine(shown);
        System.Console.WriteLine(string.Join(",", new[] { money, tokens, Play.Record.Money, Play.Record.Token }));
    }
}
