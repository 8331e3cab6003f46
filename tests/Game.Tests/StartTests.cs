using System;
using System.IO;
using System.Threading;
using StandInServer;
using Xunit;

/// <summary>The start (example/Host.cs) against the stand-in servers: sign-in, the opening story, Home, and the rules that path rests on.</summary>
public class StartTests
{
    static string NewFolder() { return Path.Combine(Path.GetTempPath(), "game_" + Guid.NewGuid().ToString("N")); }

    // A new account signs in, plays the opening story through and comes to Home, showing the player the server made.
    [Fact]
    public void NewAccountPlaysTheOpeningStoryAndComesHome()
    {
        Play.Boot(NewFolder());
        Play.Do("click StartGameBtn", "waitstate Story 900", "wait StoryDescUI", "run 30");
        Assert.Contains("Year 2417", Play.Do("show StoryDescUI"));
        Play.Do("click StoryDescUI", "run 30", "click StoryDescUI", "run 30", "click StoryDescUI");
        Play.Do("waitstate Home 900", "wait HomeMainUI 900", "run 30");

        PlayerRecord r = Play.Record;
        Assert.Equal(1, r.StoryId);
        string home = Play.Do("show HomeMainUI");
        Assert.Contains("mLevelLabel \"" + r.Level + "\"", home);
        Assert.Contains("mMoneyLabel \"" + r.Money + "\"", home);
    }

    // The same data folder signs in to the same account and player, straight to Home.
    [Fact]
    public void SameDataFolderSignsInAgainToTheSamePlayer()
    {
        Play.NewPlayerAtHome();
        uint guid = Player.PlayerBase.muGUID;
        int accounts;
        lock (Play.Servers.Sync) accounts = Play.Servers.Store.Accounts.Count;

        Play.SignInAgain();

        Assert.Equal(guid, Player.PlayerBase.muGUID);
        lock (Play.Servers.Sync) Assert.Equal(accounts, Play.Servers.Store.Accounts.Count);
    }

    // The server list names the servers' own ports: the login screen shows a server, the sessions point at it, and
    // the list screen offers every server of the list.
    [Fact]
    public void ServerListPointsTheSessionsAtTheServers()
    {
        Play.Boot(NewFolder());
        Assert.Contains("ServerLabel \"Local", Play.Do("show LoginMainUI"));
        Assert.Equal(Play.Servers.GamePort, Player.GameSession.Port);
        Assert.Equal(Play.Servers.BillingPort, Player.BillingSession.Port);

        string list = Play.Do("click ServerListBtn", "show ServerListUI");
        Assert.Contains("ServerName \"Local\"", list);
        Play.Do("click ServerInfoUI[0]", "wait LoginMainUI/StartGameBtn");
        Assert.Contains("ServerLabel \"Local\"", Play.Do("show LoginMainUI"));
    }

    // A sign-in the account server does not answer: after the tries the login screen tells so and takes the click again.
    [Fact]
    public void FailedSignInTellsAndLetsThePlayerTryAgain()
    {
        using (Servers own = new Servers(new Settings()))
        {
            own.Start();
            Host.Speed = 4;
            Host.Reset();
            Host.Boot(own.Url, NewFolder());
            Play.Do("waitstate Login 900", "wait LoginMainUI/StartGameBtn 900", "waittext ServerLabel Local 900");
            own.Stop();
            Play.Do("click StartGameBtn");
            string shown = "";
            for (int i = 0; i < 60 && !shown.Contains("The account server does not answer."); i++) shown = Play.Do("run 15", "show");
            Assert.Contains("txtLabel \"The account server does not answer. Please try again.\"", shown);
            Assert.DoesNotContain("(not clickable)", Play.Do("show StartGameBtn"));
        }
        Host.Reset();
    }

    // A lost connection at Home shows the network dialog; once the server is back, Retry goes on without it.
    [Fact]
    public void LostConnectionShowsTheNetworkDialogAndRetryGoesOn()
    {
        Settings settings = new Settings { DataPath = NewFolder() };
        Servers own = new Servers(settings);
        own.Start();
        try
        {
            Host.Speed = 4;
            Host.Reset();
            Host.Boot(own.Url, NewFolder());
            Play.Do("waitstate Login 900", "wait LoginMainUI/StartGameBtn 900", "waittext ServerLabel Local 900", "click StartGameBtn", "waitstate Story 900",
                "wait SkipButtonUI", "click SkipButtonUI", "waitstate Home 900", "wait HomeMainUI 900");
            own.Stop();
            Assert.Contains("tipLabel \"The connection to the server was lost.\"", Play.Do("wait NetworkDialog 1800", "show NetworkDialog"));

            own = new Servers(new Settings { WebPort = own.WebPort, BillingPort = own.BillingPort, GamePort = own.GamePort, DataPath = settings.DataPath });
            own.Start();
            Play.Do("click ReTryBtn", "waitgone NetworkDialog 300", "run 300");
            Assert.Empty(Host.Find("NetworkDialog"));
        }
        finally
        {
            own.Stop();
            Host.Reset();
        }
    }

    // A version file that answers no number (an error page) is asked for again, and once it answers, the start goes on to the login screen.
    [Fact]
    public void VersionFileThatIsNoNumberIsAskedAgain()
    {
        string www = NewFolder(), version = Path.Combine(GameConfig.VersionCode.ToString(), "Version.txt");
        Directory.CreateDirectory(Path.Combine(www, GameConfig.VersionCode.ToString()));
        File.Copy(Path.Combine(new Settings().WwwPath, version), Path.Combine(www, version));
        File.WriteAllText(Path.Combine(www, "CheckVersion.txt"), "<html>502 Bad Gateway</html>");
        using (Servers own = new Servers(new Settings { WwwPath = www }))
        {
            own.Start();
            Host.Speed = 4;
            Host.Reset();
            Host.Boot(own.Url, NewFolder());
            Play.Do("run 30");
            Thread.Sleep(1000);
            Play.Do("run 30");
            File.WriteAllText(Path.Combine(www, "CheckVersion.txt"), GameConfig.VersionCode.ToString());
            Play.Do("waitstate Login 900", "wait LoginMainUI/StartGameBtn 900");
        }
        Host.Reset();
    }

    // The version check as UpdateUI runs it (AssetBundleVersion): the client's versions must begin the server's list;
    // more versions after them mean an update, a list that parts from them an error.
    [Theory]
    [InlineData("0.0.0-1.0.0", false, false)]
    [InlineData("0.0.0-1.0.0\n1.0.1", true, false)]
    [InlineData("0.0.1-1.0.0", false, true)]
    public void VersionCheckWantsTheClientsVersionsAtTheStartOfTheServersList(string served, bool update, bool error)
    {
        string www = NewFolder();
        Directory.CreateDirectory(Path.Combine(www, GameConfig.VersionCode.ToString()));
        File.WriteAllText(Path.Combine(www, GameConfig.VersionCode.ToString(), "Version.txt"), served + "\n");
        string client = AssetBundleVersion.VersionPath;
        string saved = File.Exists(client) ? File.ReadAllText(client) : null;
        string savedUrl = GameConfig.VersionURL;
        using (Servers own = new Servers(new Settings { WwwPath = www }))
        {
            own.Start();
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(client));
                File.WriteAllText(client, "0.0.0-1.0.0\n");
                GameConfig.VersionURL = own.Url + GameConfig.VersionCode + "/";
                AssetBundleVersion check = new AssetBundleVersion();
                check.CheckUpdate(false);
                for (int i = 0; i < 500 && !check.IsDone; i++) Thread.Sleep(10);
                Assert.Equal(error, check.Error);
                Assert.Equal(update, check.IsUpdate);
            }
            finally
            {
                GameConfig.VersionURL = savedUrl;
                if (saved != null) File.WriteAllText(client, saved); else File.Delete(client);
            }
        }
    }
}
