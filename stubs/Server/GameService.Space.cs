// Part of the plain stand-in for the game's servers: the game server's space travel, stage and endless march requests.
using System;
using Logic;
using UnityEngine;

namespace StandInServer
{
    partial class GameService
    {
        void RegisterSpace()
        {
            mHandlers[MsgDef.CGSpacePVP] = SpacePvp;
            mHandlers[MsgDef.CGReqSail] = Sail;
            mHandlers[MsgDef.CSRequestChangeMap] = ChangeMap;
        }

        /// <summary>
        /// CGSpacePVPMsgBody.Write: type (0 all rivals, 1 one rival's detail, then its index) -> GCSpacePVP: the
        /// rivals at the SPACE_PVP deploys, or one rival's detail (GameService.SpacePvp.cs).
        /// </summary>
        void SpacePvp(Wire w, PlayerRecord p)
        {
            byte type = w.PopByte();
            w.Msg(MsgDef.GCSpacePVP);
            if (type == (byte)SpacePVPMsgType.CG_REQ_ALL_SIMPLE_DATA)
                WriteSpaceRivals(w, p);
            else
                WriteSpaceRival(w, p, w.PopByte());
        }

        /// <summary>
        /// CGReqSail.ToBuffer: sail state (MOVE, PAUSE, STOP), the client's time, target deploy id. The voyage is
        /// kept (target and start time; a pause or stop clears the target, as the client does) with the main ship and
        /// its table speed, which the client reads from the player MD at sign-in to go on with it; GCRetSail 0.
        /// </summary>
        void Sail(Wire w, PlayerRecord p)
        {
            byte state = w.PopByte();
            uint time = w.PopUInt();
            ushort target = w.PopUShort();
            p.SailStartTime = time;
            p.SailTargetId = state == (byte)CGReqSail.SailState.MOVE ? target : (ushort)0;
            ShipRecord main = p.Ships.Find(s => s.Guid == p.MainShip);
            LoadBattleTables();
            PlayerBaseArchive a = Archive(p);
            a.SetPlayerMD(GameMD.MD_SAIL_BACK_SPEED, Table<LeadShipField>.GetField((int)main.Type).mSpeed);
            a.SetPlayerMD(GameMD.MD_SAIL_BACK_SHIPID, (int)main.Type);
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
            w.Msg(MsgDef.GCRetSail);
            w.PushSendBuffer((byte)0);
        }
    

        /// <summary>
        /// CSRequestChangeMap.ToBuffer: map, transfer id, difficulty, target deploy, time. A transfer of MapTransfer
        /// leads to its destination map and position (no target there); without one the ship jumps to the target
        /// on the given map. SCRetEnterMap OK with the map, the position and the target, or IDInvalid for a map
        /// or transfer that the tables don't hold. A stage is entered with map -1; any other map is a jump (Jump), or
        /// NoMoney where the record cannot pay it.
        /// </summary>
        void ChangeMap(Wire w, PlayerRecord p)
        {
            short map, transfer;
            w.PopRecvBuffer(out map);
            w.PopRecvBuffer(out transfer);
            w.PopByte();
            uint target = w.PopUInt();
            w.PopUInt();
            bool jump = map >= 0;
            LoadSpaceTables();
            MapTransferField tf = transfer > 0 ? Table<MapTransferField>.GetField(transfer) : null;
            MapDeployField df = Table<MapDeployField>.GetField((int)target);
            w.Msg(MsgDef.SCRetEnterMap);
            if (tf != null) { map = (short)tf.DstMapID; target = 0; }
            if (Table<MapConfigField>.GetField(map) == null || (tf == null && transfer > 0))
            {
                w.PushSendBuffer((byte)SCRetEnterMap.RetType.IDInvalid);
                return;
            }
            if (jump && !Jump(p))
            {
                w.PushSendBuffer((byte)SCRetEnterMap.RetType.NoMoney);
                return;
            }
            Vector3 pos = tf != null ? tf.DstPos : df != null ? df.pos : Vector3.zero;
            p.MapId = map;
            FubenEntered(p, map);
            p.SailTargetId = (ushort)target;
            p.SailStartTime = 0;                            // SCRetEnterMap clears the sail times
            Store.Save();
            w.PushSendBuffer((byte)SCRetEnterMap.RetType.OK);
            w.PushSendBuffer(map);
            w.PushSendBuffer((int)pos.x);
            w.PushSendBuffer((int)pos.y);
            w.PushSendBuffer((int)pos.z);
            w.PushSendBuffer(target);
        }

        /// <summary>
        /// A jump (Player.CheckTransformCount, then TransferBtnScript.Transmit): the free jumps come back on a new day from
        /// its eTransmitUpdateTime hour; one is used, or where none is left Currency row 6's price in tokens.
        /// </summary>
        bool Jump(PlayerRecord p)
        {
            if (DayCount() > p.TransmitTime && DateTime.Now.Hour >= Config(GameConfigKeys.eTransmitUpdateTime))
            {
                p.TransmitCount = (byte)Config(GameConfigKeys.MaxTransmitCount);
                p.TransmitTime = (uint)DayCount();
            }
            int price = CurrencyExProxy.GetCurrencyExCount((uint)CurrencyType.TRANSMITCOUNT, 1);
            if (p.TransmitCount > 0) p.TransmitCount--;
            else if (!Pay(p, CurrencyType.TOKEN, (uint)price)) return false;
            return true;
        }

        static void LoadSpaceTables()
        {
            if (Table<MapTransferField>.IsHaveField(1)) return;
            Table<MapConfigField>.Load("English/Table/Share/MapConfig");
            Table<MapDeployField>.Load("English/Table/Share/MapDeploy");
            Table<MapTransferField>.Load("English/Table/Share/MapTransfer");
            Table<CurrencyField>.Load("English/Table/Share/Currency");
        }
    }
}
