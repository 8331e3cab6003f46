// Part of the plain stand-in for the game's servers: the game server's limited-time events (CGGambling: the lucky draw
// of GamblingUI; CGEveryDayLottery: the everyday lottery).
using System;
using System.Collections.Generic;

namespace StandInServer
{
    partial class GameService
    {
        void RegisterActivity()
        {
            mHandlers[MsgDef.CGGambling] = Gambling;
            mHandlers[MsgDef.CGEveryDayLottery] = EveryDayLottery;
        }

        /// <summary>
        /// CGGambling.ToBuffer: op (CGGambling.EOpType), client time. The client has drawn or combined and granted
        /// (GamblingLogic); the record follows it. First the event's state rolls over as GamblingLogic.CheckOverTime
        /// does (a new event, by the FunOpenDate end of the player's world, clears the chips and the params; a new day
        /// the free count). A draw (1 free, 2 one, 3 ten; the client takes a paid draw's tokens itself and sends no
        /// currency message, so the row's price comes off here) is made again from the record's common seed as
        /// GetPoolIDs and PlayerInterface.AddAwardPool make it: each of the row's once-only pools not yet drawn, then
        /// the row's pool; a draw the record cannot pay keeps nothing. Combining (4, 5: the row's combining 0, 1) turns all whole batches of the chips into the
        /// target item. No reply.
        /// </summary>
        void Gambling(Wire w, PlayerRecord p)
        {
            var op = (CGGambling.EOpType)w.PopByte();
            uint time = w.PopUInt();
            string[] cfg = Row("Gambling", 1);
            string[] open = null;
            foreach (string[] row in NewPlayer.Rows(mServers.Settings.ResourcesPath, "FunOpenDate"))
                if (row[1] == "1" && row[2] == ((int)FunOpenDateField.FunType.eGambling).ToString()) open = row;
            if (cfg == null || open == null) return;

            PlayerBaseArchive a = Archive(p);
            int day = DayCount(time);
            if (a.GetPlayerMD(GameMD.MD_GAMBLING_OVERTIME) != int.Parse(open[4]))
            {
                p.GamblingMoney1 = p.GamblingMoney2 = 0;
                a.SetPlayerMD(GameMD.MD_GAMBLING_FREECOUNT, 0);
                a.SetPlayerMD(GameMD.MD_GAMBLING_RECORDER, 0);
                a.SetPlayerMD(GameMD.MD_GAMBLING_OVERTIME, int.Parse(open[4]));
                a.SetPlayerMD(GameMD.MD_GAMBLING_DAYCOUNT, day);
            }
            else if (a.GetPlayerMD(GameMD.MD_GAMBLING_DAYCOUNT) != day)
            {
                a.SetPlayerMD(GameMD.MD_GAMBLING_DAYCOUNT, day);
                a.SetPlayerMD(GameMD.MD_GAMBLING_FREECOUNT, 0);
            }

            if (op >= CGGambling.EOpType.eGamblingFree && op <= CGGambling.EOpType.eGamelingTen)
            {
                var rand = new GenRand();
                rand.SRand(p.RandSeeds[(int)RandomSeedType.eRST_COMMEN]);
                Func<int, int, int> roll = (from, to) =>
                {
                    int r = rand.GetRand(from, to);
                    p.RandSeeds[(int)RandomSeedType.eRST_COMMEN] = (uint)rand.GetRandSeed();
                    a.SetPlayerMD(GameMD.MD_RANDOM_SEED_USE_TIME, a.GetPlayerMD(GameMD.MD_RANDOM_SEED_USE_TIME) + 1);
                    return r;
                };
                int num = op == CGGambling.EOpType.eGamelingTen ? 10 : 1;
                if (op != CGGambling.EOpType.eGamblingFree && !CanSpend(p, CurrencyType.TOKEN, int.Parse(cfg[num == 10 ? 3 : 2])))
                {
                    Console.Error.WriteLine("game: gambling draw of player " + p.Guid + " costs more tokens than the record holds: not kept");
                    return;
                }
                string[] once = cfg[4].Split('|');
                var left = new List<int>();
                for (int i = 0; i < once.Length; i++)
                    if (a.GetPlayerParam(GameMD.MD_GAMBLING_RECORDER.mIndex, GameMD.MD_GAMBLING_RECORDER.mStart + i, 1) == 0) left.Add(i);
                var pools = new List<uint>();
                while (left.Count > 0 && pools.Count < num)
                {
                    int at = left[roll(0, left.Count - 1)];
                    left.Remove(at);
                    a.SetPlayerParam(GameMD.MD_GAMBLING_RECORDER.mIndex, GameMD.MD_GAMBLING_RECORDER.mStart + at, 1, 1);
                    pools.Add(uint.Parse(once[at]));
                }
                while (pools.Count < num) pools.Add(uint.Parse(cfg[5]));
                if (op != CGGambling.EOpType.eGamblingFree) AddCurrency(p, CurrencyType.TOKEN, -int.Parse(cfg[num == 10 ? 3 : 2]));
                LotterAwards(p, pools, roll);
                if (op == CGGambling.EOpType.eGamblingFree)
                    a.SetPlayerMD(GameMD.MD_GAMBLING_FREECOUNT, a.GetPlayerMD(GameMD.MD_GAMBLING_FREECOUNT) + 1);
            }
            else if (op == CGGambling.EOpType.eCombining1 || op == CGGambling.EOpType.eCombining2)
            {
                string[] comb = Row("GamblingCombining", int.Parse(cfg[6].Split('|')[op - CGGambling.EOpType.eCombining1]));
                var type = (CurrencyType)int.Parse(comb[1]);
                uint need = uint.Parse(comb[2]), batches = CurrencyOf(p, type) / need;
                if (comb[3] != "1" || batches == 0)
                {
                    Console.Error.WriteLine("game: gambling combining " + comb[0] + " of player " + p.Guid + " not kept (" + batches + " batches, target type " + comb[3] + ")");
                    return;
                }
                AddItem(p, uint.Parse(comb[4]), uint.Parse(comb[5]) * batches);
                AddCurrency(p, type, -(int)(need * batches));
            }
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }

        /// <summary>
        /// CGEveryDayLottery.ToBuffer: type (CGEveryDayLottery.CGType), client time, then the table id (free and rank
        /// reward) or the rank list's CRC (rank data). A spin (0): the client has rolled the prize from its lottery seed
        /// (EveryDayLottery_LotteryUI.RandReward) and granted it; the record follows it: a new day first clears the
        /// day's counts (Player.ClearEveryDayLottData), the roll is made again from the record's seed (a prize other
        /// than the one sent keeps nothing), the prize granted, the spin and its points counted and the seed advanced
        /// by the two draws the client makes; no reply. The point reward (2, EveryDayLottery_PointRewardUI): once a day
        /// at GameConfigInfo 209 points, the items of EverydayLotteryPointReward row 1 (troops are not kept). Rank data
        /// (5): GCEveryDayLottery 15 with the ten players of the most points in all (empty entries after the last).
        /// Rank reward (4): the row's currencies and items once, where the player's rank is the row's (1, 2, 3, 4-7,
        /// 8-10; equipment is not kept), GCEveryDayLottery 13 (the client grants it).
        /// </summary>
        void EveryDayLottery(Wire w, PlayerRecord p)
        {
            var type = (CGEveryDayLottery.CGType)w.PopByte();
            uint time = w.PopUInt();
            if (type == CGEveryDayLottery.CGType.CG_EDL_FREE_REWARD)
            {
                int tab = (int)w.PopUInt();
                if (p.EdlTime != 0 && DayCount(p.EdlTime) != DayCount(time))
                {
                    p.EdlCurPoint = p.EdlCostToken = p.EdlTime = 0;
                    p.EdlCount = 0;
                    p.EdlPointReward = 0;
                }
                var rand = new GenRand();
                rand.SRand(p.RandSeeds[(int)RandomSeedType.eRST_EVERYDAYLOTTERY]);
                int r = rand.GetRand(1, 1000), sum = 0, point = 0;
                string[] prize = null;
                foreach (string[] row in NewPlayer.Rows(mServers.Settings.ResourcesPath, "EveryDayLottery"))
                {
                    sum += int.Parse(row[7]);
                    if (sum < r) continue;
                    prize = row;
                    point = rand.GetRand(int.Parse(row[5]), int.Parse(row[6]));
                    break;
                }
                if (prize == null || prize[0] != tab.ToString())
                {
                    Console.Error.WriteLine("game: everyday lottery spin of player " + p.Guid + " sent prize " + tab + ", the seed gives " + (prize == null ? "none" : prize[0]) + ": not kept");
                    return;
                }
                string[] cur = prize[1].Split('|'), item = prize[2].Split('|'), equip = prize[3].Split('|');
                if (int.Parse(cur[0]) >= 0 && int.Parse(cur[1]) > 0) AddCurrency(p, (CurrencyType)int.Parse(cur[0]), int.Parse(cur[1]));
                else if (int.Parse(item[0]) > 0 && int.Parse(item[1]) > 0) AddItem(p, uint.Parse(item[0]), uint.Parse(item[1]));
                else if (int.Parse(equip[0]) > 0)
                    for (int i = 0; i < int.Parse(equip[1]); i++)
                        NewEquip(p, Row("Equip", uint.Parse(equip[0])));
                p.EdlCount++;
                p.EdlCurPoint += (uint)point;
                p.EdlAllPoint += (uint)point;
                p.EdlTime = time;
                p.RandSeeds[(int)RandomSeedType.eRST_EVERYDAYLOTTERY] = (uint)rand.GetRandSeed();
                PlayerBaseArchive a = Archive(p);
                a.SetPlayerMD(GameMD.MD_RANDOM_SEED_USE_TIME, a.GetPlayerMD(GameMD.MD_RANDOM_SEED_USE_TIME) + 2);
                a.mMD.CopyTo(p.MD, 0);
                Store.Save();
            }
            else if (type == CGEveryDayLottery.CGType.CG_EDL_FULL_REWARD)
            {
                string[] row = Row("EverydayLotteryPointReward", 1);
                if (row == null || p.EdlPointReward != 0 || p.EdlCurPoint < uint.Parse(Row("GameConfigInfo", 209)[1]))
                {
                    Console.Error.WriteLine("game: everyday lottery point reward of player " + p.Guid + " not kept (" + p.EdlCurPoint + " points, claimed " + p.EdlPointReward + ")");
                    return;
                }
                for (int i = 1; i <= 4; i++)
                {
                    string[] r = row[i].Split('|');
                    if (r[0] == "1" && int.Parse(r[1]) > 0) AddItem(p, uint.Parse(r[1]), uint.Parse(r[2]));
                }
                p.EdlPointReward = 1;
                Store.Save();
            }
            else if (type == CGEveryDayLottery.CGType.CG_EDL_RANK_DATA)
            {
                w.PopUInt();
                var ranked = new List<PlayerRecord>(Store.Players.FindAll(x => x.EdlAllPoint > 0));
                ranked.Sort((x, y) => y.EdlAllPoint.CompareTo(x.EdlAllPoint));
                w.Msg(MsgDef.GCEveryDayLottery);
                w.PushSendBuffer((byte)CGEveryDayLottery.CGType.GC_EDL_RANK_DATA_SUCC);
                for (int i = 0; i < 10; i++)
                {
                    PlayerRecord x = i < ranked.Count ? ranked[i] : null;
                    w.PushSendBuffer(x == null ? 0u : x.Guid);
                    w.PushSendBuffer((byte)(x == null ? 0 : x.Level));
                    w.PushSendBuffer(0u);
                    w.PushSendBuffer(x == null ? 0u : x.EdlAllPoint);
                    w.PushSendBuffer(x == null ? (byte)0 : x.EdlRankReward);
                    w.PushSendBuffer((byte)0);
                    w.PushSendBuffer(x == null ? "" : x.Name);
                }
            }
            else if (type == CGEveryDayLottery.CGType.CG_EDL_RANK_REWARD)
            {
                int tab = (int)w.PopUInt();
                var ranked = new List<PlayerRecord>(Store.Players.FindAll(x => x.EdlAllPoint > 0));
                ranked.Sort((x, y) => y.EdlAllPoint.CompareTo(x.EdlAllPoint));
                int rank = ranked.IndexOf(p) + 1;
                bool ranks = rank > 0 && (tab <= 3 ? rank == tab : tab == 4 ? rank >= 4 && rank <= 7 : rank >= 8 && rank <= 10);
                string[] row = Row("EveryDayLotteryRankReward", tab);
                if (row == null || !ranks || p.EdlRankReward != 0)
                {
                    Console.Error.WriteLine("game: everyday lottery rank reward " + tab + " of player " + p.Guid + " (rank " + rank + ", claimed " + p.EdlRankReward + ") not kept");
                    return;
                }
                for (int i = 0; i < 2; i++)
                {
                    string[] cur = row[1 + i].Split('|'), item = row[3 + i].Split('|');
                    if (int.Parse(cur[0]) >= 0 && int.Parse(cur[1]) > 0) AddCurrency(p, (CurrencyType)int.Parse(cur[0]), int.Parse(cur[1]));
                    if (int.Parse(item[0]) > 0 && int.Parse(item[1]) > 0) AddItem(p, uint.Parse(item[0]), uint.Parse(item[1]));
                }
                p.EdlRankReward = 1;
                Store.Save();
                w.Msg(MsgDef.GCEveryDayLottery);
                w.PushSendBuffer((byte)CGEveryDayLottery.CGType.GC_EDL_RANK_REWARD_SUCC);
            }
        }
    }
}
