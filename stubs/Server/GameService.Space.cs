// Part of the plain stand-in for the game's servers: the game server's space travel, stage and endless march requests.
using System;

namespace StandInServer
{
    partial class GameService
    {
        void RegisterSpace()
        {
            mHandlers[MsgDef.CGSpacePVP] = SpacePvp;
            mHandlers[MsgDef.CGReqSail] = Sail;
        }

        /// <summary>
        /// CGSpacePVPMsgBody.Write: type (0 all rivals, 1 one rival's detail, then its index). The stand-in has no
        /// rival players in space: GCSpacePVP GC_RET_ALL_SIMPLE_DATA with none, or GC_PLAYER_NOT_EXIST.
        /// </summary>
        void SpacePvp(Wire w, PlayerRecord p)
        {
            byte type = w.PopByte();
            w.Msg(MsgDef.GCSpacePVP);
            if (type == (byte)SpacePVPMsgType.CG_REQ_ALL_SIMPLE_DATA)
            {
                w.PushSendBuffer((byte)SpacePVPMsgType.GC_RET_ALL_SIMPLE_DATA);
                w.PushSendBuffer((byte)0);
            }
            else
                w.PushSendBuffer((byte)SpacePVPMsgType.GC_PLAYER_NOT_EXIST);
        }

        /// <summary>
        /// CGReqSail.ToBuffer: sail state (MOVE, PAUSE, STOP), the client's time, target deploy id. The voyage is
        /// kept (target and start time; a pause or stop clears the target, as the client does); GCRetSail 0.
        /// </summary>
        void Sail(Wire w, PlayerRecord p)
        {
            byte state = w.PopByte();
            uint time = w.PopUInt();
            ushort target = w.PopUShort();
            p.SailStartTime = time;
            p.SailTargetId = state == (byte)CGReqSail.SailState.MOVE ? target : (ushort)0;
            Store.Save();
            w.Msg(MsgDef.GCRetSail);
            w.PushSendBuffer((byte)0);
        }
    }
}
