using System;
using Xunit;

/// <summary>The alliance stage and the alliance battle, played through the start from space.</summary>
public class AllianceBattleTests
{
    /// <summary>A new player creates an alliance (level 1) and signs in again at level 3.</summary>
    static StandInServer.AllianceRecord NewAlliance()
    {
        Play.NewPlayerAtHome();
        string name = "B" + Guid.NewGuid().ToString("N").Substring(0, 7);
        Play.Do("click AllianceBtn", "wait mNotAllianceUI", "click mCreateBtnObj", "type mCreateNameInput " + name, "click mCreateOkBtnObj", "run 60");
        lock (Play.Servers.Sync) Play.Record.Level = 3;
        Play.SignInAgain();
        lock (Play.Servers.Sync) return Play.Servers.Store.Alliances.Find(a => a.Name == name);
    }

    // The warlord lair (deploy 110) opens the alliance stage; an alliance of level 1 is refused (the stage opens
    // at level 2). At level 2 Enter leads through the stage buff screen into the lair (map 6001), where the step's
    // monster is fought: the win screen shows the damage and the step's 20 alliance points, which the member keeps,
    // with the step's 200 Alloy.
    [Fact]
    public void FightTheAllianceStage()
    {
        StandInServer.AllianceRecord alliance = NewAlliance();
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star110 300", "run 90", "click Star110", "wait StageArriveUI 60");
        Play.Do("click mComfirmBtn", "wait AillianceStageUI 900", "run 150");
        Assert.Contains("txtLabel \"The alliance stage opens at Alliance level 2.\"", Play.Do("click objEnter", "run 5", "show PublicinfoUI"));
        Play.Do("click objExit", "click spaceToHomeBtn", "waitstate Home 300", "wait HomeMainUI 900");
        lock (Play.Servers.Sync) alliance.Level = 2;
        Play.SignInAgain();
        Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait AillianceStageUI 900", "run 150");
        Play.Do("click objEnter", "wait StageBuffUI 60", "run 10", "click StageBuffUI/objEnter", "wait objBtnAttack 900");
        Assert.Equal(6001, Play.Record.MapId);
        uint money = Play.Record.Money;
        Play.Do("click objBtnAttack", "wait battleBtn 300", "run 10", "click battleBtn", "wait BattleCalculate 3000", "run 30", "click CloseBtn");
        string won = Play.Do("wait AllianceKillUI 600", "run 10", "show AllianceKillUI");
        Assert.Contains("labelAllianceMoney \"x20\"", won);
        Assert.Equal(money + 200, Play.Record.Money);
        Assert.Equal(20u, alliance.Members[0].Point);
    }

    // The target of the alliance battle: a click on the contested moon (deploy 113) asks the server for the
    // star and opens the battle's begin screen; the leader of an alliance of level 1 may not attack (the battle takes
    // level 2). At level 2 Attack, confirmed, makes the star the alliance's target, which the server keeps. The target is
    // chosen outside the battle's window (the server's clock at noon).
    [Fact]
    public void ChooseTheAllianceBattleStar()
    {
        Play.MoveServerClockTo(12 * 3600);
        try
        {
            StandInServer.AllianceRecord alliance = NewAlliance();
            Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star113 300", "run 90", "click Star113", "wait FormationBeginUI 120", "run 5");
            string low = Play.Do("show FormationBeginUI");
            Assert.Contains("StarName \"Contested Moon\"", low);
            Assert.Contains("DinyReason \"Needs Alliance level 2.\"", low);
            Assert.StartsWith("no active object", Host.Execute("click AttackBtn"));
            lock (Play.Servers.Sync) alliance.Level = 2;
            Play.Do("click CloseBtn", "run 120", "click Star113", "wait FormationBeginUI 120", "run 5");
            Play.Do("click AttackBtn", "wait AgainToVerifyUI 60", "click OKButton", "run 10");
            Assert.Contains("txtLabel \"Target star set.\"", Play.Do("show PublicinfoUI"));
            Assert.Contains("mBMLabel \"Your alliance attacks this star.\"", Play.Do("show FormationBeginUI"));
            Assert.Equal(113, AllianceBattleDataBase.Instance.AttackStarID);
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }

    // The fight: the battle runs in ActivityOpen row 3's window of the server's day (20:00-22:00), on the stand-in
    // server's clock, which the test moves. The leader chooses the moon at noon; in the window the moon's Go sails there
    // and a click on it opens the fight screen; the leader leads a team, so it shows the enemy teams (none: no alliance
    // holds the moon) and Garrison the garrison (AllianceBatMonster rows). Attack, confirmed as the battle's kind of
    // fight, wins a PvE fight that pays the row's 150 Alloy and marks the sentry fought; the one attack of VIP 0 is then
    // used up. Signed in just after the window, the client asks for the round's result: no star taken.
    [Fact]
    public void FightTheAllianceBattle()
    {
        try
        {
            Play.MoveServerClockTo(12 * 3600);
            StandInServer.AllianceRecord alliance = NewAlliance();
            lock (Play.Servers.Sync) alliance.Level = 2;
            Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star113 300", "run 90", "click Star113", "wait FormationBeginUI 120", "run 5");
            Play.Do("click AttackBtn", "wait AgainToVerifyUI 60", "click OKButton", "run 10");
            Assert.False(AllianceBattleMgr.Instance.CheckIsFighting());
            Play.MoveServerClockTo(21 * 3600);
            Play.Boot(Play.Data);
            Play.Do("click StartGameBtn", "waitstate Navigate 900", "wait Star113 300", "run 90", "click Star113", "wait FormationBeginUI 120", "run 5");
            Play.Do("click GoBtn", "run 1500", "click Star113", "wait FormationFightUI 300", "run 30");
            uint money = Play.Record.Money;
            Play.Do("click mPveBtn", "run 30", "click mMonster/AttackBtn", "wait AgainToVerifyUI 60", "click OKButton");
            Play.Do("wait battleBtn 300", "run 10", "click battleBtn", "wait FormationFightEndUI 3000", "run 30");
            string end = Play.Do("show FormationFightEndUI");
            Assert.Contains("mMoneyLabel \"150\"", end);
            Assert.Contains("AlliancePointText \"5\"", end);
            string after = Play.Do("click FightEndBtn", "wait FormationFightUI 600", "run 30", "show FormationFightUI");
            Assert.Contains("AttackCount \"0/1\"", after);
            Assert.Contains("Fighted \"Fought\"", after);
            Assert.Equal(money + 150, Play.Record.Money);
            Assert.Contains("txtLabel \"No attacks left in this battle.\"", Play.Do("click mMonster/AttackBtn", "run 5", "show PublicinfoUI"));
            Play.MoveServerClockTo(22 * 3600 + 5);
            Play.Boot(Play.Data);
            Play.Do("click StartGameBtn", "waitstate Navigate 900", "waittext txtLabel took 300", "wait Star113 300");
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }

    // The teams: the alliance screen's Battle tab refuses an alliance of level 1 (the battle takes level 2). At
    // level 2 it shows the teams the server keeps, one a captain: the leader's, with the leader alone in it, marked as
    // the player's own; its Records have none yet. A member (put into the alliance on the server) opens that team from the tab and joins it; the
    // server keeps the member in the team, which the tab then shows with two as the member's own, until the member leaves it again.
    [Fact]
    public void JoinTheLeadersBattleTeam()
    {
        StandInServer.AllianceRecord alliance = NewAlliance();
        Play.Do("click AllianceBtn", "wait mAllianceUI", "click mAllianceBattleBtn", "run 5");
        Assert.Contains("txtLabel \"Needs Alliance level 2.\"", Play.Do("show PublicinfoUI"));
        lock (Play.Servers.Sync) alliance.Level = 2;
        Play.SignInAgain();
        StandInServer.PlayerRecord leader = Play.Record;
        string teams = Play.Do("click AllianceBtn", "wait mAllianceUI", "click mAllianceBattleBtn", "wait AllianceBattleUI 60", "run 30", "show AllianceBattleUI");
        Assert.Contains("CommanderName \"" + leader.Name + "\"", teams);
        Assert.Contains("TeamCount \"1/5\"", teams);
        Assert.Contains("MyTeamBack", teams);
        Assert.Contains("txtLabel \"No battle records yet.\"", Play.Do("click RecordBtn", "run 5", "show PublicinfoUI"));
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            alliance.Members.Add(new StandInServer.AllianceMemberRecord { Guid = Play.Record.Guid, Type = 2 });
            Play.Record.AllianceId = alliance.Id;
        }
        Play.SignInAgain();
        Play.Do("click AllianceBtn", "wait mAllianceUI", "click mAllianceBattleBtn", "wait AllianceBattleUI 60", "run 30");
        string troops = Play.Do("click ListRoot/" + leader.Guid + "_TeamInfoPrefab(Clone)", "wait TroopsUI 60", "run 10", "show TroopsUI");
        Assert.Contains("Names \"" + leader.Name + "\"", troops);
        string joined = Play.Do("click JoinBtn", "run 30", "show TroopsUI");
        Assert.Contains("Names \"" + Play.Record.Name + "\"", joined);
        Assert.Contains("LeaveBtn", joined);
        Assert.Contains("TeamCount \"2/5\"", Play.Do("click TroopsUI/CloseBtn", "run 30", "show AllianceBattleUI"));
        Play.Do("click ListRoot/0_TeamInfoPrefab(Clone)", "wait TroopsUI 60", "run 10", "click LeaveBtn", "run 30");
        Assert.Contains("TeamCount \"1/5\"", Play.Do("show AllianceBattleUI"));
        Assert.StartsWith("no active object", Host.Execute("show TroopsUI"));
    }

    // The alliance window closes after its Battle tab. Its OnDestroy reads the tab's FormationUI, a child
    // still whole then (OnDestroy runs parent before child), and gives the scene's input back to the home camera.
    [Fact]
    public void CloseTheAllianceWindowAfterItsBattleTab()
    {
        StandInServer.AllianceRecord alliance = NewAlliance();
        lock (Play.Servers.Sync) alliance.Level = 2;
        Play.SignInAgain();
        Play.Do("click AllianceBtn", "wait mAllianceUI", "click mAllianceBattleBtn", "wait AllianceBattleUI 60", "run 30");
        Assert.Null(GameInputEx.moveListener);
        var thrown = new System.Collections.Generic.List<string>();
        UnityEngine.Application.RegisterLogCallbackThreaded((text, stack, type) => { if (type == UnityEngine.LogType.Exception) thrown.Add(text + stack); });
        Play.Do("click mCloseBtnObj", "waitgone AllianceUI 60");
        UnityEngine.Application.RegisterLogCallbackThreaded(null);
        Assert.Empty(thrown);
        Assert.NotNull(GameInputEx.moveListener);
    }

    // The attack on enemy teams: a second alliance holds the moon with its leader's team. The leader of the
    // first chooses the moon at noon and opens the Battle tab (the leader's own team); in the window, at the moon, the
    // fight screen lists the holder's team. Attack, confirmed as the battle's kind of fight, fights the team (BT_ALLIANCE,
    // each side its team's ships): the win pays AllianceBattleReward row 1 (20 Tokens, 200 Alloy) and its 10 battle
    // points, marks the team fought and uses the one attack. The garrison then refuses: the member chose enemy teams.
    // The points button ranks the alliances by battle points. The Battle tab's Records then list the fight, and Play
    // replays it (the server's seed and both teams). Having beaten every team of the holder, the alliance takes the moon
    // when the window ends. The points' Teams tab ranks the teams by wins and, with the reward to take, lists it
    // (FormationFightAwardUI: one win, 20 Tokens a win); the Battle tab's award pays AllianceBattleReward row 2 (500
    // Alloy) once: the button is then off.
    [Fact]
    public void AttackTheHoldersTeam()
    {
        try
        {
            Play.MoveServerClockTo(12 * 3600);
            StandInServer.AllianceRecord holder = NewAlliance();
            StandInServer.PlayerRecord defender = Play.Record;
            lock (Play.Servers.Sync) holder.Star = 113;
            StandInServer.AllianceRecord alliance = NewAlliance();
            string captain = Play.Record.Name;
            lock (Play.Servers.Sync) alliance.Level = 2;
            Play.Do("click NavigateBtn", "waitstate Navigate 300", "wait Star113 300", "run 90", "click Star113", "wait FormationBeginUI 120", "run 5");
            Play.Do("click AttackBtn", "wait AgainToVerifyUI 60", "click OKButton", "run 10", "click FormationBeginUI/CloseBtn", "run 10");
            Play.Do("click spaceToHomeBtn", "waitstate Home 300", "wait HomeMainUI 900");
            Play.Do("click AllianceBtn", "wait mAllianceUI", "click mAllianceBattleBtn", "wait AllianceBattleUI 60", "run 30");
            Play.MoveServerClockTo(21 * 3600);
            Play.Boot(Play.Data);
            Play.Do("click StartGameBtn", "waitstate Home 900", "wait HomeMainUI 900", "click NavigateBtn", "waitstate Navigate 300", "wait Star113 300", "run 90", "click Star113", "wait FormationBeginUI 120", "run 5");
            Play.Do("click GoBtn", "run 1500", "click Star113", "wait FormationFightUI 300", "run 30");
            string teams = Play.Do("show FormationFightUI");
            Assert.Contains("PlayerName \"" + defender.Name + "\"", teams);
            Assert.Contains("AllianceName \"" + holder.Name + "\"", teams);
            uint money = Play.Record.Money, tokens = Play.Record.Token;
            Play.Do("click TeamRoot/ETeamInfos/AttackBtn", "wait AgainToVerifyUI 60", "click OKButton", "wait FormationFightEndUI 3000", "run 30");
            Assert.Contains("AwardText \"20\"", Play.Do("show FormationFightEndUI"));
            string after = Play.Do("click FightEndBtn", "wait FormationFightUI 600", "run 30", "show FormationFightUI");
            Assert.Contains("Fighted \"Fought\"", after);
            Assert.Contains("AttackCount \"0/1\"", after);
            Assert.Contains("CurrentPointText \"10\"", Play.Do("run 400", "show FormationFightUI"));
            string ranks = Play.Do("click PointInfoBtn", "wait FormationFightInfoUI 60", "run 10", "show FormationFightInfoUI");
            Assert.Contains("AllianceName \"" + alliance.Name + "\"", ranks);
            Assert.Contains("MyAlliancePoint \"10\"", ranks);
            Play.Do("click FormationFightInfoUI/CloseBtn", "run 10");
            Assert.Equal(money + 200, Play.Record.Money);
            Assert.Equal(tokens + 20, Play.Record.Token);
            Play.Do("click mPveBtn", "run 30");
            Assert.Contains("txtLabel \"You chose to attack enemy teams in this battle.\"", Play.Do("click mMonster/AttackBtn", "run 5", "show PublicinfoUI"));
            Play.Do("click FormationFightUI/CloseBtn", "run 10", "click spaceToHomeBtn", "waitstate Home 300", "wait HomeMainUI 900");
            Play.Do("click AllianceBtn", "wait mAllianceUI", "click mAllianceBattleBtn", "wait AllianceBattleUI 60", "run 30", "click RecordBtn", "wait FormationavUI 60", "run 10");
            Assert.Contains("Info \"" + alliance.Name + " beat " + defender.Name + "'s team of " + holder.Name + ".\"", Play.Do("show FormationavUI"));
            Play.Do("click Bars/PlayBtn", "waitgone FormationavUI 300", "wait FormationavUI 3000");
            Assert.Equal(BattleLogicType.BT_ALLIANCE, BattleManager.BattleLogicType);
            Play.MoveServerClockTo(22 * 3600 + 5);
            Play.SignInAgain();
            Play.Do("waittext txtLabel Contested 600");
            Assert.Equal(113, alliance.Star);
            Assert.Equal(0, holder.Star);
            money = Play.Record.Money;
            Play.Do("click AllianceBtn", "wait mAllianceUI", "click mAllianceBattleBtn", "wait AllianceBattleUI 60", "run 30");
            string award = Play.Do("click AlnPointBtn", "wait FormationFightInfoUI 60", "run 10", "click TeamInfoBtn", "wait FormationFightAwardUI 60", "run 10", "show FormationFightAwardUI");
            Assert.Contains("TeamName \"" + captain + "\"", award);
            Assert.Contains("AwardNum \"20\"", award);
            Play.Do("click FormationFightAwardUI/CloseBtn", "click FormationFightInfoUI/CloseBtn", "run 10", "click AwardBtn", "run 10");
            Assert.Equal(money + 500, Play.Record.Money);
            Assert.Equal(money + 500, Player.PlayerBase.muMoney);
            Assert.StartsWith("not clickable", Host.Execute("click AwardBtn"));
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }

    // The team's operations: a member who joined the leader's team may put no one out (no kick buttons) and
    // updates the ship it brings (the server keeps no copy: done). The leader, signed in again, sees the member in the team and puts it out (the kick button of the
    // member's place); the server drops the member from the team, which the Battle tab then shows with the leader alone.
    [Fact]
    public void KickAMemberOutOfTheTeam()
    {
        string member = MemberInLeadersTeam(out StandInServer.PlayerRecord leader, out string leaderData);
        Assert.DoesNotContain("[button_kick]", Play.Do("show TroopsUI"));
        Assert.Contains("txtLabel \"Your ship in the team is updated.\"", Play.Do("click UpdateBtn", "run 5", "show PublicinfoUI"));
        LeaderToBattleTab(leaderData);
        Assert.Contains("TeamCount \"2/5\"", Play.Do("show AllianceBattleUI"));
        Assert.Contains("Names \"" + member + "\"", Play.Do("click ListRoot/0_TeamInfoPrefab(Clone)", "wait TroopsUI 60", "run 10", "show TroopsUI"));
        Assert.DoesNotContain("Names \"" + member + "\"", Play.Do("click Btns", "run 30", "show TroopsUI"));
        Assert.Contains("TeamCount \"1/5\"", Play.Do("click TroopsUI/CloseBtn", "run 30", "show AllianceBattleUI"));
    }

    // A change of place: the leader drags the own ship from the first place onto the member's (the second);
    // the places' triggers tell TroopsUI where it was dropped, and the two swap places: the screen shows the member
    // first, and the server keeps the new order (CG_ALLTEM_CHANGEPOS), which the team shows when opened again. Outside
    // the battle's window (the server's clock at noon), where the places may change.
    [Fact]
    public void ChangeAPlaceInTheTeam()
    {
        Play.MoveServerClockTo(12 * 3600);
        try
        {
            string member = MemberInLeadersTeam(out StandInServer.PlayerRecord leader, out string leaderData);
            LeaderToBattleTab(leaderData);
            Play.Do("click ListRoot/0_TeamInfoPrefab(Clone)", "wait TroopsUI 60", "run 10");
            string moved = Play.Do("drop DragItemCatcher/DragableItems TroopsUI 200 0", "run 30", "show TroopsUI");
            Assert.Matches("Names \"" + member + "\"[\\s\\S]*Names \"" + leader.Name + "\"", moved);
            string again = Play.Do("click TroopsUI/CloseBtn", "run 30", "click ListRoot/0_TeamInfoPrefab(Clone)", "wait TroopsUI 60", "run 10", "show TroopsUI");
            Assert.Matches("Names \"" + member + "\"[\\s\\S]*Names \"" + leader.Name + "\"", again);
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }

    /// <summary>A new alliance's (level 2) leader gets a new member, who joins the leader's battle team and stays signed in.</summary>
    static string MemberInLeadersTeam(out StandInServer.PlayerRecord leader, out string leaderData)
    {
        StandInServer.AllianceRecord alliance = NewAlliance();
        lock (Play.Servers.Sync) alliance.Level = 2;
        leaderData = Play.Data;
        leader = Play.Record;
        Play.NewPlayerAtHome();
        lock (Play.Servers.Sync)
        {
            alliance.Members.Add(new StandInServer.AllianceMemberRecord { Guid = Play.Record.Guid, Type = 2 });
            Play.Record.AllianceId = alliance.Id;
        }
        Play.SignInAgain();
        Play.Do("click AllianceBtn", "wait mAllianceUI", "click mAllianceBattleBtn", "wait AllianceBattleUI 60", "run 30");
        Play.Do("click ListRoot/" + leader.Guid + "_TeamInfoPrefab(Clone)", "wait TroopsUI 60", "run 10", "click JoinBtn", "run 30");
        return Play.Record.Name;
    }

    /// <summary>The leader signs in again (its data folder) and opens the alliance's Battle tab.</summary>
    static void LeaderToBattleTab(string leaderData)
    {
        Play.Boot(leaderData);
        Play.Do("click StartGameBtn", "waitstate Home 900", "wait HomeMainUI 900");
        Play.Do("click AllianceBtn", "wait mAllianceUI", "click mAllianceBattleBtn", "wait AllianceBattleUI 60", "run 30");
    }
}
