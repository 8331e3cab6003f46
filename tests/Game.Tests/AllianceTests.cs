using System;
using StandInServer;
using Xunit;

/// <summary>The alliance: open, search and apply; create; members; donations, gifts, technology and mail. Each account plays through the start.</summary>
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

    /// <summary>A new player finds the alliance by name and applies to it; the player's guid.</summary>
    static uint Apply(string name)
    {
        Play.NewPlayerAtHome();
        Play.Do("click AllianceBtn", "wait mNotAllianceUI", "type mSeekInput " + name, "click mSeekBtnObj", "run 30",
            "click mListObj/mChildObj/mApplyBtnObj", "run 30");
        return Play.Record.Guid;
    }

    /// <summary>The account of data signs in and opens its alliance.</summary>
    static void SignIn(string data)
    {
        Play.Boot(data);
        Play.Do("click StartGameBtn", "waitstate Home 900", "wait HomeMainUI 900", "click AllianceBtn", "wait mAllianceUI");
    }

    // Creating costs the 500 Alloy of Alliance row 0 and makes the player its leader; a second player asking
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

    // With too little Alloy: the create panel marks the cost red, OK offers to make up the 400 short with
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

    // A second player finds the alliance by name (an unknown name tells so), applies, cancels and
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

    // The leader rejects one applicant, accepts two, kicks one and hands the lead to the other; an officer
    // now, he sets the notice (an empty one is refused), cannot level up without points and leaves; the new leader
    // dismisses the alliance.
    [Fact]
    public void LeaderRejectsKicksAbdicatesAndLeaves()
    {
        string name = NewName();
        Create(name);
        string leaderData = Play.Data;
        uint rejected = Apply(name), second = Apply(name);
        string secondData = Play.Data;
        uint third = Apply(name);
        string thirdData = Play.Data;

        SignIn(leaderData);
        Play.Do("click mAliianceTrendsBtn", "run 10", "click mTrendsObjTemp[0]/mRefuseBtnObj", "run 30",
            "click mTrendsObjTemp[1]/mAgreeBtnObj", "run 30", "click mTrendsObjTemp[0]/mAgreeBtnObj", "run 30");
        Assert.Empty(Alliance(name).Applies);
        Assert.Equal(3, Alliance(name).Members.Count);
        Assert.DoesNotContain(Alliance(name).Members, m => m.Guid == rejected);

        Play.Do("click mAllianceMemberBtn", "run 10", "click mMemberMainUI/mTransform/mChildObj[2]", "run 5",
            "click mClearBtnObj", "wait AgainToVerifyUI", "click AgainToVerifyUI/OKButton", "run 30");
        Assert.Equal(2, Alliance(name).Members.Count);
        uint heir = Alliance(name).Members.Exists(m => m.Guid == second) ? second : third;
        Play.Do("click mMemberMainUI/mTransform/mChildObj[1]", "run 5", "click mAbdicateBtnObj", "run 5");
        Assert.Contains("mFunLabel \"Hand the lead of the alliance to this member?\"", Play.Do("show mFunUI"));
        Play.Do("click mOkFunBtnObj", "run 30");
        Assert.Equal((byte)AllianceMemberType.ALLIANCE_LEADER, Alliance(name).Members.Find(m => m.Guid == heir).Type);

        Play.Do("click mAllianceSelfBtn", "run 10", "click mTipsBtnObj", "click mOkTipBtnObj", "run 30");
        Assert.Contains("txtLabel \"The notice holds words that are not allowed\"", Play.Do("show PublicinfoUI"));
        Play.Do("click mTipsBtnObj", "type mTipsInput Welcome", "click mOkTipBtnObj", "run 30");
        Assert.Equal("Welcome", Alliance(name).Tips);
        Play.Do("click mLvBtnObj", "click mOkFunBtnObj", "run 30");
        Assert.Contains("txtLabel \"The alliance needs 100 points to level up\"", Play.Do("show PublicinfoUI"));
        Play.Do("click mExitBtnObj", "click mOkFunBtnObj", "run 30");
        Assert.Equal(0u, Play.Record.AllianceId);

        SignIn(heir == second ? secondData : thirdData);
        Play.Do("click mDismissBtnObj", "click mOkFunBtnObj", "run 30");
        Assert.Null(Alliance(name));
        Assert.Equal(0u, Play.Record.AllianceId);
    }

    // A leader whose alliance lacks 20 points donates Alloy (no item to donate is refused), opens the gift
    // box his hall level allows (the next one is refused), levels the alliance up (technology opens at level 2) and
    // strengthens its attack, takes the daily gift once and mails the members (an empty mail is not sent).
    [Fact]
    public void LeaderDonatesOpensAGiftLevelsUpAndMails()
    {
        string name = NewName();
        Create(name);
        lock (Play.Servers.Sync)
        {
            Alliance(name).Point = 80;
            Play.Record.Items.RemoveAll(x => x.Id == 2001);
        }
        SignIn(Play.Data);
        Play.Do("click mAllianceBuildingBtn", "run 10", "click mItemBtnObj", "run 5");
        Assert.Contains("txtLabel \"Not enough items.\"", Play.Do("show PublicinfoUI"));
        Play.Do("click mMoneyBtnObj", "run 30");
        Assert.Contains("mAlliancePointLa \"100/100\"", Play.Do("show mAllianceBuildUIObj"));
        Assert.Equal(1480u, Play.Record.Money);
        Assert.Equal(20u, Alliance(name).Members[0].Point);
        Assert.DoesNotContain("mAllianceBuildSprite", Play.Do("show mAllianceBuildingBtn"));    // donated today: no build marker
        Assert.Contains("mAllianceGiftSprite", Play.Do("show mAllianceGiftBoxBtn"));    // but 20 points open a gift box

        Play.Do("click GiftBox_0_2/mGetGiftBtnObj", "run 5");
        Assert.Contains("txtLabel \"The Alliance Hall level is too low\"", Play.Do("show PublicinfoUI"));
        Play.Do("click GiftBox_1_1/mGetGiftBtnObj", "run 30");
        Assert.Contains("txtLabel \"Gift box opened\"", Play.Do("show PublicinfoUI"));
        Assert.Equal(10u, Alliance(name).Members[0].Point);

        Play.Do("click mAllianceGiftBoxBtn", "run 5");
        Assert.Contains("txtLabel \"The alliance must reach level 2\"", Play.Do("show PublicinfoUI"));
        Play.Do("click mAllianceSelfBtn", "run 10", "click mLvBtnObj", "click mOkFunBtnObj", "run 30");
        Assert.Contains("mAllianceLvLa \"2\"", Play.Do("show mAllianceUI"));
        Assert.Equal(2, Alliance(name).Level);
        Play.Do("click mAllianceGiftBoxBtn", "run 60", "click bars[0]/AddExpBtn", "run 30");
        Assert.Contains("txtLabel \"Strengthened: +5 experience for 5 points and 50 Alloy\"", Play.Do("show PublicinfoUI"));
        Assert.Contains("expNum \"5/10\"", Play.Do("show StrengthenUI"));
        Assert.Equal(5u, Play.Record.AlliancePropExp[0]);
        Assert.Equal(1430u, Play.Record.Money);

        uint crystal = Play.Record.SeniorOre;
        Play.Do("click TryDailyGift", "run 5", "click GetGiftBtns[0]", "run 30");
        Assert.Contains("txtLabel \"Daily gift: 2 crystal\"", Play.Do("show PublicinfoUI"));
        Assert.Equal(crystal + 2, Play.Record.SeniorOre);
        Assert.DoesNotContain("GetGiftBtns\n", Host.Execute("show DailyGiftUI"));
        Play.Do("click CloseBtn", "click mAllianceSelfBtn", "run 10", "click AllianceMailBtn", "run 5", "click uiMailSend", "run 5");
        Assert.DoesNotContain("AgainToVerifyUI", Play.Do("show"));
        Play.Do("type uiMailInput Hello", "click uiMailSend", "wait AgainToVerifyUI", "click AgainToVerifyUI/OKButton", "run 30");
        Assert.Contains("txtLabel \"Mail sent to the alliance\"", Play.Do("show PublicinfoUI"));
        Assert.Equal(80u, Play.Record.Token);
    }
}
