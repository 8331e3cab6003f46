// Part of the plain stand-in for the game's servers: the game server's handlers for technology and troop strengthening.
using System;
using System.Collections.Generic;

namespace StandInServer
{
    /// <summary>A troop type's strengthen levels, as TroopStrengthenArchive.Read reads them (one per attribute).</summary>
    public class StrengthenRecord
    {
        public uint Troop;
        public ushort[] Levels = new ushort[4];
    }

    /// <summary>
    /// The client researches and strengthens itself (TechCenterDelegate, TroopStrengthenMgr) and tells the server;
    /// these keep the player's record in step: levels and what they cost.
    /// </summary>
    partial class GameService
    {
        void RegisterTech()
        {
            mHandlers[MsgDef.CGTroopStrengthen] = TroopStrengthen;
            mHandlers[MsgDef.CGTechQuikLvUp] = TechQuickLvUp;
        }

        /// <summary>
        /// The row of research r (other produce: null): the TechOpen row, or the TechLevelUp row of the level the
        /// research starts from (id * 100 + level).
        /// </summary>
        string[] TechRow(ProduceRecord r)
        {
            return r.Type == (ushort)BuildFunCtrlEnum.TechOpen ? Row("TechOpen", (int)r.DataType)
                : r.Type == (ushort)BuildFunCtrlEnum.TechLvUp ? Row("TechLevelUp", (int)(r.DataType * 100 + r.Data - 1)) : null;
        }

        /// <summary>
        /// BP(TechOpen) or BP(TechLvUp) has started research r: its cost is paid, it ends its row's NeedTime, less the
        /// building's produce gain (TechCenterDelegate), later.
        /// </summary>
        void StartTech(PlayerRecord p, ProduceRecord r)
        {
            string[] row = TechRow(r);
            if (row == null) return;
            PayTech(p, r, -1);
            r.FinishTime = r.Time + Gained(uint.Parse(row[r.Type == (ushort)BuildFunCtrlEnum.TechOpen ? 11 : 5]), ProduceGain(p, r));
        }

        /// <summary>
        /// The cost of research r paid (sign -1: Money1-3 as PayCosts takes them, as DealTechOpen/DealTechLvUp pay through
        /// CurrencyExProxy.UseCurrency), or given back by a cancel (sign 1, DealTechCenterCancel): its row's Money1-3 and
        /// items (TechOpen's ItemType1, ItemNum1, ItemType2, ItemNum2; TechLevelUp's item and count).
        /// </summary>
        void PayTech(PlayerRecord p, ProduceRecord r, int sign)
        {
            string[] row = TechRow(r);
            if (row == null) return;
            PayCosts(p, TechCost(r), sign);
            for (int i = r.Type == (ushort)BuildFunCtrlEnum.TechOpen ? 4 : 6; i < 8; i += 2)
                if (row[i] != "0") AddCount(p.Items, uint.Parse(row[i]), sign * int.Parse(row[i + 1]));
        }

        /// <summary>The Money1-3 of research r's row (none without a row), as DealTechOpen/DealTechLvUp bill them.</summary>
        Dictionary<CurrencyType, int> TechCost(ProduceRecord r)
        {
            string[] row = TechRow(r);
            var cost = new Dictionary<CurrencyType, int>();
            for (int i = 0; row != null && i < 3; i++)
                cost[(CurrencyType)((int)CurrencyType.MONEY + i)] = int.Parse(row[1 + i]);
            return cost;
        }

        /// <summary>
        /// BP(SpeedUp) of research r at time: the time left is paid in tokens, as the speed-up dialog prices it
        /// (CurrencyExProxy.GetCurrencyExCount of TIME); false, and nothing paid, where the record holds fewer.
        /// </summary>
        bool SpeedUpTech(PlayerRecord p, ProduceRecord r, uint time)
        {
            return r.FinishTime <= time || Pay(p, CurrencyType.TOKEN, (uint)Tokens((int)(r.FinishTime - time)));
        }

        /// <summary>
        /// The finish time SCRetEnter carries for produce r: for research the seconds left, which the client counts
        /// down from the enter (TechCenterDelegate.GetTechCenterProduceRemainTime); for the rest its finish time.
        /// </summary>
        static uint FinishOf(ProduceRecord r)
        {
            if (r.Type != (ushort)BuildFunCtrlEnum.TechLvUp && r.Type != (ushort)BuildFunCtrlEnum.TechOpen) return r.FinishTime;
            return r.FinishTime > Servers.Now() ? r.FinishTime - Servers.Now() : 0;
        }

        /// <summary>The tokens seconds of time cost (the Currency row of TIME: Unit seconds for ExUnit tokens, rounded up).</summary>
        int Tokens(int seconds)
        {
            string[] time = Row("Currency", (int)CurrencyType.TIME);
            return time == null ? 0 : (int)Math.Ceiling(seconds * double.Parse(time[3]) / double.Parse(time[2]));
        }

        /// <summary>
        /// CGTechQuikLvUp.ToBuffer: building guid, technology id, levels. TechCenterDelegate.DealTechQuickUp: the
        /// technology gains the levels at once, each level's row costing its Money1-3, its item and its research time in
        /// tokens (GetTechQuickLevelUpCost, the Currency row of TIME). Each currency is summed over the levels and paid
        /// once, as Spend takes it (CurrencyExProxy.UseCurrency of the summed cost).
        /// </summary>
        void TechQuickLvUp(Wire w, PlayerRecord p)
        {
            w.PopULong();
            uint tech = w.PopUInt(), num = w.PopUInt();
            CountRecord t = p.Technologies.Find(x => x.Id == tech);
            if (t == null) return;
            var bill = new Dictionary<CurrencyType, int> { { CurrencyType.TOKEN, 0 }, { CurrencyType.MONEY, 0 }, { CurrencyType.ORE, 0 }, { CurrencyType.SENIORORE, 0 } };
            var items = new List<string[]>();
            for (uint lv = t.Num; lv < t.Num + num; lv++)
            {
                string[] row = Row("TechLevelUp", (int)(tech * 100 + lv));
                if (row == null) break;
                if (row[8] == "1") continue;
                for (int i = 0; i < 3; i++)
                    bill[(CurrencyType)((int)CurrencyType.MONEY + i)] += int.Parse(row[1 + i]);
                bill[CurrencyType.TOKEN] += Tokens(int.Parse(row[5]));
                if (row[6] != "0") items.Add(row);
            }
            if (!PayCosts(p, bill, -1)) return;
            foreach (string[] row in items) AddCount(p.Items, uint.Parse(row[6]), -int.Parse(row[7]));
            t.Num += num;
            Store.Save();
        }

        /// <summary>
        /// CGTroopStrengthen.ToBuffer: troop type, attribute index. TroopStrengthenLvUpUI.ProcClickOk: the attribute
        /// gains a level; the TroopStrengthenCost row of that level names, for the troop type, the currency paid and
        /// the items used, the items short paid in tokens (TroopStrengthenMgr.GetItemToToken); the currency is taken as
        /// Spend takes it (ProcClickOk pays through CurrencyExProxy.UseCurrency).
        /// </summary>
        void TroopStrengthen(Wire w, PlayerRecord p)
        {
            uint troop = w.PopUInt();
            int idx = w.PopByte();
            StrengthenRecord s = p.TroopStrengthen.Find(x => x.Troop == troop) ?? new StrengthenRecord { Troop = troop };
            string[] row = Row("TroopStrengthenCost", s.Levels[idx] + 1);
            for (int g = 1; row != null && g + 2 < row.Length; g += 3)
            {
                if (row[g] != troop.ToString()) continue;
                string[] cost = row[g + 1].Split('|'), items = row[g + 2].Split('|');
                uint item = uint.Parse(items[3 * idx]), need = uint.Parse(items[3 * idx + 1]);
                CountRecord held = p.Items.Find(x => x.Id == item);
                uint used = Math.Min(need, held == null ? 0 : held.Num);
                var bill = new Dictionary<CurrencyType, int> { { CurrencyType.TOKEN, (int)((need - used) * uint.Parse(items[3 * idx + 2])) } };
                AddCosts(bill, cost[2 * idx], cost[2 * idx + 1], 1);
                if (!PayCosts(p, bill, -1)) return;
                if (held != null) AddCount(p.Items, item, -(int)used);
                break;
            }
            if (!p.TroopStrengthen.Contains(s)) p.TroopStrengthen.Add(s);
            s.Levels[idx]++;
            Store.Save();
        }

        /// <summary>The strengthen section of SCRetPlayerData (elArchTroopStrengthen), as TroopStrengthenArchive.Read reads it.</summary>
        internal static void WriteStrengthen(Wire s, PlayerRecord p)
        {
            s.PushSendBuffer((ushort)p.TroopStrengthen.Count);
            foreach (StrengthenRecord r in p.TroopStrengthen)
            {
                s.PushSendBuffer(r.Troop);
                foreach (ushort lv in r.Levels) s.PushSendBuffer(lv);
            }
        }
    }
}
