// Part of the plain stand-in for the game's servers: the game server's events (sign-in, awards, missions, rank lists).
using System;
using System.Collections.Generic;
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        /// <summary>
        /// The event requests (registered from the constructor). The client grants its awards itself and then tells the
        /// server; where the record refuses such a claim, Synch puts the client's currencies back in step with the record.
        /// </summary>
        void RegisterEvent()
        {
            mHandlers[MsgDef.CGDailySignin] = DailySignin;
            mHandlers[MsgDef.CGNewServerAward] = NewServerAward;
            mHandlers[MsgDef.CGMission] = Mission;
            mHandlers[MsgDef.CGAchievementAward] = AchievementAward;
            mHandlers[MsgDef.CGReqServerAchievement] = ServerAchievements;
            mHandlers[MsgDef.CGVitality] = Vitality;
            mHandlers[MsgDef.CGLvUpAward] = LvUpAward;
            mHandlers[MsgDef.CGLvUpPhysical] = LvUpPhysical;
            mHandlers[MsgDef.CGRqCommonTopList] = CommonTopList;
            mHandlers[MsgDef.CSAskTopList] = TopList;
            mHandlers[MsgDef.CGDayEnergy] = DayEnergy;
            mHandlers[MsgDef.CGActivityAward] = ActivityAward;
        }

        /// <summary>GameTool.GetDayCount of a time (now where none is given), with the time zone the server sends (PlayerWriter): days since 2013-09-23, from 1.</summary>
        internal static int DayCount() { return DayCount(Servers.Now()); }

        static int DayCount(uint time)
        {
            long zone = (long)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours;
            return (int)((time - (1379894400 - zone * 3600)) / 86400 + 1);
        }

        static PlayerBaseArchive Archive(PlayerRecord p)
        {
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            return a;
        }

        /// <summary>
        /// CGDailySignin (no body). The client has signed in and granted (SigninSlot.OnClick); the record follows it: the
        /// DailySign row of the days signed this month (a new month starts at 0, as SigninUI does) gives its currency
        /// or item (twice where the VIP level reaches the row's), today is the day signed and the month is kept. Where
        /// today is signed already (and no VIP bonus waits, MD_VIP_REWARD: then the last day's plain reward), nothing changes (Synch).
        /// </summary>
        void DailySignin(Wire w, PlayerRecord p)
        {
            PlayerBaseArchive a = Archive(p);
            int today = DayCount(), month = DateTime.Now.Month, bonus = a.GetPlayerParam(GameMD.MD_VIP_REWARD);
            int day = a.GetPlayerParam(GameMD.MD_SIGNIN_MONTH) == month ? a.GetPlayerParam(GameMD.MD_SIGNIN_DAY) : 0;
            if (bonus == 1) day--;
            else if (a.GetPlayerParam(GameMD.MD_SIGNIN_DATE) >= today) { Synch(w, p); return; }
            string[] row = Row("DailySign", day);
            if (row == null) { Synch(w, p); return; }
            int type = int.Parse(row[1]), id = int.Parse(row[2]), n = int.Parse(row[3]), vip = int.Parse(row[6]);
            if (vip > 0 && bonus != 1 && a.GetPlayerParam(GameMD.MD_VIP_LEVEL) >= vip) n *= 2;
            if (type == 0) AddCurrency(p, (CurrencyType)id, n);
            else if (type != 2) AddItem(p, (uint)id, (uint)n);
            a.SetPlayerParam(GameMD.MD_SIGNIN_DATE, (uint)today);
            a.SetPlayerParam(GameMD.MD_SIGNIN_DAY, (uint)(day + 1));
            a.SetPlayerParam(GameMD.MD_SIGNIN_MONTH, (uint)month);
            if (bonus == 1) a.SetPlayerMD(GameMD.MD_VIP_REWARD, 0);
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }

        /// <summary>
        /// CGNewServerAward.ToBuffer: day (255: a new day opens, else 1..7 the day whose award is taken), client time.
        /// 255 opens the first closed day, once a day (MD_NEWSERVER_AWARD_DAY), as NewServerAwardLogic.CheckDay does;
        /// a take grants the open, untaken day's NewServerAward row (currencies, items) and marks it taken. Anything
        /// else changes nothing (a refused take: Synch).
        /// </summary>
        void NewServerAward(Wire w, PlayerRecord p)
        {
            int idx = w.PopByte();
            PlayerBaseArchive a = Archive(p);
            MDInfo open = GameMD.MD_NEWSERVER_CANGETAWARD_FLAG, taken = GameMD.MD_NEWSERVER_AWARD_FLAG;
            if (idx == 255)
            {
                if (a.GetPlayerMD(GameMD.MD_NEWSERVER_AWARD_DAY) == DayCount()) return;
                a.SetPlayerMD(GameMD.MD_NEWSERVER_AWARD_DAY, DayCount());
                for (int i = 0; i < 7; i++)
                    if (a.GetPlayerParam(open.mIndex, open.mStart + i, 1) == 0) { a.SetPlayerParam(open.mIndex, open.mStart + i, 1, 1); break; }
            }
            else
            {
                string[] row = Row("NewServerAward", idx);
                if (row == null || idx > 7 || a.GetPlayerParam(open.mIndex, open.mStart + idx - 1, 1) == 0
                    || a.GetPlayerParam(taken.mIndex, taken.mStart + idx - 1, 1) == 1) { Synch(w, p); return; }
                GrantRow(p, row, 1);
                a.SetPlayerParam(taken.mIndex, taken.mStart + idx - 1, 1, 1);
            }
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }

        /// <summary>A new player's missions: the main missions (Mission type 0) of its level that come by default (get type 0).</summary>
        void StartMissions(PlayerRecord p)
        {
            foreach (string[] r in NewPlayer.Rows(mServers.Settings.ResourcesPath, "Mission"))
                if (r[1] == "0" && int.Parse(r[3]) <= p.Level && (r[10] == "" || r[10] == "0")) p.Missions.Add(Mission(p, r));
        }

        /// <summary>
        /// The record of a Mission row with the progress the record gives, as MissionData.AddMissionTryFinish seeds it:
        /// building counts (little type 0), building levels (1), the player's level (4); finished where each used count is reached.
        /// </summary>
        MissionRecord Mission(PlayerRecord p, string[] r)
        {
            var m = new MissionRecord { Id = ushort.Parse(r[0]), Finish = 1 };
            string[] little = r[2].Split('|'), param = r[5].Split('|'), count = r[6].Split('|');
            for (int i = 0; i < 3; i++)
            {
                int need = int.Parse(count[i]), have = little[i] == "4" ? p.Level : 0;
                if (need == -1) continue;
                foreach (BuildingRecord b in p.Buildings)
                {
                    string[] build = Row("Build", (int)b.Type);
                    if (build == null || build[2] != param[i]) continue;
                    if (little[i] == "0") have++;
                    else if (little[i] == "1") have = Math.Max(have, int.Parse(build[3]));
                }
                m.Params[i] = (uint)Math.Min(have, need);
                if (m.Params[i] != need) m.Finish = 0;
            }
            return m;
        }

        /// <summary>
        /// CGMission.ToBuffer: type (CGMissionType), then for a hand-in the mission id, for mission points the MissionPoin row.
        /// The client has checked and granted (MissionData.SendMissionMsg); the record follows it. A hand-in of a mission
        /// the record holds takes it off, gives its currencies and experience, takes the items it collected, marks a main
        /// mission done (its bit from MD_MISSION_BEGIN) or counts a loop one (MD_LOOP_MISSION_COUNT), and adds the main
        /// missions it leads to (get type 2). Points are given where the row is the next stage of its page and the page's
        /// count reaches its end: its currencies and experience, and the stage is kept. Anything else changes nothing (Synch).
        /// </summary>
        void Mission(Wire w, PlayerRecord p)
        {
            var type = (CGMission.CGMissionType)w.PopByte();
            PlayerBaseArchive a = Archive(p);
            if (type == CGMission.CGMissionType.CG_MISSION_FINISH)
            {
                ushort id = w.PopUShort();
                MissionRecord m = p.Missions.Find(x => x.Id == id);
                string[] r = Row("Mission", id);
                if (m == null || r == null) { Synch(w, p); return; }
                p.Missions.Remove(m);
                string[] curr = r[7].Split('|'), num = r[8].Split('|'), little = r[2].Split('|'), param = r[5].Split('|'), count = r[6].Split('|');
                for (int i = 0; i < 3; i++)
                {
                    if (int.Parse(curr[i]) >= 0 && int.Parse(num[i]) > 0) AddCurrency(p, (CurrencyType)int.Parse(curr[i]), int.Parse(num[i]));
                    CountRecord item = p.Items.Find(x => x.Id.ToString() == param[i]);
                    if (little[i] == ((int)PLAYER_EVENT.EVENT_ITEM).ToString() && item != null) item.Num -= Math.Min(item.Num, uint.Parse(count[i]));
                }
                int bit = int.Parse(r[16]);
                if (r[1] == "0" && bit > 0) a.SetPlayerParam((bit - 1) / 32 + GameMD.MD_MISSION_BEGIN.mIndex, (bit - 1) % 32, 1, 1);
                else if (r[1] != "0") a.SetPlayerParam(GameMD.MD_LOOP_MISSION_COUNT, (uint)a.GetPlayerParam(GameMD.MD_LOOP_MISSION_COUNT) + 1);
                a.mMD.CopyTo(p.MD, 0);
                AddExp(p, uint.Parse(r[9]));
                foreach (string next in r[1] == "0" ? r[11].Split('|') : new string[0])
                {
                    string[] n = next.Length > 0 && next != "0" ? Row("Mission", int.Parse(next)) : null;
                    if (n != null && n[1] == "0" && n[10] == "2" && p.Missions.Find(x => x.Id.ToString() == next) == null) p.Missions.Add(Mission(p, n));
                }
            }
            else if (type == CGMission.CGMissionType.CG_MISSION_POINT)
            {
                string[] r = Row("MissionPoin", (int)w.PopUInt());
                if (r == null) { Synch(w, p); return; }
                MDInfo stage = r[2] == "0" ? GameMD.MD_MISSIONPOIN_MAIN_COUNT : GameMD.MD_MISSIONPOIN_LOOP_COUNT;
                int done = 0;
                if (r[2] == "0")
                {
                    for (int bit = 0; bit < (GameMD.MD_MISSION_END.mIndex - GameMD.MD_MISSION_BEGIN.mIndex + 1) * 32; bit++)
                        done += a.GetPlayerParam(bit / 32 + GameMD.MD_MISSION_BEGIN.mIndex, bit % 32, 1);
                }
                else done = a.GetPlayerParam(GameMD.MD_LOOP_MISSION_COUNT);
                if (int.Parse(r[1]) != a.GetPlayerParam(stage) + 1 || done < int.Parse(r[13])) { Synch(w, p); return; }
                a.SetPlayerParam(stage, uint.Parse(r[1]));
                a.mMD.CopyTo(p.MD, 0);
                for (int i = 4; i <= 10; i += 2)
                    if (int.Parse(r[i]) >= 0 && int.Parse(r[i + 1]) > 0) AddCurrency(p, (CurrencyType)int.Parse(r[i]), int.Parse(r[i + 1]));
                AddExp(p, uint.Parse(r[3]));
            }
            Store.Save();
        }
    
        /// <summary>
        /// CGAchievementAward.ToBuffer: the Achievements row. The client has checked it finished and granted its currency
        /// (AchievementMgr.AddAwardToPlayer); the record follows it: finished and awarded (the row's bits) and its currency
        /// given. An award taken before, or no such row, changes nothing (Synch).
        /// </summary>
        void AchievementAward(Wire w, PlayerRecord p)
        {
            string[] r = Row("Achievements", (int)w.PopUInt());
            if (r == null || p.Achievements.IsAward(int.Parse(r[2]))) { Synch(w, p); return; }
            p.Achievements.SetFinish(int.Parse(r[1]));
            p.Achievements.SetAward(int.Parse(r[2]));
            AddCurrency(p, (CurrencyType)int.Parse(r[9]), int.Parse(r[10]));
            Store.Save();
        }

        /// <summary>
        /// CGReqServerAchievement.ToBuffer: page. GCAchievementList: the server-wide achievements (Achievements type 1) that
        /// players it knows have reached, each with those players (guid, name): a level row (condition type 1) by the
        /// player's level, any other by the record's finished bit.
        /// </summary>
        void ServerAchievements(Wire w, PlayerRecord p)
        {
            w.PopByte();
            var list = new List<KeyValuePair<int, List<PlayerRecord>>>();
            foreach (string[] r in NewPlayer.Rows(mServers.Settings.ResourcesPath, "Achievements"))
            {
                if (r[3] != "1") continue;
                List<PlayerRecord> who = Store.Players.FindAll(x => r[4] == "1" ? x.Level >= int.Parse(r[5].Split('|')[0]) : x.Achievements.IsFinish(int.Parse(r[1])));
                if (who.Count > 0) list.Add(new KeyValuePair<int, List<PlayerRecord>>(int.Parse(r[0]), who));
            }
            w.Msg(MsgDef.GCAchievementList);
            w.PushSendBuffer((byte)list.Count);
            foreach (var e in list)
            {
                w.PushSendBuffer(e.Key);
                w.PushSendBuffer((byte)e.Value.Count);
                foreach (PlayerRecord x in e.Value)
                {
                    w.PushSendBuffer(x.Guid);
                    w.PushSendBuffer(x.Name);
                }
            }
        }

        /// <summary>
        /// CGVitality.ToBuffer: the VitalityAward row. The client counts its day's vitality itself and has granted the award
        /// (VitalityMgr.ProcessGetAward); the record follows it: a new day (MD_VITALITY_TIME, as VitalityMgr.CheckData keeps
        /// it) clears the day's taken flags, then the row's currencies and items are given and its flag is set. An award
        /// taken today, or no such row, changes nothing (Synch).
        /// </summary>
        void Vitality(Wire w, PlayerRecord p)
        {
            int id = w.PopByte();
            string[] r = Row("VitalityAward", id);
            PlayerBaseArchive a = Archive(p);
            MDInfo flags = GameMD.MD_VITALITY_AWARD_GETFLAG;
            DateTime now = DateTime.Now;
            uint today = (uint)(((now.Year % 100) * 100 + now.Month - 1) * 100 + now.Day);
            if (a.GetPlayerParam(GameMD.MD_VITALITY_TIME) != today)
            {
                a.SetPlayerParam(GameMD.MD_VITALITY_TIME, today);
                a.SetPlayerParam(flags, 0);
            }
            if (r == null || id >= flags.mLen || a.GetPlayerParam(flags.mIndex, flags.mStart + id, 1) == 1) { Synch(w, p); return; }
            for (int i = 2; i <= 6; i += 2)
                if (int.Parse(r[i]) >= 0 && int.Parse(r[i + 1]) > 0) AddCurrency(p, (CurrencyType)int.Parse(r[i]), int.Parse(r[i + 1]));
            if (int.Parse(r[8]) > 0 && int.Parse(r[9]) > 0) AddItem(p, uint.Parse(r[8]), uint.Parse(r[9]));
            a.SetPlayerParam(flags.mIndex, flags.mStart + id, 1, 1);
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }
    
        /// <summary>
        /// Experience as Player.AddExp takes it: each PlayerLevelUp row's experience reached is a level up (a row that needs
        /// none is the top level), and the level reached gets its level-up award (its MD_LVUP_AWARD_FLAG bit, as
        /// LvUpAwardMgr.SetAward).
        /// </summary>
        void AddExp(PlayerRecord p, uint exp)
        {
            p.Exp += exp;
            ushort was = p.Level;
            for (string[] r = Row("PlayerLevelUp", p.Level); r != null && uint.Parse(r[1]) > 0 && p.Exp >= uint.Parse(r[1]); r = Row("PlayerLevelUp", p.Level))
            {
                p.Exp -= uint.Parse(r[1]);
                p.Level++;
            }
            if (p.Level == was) return;
            PlayerBaseArchive a = Archive(p);
            a.SetPlayerParam((p.Level < 32 ? GameMD.MD_LVUP_AWARD_FLAG_1 : GameMD.MD_LVUP_AWARD_FLAG_2).mIndex, p.Level % 32, 1, 1);
            a.mMD.CopyTo(p.MD, 0);
        }

        /// <summary>
        /// CGLvUpAward.ToBuffer: the level whose award is taken. The client has granted it (LvUpAwardMgr.ProcLvUpAward); the
        /// record follows it where the level is reached and its award is open (MD_LVUP_AWARD_FLAG): the LvUpAward row's
        /// currencies (type 0) and items (1, 3, 4) are given and the flag is cleared. Anything else changes nothing (Synch).
        /// </summary>
        void LvUpAward(Wire w, PlayerRecord p)
        {
            int level = w.PopByte();
            PlayerBaseArchive a = Archive(p);
            int index = (level < 32 ? GameMD.MD_LVUP_AWARD_FLAG_1 : GameMD.MD_LVUP_AWARD_FLAG_2).mIndex;
            string[] r = Row("LvUpAward", level);
            if (r == null || level > p.Level || a.GetPlayerParam(index, level % 32, 1) == 0) { Synch(w, p); return; }
            string[] types = r[1].Split('|'), ids = r[2].Split('|'), counts = r[3].Split('|');
            for (int i = 0; i < types.Length; i++)
            {
                if (types[i] == "0") AddCurrency(p, (CurrencyType)int.Parse(ids[i]), int.Parse(counts[i]));
                else if (types[i] != "2") AddItem(p, uint.Parse(ids[i]), uint.Parse(counts[i]));
            }
            a.SetPlayerParam(index, level % 32, 1, 0);
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }
    
        /// <summary>
        /// CGLvUpPhysical.ToBuffer: client time. The client has added a level's stamina (PhysicalInterface.LvUpAddPhy); the
        /// record follows it once a level (MD_LAST_LEVEL): (level / LevelUpPhy_Range + 1) * LevelUpPhy_Count stamina
        /// (GameConfigInfo 45, 46). No reply.
        /// </summary>
        void LvUpPhysical(Wire w, PlayerRecord p)
        {
            PlayerBaseArchive a = Archive(p);
            if (p.Level <= a.GetPlayerMD(GameMD.MD_LAST_LEVEL)) return;
            a.SetPlayerMD(GameMD.MD_LAST_LEVEL, (uint)p.Level);
            a.mMD.CopyTo(p.MD, 0);
            UpdatePhysical(p);
            p.Physical += (uint)((p.Level / int.Parse(Row("GameConfigInfo", 45)[1]) + 1) * int.Parse(Row("GameConfigInfo", 46)[1]));
            Store.Save();
        }
    
        /// <summary>
        /// CGRqCommonTopList.ToBuffer: list type (TopListField.TopListType), whether the player's own entry is wanted, the
        /// client's CRC of the page, page. GCRetCommonTopList: the count of players the server knows, the own entry where
        /// asked, and the page (Toplist row's PageItemNum entries) of them ranked by level, then experience. The server keeps
        /// no fleet power (the client computes it, as for the arena), so the power list's values are 0.
        /// </summary>
        void CommonTopList(Wire w, PlayerRecord p)
        {
            int type = w.PopByte(), self = w.PopByte();
            w.PopUInt();
            int page = w.PopByte();
            string[] row = Row("Toplist", type);
            int size = row == null ? 0 : int.Parse(row[3]);
            List<PlayerRecord> ranked = new List<PlayerRecord>(Store.Players);
            ranked.Sort((x, y) => x.Level != y.Level ? y.Level.CompareTo(x.Level) : y.Exp.CompareTo(x.Exp));
            w.Msg(MsgDef.GCRetCommonTopList);
            w.PushSendBuffer((short)ranked.Count);
            w.PushSendBuffer((byte)self);
            if (self > 0) TopListItem(w, p, ranked.IndexOf(p), type);
            int first = Math.Min(page * size, ranked.Count), count = Math.Min(size, ranked.Count - first);
            w.PushSendBuffer((byte)count);
            for (int i = first; i < first + count; i++) TopListItem(w, ranked[i], i, type);
        }

        /// <summary>
        /// CSReqTopList.ToBuffer: the client's CRC of the page, page. SCRetTopList: the page (20 players) of the arena's
        /// ranks (GameService.Arena), each as SimpleArenaStruct: guid, name, battle value (none kept: 0), level, rank (from 0).
        /// </summary>
        void TopList(Wire w, PlayerRecord p)
        {
            w.PopUInt();
            int page = w.PopByte();
            ArenaRank(p);
            int first = Math.Min(page * 20, Store.ArenaRanks.Count), count = Math.Min(20, Store.ArenaRanks.Count - first);
            w.Msg(MsgDef.SCRetTopList);
            w.PushSendBuffer((byte)count);
            for (int i = first; i < first + count; i++)
            {
                PlayerRecord q = Store.PlayerByGuid(Store.ArenaRanks[i]);
                w.PushSendBuffer(q.Guid);
                w.PushSendBuffer(q.Name);
                w.PushSendBuffer(0u);
                w.PushSendBuffer((byte)q.Level);
                w.PushSendBuffer((short)i);
            }
        }

        /// <summary>CommonTopListItem.Read: guid, name (UTF-8, one byte of length), level, rank (from 0), value.</summary>
        static void TopListItem(Wire w, PlayerRecord p, int rank, int type)
        {
            w.PushSendBuffer(p.Guid);
            w.PushSendBuffer(System.Text.Encoding.UTF8.GetBytes(p.Name));
            w.PushSendBuffer((byte)p.Level);
            w.PushSendBuffer((short)rank);
            w.PushSendBuffer(type == (int)TopListField.TopListType.PlayerLv ? (uint)p.Level : 0u);
        }
    
        /// <summary>
        /// CGDayEnergy.ToBuffer: client time. The client has taken the day's energy (WonderfulAwardUI.GetAwardOnClick); the
        /// record follows it: a new day starts the day's count at 0; within DayEnergyTimes a day and once DayEnergyCD minutes
        /// have passed since the last, DayEnergyNumber stamina is added and the time and count are kept
        /// (MD_DAY_ENERGY_TIME, MD_DAY_ENERGY_DAYCOUNT). Anything else changes nothing (Synch).
        /// </summary>
        void DayEnergy(Wire w, PlayerRecord p)
        {
            uint time = w.PopUInt();
            PlayerBaseArchive a = Archive(p);
            uint last = (uint)a.GetPlayerMD(GameMD.MD_DAY_ENERGY_TIME);
            int count = a.GetPlayerMD(GameMD.MD_DAY_ENERGY_DAYCOUNT);
            if (last == 0 || DayCount(last) < DayCount()) count = 0;
            else if (count >= Config(GameConfigKeys.DayEnergyTimes) || last + Config(GameConfigKeys.DayEnergyCD) * 60 >= Servers.Now()) { Synch(w, p); return; }
            a.SetPlayerMD(GameMD.MD_DAY_ENERGY_TIME, time);
            a.SetPlayerMD(GameMD.MD_DAY_ENERGY_DAYCOUNT, count + 1);
            a.mMD.CopyTo(p.MD, 0);
            UpdatePhysical(p);
            p.Physical += Config(GameConfigKeys.DayEnergyNumber);
            Store.Save();
        }
    
        /// <summary>
        /// CGActivityAward.ToBuffer: the ActivityOpen row, client time. The client has checked the time and granted the award
        /// (ActivityMgr.GetActivityAward); the record follows it: where now (minutes since day 1, ActivityMgr.CalcCurTime) is
        /// inside one of the row's time segments and the row's MD does not already hold a time in it, the row's currencies
        /// and items are given and the MD keeps now. Anything else changes nothing (Synch). GCActivityAward answers (its body is not read).
        /// </summary>
        void ActivityAward(Wire w, PlayerRecord p)
        {
            string[] r = Row("ActivityOpen", (int)w.PopUInt());
            w.Msg(MsgDef.GCActivityAward);
            w.PushSendBuffer((byte)0);
            if (r == null || r[10].Length == 0) { Synch(w, p); return; }
            PlayerBaseArchive a = Archive(p);
            string[] start = r[5].Split('|'), end = r[6].Split('|');
            MDInfo info = CellMD(r[10]);
            int day = (DayCount() - 1) * 24 * 60, now = day + DateTime.Now.Hour * 60 + DateTime.Now.Minute, taken = a.GetPlayerMD(info);
            int seg = -1;
            for (int i = 0; i < start.Length && seg < 0; i++)
                if (now >= day + int.Parse(start[i]) && now < day + int.Parse(end[i])) seg = i;
            if (seg < 0 || (taken >= day + int.Parse(start[seg]) && taken < day + int.Parse(end[seg]))) { Synch(w, p); return; }
            GrantRow(p, r, 11);
            a.SetPlayerMD(info, now);
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }

        /// <summary>
        /// An award of a table row from column first on: currencies, their counts, items, their counts ('|' lists); a
        /// currency below 0, an item of 0 or a count of 0 gives nothing.
        /// </summary>
        void GrantRow(PlayerRecord p, string[] row, int first)
        {
            string[] money = row[first].Split('|'), moneyNum = row[first + 1].Split('|'), items = row[first + 2].Split('|'), itemNum = row[first + 3].Split('|');
            for (int i = 0; i < money.Length; i++)
                if (int.Parse(money[i]) >= 0 && int.Parse(moneyNum[i]) > 0) AddCurrency(p, (CurrencyType)int.Parse(money[i]), int.Parse(moneyNum[i]));
            for (int i = 0; i < items.Length; i++)
                if (int.Parse(items[i]) > 0 && int.Parse(itemNum[i]) > 0) AddItem(p, uint.Parse(items[i]), uint.Parse(itemNum[i]));
        }
    
        /// <summary>
        /// GCSynchData with the record's tokens, alloy, crystal, fuel and stamina, which the client takes as they are: where
        /// the record refuses what the client has already granted itself, the client's currencies come back in step with it.
        /// </summary>
        static void Synch(Wire w, PlayerRecord p)
        {
            w.Msg(MsgDef.GCSynchData);
            w.PushSendBuffer((int)(GCSynchData.RetType.RET_TOKEN | GCSynchData.RetType.RET_MONEY | GCSynchData.RetType.RET_ORE
                | GCSynchData.RetType.RET_SENIOR_ORE | GCSynchData.RetType.RET_PHYSICAL));
            w.PushSendBuffer(p.Token);
            w.PushSendBuffer(p.Money);
            w.PushSendBuffer(p.Ore);
            w.PushSendBuffer(p.SeniorOre);
            w.PushSendBuffer(p.Physical);
        }
    }
}
