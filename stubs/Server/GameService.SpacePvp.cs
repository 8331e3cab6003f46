// Part of the plain stand-in for the game's servers: the game server's rivals met in space (SPACE_PVP deploys).
using System.Collections.Generic;
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        /// <summary>
        /// The rivals in space: the other players made last, one at each SPACE_PVP deploy from GameConfigInfo's
        /// SpacePvp_DeployID_Begin up to (not including) SpacePvp_DeployID_End; a slot without a player stays empty.
        /// </summary>
        PlayerRecord[] SpaceRivals(PlayerRecord p, out uint begin)
        {
            begin = Config(GameConfigKeys.SpacePvp_DeployID_Begin);
            var rivals = new PlayerRecord[System.Math.Max(0, (int)Config(GameConfigKeys.SpacePvp_DeployID_End) - (int)begin)];
            int n = 0;
            for (int i = Store.Players.Count - 1; i >= 0 && n < rivals.Length; i--)
                if (Store.Players[i] != p) rivals[n++] = Store.Players[i];
            return rivals;
        }

        /// <summary>
        /// GCSpacePVP GC_RET_ALL_SIMPLE_DATA: as many slots as the deploy range holds (SpacePVPMgr reads each), each
        /// SpacePVPSimpleData.Read: guid, main ship type, deploy, level, force, name (deploy 0: an empty slot).
        /// </summary>
        void WriteSpaceRivals(Wire w, PlayerRecord p)
        {
            uint begin;
            PlayerRecord[] rivals = SpaceRivals(p, out begin);
            w.PushSendBuffer((byte)SpacePVPMsgType.GC_RET_ALL_SIMPLE_DATA);
            w.PushSendBuffer((byte)rivals.Length);
            for (int i = 0; i < rivals.Length; i++)
            {
                PlayerRecord q = rivals[i];
                ShipRecord main = q == null ? null : q.Ships.Find(s => s.Guid == q.MainShip);
                w.PushSendBuffer(q == null ? 0u : q.Guid);
                w.PushSendBuffer(main == null ? 0u : main.Type);
                w.PushSendBuffer(q == null ? 0u : begin + (uint)i);
                w.PushSendBuffer(q == null ? (byte)0 : (byte)q.Level);
                w.PushSendBuffer(0u);                   // force: the server keeps none (the client computes it)
                w.PushSendBuffer(q == null ? "" : q.Name);
            }
        }

        /// <summary>GCSpacePVP GC_RET_DETAIL_DATA with the rival's ArenaStruct, or GC_PLAYER_NOT_EXIST for an empty slot.</summary>
        void WriteSpaceRival(Wire w, PlayerRecord p, byte index)
        {
            uint begin;
            PlayerRecord[] rivals = SpaceRivals(p, out begin);
            if (index >= rivals.Length || rivals[index] == null)
            {
                w.PushSendBuffer((byte)SpacePVPMsgType.GC_PLAYER_NOT_EXIST);
                return;
            }
            w.PushSendBuffer((byte)SpacePVPMsgType.GC_RET_DETAIL_DATA);
            WriteArenaStruct(w, rivals[index]);
        }

        /// <summary>A BT_SPACE_PVP fight: the rival at the deploy, from its records, is the enemy (as in the arena).</summary>
        PlayerRecord SpacePvpEnemy(PlayerRecord p, BattleDataPacket packet, uint deploy)
        {
            uint begin;
            PlayerRecord[] rivals = SpaceRivals(p, out begin);
            int index = (int)deploy - (int)begin;
            if (index < 0 || index >= rivals.Length || rivals[index] == null) return null;
            PvpEnemy(p, packet, rivals[index]);
            return rivals[index];
        }

        /// <summary>Another player's team, from its records, as the PVP enemy.</summary>
        void PvpEnemy(PlayerRecord p, BattleDataPacket packet, PlayerRecord rival)
        {
            packet.m_EnemyData.BattleType = BATTLE_TYPE_CLIENT.PVP;
            packet.m_EnemyData.m_EnemyData = PvpPlayer(rival);
        }

        /// <summary>A won fight pays the SpacePvpAwardInfo row of the rival's level, as SpacePVPMgr.DefeatPlayer adds it.</summary>
        void SpacePvpResult(PlayerRecord p, PlayerRecord rival, bool win)
        {
            string[] row = win ? Row("SpacePvpAwardInfo", rival.Level) : null;
            if (row == null) return;
            string[] money = row[1].Split('|');
            for (int i = 0; i < money.Length; i++)
                if (int.Parse(money[i]) > 0) AddCurrency(p, (CurrencyType)i, int.Parse(money[i]));
            string[] item = row[2].Split('|');
            if (item.Length == 2 && uint.Parse(item[0]) > 0) AddItem(p, uint.Parse(item[0]), uint.Parse(item[1]));
            Store.Save();
        }
    }
}
