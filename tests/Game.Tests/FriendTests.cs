using StandInServer;
using Xunit;

// The friends, played through the start against the stand-in servers.
public class FriendTests
{
    static string Tip() { return Play.Do("show PublicinfoUI"); }

    static void SignIn(string folder)
    {
        Play.Boot(folder);
        Play.Do("click StartGameBtn", "waitstate Home 900", "wait HomeMainUI 900");
    }

    // Below level 10 the friends are closed; B asks an unknown code (refused) and then A; A finds the ask
    // on its next sign-in, confirms it and sends B stamina; B finds A among its friends and collects the stamina.
    [Fact]
    public void InviteConfirmAndSendStamina()
    {
        Play.NewPlayerAtHome();
        string folderA = Play.Data;
        uint a = Player.PlayerBase.muGUID;
        string nameA = Player.PlayerBase.mszName;
        Play.NewPlayerAtHome();
        string folderB = Play.Data;
        uint b = Player.PlayerBase.muGUID;
        Play.Do("click FriendBtn");
        Assert.Contains("Friends open at level 10.", Tip());
        lock (Play.Servers.Sync)
        {
            Play.Servers.Store.PlayerByGuid(a).Level = 10;
            Play.Record.Level = 10;
        }

        SignIn(folderB);
        Play.Do("click FriendBtn", "wait FriendUI", "run 10", "click subTabInvite", "type inviteInput 987654", "click objBtnAddFriend", "run 40");
        Assert.Contains("There is no player with that code.", Tip());
        Play.Do("type inviteInput " + a, "click objBtnAddFriend", "run 40");
        Assert.Contains("Friend request sent.", Tip());
        lock (Play.Servers.Sync)
            Assert.Contains(Play.Servers.Store.PlayerByGuid(a).Relations, r => r.Guid == b && r.Type == (sbyte)RelationType.Ask);

        SignIn(folderA);
        Play.Do("click FriendBtn", "wait FriendUI", "wait panelList/Frined000", "click panelList/Frined000", "wait FriendTSUI",
            "click group1AddBtn", "run 30");
        Assert.True(RelationMgr.IsFriend(b));
        Play.Do("click subTabFriend", "wait panelList/Frined000", "click Frined000/objGivePhysical", "run 30");
        Assert.Contains("You sent 5 stamina.", Tip());

        SignIn(folderB);
        uint stamina = Player.PlayerBase.muPhysical;
        Play.Do("click FriendBtn", "wait FriendUI", "wait panelList/Frined000");
        Assert.Contains("nameLabel \"" + nameA + "\"", Play.Do("show panelList/Frined000"));
        Play.Do("click Frined000/objGetPhysical", "run 30");
        Assert.Equal(stamina + 5, Player.PlayerBase.muPhysical);
        lock (Play.Servers.Sync) Assert.Equal(stamina + 5, Play.Record.Physical);
    }

    // The visit and the duel: B visits its friend A's home from the friends list; the server
    // sends A's home from its record and it opens as A's (A's buildings; FriendMainUI: name, code; no "Add friend"
    // for a friend).
    // B duels A there (BT_LEARNFROM against A's team from the server's records), wins (the duel's result screen) and
    // is back in A's home, then goes back to its own.
    [Fact]
    public void VisitAFriendAndDuel()
    {
        Play.NewPlayerAtHome();
        PlayerRecord a = Play.Record;
        Play.NewPlayerAtHome();
        string folderB = Play.Data;
        lock (Play.Servers.Sync)
        {
            PlayerRecord b = Play.Record;
            b.Level = 10;
            a.Relations.Add(new RelationRecord { Guid = b.Guid, Type = (sbyte)RelationType.Friend });
            b.Relations.Add(new RelationRecord { Guid = a.Guid, Type = (sbyte)RelationType.Friend });
        }
        SignIn(folderB);
        string home = Play.Do("click FriendBtn", "wait FriendUI", "wait panelList/Frined000", "click panelList/Frined000", "wait FriendTSUI",
            "click objBtnVisite", "wait FriendMainUI 900", "run 30", "show FriendMainUI");
        Assert.Contains("labelName \"" + a.Name + "\"", home);
        Assert.Contains("labelInviteNum \"" + a.Guid + "\"", home);
        Assert.Contains("imgBtnFriend [button_friend] (not clickable)", home);
        Assert.Equal(a.Guid, OtherPlayer.PlayerGuid);
        Assert.NotEmpty(Home.BuildMap.Keys);
        Assert.All(Home.BuildMap.Keys, k => Assert.Contains(a.Buildings, x => x.Guid == k));

        string duel = Play.Do("click objBtnDuel", "wait PvpTeamInfoUI 300", "run 10", "click StartBattle", "wait battleBtn 300", "run 10",
            "click battleBtn", "wait ChallengeUI 5000", "run 30", "show ChallengeUI");
        Assert.Contains("labelTargetName \"" + a.Name + "\"", duel);
        Assert.Contains("labelDes \"You beat your friend in the duel.\"", duel);
        Play.Do("click objBtnClose", "wait FriendMainUI 600", "run 30", "click objBtnReturn", "wait HomeMainUI 900");
        Assert.True(HomeDataSource.IsInSelfHome());
    }

    // The system chat pop-up: at Home, when the server's day turns (the Bastion's reset, GameConfig 95: minute 0), the
    // reset line goes to the system channel and scrolls by in PublicChatUI, which closes when it has passed.
    [Fact]
    public void SystemLinePopsUpAtHome()
    {
        Play.NewPlayerAtHome();
        Play.MoveServerClockTo(24 * 3600 - 20);
        try
        {
            Play.SignInAgain();
            Play.Do("wait PublicChatUI 1800", "run 60");
            Assert.Contains("label \"The Bastion has been reset for a new day.\"", Play.Do("show PublicChatUI"));
            Play.Do("waitgone PublicChatUI 900");
        }
        finally { StandInServer.Servers.ClockOffset = 0; }
    }

    // The friends screen's closeness panel (its help button) lists the IntimacyDegree levels, each with its
    // range and the stamina a gift gives over the first level's; OK is ignored while the rows load, then closes it.
    [Fact]
    public void ClosenessPanelListsItsLevels()
    {
        Play.NewPlayerAtLevel(10);
        Play.Do("click FriendBtn", "wait FriendUI", "run 10", "click objBtnIntimacyDes", "click objBtnOk", "run 10");
        string levels = Play.Do("show objPanelIntimacy");
        Assert.Equal(3, Host.Find("objPanelFather/objPanelTemplate").Count);
        Assert.Contains("labelName \"Acquaintance\"\n      labelIntimacy \"0~99\"\n      labelPhysical \"5 stamina\"", levels);
        Assert.Contains("labelName \"Close friend\"\n      labelIntimacy \"300 and above\"\n      objPhysicalFlag [arrow_up]\n      labelPhysical \"+10 stamina\"", levels);
        Play.Do("click objBtnOk", "waitgone objPanelIntimacy 10");
    }

    // Closeness grows by GameConfig 115 on each gift while both friends have given and received today, on both
    // sides of the server's records as each client adds it. A and B are friends at 99 (on the records); B sends A stamina,
    // A sends B: both are at 100, the Friend level, after signing in again, and B's collect of A's gift gives 10 stamina.
    [Fact]
    public void ClosenessGrowsToTheFriendLevel()
    {
        Play.NewPlayerAtHome();
        string folderA = Play.Data;
        PlayerRecord a = Play.Record;
        Play.NewPlayerAtHome();
        string folderB = Play.Data;
        PlayerRecord b = Play.Record;
        lock (Play.Servers.Sync)
        {
            a.Level = b.Level = 10;
            a.Relations.Add(new RelationRecord { Guid = b.Guid, Type = (sbyte)RelationType.Friend, Intimacy = 99 });
            b.Relations.Add(new RelationRecord { Guid = a.Guid, Type = (sbyte)RelationType.Friend, Intimacy = 99 });
        }
        string give = "click Frined000/objGivePhysical";
        SignIn(folderB);
        Play.Do("click FriendBtn", "wait FriendUI", "wait panelList/Frined000", give, "run 30");
        SignIn(folderA);
        Play.Do("click FriendBtn", "wait FriendUI", "wait panelList/Frined000", give, "run 30");
        lock (Play.Servers.Sync)
        {
            Assert.Equal(100u, a.Relations[0].Intimacy);
            Assert.Equal(100u, b.Relations[0].Intimacy);
        }

        SignIn(folderB);
        uint stamina = Player.PlayerBase.muPhysical;
        string row = Play.Do("click FriendBtn", "wait FriendUI", "wait panelList/Frined000", "show panelList/Frined000");
        Assert.Contains("intimacySprite [intimacy2]", row);
        Assert.Contains("labelIntimacy \"100\"", row);
        Play.Do("click Frined000/objGetPhysical", "run 30");
        Assert.Equal(stamina + 10, Player.PlayerBase.muPhysical);
        lock (Play.Servers.Sync) Assert.Equal(stamina + 10, b.Physical);
    }

    // B collects A's 10 gifts with 15 of the day's 20 taken (on B's record): 5 are taken, as the client takes
    // them, and 5 stay waiting; signing in again shows the same stamina and panel.
    [Fact]
    public void CollectStopsAtTheDaysLimit()
    {
        Play.NewPlayerAtHome();
        uint a = Play.Record.Guid;
        Play.NewPlayerAtHome();
        string folderB = Play.Data;
        PlayerRecord b = Play.Record;
        lock (Play.Servers.Sync)
        {
            b.Level = 10;
            b.Relations.Add(new RelationRecord { Guid = a, Type = (sbyte)RelationType.Friend });
            b.FriendGifts.Taken = 15;
            b.FriendGifts.Received.Add(new CountRecord { Id = a, Num = 10 });
        }
        SignIn(folderB);
        uint stamina = Player.PlayerBase.muPhysical;
        Play.Do("click FriendBtn", "wait FriendUI", "wait panelList/Frined000", "click Frined000/objGetPhysical", "run 30");
        SignIn(folderB);
        Assert.Equal(stamina + 25, Player.PlayerBase.muPhysical);
        string panel = Play.Do("click FriendBtn", "wait FriendUI", "wait panelList/Frined000", "run 10", "show FriendUI");
        Assert.Contains("\"Stamina to collect today: 0/20\"", panel);
        Assert.Contains("physicalLabel \"5 stamina x5\"", panel);
    }
}
