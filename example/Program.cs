// The start's console program: boots the game (Host) and passes a player's commands from standard input.
using System;
using System.Collections.Concurrent;
using System.Threading;

static class Program
{
    /// <summary>
    /// Example [--url http://127.0.0.1:PORT/] [--data FOLDER]: the stand-in servers' web address (else GAME_URL, else
    /// http://127.0.0.1:8700/) and the game's data folder (else GAME_DATA_PATH, else GameData under the current
    /// directory). With piped input the commands run one after another and frames run only as they ask; typed at a
    /// terminal, the game keeps running between commands. The end of input quits.
    /// </summary>
    static int Main(string[] args)
    {
        string url = Environment.GetEnvironmentVariable("GAME_URL");
        string data = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--url" && i + 1 < args.Length) url = args[++i];
            else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--help" || args[i] == "-h") { Console.WriteLine("Example [--url http://127.0.0.1:<port>/] [--data <folder>]\n" + Host.Help); return 0; }
            else { Console.Error.WriteLine("unknown argument " + args[i]); return 2; }
        }

        Host.Boot(url, data);

        bool interactive = !Console.IsInputRedirected;
        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string l;
            while ((l = Console.ReadLine()) != null) lines.Add(l);
            lines.CompleteAdding();
        }) { IsBackground = true, Name = "stdin" };
        reader.Start();

        if (interactive) Console.WriteLine("Type commands (help lists them).");
        while (Host.Running)
        {
            string line;
            if (interactive)
            {
                // The game keeps running while the player types.
                if (!lines.TryTake(out line, 0))
                {
                    if (lines.IsCompleted) break;
                    Host.Step();
                    continue;
                }
            }
            else if (!lines.TryTake(out line, Timeout.Infinite)) break;

            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (!interactive) Console.WriteLine("> " + line);
            Console.Write(Host.Execute(line));
            Console.Out.Flush();
        }
        Host.Quit();
        Console.Out.Flush();
        // Game threads (network, version check) may still wait on sockets; the process ends here as a player's does.
        Environment.Exit(0);
        return 0;
    }
}
