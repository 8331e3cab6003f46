// Part of the plain stand-in for the game's servers: the equipment workshop request (CGReqEquipPlay) and its record.
using System;
using DataLogicDefine;
using Logic;

namespace StandInServer
{
    partial class GameService
    {
        /// <summary>
        /// CGReqEquipPlay: play type, then for an upgrade the equipment guid; for a skill refresh the client time, for a
        /// skill change the time and the guid, for a skill copy the time, the source's and the target's guid. The client
        /// has already paid and changed its pieces; the record follows. No reply. An upgrade: the client has taken the
        /// EquipGrade row's wafers and materials and turned the piece into the next grade, whose handbook entry it
        /// registers, and drawn its skill from the next grade's RandEquipSpell pool (SkillPool; none without one) with the
        /// common seed (ItemOperate.CalcEquipRandSkill), which the record's seed repeats. Each rolled attribute becomes the
        /// same share of the next row's maximum as of the old row's (at most all; all where the old is 0), rounded up; a 0 stays 0.
        /// </summary>
        void EquipPlay(Wire w, PlayerRecord p)
        {
            var play = (CGReqEquipPlay.EquipPlayType)w.PopByte();
            if (play == CGReqEquipPlay.EquipPlayType.FreshSkill) { FreshSkill(p, w.PopUInt()); return; }
            if (play != CGReqEquipPlay.EquipPlayType.UpGrade) w.PopUInt();
            long guid = BagLong(w);
            EquipRecord e = p.Equips.Find(x => x.Guid == guid);
            if (play == CGReqEquipPlay.EquipPlayType.ChangeSkill) { ChangeSkill(p, e); return; }
            if (play == CGReqEquipPlay.EquipPlayType.InheritSkill) { CopySkill(p, e, BagLong(w)); return; }
            string[] row = e == null ? null : Row("EquipGrade", e.TabId);
            if (row == null || int.Parse(row[1]) <= 0) return;
            uint wafers = 0;
            for (int i = 2; i < 8; i += 2)
                if (int.Parse(row[i]) == (int)CurrencyType.WAFER) wafers += uint.Parse(row[i + 1]);
            if (p.Wafer < wafers) return;
            p.Wafer -= wafers;
            for (int i = 8; i < 14; i += 2)
            {
                CountRecord r = p.Items.Find(x => x.Id.ToString() == row[i]);
                if (r == null) continue;
                r.Num -= Math.Min(r.Num, uint.Parse(row[i + 1]));
                if (r.Num == 0) p.Items.Remove(r);
            }
            string[] old = Row("Equip", e.TabId), next = Row("Equip", uint.Parse(row[1]));
            e.TabId = uint.Parse(row[1]);
            Func<ushort, int, ushort> keep = (v, at) => v == 0 ? v : (ushort)Math.Ceiling(Math.Clamp(int.Parse(old[at]) > 0 ? v * 1.0f / int.Parse(old[at]) * 100f : 100f, 0f, 100f) * int.Parse(next[at]) / 100);
            e.Shoot = keep(e.Shoot, 5); e.Miss = keep(e.Miss, 9); e.Attack = keep(e.Attack, 13); e.Defence = keep(e.Defence, 17);
            e.Shield = keep(e.Shield, 21); e.Speed = keep(e.Speed, 25); e.Crit = keep(e.Crit, 29); e.CritDamage = keep(e.CritDamage, 33); e.Vampire = keep(e.Vampire, 37);
            e.SkillId = RandSkill(p, next);
            EquipHandBook(p, next);
            Store.Save();
        }

        /// <summary>
        /// The skill refresh as SkillChangeFreshUseMoneyEnsure makes it at the click time: the ore refresh while fewer
        /// than EquipSkillOreTimes were made since the cool-down ran out (the screen clears the count then), else the token
        /// refresh; the next skill is drawn from that refresh's RandEquipSpell pool with the record's equip-play seed
        /// (ItemOperate.CalcEquipRandSkillFromPool), and the ore refresh starts the cool-down and counts. A price the record
        /// cannot pay keeps nothing but the seed.
        /// </summary>
        void FreshSkill(PlayerRecord p, uint time)
        {
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            int next = a.GetPlayerMD(GameMD.MD_EQUIP_SKILL_NEXT_TIME);
            if (next <= time || next == 0) a.SetPlayerMD(GameMD.MD_EQUIP_SKILL_CHANGE_TIMES, 0);
            bool ore = a.GetPlayerMD(GameMD.MD_EQUIP_SKILL_CHANGE_TIMES) < Config(GameConfigKeys.EquipSkillOreTimes);
            string[] pool = Row("RandEquipSpell", Config(ore ? GameConfigKeys.EquipSkillChangeOrePool : GameConfigKeys.EquipSkillChangeTolenPool));
            if (pool == null) return;
            var rand = new GenRand();
            rand.SRand(p.RandSeeds[(int)RandomSeedType.eRST_EQUIP_PLAY]);
            int skill = PoolSkill(pool, rand.GetRand);
            p.RandSeeds[(int)RandomSeedType.eRST_EQUIP_PLAY] = (uint)rand.GetRandSeed();
            var money = (CurrencyType)Config(ore ? GameConfigKeys.EquipSkillChangeNormalMoneyType : GameConfigKeys.EquipSkillChangeCDMoneyType);
            int cost = (int)Config(ore ? GameConfigKeys.EquipSkillChangeNormalMoneyCount : GameConfigKeys.EquipSkillChangeCDMoneyCount);
            if (!Pay(p, money, (uint)cost)) { Store.Save(); return; }
            a.SetPlayerMD(GameMD.MD_RANDOM_SEED_USE_TIME, a.GetPlayerMD(GameMD.MD_RANDOM_SEED_USE_TIME) + 1);
            a.SetPlayerMD(GameMD.MD_EQUIP_SKILL_NEXT_SKILLID, skill);
            if (ore)
            {
                a.SetPlayerMD(GameMD.MD_EQUIP_SKILL_NEXT_TIME, time + Config(GameConfigKeys.EquipSkillChangeCD));
                a.SetPlayerMD(GameMD.MD_EQUIP_SKILL_CHANGE_TIMES, a.GetPlayerMD(GameMD.MD_EQUIP_SKILL_CHANGE_TIMES) + 1);
            }
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }

        /// <summary>The skill a piece of an Equip row draws from its RandEquipSpell pool (SkillPool) on the common seed (ItemOperate.CalcEquipRandSkill); -1 without one.</summary>
        int RandSkill(PlayerRecord p, string[] equip)
        {
            string[] pool = Row("RandEquipSpell", int.Parse(equip[45]));
            return pool == null ? -1 : PoolSkill(pool, Roll(p, RandomSeedType.eRST_COMMEN));
        }

        /// <summary>The skill a RandEquipSpell row gives on one roll (ItemOperate.CalcEquipRandSkillFromPool): -1 where the slot's skill has no EquipSpell row.</summary>
        int PoolSkill(string[] pool, Func<int, int, int> roll)
        {
            int draw = roll(0, int.Parse(pool[1])), rate = 0;
            for (int i = 2; i < 2 + GameDefine.MAX_RANDEQUIPSPELL_COUNT; i++)
            {
                string[] cell = pool[i].Split('|');
                if (int.Parse(cell[0]) <= 0 || (rate += int.Parse(cell[0])) < draw) continue;
                return Row("EquipSpell", int.Parse(cell[1])) != null ? int.Parse(cell[1]) : -1;
            }
            return -1;
        }

        /// <summary>The skill change (CallBackSkillChangeEnsure): the piece takes the refreshed skill, which is used up.</summary>
        void ChangeSkill(PlayerRecord p, EquipRecord e)
        {
            var a = new PlayerBaseArchive();
            p.MD.CopyTo(a.mMD, 0);
            int skill = a.GetPlayerMD(GameMD.MD_EQUIP_SKILL_NEXT_SKILLID);
            if (e == null || skill <= 0) return;
            e.SkillId = skill;
            a.SetPlayerMD(GameMD.MD_EQUIP_SKILL_NEXT_SKILLID, 0);
            a.mMD.CopyTo(p.MD, 0);
            Store.Save();
        }

        /// <summary>
        /// The skill copy (CallBackSkillCopyMoneyUse): the target takes the source's skill for the EquipSkillCopyMoneyNumLv
        /// price of the target's use level (EquipGradeMainUI.SkillCopyGetNeedMoneyCount: up to 10 Lv1, up to 20 Lv2, ...,
        /// above 60 Lv7). A price the record cannot pay keeps nothing.
        /// </summary>
        void CopySkill(PlayerRecord p, EquipRecord from, long guid)
        {
            EquipRecord to = p.Equips.Find(x => x.Guid == guid);
            string[] row = to == null ? null : Row("Equip", to.TabId);
            if (from == null || row == null) return;
            var money = (CurrencyType)Config(GameConfigKeys.EquipSkillCopyMoneyType);
            int cost = (int)Config(GameConfigKeys.EquipSkillCopyMoneyNumLv1 + Math.Min(6, Math.Max(0, (int.Parse(row[39]) - 1) / 10)));
            if (!Pay(p, money, (uint)cost)) return;
            to.SkillId = from.SkillId;
            Store.Save();
        }
    }
}
