// Part of the plain stand-in for the game's servers: the console program.
using System;
using System.Threading;

namespace StandInServer
{
    static class Program
    {
        /// <summary>
        /// Starts the servers (settings: see Settings.From; ports default to 8700 web, 8701 billing, 8702 game,
        /// the data folder to data/server under the current directory) and runs until Ctrl+C or SIGTERM.
        /// </summary>
        static int Main(string[] args)
        {
            var servers = new Servers(Settings.From(args, 8700, 8701, 8702, System.IO.Path.Combine("data", "server")));
            servers.Start();
            Console.WriteLine("web " + servers.Url + " billing " + Servers.Host + ":" + servers.BillingPort
                + " game " + Servers.Host + ":" + servers.GamePort + " data " + System.IO.Path.GetFullPath(servers.Settings.DataPath));
            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            done.WaitOne();
            servers.Stop();
            return 0;
        }
    }
}
