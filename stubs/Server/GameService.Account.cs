// Part of the plain stand-in for the game's servers: the game server's player-to-player parts (names, mail, friends, chat).
using System;
using System.Collections.Generic;

namespace StandInServer
{
    partial class GameService
    {
        void RegisterAccount()
        {
            mHandlers[MsgDef.CGReqResetName] = ResetName;
            mHandlers[MsgDef.CGCheckDay] = CheckDay;
        }

        /// <summary>
        /// CGCheckDay: the client has taken the new day (GCCheckDay) and reset its daily counters; the record's
        /// player MD gets the same resets (GCCheckDay.ProcessMessage), so the next enter agrees. No reply.
        /// </summary>
        void CheckDay(Wire w, PlayerRecord p)
        {
            w.PopByte();
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            a.SetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT, 0);
            a.SetPlayerMD(GameMD.MD_CAPTURE_ROBTIME, 0);
            a.SetPlayerMD(GameMD.MD_ALN_DAILY_GIFT, 0);
            a.SetPlayerMD(GameMD.MD_TIMESHOP_DAY_OPEN, 0);
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }

        /// <summary>CGReqResetName: the new name; GCRetResetName 1 when no other player has it, else 0.</summary>
        void ResetName(Wire w, PlayerRecord p)
        {
            string name = w.PopString();
            bool ok = name.Length > 0 && !Store.Players.Exists(x => x != p && x.Name == name);
            if (ok)
            {
                p.Name = name;
                p.ResetName = 1;
                Store.Save();
            }
            w.Msg(MsgDef.GCRetResetName);
            w.PushSendBuffer((byte)(ok ? 1 : 0));
        }
    }
}
