// Part of the plain stand-in for the game's servers: settings, start and stop, and the game's TCP framing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace StandInServer
{
    /// <summary>Where the servers listen and keep their data. A port of 0 picks a free one.</summary>
    public class Settings
    {
        public int WebPort, BillingPort, GamePort;
        /// <summary>Folder for accounts.json and players.json; null keeps everything in memory only.</summary>
        public string DataPath;
        /// <summary>Folder of the static web files; default the www folder beside the binaries.</summary>
        public string WwwPath = Path.Combine(AppContext.BaseDirectory, "www");
        /// <summary>The Resources folder holding the tables; default Assets/Resources beside the binaries.</summary>
        public string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
        /// <summary>Text of ServerCloseNotice.txt (shown at login); null serves none.</summary>
        public string CloseNotice;
        /// <summary>The seed of every fight (BattleDataPacket.mRandSeed), so that a fight's outcome does not vary run to
        /// run; 0 (the default) draws a new one for each fight.</summary>
        public uint BattleSeed;

        /// <summary>
        /// Reads GAME_WEB_PORT, GAME_BILLING_PORT, GAME_SERVER_PORT, GAME_SERVER_DATA, GAME_SERVER_WWW,
        /// GAME_RESOURCES_PATH and GAME_CLOSE_NOTICE, then arguments of the form --web-port N, --billing-port N,
        /// --game-port N, --data DIR, --www DIR, --resources DIR, --close-notice TEXT.
        /// </summary>
        public static Settings From(string[] args, int defaultWeb, int defaultBilling, int defaultGame, string defaultData)
        {
            var v = new Dictionary<string, string>();
            string[][] names = { new[] { "GAME_WEB_PORT", "web-port" }, new[] { "GAME_BILLING_PORT", "billing-port" },
                new[] { "GAME_SERVER_PORT", "game-port" }, new[] { "GAME_SERVER_DATA", "data" }, new[] { "GAME_SERVER_WWW", "www" },
                new[] { "GAME_RESOURCES_PATH", "resources" }, new[] { "GAME_CLOSE_NOTICE", "close-notice" } };
            foreach (var n in names)
            {
                string e = Environment.GetEnvironmentVariable(n[0]);
                if (!string.IsNullOrEmpty(e)) v[n[1]] = e;
            }
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (!args[i].StartsWith("--")) throw new ArgumentException("unknown argument " + args[i]);
                v[args[i].Substring(2)] = args[i + 1];
            }
            var s = new Settings();
            string x;
            s.WebPort = v.TryGetValue("web-port", out x) ? int.Parse(x) : defaultWeb;
            s.BillingPort = v.TryGetValue("billing-port", out x) ? int.Parse(x) : defaultBilling;
            s.GamePort = v.TryGetValue("game-port", out x) ? int.Parse(x) : defaultGame;
            s.DataPath = v.TryGetValue("data", out x) ? x : defaultData;
            if (v.TryGetValue("www", out x)) s.WwwPath = x;
            if (v.TryGetValue("resources", out x)) s.ResourcesPath = x;
            if (v.TryGetValue("close-notice", out x)) s.CloseNotice = x;
            return s;
        }
    }

    /// <summary>
    /// The three servers on 127.0.0.1: web files, billing and game. Start binds them (the ports chosen are
    /// then in WebPort, BillingPort, GamePort), Stop closes them. State is shared under one lock.
    /// </summary>
    public class Servers : IDisposable
    {
        public const string Host = "127.0.0.1";
        public readonly Settings Settings;
        public int WebPort, BillingPort, GamePort;
        /// <summary>The game's base web address (GameConfig.URL) for these servers.</summary>
        public string Url { get { return "http://" + Host + ":" + WebPort + "/"; } }

        public readonly object Sync = new object();
        /// <summary>Accounts and players, for a look from tests; change them only under Sync.</summary>
        public Store Store;
        internal Billing Billing;
        internal GameService Game;
        WebFiles mWeb;
        readonly List<TcpListener> mListeners = new List<TcpListener>();
        volatile bool mStopped;

        public Servers(Settings settings)
        {
            Settings = settings ?? new Settings();
        }

        public void Start()
        {
            Store = Store.Load(Settings.DataPath);
            Billing = new Billing(this);
            Game = new GameService(this);
            BillingPort = Listen(Settings.BillingPort, 6, Billing.Handle);
            GamePort = Listen(Settings.GamePort, 19, Game.Handle);
            mWeb = new WebFiles(this);
            WebPort = Listen(Settings.WebPort, 0, null);
        }

        public void Stop()
        {
            mStopped = true;
            foreach (var l in mListeners) l.Stop();
            mListeners.Clear();
        }

        public void Dispose() { Stop(); }

        /// <summary>headSize 0 is the web server; otherwise the client's header length on that port.</summary>
        int Listen(int port, int headSize, Func<Wire, byte[]> handle)
        {
            var l = new TcpListener(IPAddress.Loopback, port);
            l.Start();
            mListeners.Add(l);
            new Thread(() =>
            {
                while (!mStopped)
                {
                    TcpClient c;
                    try { c = l.AcceptTcpClient(); }
                    catch (Exception) { return; }
                    Task.Run(() =>
                    {
                        using (c)
                        {
                            try
                            {
                                if (headSize == 0) mWeb.Serve(c.GetStream());
                                else Serve(c.GetStream(), headSize, handle);
                            }
                            catch (IOException) { }
                            catch (Exception e) { Console.Error.WriteLine("server: " + e); }
                        }
                    });
                }
            }) { IsBackground = true, Name = "Listen" + port }.Start();
            return ((IPEndPoint)l.LocalEndpoint).Port;
        }

        /// <summary>
        /// Reads the client's frames (BillingSession/GameSession.FillSend: short id, int body length, for the
        /// game also guid, session id, message number and time) and answers each with one frame.
        /// </summary>
        void Serve(NetworkStream stream, int headSize, Func<Wire, byte[]> handle)
        {
            byte[] head = new byte[headSize];
            while (ReadFull(stream, head, headSize))
            {
                int length = BitConverter.ToInt32(head, 2);
                byte[] body = new byte[length];
                if (length < 0 || length >= Session.BufferSize || !ReadFull(stream, body, length)) return;
                var w = new Wire(BitConverter.ToInt16(head, 0), body, length);
                if (headSize == 19)
                {
                    w.Guid = BitConverter.ToUInt32(head, 6);
                    w.SessionId = BitConverter.ToUInt32(head, 10);
                    w.Num = head[14];
                    w.Time = BitConverter.ToUInt32(head, 15);
                }
                byte[] reply;
                lock (Sync) reply = handle(w);
                stream.Write(reply, 0, reply.Length);
            }
        }

        static bool ReadFull(Stream s, byte[] buf, int n)
        {
            for (int got = 0; got < n; )
            {
                int r = s.Read(buf, got, n - got);
                if (r <= 0) return false;
                got += r;
            }
            return true;
        }

        /// <summary>Seconds the servers' clock runs ahead of the machine's; 0 unless a test moves it (to a scheduled activity).</summary>
        public static long ClockOffset;

        /// <summary>Seconds since 1970, as the game's server time.</summary>
        internal static uint Now() { return (uint)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ClockOffset); }
    }
}
