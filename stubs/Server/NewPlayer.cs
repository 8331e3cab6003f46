// Part of the plain stand-in for the game's servers: a new player, built from the table data.
using System;
using System.Collections.Generic;
using System.IO;

namespace StandInServer
{
    static class NewPlayer
    {
        /// <summary>
        /// Level 1, story 0 (the client then plays the opening story), on the first plain map of MapConfig
        /// (DeployType 0) and with the first level-1 ship of Ship as its main ship, a small purse and a base with
        /// its main buildings (GameService.StartBase) and a commander in office (GameService.StartCommander), the first technologies (GameService.StartTechnology), the day's free jumps. Tables
        /// that are missing leave those parts out.
        /// </summary>
        public static PlayerRecord Make(string resources, ulong accountId, uint guid, string name, byte head)
        {
            var p = new PlayerRecord { AccountId = accountId, Guid = guid, Name = name, HeadId = head, CreateTime = Servers.Now() };
            foreach (string[] row in Rows(resources, "MapConfig"))
                if (row.Length > 1 && row[1] == "0") { p.MapId = short.Parse(row[0]); break; }
            foreach (string[] row in Rows(resources, "Ship"))
                if (int.Parse(row[0]) % 100 == 1)
                {
                    p.MainShip = ((long)guid << 32) | ++p.GuidSerial;
                    p.Ships.Add(new ShipRecord { Guid = p.MainShip, Type = uint.Parse(row[0]) });
                    break;
                }
            GameService.StartBag(resources, p);
            p.Money = 2000; p.Ore = 1000; p.Token = 100;
            foreach (string[] row in Rows(resources, "GameConfigInfo"))
            {
                if (row[0] == ((int)Logic.GameConfigKeys.eMaxPhysical).ToString()) p.Physical = p.PhysicalMax = uint.Parse(row[1]);
                // The day's free jumps come with the new player (later days' refill: GameService.Jump).
                if (row[0] == ((int)Logic.GameConfigKeys.MaxTransmitCount).ToString()) { p.TransmitCount = byte.Parse(row[1]); p.TransmitTime = (uint)GameService.DayCount(); }
            }
            GameService.StartBase(resources, p);
            GameService.StartMagic(resources, p);
            GameService.StartCommander(resources, p);
            GameService.StartTechnology(resources, p);
            return p;
        }

        /// <summary>Rows of English/Table/FOLDER/NAME.txt (tab-separated, CRLF, first line and '#' lines skipped), by id; none where there is no such table.</summary>
        internal static IEnumerable<string[]> Rows(string resources, string name, string folder = "Share")
        {
            string path = Path.Combine(resources, "English", "Table", folder, name + ".txt");
            if (!File.Exists(path)) return new string[0][];
            var rows = new List<string[]>();
            string[] lines = File.ReadAllText(path).Split(new[] { "\r\n" }, StringSplitOptions.None);
            for (int i = 1; i < lines.Length; i++)
                if (lines[i].Length > 0 && !lines[i].StartsWith("#")) rows.Add(lines[i].Split('\t'));
            rows.Sort((a, b) => int.Parse(a[0]).CompareTo(int.Parse(b[0])));
            return rows;
        }
    }
}
