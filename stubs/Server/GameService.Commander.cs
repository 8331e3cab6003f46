// Part of the plain stand-in for the game's servers: the game server's handlers for commanders, the lineup, talents and energy storage.
using System;

namespace StandInServer
{
    /// <summary>
    /// The client applies these changes itself and tells the server; no reply it processes is needed, so each
    /// handler only keeps the player's record in step, as the request says.
    /// </summary>
    partial class GameService
    {
        /// <summary>CGStoragePhyiscal.ToBuffer: type (1 store, 2 take), time, then the count for 1 and 2.</summary>
        void StoragePhysical(Wire w, PlayerRecord p)
        {
            byte type = w.PopByte();
            w.PopUInt();
            if (type != (byte)CGStoragePhyiscal.CGStoragePhysicalType.StoragePhysical
                && type != (byte)CGStoragePhyiscal.CGStoragePhysicalType.GetPhysicalByStorage)
                return;
            ushort count = w.PopUShort();
            if (type == (byte)CGStoragePhyiscal.CGStoragePhysicalType.StoragePhysical)
            {
                p.Physical -= Math.Min(p.Physical, count);
                p.StoragePhysical += count;
            }
            else
            {
                p.StoragePhysical -= Math.Min(p.StoragePhysical, count);
                p.Physical += count;
            }
            Store.Save();
        }

        /// <summary>CGTeamData.ToBuffer: op type, main ship position and guid, the troop of each fighting slot.</summary>
        void TeamData(Wire w, PlayerRecord p)
        {
            byte op = w.PopByte();
            byte pos = w.PopByte();
            long main = (long)w.PopULong();
            var troops = new uint[PlayerTeamData.MAX_PLAYER_FIGHTING_NUM];
            for (int i = 0; i < troops.Length; i++)
                troops[i] = w.PopUInt();
            if (op != (byte)CGTeamData.TeamDataOpType.OP_Pve)
                return;
            p.MainShipIndex = pos;
            p.MainShip = main;
            p.Team = troops;
            Store.Save();
        }

        /// <summary>CGTalentLvUp.ToBuffer: op (0 save, 1 reset), layout index; for 0 the points left and the 80 talent levels.</summary>
        void TalentLvUp(Wire w, PlayerRecord p)
        {
            byte op = w.PopByte();
            w.PopByte();
            if (op == 0)
            {
                p.TalentPoint = w.PopUShort();
                for (int i = 0; i < p.Talents.Length; i++)
                    p.Talents[i] = w.PopUShort();
            }
            else
                Array.Clear(p.Talents, 0, p.Talents.Length);
            Store.Save();
        }

        /// <summary>CGTalentSwitch.ToBuffer: the points left, the layout index and its 80 talent levels.</summary>
        void TalentSwitch(Wire w, PlayerRecord p)
        {
            p.TalentPoint = w.PopUShort();
            w.PopByte();
            for (int i = 0; i < p.Talents.Length; i++)
                p.Talents[i] = w.PopUShort();
            Store.Save();
        }
    }
}
