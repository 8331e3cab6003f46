// Part of the plain stand-in for the game's servers: the game server's endless march (CGEndlessMarch -> GCEndlessMarch).
using System;
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        /// <summary>The currency amount of a march's cache (EndlessAward.mAwardIDs[1], of the Endless row's regular type).</summary>
        const int EndlessCacheMoney = 150;

        void RegisterEndless()
        {
            mHandlers[MsgDef.CGEndlessMarch] = EndlessMarch;
        }

        /// <summary>
        /// CGEndlessMarch.ToBuffer: request type (CGEndlessMarch.ERqType), param. The client keeps the march in the player
        /// MD (EndlessMarchMgr: big step and its state, little step, the day's entries); the record keeps the same.
        /// 0, the big step's info (on each arrival in a march map and after each cache): GCEndlessMarch eRetBigStepInfo
        /// with the step's rival and its cache's award; the first info of an open step is its entry.
        /// 1, a cache taken (param: the little step before it): its award; the last one closes the step and pays its points.
        /// 2, the reset: back to the first step. 3, leaving (param 1: unfinished): back to the march's star, SCRetEnterMap.
        /// </summary>
        void EndlessMarch(Wire w, PlayerRecord p)
        {
            byte type = w.PopByte();
            uint param = w.PopUInt();
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            int big = a.GetPlayerParam(GameMD.MD_ENDLESSMARCH_BIGSTEP), states = (int)EndlessMarchMgr.MarchState.eCount;
            int step = big / states;
            if (type == (byte)CGEndlessMarch.ERqType.eRqBigStepInfo)
            {
                // EndlessMarchMgr.RqEnterMapUIEvent: the step goes from open to fighting; the first step counts an entry of the day.
                if (big == param * states + (int)EndlessMarchMgr.MarchState.eOpen)
                {
                    a.SetPlayerParam(GameMD.MD_ENDLESSMARCH_BIGSTEP, (uint)big + 1);
                    a.SetPlayerParam(GameMD.MD_ENDLESSMARCH_LITTLESTEP, 0);
                    if (param == 0)
                    {
                        if (a.GetPlayerParam(GameMD.MD_ENDLESSMARCH_ENTERDAY) != (ushort)DayCount())
                            a.SetPlayerParam(GameMD.MD_ENDLESSMARCH_ENTERCOUNT, 0);
                        a.SetPlayerParam(GameMD.MD_ENDLESSMARCH_ENTERDAY, (uint)(ushort)DayCount());
                        a.SetPlayerParam(GameMD.MD_ENDLESSMARCH_ENTERCOUNT, (uint)a.GetPlayerParam(GameMD.MD_ENDLESSMARCH_ENTERCOUNT) + 1);
                    }
                }
                // EndlessArchive.PopRecvBuffer: the rival's main ship type, its ArenaStruct, the cache's award (AwardInfo
                // row 1, the regular amount; the endless points the client takes from its Endless row).
                PlayerRecord rival = EndlessRival(p);
                w.Msg(MsgDef.GCEndlessMarch);
                w.PushSendBuffer((byte)GCEndlessMarch.ERetType.eRetBigStepInfo);
                w.PushSendBuffer(PvpPlayer(rival).mShipMemory.m_Type);
                WriteArenaStruct(w, rival);
                w.PushSendBuffer(1);
                w.PushSendBuffer(EndlessCacheMoney);
                w.PushSendBuffer(0);
            }
            else if (type == (byte)CGEndlessMarch.ERqType.eRqLittleStep)
            {
                // EndlessMarchMgr.RqGetAward, as the client pays it (VIP 0, no commander bonus).
                string[] row = Row("Endless", step + 1), award = Row("AwardInfo", 1);
                if (award != null && award[1] == "0") AddCurrency(p, (CurrencyType)int.Parse(award[2]), int.Parse(award[3]));
                if (award != null && award[1] == "2") AddItem(p, uint.Parse(award[2]), uint.Parse(award[3]));
                AddCurrency(p, (CurrencyType)int.Parse(row[4]), EndlessCacheMoney);
                string[] points = row[6].Split('|');
                AddCurrency(p, CurrencyType.ENDLESSMONEY, int.Parse(points[Math.Min((int)param / 2, points.Length - 1)]));
                a.SetPlayerParam(GameMD.MD_ENDLESSMARCH_LITTLESTEP, param + 1);
                if (param + 1 >= Config(GameConfigKeys.EndlessLittleStepMax) * 2)
                {
                    AddCurrency(p, CurrencyType.ENDLESSMONEY, int.Parse(row[7]));
                    a.SetPlayerParam(GameMD.MD_ENDLESSMARCH_BIGSTEP, (uint)big + 1);
                }
            }
            else if (type == (byte)CGEndlessMarch.ERqType.eRqResetMarch)
            {
                a.SetPlayerParam(GameMD.MD_ENDLESSMARCH_BIGSTEP, 0);
                a.SetPlayerParam(GameMD.MD_ENDLESSMARCH_LITTLESTEP, 0);
            }
            else if (type == (byte)CGEndlessMarch.ERqType.eRqExitMarch)
            {
                // EndlessMarchMgr.RqExitMarch: a finished step goes on to the next.
                if (param == 0) a.SetPlayerParam(GameMD.MD_ENDLESSMARCH_BIGSTEP, (uint)big + 1);
                EndlessExit(w, p);
            }
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }

        /// <summary>
        /// Back from a march map to the source of its transfer, aimed at the march's star (the EndlessMarch deploy there):
        /// SCRetEnterMap OK, as ExitFuben does for a stage.
        /// </summary>
        void EndlessExit(Wire w, PlayerRecord p)
        {
            LoadSpaceTables();
            MapConfigField map = Table<MapConfigField>.GetField(p.MapId);
            MapTransferField tf = map == null ? null : Table<MapTransferField>.GetField(map.transferID);
            w.Msg(MsgDef.SCRetEnterMap);
            if (tf == null)
            {
                w.PushSendBuffer((byte)SCRetEnterMap.RetType.IDInvalid);
                return;
            }
            int star = 0;
            foreach (MapDeployField d in Table<MapDeployField>.GetElemAt())
                if (d.MapID == tf.SrcMapID && d.DeployType == (byte)DEPLOY_TYPE.EndlessMarch) star = d.ID;
            p.MapId = (short)tf.SrcMapID;
            p.FubenBuff = uint.MaxValue;                    // leaving clears the stage buff (EndlessEndUI and the march's other exits)
            p.SailTargetId = (ushort)star;
            p.SailStartTime = 0;                            // SCRetEnterMap clears the sail times
            w.PushSendBuffer((byte)SCRetEnterMap.RetType.OK);
            w.PushSendBuffer(p.MapId);
            w.PushSendBuffer(tf.SrcPosX);
            w.PushSendBuffer(tf.SrcPosY);
            w.PushSendBuffer(tf.SrcPosZ);
            w.PushSendBuffer((uint)star);
        }

        /// <summary>The march's rival: another commander of the nearest level (the latest made on a tie); alone, the player's own fleet.</summary>
        PlayerRecord EndlessRival(PlayerRecord p)
        {
            PlayerRecord rival = p;
            foreach (PlayerRecord q in Store.Players)
                if (q != p && (rival == p || Math.Abs(q.Level - p.Level) <= Math.Abs(rival.Level - p.Level))) rival = q;
            return rival;
        }

        /// <summary>A BT_ENDLESS fight (EndlessMarchCmd): the enemy is the rival's fleet (a PVP enemy).</summary>
        PlayerRecord EndlessEnemy(PlayerRecord p, BattleDataPacket packet)
        {
            PlayerRecord rival = EndlessRival(p);
            packet.m_EnemyData.BattleType = BATTLE_TYPE_CLIENT.PVP;
            packet.m_EnemyData.m_EnemyData = PvpPlayer(rival);
            return rival;
        }

        /// <summary>A won march fight moves the march on to the step's cache (EndlessMarchMgr.OnEndlessBattleEnd).</summary>
        void EndlessFought(PlayerRecord p, bool win)
        {
            if (!win) return;
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            a.SetPlayerParam(GameMD.MD_ENDLESSMARCH_LITTLESTEP, (uint)a.GetPlayerParam(GameMD.MD_ENDLESSMARCH_LITTLESTEP) + 1);
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }
    }
}
