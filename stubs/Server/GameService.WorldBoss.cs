// Part of the plain stand-in for the game's servers: the game server's world boss: scores, history, top list, reward.
using System;
using System.Collections.Generic;

namespace StandInServer
{
    partial class GameService
    {
        void RegisterWorldBoss()
        {
            mHandlers[MsgDef.CGWorldBoss] = WorldBoss;
        }

        /// <summary>
        /// CGWorldBoss.ToBuffer: request type (eRqType), then the client time for eGetAward. eHistory: GCWorldBoss
        /// eRefreshCount (the players who have struck the boss) and eHistoryTopPlayer (the best score); eTopList: the
        /// players by score; eGetAward: the client has added its WorldBossAward row's first money (WorldBossLogic.
        /// ProcessGetAward), the record follows while the reward is there and not expired. Scores live in each
        /// player's MD, as the client reads them.
        /// </summary>
        void WorldBoss(Wire w, PlayerRecord p)
        {
            var type = (CGWorldBoss.eRqType)w.PopByte();
            List<KeyValuePair<long, PlayerRecord>> top = WorldBossTop();
            if (type == CGWorldBoss.eRqType.eHistory)
            {
                w.Msg(MsgDef.GCWorldBoss);
                w.PushSendBuffer((byte)0);   // eRefreshCount
                w.PushSendBuffer((ushort)top.Count);
                w.Msg(MsgDef.GCWorldBoss);
                w.PushSendBuffer((byte)1);   // eHistoryTopPlayer
                if (top.Count > 0) WorldBossDetail(w, top[0].Value, top[0].Key, 1);
                else WorldBossDetail(w, null, 0, -1);
            }
            else if (type == CGWorldBoss.eRqType.eTopList)
            {
                w.Msg(MsgDef.GCWorldBoss);
                w.PushSendBuffer((byte)2);   // eTopList
                int n = Math.Min(top.Count, 255);
                w.PushSendBuffer((byte)n);
                for (int i = 0; i < n; i++) WorldBossDetail(w, top[i].Value, top[i].Key, i + 1);
            }
            else if (type == CGWorldBoss.eRqType.eGetAward)
            {
                uint time = w.PopUInt();
                var a = new PlayerBaseArchive();
                p.MD.CopyTo(a.mMD, 0);
                string[] row = Row("WorldBossAward", a.GetPlayerMD(GameMD.MD_WORLDBOSS_GETAWARDIDX));
                if (row == null || a.GetPlayerMD(GameMD.MD_WORLDBOSS_GETAWARDFLAG) != 1 || time > (uint)a.GetPlayerMD(GameMD.MD_WORLDBOSS_AWARDOVERTIME)) return;
                for (int i = 5; i + 1 < row.Length; i += 2)
                    if (int.Parse(row[i]) >= 0 && int.Parse(row[i + 1]) > 0) { AddCurrency(p, (CurrencyType)int.Parse(row[i]), int.Parse(row[i + 1])); break; }
                a.SetPlayerMD(GameMD.MD_WORLDBOSS_GETAWARDFLAG, 0);
                a.mMD.CopyTo(p.MD, 0);
                Store.Save();
            }
        }

        /// <summary>
        /// After a world boss fight (Battle): one more attack, the fight's damage added to the score, both valid to the
        /// end of the day's opening (ActivityOpen row 1 runs all day); GCWorldBoss eUpdateScore tells the client.
        /// </summary>
        void WorldBossFought(Wire w, PlayerRecord p, uint damage)
        {
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            uint now = Servers.Now(), over = (uint)a.GetPlayerMD(GameMD.MD_WORLDBOSS_OVERTIME);
            int count = now > over ? 0 : a.GetPlayerMD(GameMD.MD_WORLDBOSS_COUNT);
            long score = (now > over ? 0 : WorldBossScore(a)) + damage;
            over = (uint)new DateTimeOffset(DateTime.Now.Date.AddDays(1)).ToUnixTimeSeconds();
            a.SetPlayerMD(GameMD.MD_WORLDBOSS_COUNT, count + 1);
            a.SetPlayerMD(GameMD.MD_WORLDBOSS_HISTORY_VALUE_L, (uint)score);
            a.SetPlayerMD(GameMD.MD_WORLDBOSS_HISTORY_VALUE_H, (uint)(score >> 32));
            a.SetPlayerMD(GameMD.MD_WORLDBOSS_OVERTIME, over);
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
            w.Msg(MsgDef.GCWorldBoss);
            w.PushSendBuffer((byte)6);   // eUpdateScore
            w.PushSendBuffer((byte)(count + 1));
            w.PushSendBuffer(score);
            w.PushSendBuffer(over);
        }

        static long WorldBossScore(PlayerBaseArchive a)
        {
            return ((long)(uint)a.GetPlayerMD(GameMD.MD_WORLDBOSS_HISTORY_VALUE_H) << 32) | (uint)a.GetPlayerMD(GameMD.MD_WORLDBOSS_HISTORY_VALUE_L);
        }

        /// <summary>The players with a world boss score, best first.</summary>
        List<KeyValuePair<long, PlayerRecord>> WorldBossTop()
        {
            var top = new List<KeyValuePair<long, PlayerRecord>>();
            foreach (PlayerRecord r in Store.Players)
            {
                var a = new PlayerBaseArchive();
                r.MD.CopyTo(a.mMD, 0);
                long score = WorldBossScore(a);
                if (score > 0) top.Add(new KeyValuePair<long, PlayerRecord>(score, r));
            }
            top.Sort((x, y) => y.Key.CompareTo(x.Key));
            return top;
        }

        /// <summary>WorldBossDetailInfo.PopRecvBuffer: id, score, rank, level, name.</summary>
        static void WorldBossDetail(Wire w, PlayerRecord r, long score, int rank)
        {
            w.PushSendBuffer(r == null ? 0u : r.Guid);
            w.PushSendBuffer(score);
            w.PushSendBuffer(rank);
            w.PushSendBuffer(r == null ? (ushort)0 : r.Level);
            w.PushSendBuffer(r == null ? string.Empty : r.Name);
        }
    }
}
