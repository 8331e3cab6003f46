// Part of the plain stand-in for the game's servers: the game server's lottery (CGLotter, the draws of LotteryDrawUI).
using System;
using System.Collections.Generic;
using System.Linq;
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        void RegisterLottery()
        {
            mHandlers[MsgDef.CGLotter] = Lotter;
        }

        /// <summary>
        /// CGLotter.ToBuffer: type (LotterMsgType: the money or the token tier, one draw or ten), client time. The client
        /// has paid (CULOGIC_LOTTER through TokenExCommand.UseMoney, which sends nothing; a free draw costs nothing),
        /// drawn with its seeded random and granted (LotteryDrawUIOpenPoorUgly / LotteryDrawUIOpenRichHandsome
        /// PreOpenOnce, PreOpenMuti); the record follows it: the draw is made again from the record's seed of that kind as
        /// the client makes it, the price is taken and the awards granted, and a single draw keeps the tier's counts as
        /// the client keeps them: free by the tier's timer (and, for the money tier, the day's free count), it costs
        /// nothing and sets the free time, the day's count and the free round; it counts towards the fixed award, or
        /// clears that count when it was the fixed award. The price is taken as TokenExCommand.UseMoney takes it (Spend: a
        /// shortfall of alloy in tokens); one the record cannot pay even so keeps nothing but the seed. GCLotter answers (no body).
        /// </summary>
        void Lotter(Wire w, PlayerRecord p)
        {
            var type = (LotterMsgType)w.PopByte();
            uint time = w.PopUInt();
            bool rich = type == LotterMsgType.LotterRichOnce || type == LotterMsgType.LotterRichMuti;
            bool muti = type == LotterMsgType.LotterPoorMuti || type == LotterMsgType.LotterRichMuti;
            string[] kind = Row("LotterType", (int)(rich ? LotterType.ELT_RICH_HANDSOME : LotterType.ELT_POOR_UGLY));
            w.Msg(MsgDef.GCLotter);
            if (kind == null) return;
            string[] cfg = null;
            for (int i = 8; i < 28 && cfg == null; i += 2)
                if (int.Parse(kind[i + 1]) >= 0 && p.Level <= int.Parse(kind[i])) cfg = Row("LotterConfig", int.Parse(kind[i + 1]));
            if (cfg == null) return;

            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            var seed = muti ? (rich ? RandomSeedType.eRST_TOKEN_LOTTER_MUTI : RandomSeedType.eRST_MONEY_LOTTER_MUTI)
                            : (rich ? RandomSeedType.eRST_TOKEN_LOTTER_ONCE : RandomSeedType.eRST_MONEY_LOTTER_ONCE);
            var rand = new GenRand();
            rand.SRand(p.RandSeeds[(int)seed]);
            Func<int, int, int> roll = (from, to) =>
            {
                int r = rand.GetRand(from, to);
                p.RandSeeds[(int)seed] = (uint)rand.GetRandSeed();
                a.SetPlayerMD(GameMD.MD_RANDOM_SEED_USE_TIME, a.GetPlayerMD(GameMD.MD_RANDOM_SEED_USE_TIME) + 1);
                return r;
            };
            var pools = new List<uint>();
            CurrencyType costType = (CurrencyType)int.Parse(kind[6]);
            int cost = int.Parse(kind[7]);
            if (muti)
            {
                if (int.Parse(cfg[5]) > 1) pools.Add(uint.Parse(cfg[5]));
                for (int i = pools.Count; i < int.Parse(cfg[4]); ++i) pools.Add(LotterPool(cfg, roll));
            }
            else
            {
                MDInfo freeMd = rich ? GameMD.MD_LOTTER_RICH_FREE_SECT : GameMD.MD_LOTTER_POOR_FREE_SECT;
                MDInfo lastMd = rich ? GameMD.MD_LOTTER_RICH_LAST_TIME : GameMD.MD_LOTTER_POOR_LAST_TIME;
                MDInfo gatherMd = rich ? GameMD.MD_LOTTER_RICH_TOGATHER : GameMD.MD_LOTTER_POOR_TOGATHER;
                int free = a.GetPlayerMD(freeMd), gather = a.GetPlayerMD(gatherMd);
                uint last = (uint)a.GetPlayerMD(lastMd), first = (uint)int.Parse(cfg[1]), fix = (uint)int.Parse(cfg[3]);
                uint pool = free == 0 && last == 0 ? first : 0;
                bool gathered = false;
                if (pool == 0 || pool == uint.MaxValue)
                {
                    pool = gather >= (uint)int.Parse(cfg[2]) - 1 ? fix : 0;
                    gathered = pool != 0 && pool != uint.MaxValue;
                    if (!gathered) pool = LotterPool(cfg, roll);
                }
                pools.Add(pool);

                // The free draw (IsFreeLotter): the round's time gap has passed since the last free draw, and for the
                // money tier fewer than the day's free draws were made since the day's reset hour.
                string[] gaps = kind[3].Split('|');
                int round = Math.Max(0, Math.Min(free, gaps.Length - 1));
                int gap = int.Parse(gaps[round]);
                costType = (CurrencyType)int.Parse(kind[4].Split('|')[round]);
                cost = int.Parse(kind[5].Split('|')[round]);
                int today = 0;
                if (!rich)
                {
                    DateTime now = DateTimeOffset.FromUnixTimeSeconds(time).ToLocalTime().DateTime;
                    DateTime reset = now.Date.AddHours(Config(GameConfigKeys.LotterDayClearTime));
                    if (now < reset) reset = reset.AddDays(-1);
                    today = DateTimeOffset.FromUnixTimeSeconds(last).ToLocalTime().DateTime < reset ? 0 : a.GetPlayerMD(GameMD.MD_LOTTER_POOR_TODAY_TIMES);
                }
                if ((rich || today < int.Parse(kind[2])) && last <= time && time - last >= gap)
                {
                    cost = 0;
                    if (!rich) a.SetPlayerMD(GameMD.MD_LOTTER_POOR_TODAY_TIMES, today + 1);
                    a.SetPlayerMD(lastMd, time);
                    if (free <= int.Parse(cfg[4])) a.SetPlayerMD(freeMd, free + 1);
                }
                a.SetPlayerMD(gatherMd, gathered ? 0 : gather + 1);
            }
            // The price is taken as Spend takes it (a shortfall the client made up with tokens, in tokens), where the
            // record can pay it (CanSpend).
            if (!CanSpend(p, costType, cost))
            {
                Console.Error.WriteLine("game: lottery draw of player " + p.Guid + " costs " + cost + " " + costType + ", more than the record holds with its tokens: not kept");
                LotterAwards(new PlayerRecord(), pools, roll);
                return;
            }
            Spend(p, costType, cost);
            // From here the draws count on the record's own MD, where a commander the awards make also counts its draws.
            a.mMD.CopyTo(p.MD, 0);
            a.mMD = p.MD;
            LotterAwards(p, pools, roll);
            Store.Save();
        }

        /// <summary>A LotterConfig row's pool for a roll up to the sum of its weights (LotterConfigField.GetAwardRandomPool); 0 where none.</summary>
        static uint LotterPool(string[] cfg, Func<int, int, int> roll)
        {
            int all = 0, at = 0;
            for (int i = 7; i < 13; i += 2)
                if (int.Parse(cfg[i]) != -1 && int.Parse(cfg[i + 1]) > 0) all += int.Parse(cfg[i + 1]);
            int r = roll(0, all);
            for (int i = 7; i < 13; i += 2)
            {
                if (int.Parse(cfg[i]) == -1 || int.Parse(cfg[i + 1]) <= 0) continue;
                at += int.Parse(cfg[i + 1]);
                if (at >= r) return uint.Parse(cfg[i]);
            }
            return 0;
        }

        /// <summary>
        /// Grants one award of each pool as PlayerInterface.AddAwardPool draws them: a random pool after the first is
        /// swapped to the front, then each pool gives its award (PlayerInterface.GetAwardField: a pool of pools picks
        /// a pool first; a static pool its first award, a random one by weight). Currencies, items and equipment are
        /// granted, a commander card's commander as CardCommander makes it. The commander cap's search for another award
        /// (a card beyond the draw's cap) is not repeated: the shipped pools hold a card only in the alloy draw's first
        /// award, a single draw.
        /// </summary>
        void LotterAwards(PlayerRecord p, List<uint> pools, Func<int, int, int> roll)
        {
            if (pools.Count > 1)
            {
                int swap = roll(1, pools.Count - 1);
                uint first = pools[0];
                pools[0] = pools[swap];
                pools[swap] = first;
            }
            foreach (uint id in pools)
            {
                string[] pool = id == 0 || id == uint.MaxValue ? null : Row("AwardPool", (int)id);
                if (pool != null && pool[1] == ((int)AwardPoolType.AwardPool).ToString())
                    pool = Row("AwardPool", AwardOfPool(pool, roll(0, PoolWeights(pool).Values.Sum())));
                if (pool == null || pool[1] == ((int)AwardPoolType.AwardPool).ToString()) continue;
                int award = pool[1] == ((int)AwardPoolType.AwardStatic).ToString()
                    ? int.Parse(pool[2].Split('|')[0]) : AwardOfPool(pool, roll(0, PoolWeights(pool).Values.Sum()));
                GiveAward(p, Row("AwardInfo", award));
            }
        }

        /// <summary>An AwardInfo row on the record: currency, equipment, or an item (a commander card's commander).</summary>
        void GiveAward(PlayerRecord p, string[] info)
        {
            if (info == null) return;
            uint what = uint.Parse(info[2]), num = uint.Parse(info[3]);
            if (info[1] == "0") AddCurrency(p, (CurrencyType)what, (int)num);
            else if (info[1] == "1")
                NewEquip(p, Row("Equip", what));
            else if (info[1] == "2" && !CardCommander(p, what)) AddItem(p, what, num);
        }

        /// <summary>
        /// A commander card (an Item row relying on a commander, RelyType 1) adds its commander as PlayerInterface.AddAwardPool
        /// does: while MD_FIRST_GET_COMMANDER is 0 the commander made (RollCommander) takes the place of the first one
        /// (CommanderOpeater.ReplaceCommander: its GUID, office and what was spent on it stay) and the flag is set; after
        /// that it joins with the next GUID, up to 10 commanders. False where none was made: the card is then an item.
        /// </summary>
        bool CardCommander(PlayerRecord p, uint item)
        {
            string[] row = Row("Item", item);
            if (row == null || row[10] != ((int)DataLogicDefine.ItemRelyType.RelyCommander).ToString()) return false;
            PlayerBaseArchive a = Archive(p);
            bool first = a.GetPlayerMD(GameMD.MD_FIRST_GET_COMMANDER) == 0;
            if (!first && p.Commanders.Count >= 10) return false;
            CommanderArchive made = RollCommander(p, uint.Parse(row[11]));
            if (first && p.Commanders.Count == 0) return false;
            if (first)
            {
                CommanderArchive c = p.Commanders[0];
                made.muCommanderGUID = c.muCommanderGUID; made.muWorld = c.muWorld; made.mParam = c.mParam; made.mIndex = c.mIndex;
                made.mEyeLock = c.mEyeLock; made.mCostItem = c.mCostItem; made.mCostMoney = c.mCostMoney;
                made.mGrowFullItemID = c.mGrowFullItemID; made.mGrowFUllItemCnt = c.mGrowFUllItemCnt;
                p.Commanders[0] = made;
                a = Archive(p);
                a.SetPlayerMD(GameMD.MD_FIRST_GET_COMMANDER, 1);
                a.mMD.CopyTo(p.MD, 0);
            }
            else
            {
                made.muCommanderGUID.Value = NextGuid(p);
                p.Commanders.Add(made);
            }
            HandBook(p, Row("Commander", made.muCommanderType));
            return true;
        }

        /// <summary>An AwardPool row's awards and weights as AwardPoolField.Parse reads them (no weights or one: 1 each).</summary>
        static SortedList<int, int> PoolWeights(string[] pool)
        {
            string[] ids = pool[2].Split('|'), rands = pool[3].Split('|');
            var list = new SortedList<int, int>();
            for (int i = 0; i < ids.Length; i++)
                if (int.Parse(ids[i]) > 0) list.Add(i, rands.Length <= 1 ? 1 : int.Parse(rands[i]));
            return list;
        }

        /// <summary>The award of a pool for a roll (AwardPoolField.GetAwardID): the first whose running weight reaches it; 0 where none.</summary>
        static int AwardOfPool(string[] pool, int r)
        {
            string[] ids = pool[2].Split('|');
            int at = 0;
            foreach (KeyValuePair<int, int> e in PoolWeights(pool))
            {
                at += e.Value;
                if (at >= r) return int.Parse(ids[e.Key]);
            }
            return 0;
        }
    }
}
