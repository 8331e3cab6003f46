// Part of the plain stand-in for the game's servers: the game server's star research (first exploration, survey, the fights of its events).
using System;
using System.Collections.Generic;
using System.Linq;
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        void RegisterResearch()
        {
            mHandlers[MsgDef.CSStarResearch] = StarResearch;
            mHandlers[MsgDef.CGStarRsPlayerInfo] = StarRsPlayerInfo;
        }

        /// <summary>
        /// CGStarResearch: op (0 first exploration, 1 survey, 2 the day's init), client time, star. The events are
        /// rolled and paid on the client (StarRsIngUIMain); the server keeps the star's first-exploration flag
        /// (MapDeploy FirstFlag, in the record's four flag sections) and repeats the run (StarRsRun), keeping what it
        /// finds; it keeps the day's research counts the client hands out (op 2, no reply) and, as a survey does
        /// (PlayerInterface.ClearStarResearchCount), drops the star's. SCStarResearch TYPE_OPEN / TYPE_RESEARCH.
        /// </summary>
        void StarResearch(Wire w, PlayerRecord p)
        {
            byte op = w.PopByte();
            uint time = w.PopUInt();
            uint star = w.PopUInt();
            if (op == 2)
            {
                StarRsHandOut(p, time);
                Store.Save();
                return;
            }
            if (op == 1) p.StarResearchTimes.Remove(star);
            string[] deploy = Row("MapDeploy", (int)star);
            int flag = deploy == null ? -1 : int.Parse(deploy[10]);
            if (op == 0 && flag >= 0 && flag < 128)
                p.StarFlags[flag / 32] |= 1 << (flag % 32);
            StarRsRun(p, star, op == 0);
            Store.Save();
            w.Msg(MsgDef.SCStarResearch);
            w.PushSendBuffer(op == 0 ? (byte)GCStarResearch.RetType.TYPE_OPEN : (byte)GCStarResearch.RetType.TYPE_RESEARCH);
        }

        /// <summary>
        /// The research counts PlayerInterface.InitSearchStar hands out at the request's time (its reading of the server's
        /// clock and the seed of its draws): a later day's counts start anew from minute StarRsFreshTime; each
        /// StarRsFreshGap minutes since then give one to an explored star (MapDeploy FirstFlag), drawn with the game's random.
        /// </summary>
        void StarRsHandOut(PlayerRecord p, uint time)
        {
            LoadBattleTables();
            DateTime t = GameTool.ConvertTime(time, (sbyte)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours);
            uint minute = (uint)(t.Hour * 60 + t.Minute), fresh = StarResearchCfg.GetEvtFreshTime();
            int day = DayCount(time), index = p.StarTodayIndex;
            if (day > p.StarResearchDay && minute < fresh) minute += 1440;
            else if (day > p.StarResearchDay)
            {
                index = 0;
                p.StarResearchTimes.Clear();
                p.StarResearchDay = day;
            }
            var stars = new List<uint>();
            for (int i = 0; i < 128; ++i)
                if ((p.StarFlags[i / 32] >> i % 32 & 1) != 0 && PlayerInterface.FirstFlags.ContainsKey(i)) stars.Add((uint)PlayerInterface.FirstFlags[i]);
            if (stars.Count == 0) return;
            var rand = new GenRand();
            rand.SRand(time);
            p.StarTodayIndex = (int)((minute - fresh) / StarResearchCfg.GetEvtGaps());
            var archive = new StarResearchArchive { mResearchTimes = p.StarResearchTimes };
            for (int i = index; i < p.StarTodayIndex; ++i)
                archive.AddTimes(stars[rand.GetRand(0, stars.Count - 1)]);
        }

        /// <summary>
        /// A research run as StarRsIngUIMain rolls it, on the record's common seed (PlayerInterface.GetStarRsRandom, 0-100): a
        /// first exploration (Opening) one roll in each of the star's opening pools; a survey (Researching) the four sections
        /// of StarResearchCfg, each a roll against its GameConfig rate and, when it hits, one in the level pool (the first
        /// level above the player's). The roll times a pool's total rate over 100 picks its event; the money and items of an
        /// event are kept, a monster or player event ends the run (its fight follows).
        /// </summary>
        void StarRsRun(PlayerRecord p, uint star, bool first)
        {
            string[] research = Row("StarReSearch", (int)star);
            if (research == null) return;
            string level = "0";
            for (int i = 4; i + 1 < research.Length; i += 2)
                if (uint.Parse(research[i]) > p.Level) { level = research[i + 1]; break; }
            List<string> pools = first ? research[1].Split('|').Where(id => id != "0").ToList() : Enumerable.Repeat(level, 4).ToList();
            Func<int, int, int> draw = Roll(p, RandomSeedType.eRST_COMMEN);
            Func<int> roll = () => draw(0, 100);
            for (int i = 0; i < pools.Count; i++)
            {
                if (!first && roll() > Config(GameConfigKeys.StarRsProSection0 + i)) continue;
                int r = roll(), sum = 0;
                string[] pool = Row("StarReSearchEventPool", int.Parse(pools[i]));
                if (pool == null) continue;
                var rates = new List<int[]>();
                for (int j = 1; j + 1 < pool.Length; j += 2)
                    if (pool[j] != "-1" && int.Parse(pool[j + 1]) > 0) rates.Add(new[] { int.Parse(pool[j]), int.Parse(pool[j + 1]) });
                int pick = r * rates.Sum(x => x[1]) / 100;
                int[] hit = rates.Find(x => (sum += x[1]) > pick);
                string[] evt = hit == null ? null : Row("StarReSearchEvent", hit[0]);
                if (evt == null) continue;
                var type = (StarRsEventType)int.Parse(evt[1]);
                if (type == StarRsEventType.STAR_RSEVT_MONSTER || type == StarRsEventType.STAR_RSEVT_PLAYER) break;
                for (int j = 2; j < 12 && (type == StarRsEventType.STAR_RSEVT_MONEY || type == StarRsEventType.STAR_RSEVT_ITEM); j += 2)
                    if (evt[j] != "-1" && evt[j + 1] != "0")
                    {
                        if (type == StarRsEventType.STAR_RSEVT_MONEY) AddCurrency(p, (CurrencyType)int.Parse(evt[j]), int.Parse(evt[j + 1]));
                        else AddItem(p, uint.Parse(evt[j]), uint.Parse(evt[j + 1]));
                    }
            }
        }

        /// <summary>
        /// CGStarRsPlayerInfo (no fields), a player event of the research -> GCRetStarRsPlauerInfo: the rival met,
        /// the other player made last (guid, name, battle value, level, rank).
        /// </summary>
        void StarRsPlayerInfo(Wire w, PlayerRecord p)
        {
            PlayerRecord q = Store.Players.FindLast(x => x != p);
            if (q == null) return;
            w.Msg(MsgDef.GCRetStarRsPlauerInfo);
            w.PushSendBuffer(q.Guid);
            w.PushSendBuffer(q.Name);
            w.PushSendBuffer(0u);                       // battle value: the server keeps none (the client computes it)
            w.PushSendBuffer((byte)q.Level);
            w.PushSendBuffer((short)-1);
        }

        /// <summary>
        /// CSReqBattle's BT_STARRS tail (star, rival guid; 0xFFFFFFFF a monster event). A monster event fights the
        /// monster deploy of the star's monster event (StarReSearchEvent mMonsterID, in its opening or level pools),
        /// which the client reads its enemy from; a player event fights that player's team from the records at the star.
        /// </summary>
        uint StarRsDeploy(Wire w, PlayerRecord p, BattleDataPacket packet, uint star)
        {
            w.PopUInt();
            PlayerRecord rival = Store.PlayerByGuid(w.PopUInt());
            if (rival != null)
            {
                PvpEnemy(p, packet, rival);
                return star;
            }
            string[] evt = StarRsEvent(star, StarRsEventType.STAR_RSEVT_MONSTER);
            return evt == null ? star : uint.Parse(evt[2]);
        }

        /// <summary>
        /// A won fight against a player met at a star pays the award pool of the star's player event for the player's
        /// level band (the first band above it), as BattleMsgOperator.StarRsHandle adds it: each AwardInfo row's money
        /// or item, times the system rate of 100%.
        /// </summary>
        void StarRsAward(PlayerRecord p, uint star)
        {
            string[] evt = StarRsEvent(star, StarRsEventType.STAR_RSEVT_PLAYER);
            for (int b = 2; evt != null && b + 1 < evt.Length; b += 2)
                if (p.Level < uint.Parse(evt[b]))
                {
                    string[] awardPool = Row("AwardPool", int.Parse(evt[b + 1]));
                    if (awardPool == null) return;
                    foreach (string id in awardPool[2].Split('|'))
                    {
                        string[] award = Row("AwardInfo", int.Parse(id));
                        if (award == null) continue;
                        if (award[1] == "0") AddCurrency(p, (CurrencyType)int.Parse(award[2]), int.Parse(award[3]));
                        else if (award[1] == "2") AddItem(p, uint.Parse(award[2]), uint.Parse(award[3]));
                    }
                    Store.Save();
                    return;
                }
        }

        /// <summary>The first StarReSearchEvent row of the type in the star's opening pools, then its level pools.</summary>
        string[] StarRsEvent(uint star, StarRsEventType type)
        {
            string[] research = Row("StarReSearch", (int)star);
            if (research == null) return null;
            var pools = new List<string>(research[1].Split('|'));
            for (int i = 5; i < research.Length; i += 2) pools.Add(research[i]);
            foreach (string pool in pools)
            {
                string[] rates = Row("StarReSearchEventPool", int.Parse(pool));
                for (int i = 1; rates != null && i + 1 < rates.Length; i += 2)
                {
                    string[] evt = rates[i] == "-1" ? null : Row("StarReSearchEvent", int.Parse(rates[i]));
                    if (evt != null && evt[1] == ((int)type).ToString()) return evt;
                }
            }
            return null;
        }
    }
}
