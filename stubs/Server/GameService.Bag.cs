// Part of the plain stand-in for the game's servers: the bag (items, equipment) requests and their records.
using System;
using System.Collections.Generic;
using System.Linq;
using DataLogicDefine;
using Logic;

namespace StandInServer
{
    /// <summary>One piece of equipment, in the order EquipArchive.Read pops it; Ship 0 = in the bag.</summary>
    public class EquipRecord
    {
        public long Guid, Ship;
        public uint OldTabId, TabId;
        /// <summary>The equip point (Equip table EquipType): the ship slot it is worn in.</summary>
        public int Slot;
        public ushort Shoot, Miss, Attack, Defence, Shield, Speed;
        public uint MagicAdd;
        public ushort Crit, CritDamage, Vampire;
        public int SkillId = -1;
        public uint[] Gems = new uint[5];
    }

    partial class GameService
    {
        /// <summary>What a new player starts with in the bag: item id and count, then equipment ids (Equip table).</summary>
        static readonly uint[,] StartItems = { { 1001, 3 }, { 1002, 5 }, { 1003, 1 }, { 1004, 1 }, { 2001, 10 }, { 3001, 4 }, { 3101, 3 } };
        static readonly uint[] StartEquips = { 50001, 50002, 50003, 50101 };

        void RegisterBag()
        {
            mHandlers[MsgDef.CSRqWearEquip] = WearEquip;
            mHandlers[MsgDef.CSRqUnWearEquip] = UnWearEquip;
            mHandlers[MsgDef.CSRqSellItem] = SellItem;
            mHandlers[MsgDef.CGReqVolumeDelEquip] = VolumeDelEquip;
            mHandlers[MsgDef.CSRqUseItem] = UseItem;
        }

        /// <summary>The starting bag of a new player (NewPlayer.Make): items and equipment with their table values.</summary>
        public static void StartBag(string resources, PlayerRecord p)
        {
            for (int i = 0; i < StartItems.GetLength(0); i++)
                p.Items.Add(new CountRecord { Id = StartItems[i, 0], Num = StartItems[i, 1] });
            foreach (uint id in StartEquips)
                foreach (string[] row in NewPlayer.Rows(resources, "Equip"))
                    if (row[0] == id.ToString())
                        AddEquip(p, row);
        }

        /// <summary>A piece of its Equip row added to the player, with the next GUID serial (as ItemOperate.CreateEquip numbers it).</summary>
        static EquipRecord AddEquip(PlayerRecord p, string[] row)
        {
            var e = new EquipRecord { Guid = NextGuid(p), TabId = uint.Parse(row[0]), OldTabId = uint.Parse(row[0]), Slot = int.Parse(row[1]) };
            p.Equips.Add(e);
            EquipHandBook(p, row);
            return e;
        }

        /// <summary>
        /// A piece the client gains with ItemOperate.AddNewEquip: while the bag holds MAX_PACKAGE_COUNT pieces, a system mail
        /// with the piece (EquipMail), as the client says (PackFullSendMail); else the piece with what CreateEquip draws on
        /// the common seed, which the record's seed repeats: for each attribute a chance up to EquipRandDenominator, and
        /// where it passes the row's probability the value between the row's bounds (CalcEquipRandAttr); then the skill
        /// (RandSkill).
        /// </summary>
        void NewEquip(PlayerRecord p, string[] row)
        {
            if (p.Equips.Count(x => x.Ship == 0) >= GameDefine.MAX_PACKAGE_COUNT) { EquipMail(p, uint.Parse(row[0])); return; }
            EquipRecord e = AddEquip(p, row);
            Func<int, int, int> roll = Roll(p, RandomSeedType.eRST_COMMEN);
            int deno = (int)Config(GameConfigKeys.EquipRandDenominator);
            Func<int, ushort> draw = at => roll(0, deno) > int.Parse(row[at]) || int.Parse(row[at]) == 0 ? (ushort)0 : (ushort)roll(int.Parse(row[at + 1]), int.Parse(row[at + 2]));
            e.Shoot = draw(3); e.Miss = draw(7); e.Attack = draw(11); e.Defence = draw(15); e.Shield = draw(19);
            e.Speed = draw(23); e.Crit = draw(27); e.CritDamage = draw(31); e.Vampire = draw(35);
            e.SkillId = RandSkill(p, row);
        }

        /// <summary>A piece added or upgraded into registers its handbook entry (the Equip row's HandBookId, none below 0), as ItemOperate does.</summary>
        static void EquipHandBook(PlayerRecord p, string[] row)
        {
            if (int.Parse(row[56]) >= 0) p.EquipHandBook[int.Parse(row[56])] = 1;
        }

        /// <summary>The ARCH_EQUIP section of SCRetPlayerData: every piece, worn or not, as EquipArchive.Read pops it.</summary>
        public static void WriteEquips(Wire s, PlayerRecord p)
        {
            s.PushSendBuffer((ushort)p.Equips.Count);
            foreach (EquipRecord e in p.Equips)
            {
                s.PushSendBuffer((ushort)1);            // world
                s.PushSendBuffer(e.Guid);
                s.PushSendBuffer(e.Ship);
                s.PushSendBuffer(e.OldTabId);
                s.PushSendBuffer(e.TabId);
                s.PushSendBuffer(e.Shoot);
                s.PushSendBuffer(e.Miss);
                s.PushSendBuffer(e.Attack);
                s.PushSendBuffer(e.Defence);
                s.PushSendBuffer(e.Shield);
                s.PushSendBuffer(e.Speed);
                s.PushSendBuffer(e.MagicAdd);
                s.PushSendBuffer(e.Crit);
                s.PushSendBuffer(e.CritDamage);
                s.PushSendBuffer(e.Vampire);
                s.PushSendBuffer(e.SkillId);
                for (int i = 0; i < 5; i++)
                    s.PushSendBuffer(e.Gems[i]);
            }
        }

        /// <summary>A piece of equipment as the client reads it (WriteEquips).</summary>
        static EquipArchive EquipArchiveOf(EquipRecord e)
        {
            var a = new EquipArchive { mWorld = 1, mEquipOldTabID = e.OldTabId, mEquipTabID = e.TabId, mShoot = e.Shoot, mMiss = e.Miss,
                mAttack = e.Attack, mDefence = e.Defence, mShield = e.Shield, mSpeed = e.Speed, mMagicAdd = e.MagicAdd, mCrit = e.Crit,
                mCritDamage = e.CritDamage, mVampire = e.Vampire, mSkillID = e.SkillId };
            a.mEquipGUID.Value = e.Guid;
            a.mShipGUID.Value = e.Ship;
            e.Gems.CopyTo(a.mGemID, 0);
            return a;
        }

        /// <summary>A ship as the client reads it at sign-in: its rolled values, its equipment (ShipEquips) and skill slots.</summary>
        public static ShipArchive ShipArchiveOf(PlayerRecord p, ShipRecord r)
        {
            var t = new ShipArchive { muShipType = r.Type, muWorld = 1, muShoot = r.Rolled[0], muMiss = r.Rolled[1], muAttack = r.Rolled[2],
                muDefence = r.Rolled[3], muShield = r.Rolled[4], muSpeed = r.Rolled[5] };
            t.muShipGUID.Value = r.Guid;
            ShipEquips(p, t);
            r.Skills.CopyTo(t.mnSkill, 0);
            return t;
        }

        /// <summary>The equipment slots of a ship (ShipArchive.mEquipGUID, by equip point) from the worn pieces.</summary>
        public static void ShipEquips(PlayerRecord p, ShipArchive ship)
        {
            foreach (EquipRecord e in p.Equips)
                if (e.Ship == ship.muShipGUID.Value && e.Slot >= 0 && e.Slot < ship.mEquipGUID.Length)
                    ship.mEquipGUID[e.Slot].Value = e.Guid;
        }

        static long BagLong(Wire w) { long v; w.PopRecvBuffer(out v); return v; }

        static void ItemResult(Wire w, ItemOperateResult result, int itemId)
        {
            w.Msg(MsgDef.SCRetItemOpResult);
            w.PushSendBuffer((byte)result);
            w.PushSendBuffer(itemId);
        }

        /// <summary>CSReqWearEquip: equipment guid, ship guid. A piece worn in that slot before goes back to the bag.</summary>
        void WearEquip(Wire w, PlayerRecord p)
        {
            long guid = BagLong(w), ship = BagLong(w);
            EquipRecord e = p.Equips.Find(x => x.Guid == guid);
            if (e == null || !p.Ships.Exists(x => x.Guid == ship)) { ItemResult(w, ItemOperateResult.RESULT_FAILE, 0); return; }
            foreach (EquipRecord old in p.Equips)
                if (old.Ship == ship && old.Slot == e.Slot) old.Ship = 0;
            e.Ship = ship;
            Store.Save();
            ItemResult(w, ItemOperateResult.RESULT_WEAR_EQUIP_SUCCEED, 0);
        }

        /// <summary>CSReqUnWearEquip: equipment guid, ship guid; the piece goes back to the bag.</summary>
        void UnWearEquip(Wire w, PlayerRecord p)
        {
            long guid = BagLong(w), ship = BagLong(w);
            EquipRecord e = p.Equips.Find(x => x.Guid == guid && x.Ship == ship);
            if (e == null) { ItemResult(w, ItemOperateResult.RESULT_FAILE, 0); return; }
            e.Ship = 0;
            Store.Save();
            ItemResult(w, ItemOperateResult.RESULT_UNWEAR_EQUIP_SUCCEED, 0);
        }

        /// <summary>
        /// CSReqSellItem: op type (0 item, 1 equipment), item id or equipment guid, count. The client has already
        /// taken the item off and added its price (Item SellPrice in CurrencyType; equipment: Equip Money as wafers).
        /// </summary>
        void SellItem(Wire w, PlayerRecord p)
        {
            byte op = w.PopByte();
            long id = BagLong(w);
            int num; w.PopRecvBuffer(out num);
            if (op == (byte)CSReqSellItem.SellItemType.SELL_ITEM)
            {
                CountRecord r = p.Items.Find(x => x.Id == (uint)id);
                string[] row = Row("Item", (uint)id);
                if (r == null || num <= 0 || r.Num < num || row == null) { ItemResult(w, ItemOperateResult.RESULT_FAILE, (int)id); return; }
                r.Num -= (uint)num;
                if (r.Num == 0) p.Items.Remove(r);
                AddCurrency(p, (CurrencyType)int.Parse(row[8]), (uint)(int.Parse(row[9]) * num));
                Store.Save();
                ItemResult(w, ItemOperateResult.RESULT_SELL_ITEM_SUCCEED, (int)id);
            }
            else
            {
                EquipRecord e = p.Equips.Find(x => x.Guid == id && x.Ship == 0);
                if (e == null) { ItemResult(w, ItemOperateResult.RESULT_FAILE, 0); return; }
                SellOrDestroy(p, e);
                Store.Save();
                ItemResult(w, ItemOperateResult.RESULT_SELL_EQUIP_SUCCEED, 0);
            }
        }

        /// <summary>
        /// CSReqUseItem: item id, time, count, text. The client has already applied the item's fixed contents (UseItem
        /// table: currencies by CurrencyType, equipment, items and their counts); the record follows. The row's award pools
        /// (a box's, GainItemMainUI opening it count times) are drawn again from the record's use-item seed, as
        /// PlayerInterface.AddAwardPool draws them once a use.
        /// </summary>
        void UseItem(Wire w, PlayerRecord p)
        {
            uint id = w.PopUInt();
            w.PopUInt();
            uint count = w.PopUShort();
            string text = w.PopString();
            CountRecord r = p.Items.Find(x => x.Id == id);
            string[] rename = Row("GameConfigInfo", (uint)GameConfigKeys.ChangeNameItemID);
            if (r != null && rename != null && rename[1] == id.ToString())
            {
                // The rename card (GameConfigInfo ChangeNameItemID): the new name, unless another player has it.
                if (text.Length == 0 || Store.Players.Exists(x => x != p && x.Name == text)) { ItemResult(w, ItemOperateResult.RESULT_FAILE, (int)id); return; }
                p.Name = text;
                count = 1;
            }
            string[] row = Row("UseItem", id);
            if (r == null || count == 0 || r.Num < count || row == null) { ItemResult(w, ItemOperateResult.RESULT_FAILE, (int)id); return; }
            r.Num -= count;
            if (r.Num == 0) p.Items.Remove(r);
            MiningItem(p, id, count);
            string[] money = row[2].Split('|');
            for (int i = 0; i < money.Length; i++)
                AddCurrency(p, (CurrencyType)i, uint.Parse(money[i]) * count);
            foreach (string equip in row[3].Split('|'))
                for (int i = 0; i < count && equip != "0"; i++) NewEquip(p, Row("Equip", uint.Parse(equip)));
            string[] items = row[4].Split('|'), counts = row[5].Split('|');
            for (int i = 0; i < items.Length && i < counts.Length; i++)
            {
                uint item = uint.Parse(items[i]), n = uint.Parse(counts[i]) * count;
                if (item == 0 || n == 0) continue;
                CountRecord have = p.Items.Find(x => x.Id == item);
                if (have != null) have.Num += n;
                else p.Items.Add(new CountRecord { Id = item, Num = n });
            }
            List<uint> pools = row[7].Split('|').Select(uint.Parse).Where(x => x > 0).ToList();
            Func<int, int, int> roll = Roll(p, RandomSeedType.eRST_USEITEM);
            for (int i = 0; i < count && pools.Count > 0; i++) LotterAwards(p, new List<uint>(pools), roll);
            Store.Save();
            ItemResult(w, ItemOperateResult.RESULT_USE_ITEM_SUCCEED, (int)id);
        }

        /// <summary>CGVolumeDelEquip: count, then each equipment guid; each is taken off as a sale.</summary>
        void VolumeDelEquip(Wire w, PlayerRecord p)
        {
            byte count = w.PopByte();
            for (int i = 0; i < count; i++)
            {
                long guid = BagLong(w);
                EquipRecord e = p.Equips.Find(x => x.Guid == guid && x.Ship == 0);
                if (e != null) SellOrDestroy(p, e);
            }
            Store.Save();
            ItemResult(w, ItemOperateResult.RESULT_VOLUME_DEL_EQUIP_SUCCEED, 0);
        }

        /// <summary>The piece leaves the bag and its Equip table Money comes back as wafers, as ItemOperate.SellEquip counts it.</summary>
        void SellOrDestroy(PlayerRecord p, EquipRecord e)
        {
            string[] row = Row("Equip", e.TabId);
            if (row != null) p.Wafer += uint.Parse(row[42]);
            p.Equips.Remove(e);
        }

        static void AddCurrency(PlayerRecord p, CurrencyType type, uint n)
        {
            switch (type)
            {
                case CurrencyType.TOKEN: p.Token += n; break;
                case CurrencyType.MONEY: p.Money += n; break;
                case CurrencyType.ORE: p.Ore += n; break;
                case CurrencyType.SENIORORE: p.SeniorOre += n; break;
                case CurrencyType.WAFER: p.Wafer += n; break;
            }
        }
    }
}
