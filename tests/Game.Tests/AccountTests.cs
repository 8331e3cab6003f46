using System;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The account jobs (issue 13), played through the start against the stand-in servers.
public class AccountTests
{
    readonly ITestOutputHelper mOut;
    public AccountTests(ITestOutputHelper output) { mOut = output; }

    string Run(string line)
    {
        string o = Host.Execute(line);
        mOut.WriteLine("> " + line + "\n" + o);
        return o;
    }

    string Tip() { return Run("show PublicinfoUI"); }

    /// <summary>Boots a new device (data folder) and waits for the login screen.</summary>
    void Start(StandInServer.Servers servers, string folder)
    {
        Host.Speed = 4;   // replies come over the loopback in real time
        Host.Reset();
        Host.Boot(servers.Url, folder);
        Run("waitstate Update 300");
        Run("waitstate Login 900");
        Run("wait LoginMainUI/StartGameBtn 600");
        Run("run 10");
    }

    static string NewFolder() { return Path.Combine(Path.GetTempPath(), "account_" + Guid.NewGuid().ToString("N")); }

    void Register(string name, string password)
    {
        Run("click AccountEnterBtn");
        Run("click RegisterUIBtn");
        Run("type RegisterAccountInput " + name);
        Run("type RegisterPasswordInput " + password);
        Run("type RegisterConfirmPasswordInput " + password);
        Run("click RegisterOkBtn");
        ToHome();
    }

    /// <summary>A new player's opening story, skipped, then Home.</summary>
    void ToHome()
    {
        Assert.Contains("state Story", Run("waitstate Story 300"));
        Run("wait SkipButtonUI 300");
        Run("click SkipButtonUI");
        Assert.Contains("state Home", Run("waitstate Home 300"));
    }

    // Job 1: the list shows both servers; choosing one keeps it and points the sessions at it.
    [Fact]
    public void ChooseServer()
    {
        using (var servers = new StandInServer.Servers(new StandInServer.Settings()))
        {
            servers.Start();
            Start(servers, NewFolder());
            Run("click ServerListBtn");
            string list = Run("show ServerListUI");
            Assert.Contains("\"Local\"", list);
            Assert.Contains("\"Local2\"", list);
            Run("click ServerInfosPlane/ServerInfoUI[0]");
            Assert.Contains("ServerLabel \"Local\"", Run("show LoginMainUI"));
            Assert.Equal(1, PlayerPrefs.GetInt("SelectServer"));
            Assert.Equal(servers.GamePort, Player.GameSession.Port);
            Assert.Equal(servers.BillingPort, Player.BillingSession.Port);
            Host.Reset();
        }
    }

    // Job 2: register (a mismatched confirmation refused), then on a later start a wrong password is refused,
    // the password is changed (a wrong old one refused) and the new one signs in.
    [Fact]
    public void RegisterLoginAndChangePassword()
    {
        using (var servers = new StandInServer.Servers(new StandInServer.Settings()))
        {
            servers.Start();
            string folder = NewFolder();
            Start(servers, folder);
            Run("click AccountEnterBtn");
            Run("click RegisterUIBtn");
            Run("type RegisterAccountInput alice");
            Run("type RegisterPasswordInput secret1");
            Run("type RegisterConfirmPasswordInput secret2");
            Run("click RegisterOkBtn");
            Assert.Contains("The two passwords differ.", Tip());
            Run("type RegisterConfirmPasswordInput secret1");
            Run("click RegisterOkBtn");
            ToHome();
            Assert.Equal("alice", PlayerPrefs.GetString("Account"));

            Start(servers, folder);
            Assert.Contains("AccountLabel \"alice\"", Run("show UserInfoUI"));
            Run("click SwitchAccountBtn");
            Run("type EnterAccountInput alice");
            Run("type EnterPasswordInput wrongpw");
            Run("click EnterOkBtn");
            Run("run 30");
            Assert.Contains("Wrong password.", Tip());
            Run("click ModifyPasswordUIBtn");
            Run("type ModifyAccountInput alice");
            Run("type ModifyOldPasswordInput wrongpw");
            Run("type ModifyNewPasswordInput secret9");
            Run("type ModifyConfirmPasswordInput secret9");
            Run("click ModifyPasswordOkBtn");
            Run("run 30");
            Assert.Contains("the old password is wrong", Tip());
            Run("type ModifyOldPasswordInput secret1");
            Run("click ModifyPasswordOkBtn");
            Run("run 30");
            Assert.Contains("The password has been changed.", Tip());
            Run("click ModifyPasswordCloseBtn");
            Run("click SwitchAccountBtn");
            Run("type EnterAccountInput alice");
            Run("type EnterPasswordInput secret9");
            Run("click EnterOkBtn");
            Assert.Contains("state Home", Run("waitstate Home 300"));
            Host.Reset();
        }
    }

    // Job 3: with nothing saved the clear is refused; with a saved account, cancel keeps it and OK clears it.
    [Fact]
    public void ClearSavedAccount()
    {
        using (var servers = new StandInServer.Servers(new StandInServer.Settings()))
        {
            servers.Start();
            string folder = NewFolder();
            Start(servers, folder);
            Run("click ClearAccountBtn");
            Assert.Contains("There is no saved account to clear.", Tip());
            Register("carol", "secret1");

            Start(servers, folder);
            Run("click ClearAccountBtn");
            Run("wait GameTimeOutUI 30");
            Run("click GameTimeOutUI/CancelBtn");
            Assert.Contains("AccountLabel \"carol\"", Run("show UserInfoUI"));
            Run("click ClearAccountBtn");
            Run("wait GameTimeOutUI 30");
            Run("click GameTimeOutUI/OKBtn");
            Assert.Contains("no active object", Run("show UserInfoUI"));
            Assert.Contains("AccountEnterBtn", Run("show LoginMainUI"));
            Assert.False(PlayerPrefs.HasKey("Account"));
            Host.Reset();
        }
    }

    // Job 7: on Home the heartbeat goes every 10 s; once the server's day has turned, its reply brings
    // GCCheckDay and both sides reset the daily counters (the rob items used today here).
    [Fact]
    public void HeartbeatTurnsTheDay()
    {
        using (var servers = new StandInServer.Servers(new StandInServer.Settings()))
        {
            servers.Start();
            Start(servers, NewFolder());
            Run("click StartGameBtn");
            ToHome();
            StandInServer.PlayerRecord p = servers.Store.PlayerByGuid(Player.PlayerBase.muGUID);
            Player.PlayerBase.SetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT, 3);
            lock (servers.Sync)
            {
                RobItemsUsed(p, 3);
                p.CheckDay -= 1;
            }
            Run("run 330");
            Assert.Equal(0, Player.PlayerBase.GetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT));
            lock (servers.Sync) Assert.Equal(0, RobItemsUsed(p, -1));
            Host.Reset();
        }
    }

    /// <summary>The server record's MD_ROB_ITEM_USE_COUNT, set first unless value is -1.</summary>
    static int RobItemsUsed(StandInServer.PlayerRecord p, int value)
    {
        var a = new PlayerBaseArchive();
        p.MD.CopyTo(a.mMD, 0);
        if (value >= 0) a.SetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT, value);
        a.mMD.CopyTo(p.MD, 0);
        return a.GetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT);
    }
}
