// Part of the plain stand-in for the game's servers: the equipment workshop request (CGReqEquipPlay) and its record.
using System;
using DataLogicDefine;
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        /// <summary>
        /// CGReqEquipPlay: play type, then for an upgrade the equipment guid. The client has already taken the
        /// EquipGrade row's wafers and materials and turned the piece into the next grade; the record follows. No reply.
        /// The attributes keep their values: the shipped grades have the same maxima. Skill plays are not kept here.
        /// </summary>
        void EquipPlay(Wire w, PlayerRecord p)
        {
            if (w.PopByte() != (byte)CGReqEquipPlay.EquipPlayType.UpGrade) return;
            long guid = BagLong(w);
            EquipRecord e = p.Equips.Find(x => x.Guid == guid);
            string[] row = e == null ? null : Row("EquipGrade", e.TabId);
            if (row == null || int.Parse(row[1]) <= 0) return;
            for (int i = 2; i < 8; i += 2)
            {
                int type = int.Parse(row[i]);
                if (type == (int)CurrencyType.WAFER) p.Wafer -= Math.Min(p.Wafer, uint.Parse(row[i + 1]));
            }
            for (int i = 8; i < 14; i += 2)
            {
                CountRecord r = p.Items.Find(x => x.Id.ToString() == row[i]);
                if (r == null) continue;
                r.Num -= Math.Min(r.Num, uint.Parse(row[i + 1]));
                if (r.Num == 0) p.Items.Remove(r);
            }
            e.TabId = uint.Parse(row[1]);
            Store.Save();
        }
    }
}
