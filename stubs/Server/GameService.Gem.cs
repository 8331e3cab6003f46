// Part of the plain stand-in for the game's servers: magic on equipment (magic technologies) and gems.
using System;
using System.Collections.Generic;

namespace StandInServer
{
    partial class GameService
    {
        void RegisterGem()
        {
            mHandlers[MsgDef.CSEquipMagicAdd] = EquipMagicAdd;
            mHandlers[MsgDef.CSEquipMaigcLvUp] = MagicLvUp;
            mHandlers[MsgDef.CGMagicAddLvDown] = MagicLvDown;
            mHandlers[MsgDef.CGEquipInlay] = EquipInlay;
            mHandlers[MsgDef.CGGemCompose] = GemCompose;
            mHandlers[MsgDef.CGReqGemReplace] = GemReplace;
        }

        /// <summary>
        /// The magic technologies a new player knows (NewPlayer.Make, after StartBase): each MagicAddOpen row opened
        /// by a building level (miBuildLv >= 0) that the Exchange Workshop (BuildType.ChangeFactory) reaches, at level
        /// 0, as MagicAddLogic.CheckMagicAddTechOpen_Build opens them.
        /// </summary>
        internal static void StartMagic(string resources, PlayerRecord p)
        {
            int lv = 0;
            foreach (string[] row in NewPlayer.Rows(resources, "Build"))
                if (row[2] == ((int)BuildType.ChangeFactory).ToString() && p.Buildings.Exists(x => x.Type.ToString() == row[0]))
                    lv = Math.Max(lv, int.Parse(row[3]));
            foreach (string[] row in NewPlayer.Rows(resources, "MagicAddOpen"))
                if (int.Parse(row[1]) >= 0 && lv >= int.Parse(row[1]) && !p.Technologies.Exists(x => x.Id.ToString() == row[0]))
                    p.Technologies.Add(new CountRecord { Id = uint.Parse(row[0]), Num = 0 });
        }

        /// <summary>
        /// CGEquipMagicAdd: equipment guid, MagicAdd row id, other player, time. The client has already taken the row's
        /// price (miMagicAddMoneyType, miMagicAddMoney) and set the piece's magic; the record follows. No reply.
        /// </summary>
        void EquipMagicAdd(Wire w, PlayerRecord p)
        {
            long guid = BagLong(w);
            uint id = w.PopUInt();
            EquipRecord e = p.Equips.Find(x => x.Guid == guid);
            string[] row = Row("MagicAdd", id);
            if (e == null || row == null || !Pay(p, row[16], row[17])) return;
            e.MagicAdd = id;
            Store.Save();
        }

        /// <summary>
        /// CGEquipMagicLvUp: MagicAdd row id (technology * 100 + level), time, levels gained (0 when the roll failed).
        /// The client has already taken the row's price (miLvUpMoneyType, miLvUpMoney) and raised its technology, which it
        /// may have opened itself when its workshop was built (TechCenterDelegate.OnBuildChg_CheckTech). Its roll of the
        /// levels (MagicAddLogic.MagicAddTechLvUpCallBack, on the common seed) moves the record's seed too. No reply.
        /// </summary>
        void MagicLvUp(Wire w, PlayerRecord p)
        {
            uint id = w.PopUInt();
            w.PopUInt();
            byte up = w.PopByte();
            CountRecord t = p.Technologies.Find(x => x.Id == id / 100);
            string[] row = Row("MagicAdd", id);
            if (row == null || !Pay(p, row[14], row[15])) return;
            if (t == null) p.Technologies.Add(t = new CountRecord { Id = id / 100 });
            Roll(p, RandomSeedType.eRST_COMMEN)(0, 100);
            t.Num += up;
            Store.Save();
        }

        /// <summary>
        /// CGEquipMagicLvDown: MagicAdd row id. The technology goes back to level 0 and the level-up prices of the
        /// levels below come back, in the first row's currency, as MagicAddLogic.MagicAddTechLvDownInfo counts them.
        /// </summary>
        void MagicLvDown(Wire w, PlayerRecord p)
        {
            uint id = w.PopUInt();
            CountRecord t = p.Technologies.Find(x => x.Id == id / 100);
            if (t == null) return;
            int type = -1;
            uint back = 0;
            for (uint i = 0; i < id % 100; i++)
            {
                string[] row = Row("MagicAdd", id / 100 * 100 + i);
                if (row == null) continue;
                if (type == -1) type = int.Parse(row[14]);
                back += (uint)Math.Max(0, int.Parse(row[15]));
            }
            if (type >= 0) AddCurrency(p, (CurrencyType)type, back);
            t.Num = 0;
            Store.Save();
        }

        /// <summary>
        /// CGEquipInlay: op (0 inlay, 1 remove), equipment guid, the gem of each of the 5 holes (0 none). The client has
        /// already moved the gems (ItemOperate.EquipInlay / EquipGemRemove) and, for a removal, taken each gem's GemInfo
        /// price (mCurrencyID, mCurrencyNum), summed by currency in one bill (EquipInlay.OnGemRemoveBtnClick); the record
        /// follows where it can pay that bill (CanSpend), else it keeps nothing. No reply.
        /// </summary>
        void EquipInlay(Wire w, PlayerRecord p)
        {
            byte op = w.PopByte();
            long guid = BagLong(w);
            EquipRecord e = p.Equips.Find(x => x.Guid == guid);
            var cost = new Dictionary<CurrencyType, int>();
            var gems = new uint[5];
            for (int i = 0; i < 5; i++)
            {
                string[] row = (gems[i] = w.PopUInt()) == 0 ? null : Row("GemInfo", gems[i]);
                if (e != null && row != null && op == (byte)CGEquipInlay.OPType.OP_Gem_Remove && e.Gems[i] == gems[i]) AddCosts(cost, row[11], row[12], 1);
            }
            if (e == null || !PayCosts(p, cost, -1)) return;
            for (int i = 0; i < 5; i++)
            {
                if (gems[i] == 0 || Row("GemInfo", gems[i]) == null) continue;
                if (op == (byte)CGEquipInlay.OPType.OP_Equip_Inlay && e.Gems[i] == 0 && TakeItem(p, gems[i], 1))
                    e.Gems[i] = gems[i];
                else if (op == (byte)CGEquipInlay.OPType.OP_Gem_Remove && e.Gems[i] == gems[i])
                {
                    AddItem(p, gems[i], 1);
                    e.Gems[i] = 0;
                }
            }
            Store.Save();
        }

        /// <summary>
        /// CGGemCompose: the gem made (GemCompose id), count. The client has already taken the price times count and
        /// pressed the gems as ItemOperate.GemCompose does: where the lower gems left over from whole batches and the
        /// common gems (up to mCommonGemNum) make one more batch, that batch is the last of count. No reply.
        /// </summary>
        void GemCompose(Wire w, PlayerRecord p)
        {
            uint id = w.PopUInt();
            uint count = w.PopUShort();
            string[] row = Row("GemCompose", id);
            string[] info = Row("GemInfo", id);
            if (row == null || info == null || count == 0) return;
            uint lowerId = uint.Parse(row[1]), need = uint.Parse(row[2]), commonId = uint.Parse(row[3]);
            uint held = p.Items.Find(x => x.Id == lowerId)?.Num ?? 0, surplus = held % need, common = 0;
            uint can = held / need;
            if (info[1] != ((int)GemType.GemType_Grade5).ToString() && surplus > 0
                && surplus + Math.Min(p.Items.Find(x => x.Id == commonId)?.Num ?? 0, uint.Parse(row[4])) >= need)
            {
                can++;
                common = need - surplus;
            }
            uint lower = common > 0 ? (count - 1) * need + surplus : count * need;
            if (can < count || !CanSpend(p, (CurrencyType)int.Parse(row[5]), int.Parse(row[6]) * (int)count)
                || !TakeItem(p, lowerId, lower) || !TakeItem(p, commonId, common)) return;
            Spend(p, (CurrencyType)int.Parse(row[5]), int.Parse(row[6]) * (int)count);
            AddItem(p, id, count);
            Store.Save();
        }

        /// <summary>
        /// CGGemReplace: the gems given (3, as GemRandomComp's slots). The client has already taken the first gem's
        /// GemInfo price (mCurrencyID1, mCurrencyNum1), the gems, and drawn the new gem from the first gem's GemRandom
        /// pool with its own roll; the record takes the pool's first weighted gem, which is the draw for the shipped
        /// pools (one gem each). No reply.
        /// </summary>
        void GemReplace(Wire w, PlayerRecord p)
        {
            var gems = new uint[3];
            for (int i = 0; i < gems.Length; i++) gems[i] = w.PopUInt();
            string[] info = Row("GemInfo", gems[0]);
            string[] pool = info == null ? null : Row("GemRandom", uint.Parse(info[13]));
            if (pool == null) return;
            uint made = 0;
            for (int i = 1; i + 1 < pool.Length && made == 0; i += 2)
                if (int.Parse(pool[i]) > 0) made = uint.Parse(pool[i + 1]);
            if (!CanSpend(p, (CurrencyType)int.Parse(info[14]), int.Parse(info[15]))) return;
            foreach (uint gem in gems)
                if (!TakeItem(p, gem, 1)) return;
            Pay(p, info[14], info[15]);
            AddItem(p, made, 1);
            Store.Save();
        }

        /// <summary>Takes n of an item from the record; false (nothing taken) where it holds fewer.</summary>
        static bool TakeItem(PlayerRecord p, uint id, uint n)
        {
            if (n == 0) return true;
            CountRecord r = p.Items.Find(x => x.Id == id);
            if (r == null || r.Num < n) return false;
            r.Num -= n;
            if (r.Num == 0) p.Items.Remove(r);
            return true;
        }

        /// <summary>Takes a price (CurrencyType column, count column of a table row) as Spend takes it, where the record can (CanSpend).</summary>
        bool Pay(PlayerRecord p, string type, string count) { return Pay(p, (CurrencyType)int.Parse(type), uint.Parse(count)); }
    }
}
