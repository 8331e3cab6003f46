// Part of the plain stand-in for the game's servers: the game server's world cup (its data, renting, the sign-up, the team).

namespace StandInServer
{
    partial class GameService
    {
        void RegisterWorldCup()
        {
            mHandlers[MsgDef.CGPvpWorldCup] = WorldCup;
        }

        /// <summary>
        /// CGPvpWorldCup.ToBuffer: type (PvpWorldCupMsgType), then its body. CG_WORLDCUP_DATA (the CRC of the client's copy):
        /// GC_WORLDCUP_DATA_SUCC with WorldCupInfo. CG_WORLDCUP_SELECTTROOP: the rented troop kept. CG_WORLDCUP_SIGNUP: the record's flag 1, GG_WORLDCUP_SIGNUP_SUCC.
        /// CG_WORLDCUP_AWARADINFO: GC_WORLDCUP_AWARDINFO. Other types are not served yet.
        /// </summary>
        void WorldCup(Wire w, PlayerRecord p)
        {
            var type = (PvpWorldCupMsgType)w.PopByte();
            if (type == PvpWorldCupMsgType.CG_WORLDCUP_DATA)
            {
                w.PopUInt();
                w.Msg(MsgDef.GCPvpWorldCup);
                w.PushSendBuffer((byte)PvpWorldCupMsgType.GC_WORLDCUP_DATA_SUCC);
                WriteWorldCupInfo(w, p);
            }
            else if (type == PvpWorldCupMsgType.CG_WORLDCUP_SELECTTROOP)
            {
                // The client has paid (CommonCurrencyCmd, CULOGIC_PVPWORLDCUP_BUYSHIP) and keeps the troop (AddBuyTroop); no reply.
                w.PopUInt();
                int troop; w.PopRecvBuffer(out troop);
                w.PopByte();
                if (p.WorldCupTroops.Count < 30 && !p.WorldCupTroops.Contains(troop)) p.WorldCupTroops.Add(troop);
                Store.Save();
            }
            else if (type == PvpWorldCupMsgType.CG_WORLDCUP_SIGNUP)
            {
                p.WorldCupFlag = 1;
                Store.Save();
                w.Msg(MsgDef.GCPvpWorldCup);
                w.PushSendBuffer((byte)PvpWorldCupMsgType.GG_WORLDCUP_SIGNUP_SUCC);
            }
            else if (type == PvpWorldCupMsgType.CG_WORLDCUP_AWARADINFO)
            {
                // PvpWorldCupAwardInfo.Read: award flag, flag, the 4 final rounds' results (none fought).
                w.Msg(MsgDef.GCPvpWorldCup);
                w.PushSendBuffer((byte)PvpWorldCupMsgType.GC_WORLDCUP_AWARDINFO);
                w.PushSendBuffer((byte)0);
                w.PushSendBuffer(p.WorldCupFlag);
                for (int i = 0; i < 4; i++) w.PushSendBuffer((byte)0);
            }
        }

        /// <summary>CGTeamData OP_WorldCup (PvpWorldCupMsg.SendUpdateTeamInfo): the world cup team.</summary>
        void WorldCupTeam(PlayerRecord p, byte mainIndex, uint[] troops)
        {
            p.WorldCupMainIndex = mainIndex;
            p.WorldCupTeam = troops;
            Store.Save();
        }

        /// <summary>
        /// WorldCupInfo.Read: PvpBattleMemory (main ship, body with the team, talents), the 30 rented troops (-1 for none), the
        /// shop (the PvpWorldCupTroops rows in table order, six at most, -1 for none), guid, data over time (a day on), flag,
        /// battle time, battle value, count down, award flag, rank, bought battles, buy count, 30 + 4 rivals (none), 4 ready
        /// flags, name.
        /// </summary>
        void WriteWorldCupInfo(Wire w, PlayerRecord p)
        {
            BattlePlayerData d = PvpPlayer(p);
            WriteShip(w, d.mShipMemory);
            w.PushSendBuffer(p.WorldCupTeam == null ? p.MainShipIndex : p.WorldCupMainIndex);
            for (int i = 0; i < 8; i++)
                w.PushSendBuffer(p.WorldCupTeam == null ? uint.MaxValue : p.WorldCupTeam[i]);
            WriteFactor(w, d.mTroopFactor);
            foreach (TroopStrengthenDataEx s in d.mTroopTopLvDta.mStrengthenData)
                foreach (ushort lv in s.m_uStrengthenLv) w.PushSendBuffer(lv);
            foreach (ushort t in d.mTalentData.mSkillID) w.PushSendBuffer(t);
            for (int i = 0; i < 30; i++) w.PushSendBuffer(i < p.WorldCupTroops.Count ? p.WorldCupTroops[i] : -1);
            int n = 0;
            foreach (string[] r in Rows("Share", "PvpWorldCupTroops"))
                if (n < 6) { w.PushSendBuffer(int.Parse(r[0])); n++; }
            for (; n < 6; n++) w.PushSendBuffer(-1);
            w.PushSendBuffer(p.Guid);
            w.PushSendBuffer(Servers.Now() + 86400);
            w.PushSendBuffer(p.WorldCupFlag);
            w.PushSendBuffer(0u);
            w.PushSendBuffer(0u);
            w.PushSendBuffer(0u);
            w.PushSendBuffer((byte)0);
            w.PushSendBuffer((ushort)0);
            w.PushSendBuffer((ushort)0);
            w.PushSendBuffer((ushort)0);
            for (int i = 0; i < 30 + 4; i++)
            {
                w.PushSendBuffer(0u);
                w.PushSendBuffer((byte)0);
                w.PushSendBuffer((byte)0);
            }
            for (int i = 0; i < 4; i++) w.PushSendBuffer((byte)0);
            w.PushSendBuffer(p.Name);
        }
    }
}
