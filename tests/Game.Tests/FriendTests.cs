using Xunit;

// The friends of issue 13 (job 10), played through the start against the stand-in servers.
public class FriendTests
{
    static string Tip() { return Play.Do("show PublicinfoUI"); }

    static void SignIn(string folder)
    {
        Play.Boot(folder);
        Play.Do("click StartGameBtn", "waitstate Home 900", "wait HomeMainUI 900");
    }

    // Job 10: below level 10 the friends are closed; B asks an unknown code (refused) and then A; A finds the ask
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
}
