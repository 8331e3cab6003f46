// Part of the plain stand-in for the game's servers: the game server's defend-in-time stage (PvP fuben, defend).
using System;
using System.Collections.Generic;
using Logic;
using static PvpDefendDelegate;

namespace StandInServer
{
    partial class GameService
    {
        /// <summary>The player each defence run fights (its guid), by the runner's guid.</summary>
        readonly Dictionary<uint, uint> mDefendRival = new Dictionary<uint, uint>();

        void RegisterPvpFuben()
        {
            mHandlers[MsgDef.CGPvpFuben] = PvpFuben;
        }

        /// <summary>
        /// CGPvpFuben.ToBuffer: type (eRqType), time, step. The run lives in the record's PvpDefend (the params of
        /// PvpDefendDelegate.PVPDEFEND_PARAM_TYPE, which the client keeps the same way). RqData: a new run when none is
        /// going (the day's run: day, step 0, the whole time), else the client's step; GCPvpFuben eRetInfo with the
        /// rival (another player, or the player's own fleet when there is none) and the step's awards. RqAward: the
        /// chest's awards (as PvpDefendDelegate.RqGetAward adds them) and time. BuyTime (its tokens), Cannel: as the client does;
        /// Cannel and RqExit take the ship out of the map.
        /// RankInfo: GCPvpFuben eRetRankInfo, yesterday's best (none kept here) and today's best run.
        /// </summary>
        void PvpFuben(Wire w, PlayerRecord p)
        {
            var type = (CGPvpFuben.eRqType)w.PopByte();
            uint time = w.PopUInt();
            int step; w.PopRecvBuffer(out step);
            int[] a = p.PvpDefend;
            switch (type)
            {
                case CGPvpFuben.eRqType.PvpFuben_RqType_Defend_RqData:
                    {
                        int day = DefendDay(time);
                        if (a[(int)PVPDEFEND_PARAM_TYPE.eFightFlag] == 0 || a[(int)PVPDEFEND_PARAM_TYPE.eDay] != day)
                        {
                            Array.Clear(a, 0, a.Length);
                            a[(int)PVPDEFEND_PARAM_TYPE.eDay] = day;
                            a[(int)PVPDEFEND_PARAM_TYPE.eFightFlag] = 1;
                            a[(int)PVPDEFEND_PARAM_TYPE.eLeftTime] = DefendConfig(GameConfigKeys.PvpFubenDefendAllTime);
                        }
                        else a[(int)PVPDEFEND_PARAM_TYPE.eStep] = step;
                        string[] row = Row("PvpDefend", a[(int)PVPDEFEND_PARAM_TYPE.eStep] / 2);
                        string[] pool = row == null ? null : Row("AwardPool", int.Parse(row[2]));
                        a[(int)PVPDEFEND_PARAM_TYPE.eAward1] = pool == null ? 0 : int.Parse(pool[2].Split('|')[0]);
                        a[(int)PVPDEFEND_PARAM_TYPE.eAward2] = 100 * (a[(int)PVPDEFEND_PARAM_TYPE.eStep] / 2 + 1);
                        Store.Save();
                        PlayerRecord rival = Store.Players.Find(x => x != p && x.Ships.Count > 0) ?? p;
                        mDefendRival[p.Guid] = rival.Guid;
                        w.Msg(MsgDef.GCPvpFuben);
                        w.PushSendBuffer((byte)GCPvpFuben.ERetType.eRetInfo);
                        ShipRecord main = rival.Ships.Find(s => s.Guid == rival.MainShip);
                        w.PushSendBuffer(main == null ? 0u : main.Type);
                        WriteArenaStruct(w, rival);
                        foreach (int v in a) w.PushSendBuffer(v);
                        break;
                    }
                case CGPvpFuben.eRqType.PvpFuben_RqType_Defend_RqAward:
                    {
                        string[] info = Row("AwardInfo", a[(int)PVPDEFEND_PARAM_TYPE.eAward1]);
                        string[] row = Row("PvpDefend", a[(int)PVPDEFEND_PARAM_TYPE.eStep] / 2);
                        if (info == null || row == null || step != a[(int)PVPDEFEND_PARAM_TYPE.eStep]) break;
                        if (info[1] == "0") AddCurrency(p, (CurrencyType)int.Parse(info[2]), int.Parse(info[3]));
                        else if (info[1] == "2") AddItem(p, uint.Parse(info[2]), uint.Parse(info[3]));
                        AddCurrency(p, (CurrencyType)int.Parse(row[3]), a[(int)PVPDEFEND_PARAM_TYPE.eAward2]);
                        a[(int)PVPDEFEND_PARAM_TYPE.eLeftTime] += DefendConfig(GameConfigKeys.PVPDefendBoxAddTime);
                        DefendStep(a);
                        Store.Save();
                        break;
                    }
                case CGPvpFuben.eRqType.PvpFuben_RqType_Defend_BuyTime:
                    // The client has taken the tokens (CommonCurrencyCmd, CULOGIC_FUBENDEFND_BUYTIME) and added the time.
                    if (!Pay(p, CurrencyType.TOKEN, (uint)DefendConfig(GameConfigKeys.PVPDefendBuyTimeCost))) break;
                    a[(int)PVPDEFEND_PARAM_TYPE.eLeftTime] += DefendConfig(GameConfigKeys.PVPDefendBuyTime);
                    a[(int)PVPDEFEND_PARAM_TYPE.eBuyTimeCount]++;
                    Store.Save();
                    break;
                case CGPvpFuben.eRqType.PvpFuben_RqType_Defend_RqCannel:
                    a[(int)PVPDEFEND_PARAM_TYPE.eFightFlag] = 0;
                    Store.Save();
                    DefendLeave(w, p);
                    break;
                case CGPvpFuben.eRqType.PvpFuben_RqType_Defend_RqExit:
                    DefendLeave(w, p);
                    break;
                case CGPvpFuben.eRqType.PvpFuben_RqType_Defend_RankInfo:
                    {
                        w.Msg(MsgDef.GCPvpFuben);
                        w.PushSendBuffer((byte)GCPvpFuben.ERetType.eRetRankInfo);
                        DefendRank(w, null);
                        int today = DefendDay(Servers.Now());
                        PlayerRecord best = null;
                        foreach (PlayerRecord r in Store.Players)
                            if (r.PvpDefend[(int)PVPDEFEND_PARAM_TYPE.eDay] == today && r.PvpDefend[(int)PVPDEFEND_PARAM_TYPE.eStep] > 0
                                && (best == null || r.PvpDefend[(int)PVPDEFEND_PARAM_TYPE.eStep] > best.PvpDefend[(int)PVPDEFEND_PARAM_TYPE.eStep])) best = r;
                        DefendRank(w, best);
                        break;
                    }
            }
        }

        /// <summary>
        /// Leaving the defence map (RqExit, or Cannel from the end screen): SCRetEnterMap back to where its transfer
        /// (MapConfig transferID) starts, at the map's PvpFuben deploy, as ExitFuben leaves a stage.
        /// </summary>
        void DefendLeave(Wire w, PlayerRecord p)
        {
            LoadSpaceTables();
            MapConfigField map = Table<MapConfigField>.GetField(p.MapId);
            MapTransferField tf = map == null ? null : Table<MapTransferField>.GetField(map.transferID);
            if (p.MapId != DefendConfig(GameConfigKeys.PvpFubenDefendMapID) || tf == null) return;
            uint deploy = 0;
            foreach (MapDeployField d in Table<MapDeployField>.GetElemAt())
                if (d.MapID == tf.SrcMapID && d.DeployType == (byte)DEPLOY_TYPE.PvpFuben) deploy = (uint)d.ID;
            p.MapId = (short)tf.SrcMapID;
            p.FubenBuff = uint.MaxValue;                    // leaving clears the stage buff (TimeStageEndUI)
            p.SailTargetId = (ushort)deploy;
            p.SailStartTime = 0;                            // SCRetEnterMap clears the sail times
            Store.Save();
            w.Msg(MsgDef.SCRetEnterMap);
            w.PushSendBuffer((byte)SCRetEnterMap.RetType.OK);
            w.PushSendBuffer(p.MapId);
            w.PushSendBuffer(tf.SrcPosX);
            w.PushSendBuffer(tf.SrcPosY);
            w.PushSendBuffer(tf.SrcPosZ);
            w.PushSendBuffer(deploy);
        }

        /// <summary>PvpFubenDefendRankInfo.PopRecvBuffer: cost time, guid, param (day, step << 16), name; zeros for none.</summary>
        static void DefendRank(Wire w, PlayerRecord r)
        {
            int[] a = r == null ? new int[8] : r.PvpDefend;
            w.PushSendBuffer((uint)a[(int)PVPDEFEND_PARAM_TYPE.eCostTime]);
            w.PushSendBuffer(r == null ? 0u : r.Guid);
            w.PushSendBuffer((uint)((a[(int)PVPDEFEND_PARAM_TYPE.eDay] & 0xffff) | ((a[(int)PVPDEFEND_PARAM_TYPE.eStep] / 2 & 0xff) << 16)));
            w.PushSendBuffer(r == null ? string.Empty : r.Name);
        }

        /// <summary>Called by Battle for BT_PVPDEFEND: the run's rival is the enemy, a player (PVP).</summary>
        void DefendEnemy(PlayerRecord p, BattleDataPacket packet)
        {
            uint guid;
            PlayerRecord rival = mDefendRival.TryGetValue(p.Guid, out guid) ? Store.PlayerByGuid(guid) : null;
            if (rival == null) return;
            packet.m_EnemyData.BattleType = BATTLE_TYPE_CLIENT.PVP;
            packet.m_EnemyData.m_EnemyData = PvpPlayer(rival);
        }

        /// <summary>After a defence fight, as PvpDefendDelegate.OnPvpFubenBattleEnd: the time spent; a win passes the fight.</summary>
        void DefendFought(PlayerRecord p, bool win, uint costMs)
        {
            int[] a = p.PvpDefend;
            a[(int)PVPDEFEND_PARAM_TYPE.eCostTime] += (int)(costMs / 1000);
            a[(int)PVPDEFEND_PARAM_TYPE.eLeftTime] = Math.Max(0, a[(int)PVPDEFEND_PARAM_TYPE.eLeftTime] - (int)(costMs / 1000));
            if (win)
            {
                DefendStep(a);
                if (a[(int)PVPDEFEND_PARAM_TYPE.eAward1] <= 0) DefendStep(a);
            }
            Store.Save();
        }

        /// <summary>PvpDefendDelegate.IncStep: the next step; past the last monster the run is over.</summary>
        void DefendStep(int[] a)
        {
            a[(int)PVPDEFEND_PARAM_TYPE.eStep]++;
            int monsters = 0;
            foreach (string[] row in NewPlayer.Rows(mServers.Settings.ResourcesPath, "PvpDefend")) monsters++;
            if (a[(int)PVPDEFEND_PARAM_TYPE.eStep] / 2 >= monsters) a[(int)PVPDEFEND_PARAM_TYPE.eFightFlag] = 0;
        }

        int DefendConfig(GameConfigKeys key)
        {
            string[] row = Row("GameConfigInfo", (int)key);
            return row == null ? 0 : int.Parse(row[1]);
        }

        /// <summary>PvpFubenMgr.GetPvpDefendRankCalcDayCount: the day number, which turns at PVPDefendCalcTime.</summary>
        int DefendDay(uint time)
        {
            long zone = (long)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours;
            long t = time + 24 * 60 * 60 - DefendConfig(GameConfigKeys.PVPDefendCalcTime) * 60;
            return (int)((t - (1379894400 - zone * 3600)) / 86400 + 1);
        }
    }
}
