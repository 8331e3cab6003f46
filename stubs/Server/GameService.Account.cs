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
