using System;
using System.IO;
using System.Text;
using StandInServer;
using Xunit.Sdk;

/// <summary>
/// Shared fixture for tests that play the game through the start (example/Host.cs): one set of stand-in servers for
/// the whole test run (in memory, on free loopback ports), a fresh account at Home, commands that fail the test when
/// they miss, and the current player's record on the server.
/// </summary>
public static class Play
{
    static Servers sServers;

    /// <summary>The stand-in servers, started on first use and kept for the test run; every fight gets the same seed, so
    /// that its outcome does not vary run to run.</summary>
    public static Servers Servers
    {
        get
        {
            if (sServers == null)
            {
                sServers = new Servers(new Settings { WebPort = 0, BillingPort = 0, GamePort = 0, DataPath = null, BattleSeed = 42 });
                sServers.Start();
            }
            return sServers;
        }
    }

    /// <summary>The data folder of the current run (Application.persistentDataPath); a new one makes a new account.</summary>
    public static string Data { get; private set; }

    /// <summary>Starts (or starts over) the game with its data in data, up to the login screen.</summary>
    public static void Boot(string data)
    {
        Host.Speed = 4;
        Host.Reset();
        Data = data;
        Host.Boot(Servers.Url, data);
        // The server list comes over the web while the login screen builds; the start button does nothing until it is in
        // (LoginGameState.isRefreshServer). A second sign-in shows the list kept from the first at once, so the label
        // alone does not tell.
        Do("waitstate Login 900", "wait LoginMainUI/StartGameBtn 900");
        WaitServerList();
        Do("waittext ServerLabel Local 900");
    }

    /// <summary>Runs frames until the login screen has the server list from the web (the start button waits for it).</summary>
    public static void WaitServerList()
    {
        for (int i = 0; !LoginGameState.isRefreshServer; i++)
            if (i == 900 || !Host.Step()) throw new XunitException("the server list did not come in 900 frames");
    }

    /// <summary>A new account at Home: new data folder, sign in, the opening story skipped.</summary>
    public static void NewPlayerAtHome()
    {
        Boot(Path.Combine(Path.GetTempPath(), "game_" + Guid.NewGuid().ToString("N")));
        Do("click StartGameBtn", "waitstate Story 900", "wait SkipButtonUI", "click SkipButtonUI", "waitstate Home 900", "wait HomeMainUI 900");
    }

    /// <summary>A new account at Home with the level that earlier fights and missions would have given (on the record,
    /// read at the next sign-in).</summary>
    public static void NewPlayerAtLevel(ushort level)
    {
        NewPlayerAtHome();
        lock (Servers.Sync) Record.Level = level;
        SignInAgain();
    }

    /// <summary>The account of the current data folder signs in again and comes to Home.</summary>
    public static void SignInAgain()
    {
        Boot(Data);
        Do("click StartGameBtn", "waitstate Home 900", "wait HomeMainUI 900");
    }

    /// <summary>Runs the commands (Host.Help) and returns what they report; a command that misses fails the test.</summary>
    public static string Do(params string[] commands)
    {
        StringBuilder all = new StringBuilder();
        foreach (string c in commands)
        {
            string o = Host.Execute(c);
            all.Append("> ").Append(c).Append('\n').Append(o);
            if (o.Contains("no active object") || o.Contains("not so after") || o.StartsWith("state is ")
                || o.StartsWith("not clickable") || o.Contains("unknown command") || o.Contains("the game has quit"))
                throw new XunitException("command missed:\n" + all);
        }
        return all.ToString();
    }

    /// <summary>The current player's record on the server (read it under Servers.Sync if the game may be writing).</summary>
    public static PlayerRecord Record
    {
        get { lock (Servers.Sync) return Servers.Store.PlayerByGuid(Player.PlayerBase.muGUID); }
    }

    /// <summary>Moves the stand-in server's clock on to the next time of day second (in the server's time zone).</summary>
    public static void MoveServerClockTo(int second)
    {
        DateTime now = DateTime.UtcNow.AddSeconds(StandInServer.Servers.ClockOffset).AddHours(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours);
        DateTime at = now.Date.AddSeconds(second);
        if (at <= now) at = at.AddDays(1);
        StandInServer.Servers.ClockOffset += (long)(at - now).TotalSeconds;
    }
}
