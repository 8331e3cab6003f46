using System;
using StandInServer;
using Xunit;

/// <summary>The alliance (issue 12): open, search and apply; create; members. Each account plays through the start.</summary>
public class AllianceTests
{
    /// <summary>A name no other test of the run takes (names are at most 9 characters).</summary>
    static string NewName() { return "A" + Guid.NewGuid().ToString("N").Substring(0, 7); }

    /// <summary>A new player creates an alliance of that name on the alliance screen.</summary>
    static string Create(string name)
    {
        Play.NewPlayerAtHome();
        return Play.Do("click AllianceBtn", "wait mNotAllianceUI", "click mCreateBtnObj", "type mCreateNameInput " + name,
            "click mCreateOkBtnObj", "run 60", "show");
    }

    static AllianceRecord Alliance(string name)
    {
        lock (Play.Servers.Sync) return Play.Servers.Store.Alliances.Find(a => a.Name == name);
    }

    // Job 2: creating costs the 500 Alloy of Alliance row 0 and makes the player its leader; a second player asking
    // for the same name is refused and gets the Alloy back.
    [Fact]
    public void CreateChargesAlloyAndRefusesATakenName()
    {
        string name = NewName();
        Assert.Contains("txtLabel \"Alliance created\"", Create(name));
        Assert.Contains("mMoneyLabel \"1500\"", Play.Do("show HomeMainUI"));
        Assert.Contains("mAllianceNameLa \"" + name + "\"", Play.Do("click mAllianceSelfBtn", "run 10", "show mAllianceUI"));
        PlayerRecord leader = Play.Record;
        Assert.Equal(1500u, leader.Money);
        Assert.Equal(leader.AllianceId, Alliance(name).Id);

        Assert.Contains("txtLabel \"Could not create the alliance: the name is taken\"", Create(name));
        Assert.Contains("mMoneyLabel \"2000\"", Play.Do("show HomeMainUI"));
        Assert.Equal(0u, Play.Record.AllianceId);
        Assert.Single(Alliance(name).Members);
    }

    // Job 2 with too little Alloy: the create panel marks the cost red, OK offers to make up the 400 short with
    // tokens; cancelled, no alliance is made and nothing is taken.
    [Fact]
    public void CreateWithTooLittleAlloyMakesNoAlliance()
    {
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync) Play.Record.Money = 100;
        Play.SignInAgain();
        string panel = Play.Do("click AllianceBtn", "wait mNotAllianceUI", "click mCreateBtnObj", "show mCreateUIObj");
        Assert.Contains("mCreateMoneyLa1 \"" + GameTool.GetRedText() + "Alloy: x 500\"", panel);
        string name = NewName();
        string offer = Play.Do("type mCreateNameInput " + name, "click mCreateOkBtnObj", "wait MoneyUI", "show MoneyUI");
        Assert.Contains("mMoneyLabel \"400\"", offer);
        Assert.Contains("mLakeRes \"Not enough resources\"", offer);
        Play.Do("click MoneyUI/CancelButton", "run 60");
        Assert.Null(Alliance(name));
        Assert.Equal(0u, Play.Record.AllianceId);
        Assert.Equal(100u, Play.Record.Money);
        Assert.Contains("mMoneyLabel \"100\"", Play.Do("show HomeMainUI"));
    }

    // Jobs 1 and 3: a second player finds the alliance by name (an unknown name tells so), applies, cancels and
    // applies again; the leader accepts on the applications tab, appoints the new member and recalls him.
    [Fact]
    public void SecondPlayerAppliesAndTheLeaderAcceptsAndAppoints()
    {
        string name = NewName();
        Create(name);
        string leaderData = Play.Data;

        Play.NewPlayerAtHome();
        uint member = Play.Record.Guid;
        Play.Do("click AllianceBtn", "wait mNotAllianceUI", "type mSeekInput Nobody", "click mSeekBtnObj", "run 30");
        Assert.Contains("txtLabel \"No alliance of that name\"", Play.Do("show PublicinfoUI"));
        string found = Play.Do("type mSeekInput " + name, "click mSeekBtnObj", "run 30", "show mListObj");
        Assert.Contains("mAllianceNameLa \"" + name + "\"", found);
        Play.Do("click mListObj/mChildObj/mApplyBtnObj", "run 30", "wait mListObj/mChildObj/mCancelBtnObj");
        Assert.Contains(Alliance(name).Applies, x => x.Guid == member);
        Play.Do("click mListObj/mChildObj/mCancelBtnObj", "run 30", "wait mListObj/mChildObj/mApplyBtnObj");
        Assert.Empty(Alliance(name).Applies);
        Play.Do("click mListObj/mChildObj/mApplyBtnObj", "run 30");

        Play.Boot(leaderData);
        Play.Do("click StartGameBtn", "waitstate Home 900", "wait HomeMainUI 900", "click AllianceBtn", "wait mAllianceUI",
            "click mAliianceTrendsBtn", "run 10", "click mAgreeBtnObj", "run 30");
        Assert.Contains("txtLabel \"New member accepted\"", Play.Do("show PublicinfoUI"));
        string members = Play.Do("click mAllianceMemberBtn", "run 10", "show mMemberMainUI");
        Assert.Contains("mPostLabel \"Leader\"", members);
        Assert.Contains("mPostLabel \"Member\"", members);
        lock (Play.Servers.Sync) Assert.Equal(Alliance(name).Id, Play.Servers.Store.PlayerByGuid(member).AllianceId);

        Play.Do("click mMemberMainUI/mTransform/mChildObj[1]", "run 5", "click mAppointBtnObj", "run 30");
        Assert.Contains("mPostLabel \"Officer\"", Play.Do("show mMemberMainUI"));
        Assert.Equal((byte)AllianceMemberType.ALLIANCE_LEADER_F, Alliance(name).Members.Find(m => m.Guid == member).Type);
        Play.Do("click mMemberMainUI/mTransform/mChildObj[1]", "run 5", "click mRecallBtnObj", "run 30");
        Assert.DoesNotContain("mPostLabel \"Officer\"", Play.Do("show mMemberMainUI"));
        Assert.Equal((byte)AllianceMemberType.ALLIANCE_MEMBER, Alliance(name).Members.Find(m => m.Guid == member).Type);
    }
}
