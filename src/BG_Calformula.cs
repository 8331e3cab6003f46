/*
 * Turns attacker and target properties, their buff logics and an optional skill buff override into
 * combat rolls and damage numbers. Hit, absorb and critical checks first compute a clamped rate,
 * then compare it with a roll from BG_BattleRand. The damage adjusters scan a character's buff
 * list for repeat-attack logic (BG_BuffLogic010) or shield logic (BG_BuffLogic002). The skill buff
 * set by SetSkillBuff is kept on the formula object and read by the hit, critical, deep-hurt and
 * holy-hurt calculations until it is replaced. Subclasses change the formula type and the limit
 * getters, which the rate calculations call on every use.
 */
using System;
using UnityEngine;

///
/// @file	Assets/GameClient/Core/BattleLogic/BG_Calformula.cs
/// @brief	战士计算公式基类
///
public partial class BG_Calformula
{
    /// <summary>
    /// 获取攻击方攻击力初始偏移量
    /// </summary>
    /// <param name="pAttack">攻击方</param>
    /// <param name="pSkillInfo">技能信息</param>
    /// <param name="nAttack">攻击力</param>
    /// <returns>成功返回整型值，受击方攻击方修正受击方攻击力，失败返回0</returns>
    public virtual int GetAttackRefix(BG_CharacterBody pAttack, SpellField pSkillInfo, int nAttack)
    {
        // A skill with no group types gets no repeat-attack refix, and the attacker's buff list is
        // never read.
        if (pSkillInfo.mSkillGroupType.Count <= 0)
        {
            return 0;
        }
        int attackRefix = 0;

        BG_CharBuffList buffList = pAttack.GetBuffList();

        // Each repeat-attack buff adds once per skill group type, so one such buff and a skill
        // with two group types call RepeatAttack twice and sum both results.
        foreach (BG_BuffInstance instance in buffList.BuffList)
        {
            BG_BuffLogic pLogic = instance.GetBuffLogic();
            if (pLogic == null)
            {
                continue;
            }

            if (pLogic.GetLogicID() == BuffLogicType.eBUFFLGC_ATTACK_REPEAT)
            {
                // Matching the logic ID is not enough; only an actual BG_BuffLogic010 can supply
                // RepeatAttack, so other types with that ID are skipped.
                BG_BuffLogic010 pRepeatLogic = pLogic as BG_BuffLogic010;
                if (pRepeatLogic == null)
                {
                    continue;
                }

                foreach (int skillType in pSkillInfo.mSkillGroupType)
                {
                    attackRefix += pRepeatLogic.RepeatAttack(instance, skillType, nAttack);
                }
            }
        }
        return attackRefix;
    }

    /// <summary>
    /// The base version gives the target's current HP, cast to int, as the refix value.
    /// </summary>
    public virtual int GetTargetHpRefix(BG_CharacterBody pTarget, SpellField pSkillInfo)
    {
        return (int)pTarget.GetHp();
    }

    /// <summary>
    /// 获取攻击重复攻击次数修正
    /// </summary>
    /// <param name="pAttacker">攻击方</param>
    /// <param name="pSkillInfo">技能信息</param>
    /// <returns></returns>
    public virtual int GetAttackRepeatPercentRefix(BG_CharacterBody pAttacker, SpellField pSkillInfo)
    {
        // Sums RepeatAttackPercent over the attacker's repeat-attack buffs and the skill's group
        // types, in the same way as GetAttackRefix.
        if (pSkillInfo.mSkillGroupType.Count <= 0)
        {
            return 0;
        }

        int nCount = 0;

        BG_CharBuffList buffList = pAttacker.GetBuffList();

        foreach (BG_BuffInstance instance in buffList.BuffList)
        {
            BG_BuffLogic pLogic = instance.GetBuffLogic();
            if (pLogic == null)
            {
                continue;
            }

            if (pLogic.GetLogicID() == BuffLogicType.eBUFFLGC_ATTACK_REPEAT)
            {
                BG_BuffLogic010 pRepeatLogic = pLogic as BG_BuffLogic010;
                if (pRepeatLogic == null)
                {
                    continue;
                }

                foreach (int nSkillType in pSkillInfo.mSkillGroupType)
                {
                    nCount += pRepeatLogic.RepeatAttackPercent(instance, nSkillType);
                }
            }
        }
        return nCount;
    }

    /// <summary>
    /// 被攻击后伤害修正
    /// </summary>
    /// <param name="pTarget">受击方</param>
    /// <param name="pSkillInfo">技能信息</param>
    /// <param name="nDamage">伤害值</param>
    /// <returns>实际伤害量</returns>
    public virtual int GetDamageRefix(BG_CharacterBody pTarget, SpellField pSkillInfo, int nDamage)
    {
        // Unlike the other refixes, this returns the incoming damage unchanged when there are no
        // group types; otherwise the target's offsets are added, e.g. 100 damage with offsets 20
        // and -5 gives 115.
        if (pSkillInfo.mSkillGroupType.Count <= 0)
        {
            return nDamage;
        }

        BG_CharBuffList buffList = pTarget.GetBuffList();

        int nDamageOffset = 0;

        foreach (BG_BuffInstance instance in buffList.BuffList)
        {
            BG_BuffLogic pLogic = instance.GetBuffLogic();
            if (pLogic == null)
            {
                continue;
            }

            if (pLogic.GetLogicID() == BuffLogicType.eBUFFLGC_ATTACK_REPEAT)
            {
                BG_BuffLogic010 pRepeatLogic = pLogic as BG_BuffLogic010;
                if (pRepeatLogic == null)
                {
                    continue;
                }

                foreach (int nSkillType in pSkillInfo.mSkillGroupType)
                {
                    nDamageOffset += pRepeatLogic.RepeatDamage(instance, nSkillType, nDamage);
                }
            }
        }

        return nDamage + nDamageOffset;
    }

    /// <summary>
    /// 是否命中
    /// </summary>
    /// <param name="pAttack">攻击方</param>
    /// <param name="pTarget">受击方</param>
    /// <returns>成功返回true,失败返回false</returns>
    public virtual bool IsHit(BG_CharacterBody pAttack, BG_CharacterBody pTarget)
    {
        // 计算命中率
        int nHitRate = CacluteHitRate(pAttack, pTarget);

        // The configured floor is applied after CacluteHitRate has already floored the rate at 0,
        // so even a target whose miss exceeds the attacker's hit keeps at least this chance.
        int nMinRate = GetMinHitRate();
        if (nHitRate < nMinRate)
        {
            nHitRate = nMinRate;
        }

        // 利用随机数来判定是否命中
        int nRand = BG_BattleRand.Instance.GetRand(0, 1000);
        // The hit rate is compared with a roll from GetRand(0, 1000), while absorb and critical
        // use GetRand(0, 100); a rate of 850 hits on rolls below 850.
        if (nRand < nHitRate)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否吸收
    /// </summary>
    /// <param name="pAttack">攻击方</param>
    /// <param name="pTarget">受击方</param>
    /// <returns>成功返回true,失败返回false</returns>
    public virtual bool IsAbsorb(BG_CharacterBody pAttack, BG_CharacterBody pTarget)
    {
        // 计算吸收率
        int nAbsorbRate = CacluteAbsorbRate(pAttack, pTarget);

        // 利用随机数来判定是否吸收
        int nRand = BG_BattleRand.Instance.GetRand(0, 100);
        // CacluteAbsorbRate has already clamped the rate to between 0 and the configured maximum
        // absorb percent.
        if (nRand < nAbsorbRate)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 是否暴击
    /// </summary>
    /// <param name="pAttack">攻击方</param>
    /// <param name="pTarget">受击方</param>
    /// <returns>成功返回true,失败返回false</returns>
    public virtual bool IsCirtical(BG_CharacterBody pAttack, BG_CharacterBody pTarget)
    {
        // 计算暴击率
        int nCriticalRate = CacluteCriRate(pAttack, pTarget);

        // 利用随机数来判定是否暴击
        int nRand = BG_BattleRand.Instance.GetRand(0, 100);
        // The critical rate has already been reduced by the target's refix and clamped to between
        // 0 and the configured maximum.
        if (nRand < nCriticalRate)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 伤害吸收
    /// </summary>
    /// <param name="rSkillDesc">技能描述</param>
    /// <param name="pResult">效果结果</param>
    /// <param name="nDamage">伤害值</param>
    /// <returns>成功返回伤害吸收量，失败返回0</returns>
    public virtual int ProtectShieldOffset(BG_SkillDescribe rSkillDesc, BG_EffectResult pResult, int nDamage)
    {
        if ( !rSkillDesc.IsValid() )
        {
            return 0;
        }

        // 查找护盾
        BG_CharBuffList TargetBuffList = rSkillDesc.m_pTarget.GetBuffList();
        // pLogic is kept after the search and used below as the shield logic, then reused for the
        // attacker's buff loop.
        BG_BuffLogic pLogic = null;
        BG_BuffInstance pBuffInstance = null;

        bool bFind = false;
        uint uBuffID = 0;
        // Only the first shield-logic buff in the target's list is used; any later shields take
        // nothing from this hit.
        foreach (BG_BuffInstance tmpIns in TargetBuffList.BuffList)
        {
            // 判断技能逻辑类型
            pLogic = tmpIns.GetBuffLogic();
            if (pLogic == null)
            {
                continue;
            }

            if (pLogic.GetLogicID() == BuffLogicType.eBUFFLGC_SHIELD)
            {
                pBuffInstance = tmpIns;
                bFind = true;
                uBuffID = tmpIns.GetBuffID();
                break;
            }
        }

        // 没有找到直接跳出
        if (!bFind)
        {
            return 0;
        }

        // 判断一下
        BG_BuffInstance shield = pBuffInstance;
        if (shield == null)
        {
            return 0;
        }

        //
        // 一切OK的情况下，Buff已经被添加在受击方身上了
        //

        BG_BuffLogic002 pShieldLogic = (BG_BuffLogic002)pLogic;
        if (pShieldLogic == null)
        {
            Debug.LogError("Error! ProtectShieldOffset pShieldLogic == null!");
            return 0;
        }

        // 判断护盾HP是否大于0
        int nShieldHp = pShieldLogic.GetCurHp(shield);
        // An empty shield absorbs nothing, and its buff stays on the target.
        if (nShieldHp <= 0)
        {
            return 0;
        }
        //修正伤害
        int nDamageRefix = rSkillDesc.m_pAttacker.GetRefixSkillShieldDamage((ushort)rSkillDesc.m_pSkillInfo.ID, rSkillDesc.m_EventKey);
        // A positive attacker refix raises, by that percentage, the damage the shield must take,
        // e.g. 200 damage with refix 50 becomes 300; zero or negative refixes are ignored.
        if (nDamageRefix > 0)
        {
            nDamage = nDamage + (nDamage * nDamageRefix) / 100;
        }

        // 判定护盾是否能完整吸收这次伤害，吸收伤害量最大为伤害量
        int nAbsorbDamage = 0;
        bool bRemove = false;
        // Shield 500 against 300 damage absorbs 300 and keeps 200; shield 300 against 300 absorbs
        // 300 and breaks, because an exact match counts as broken.
        if (nShieldHp > nDamage)
        {
            nAbsorbDamage = nDamage;
            nShieldHp -= nDamage;
        }
        else
        {
            nAbsorbDamage = nShieldHp;
            nShieldHp = 0;

            // 护盾是否被击碎，如果护盾被完全击碎，需从受击方身上移除护盾Buff
            bRemove = true;
        }

        // The new shield HP is stored before any removal.
        pShieldLogic.SetCurHp(shield, nShieldHp);

        if (bRemove)
        {
            // A broken shield buff is removed from the target at the skill's time.
            rSkillDesc.m_pTarget.RemoveBuff(uBuffID, rSkillDesc.m_Time);
        }

        // 产生护盾受伤Buff
        if (nAbsorbDamage > 0)
        {
            // Only when something was absorbed, each eBUFFLGC_ONCE_HIIELDHURT buff on the attacker
            // is reported to the battle manager's buff archive as added from attacker to target at
            // the skill's time.
            BG_CharBuffList sourceBuffList = rSkillDesc.m_pAttacker.GetBuffList();
            foreach (BG_BuffInstance tmpIns in sourceBuffList.BuffList)
            {
                // 判断技能逻辑类型
                pLogic = tmpIns.GetBuffLogic();
                if (pLogic == null)
                {
                    continue;
                }

                if (pLogic.GetLogicID() == BuffLogicType.eBUFFLGC_ONCE_HIIELDHURT)
                {
                    BG_BattleManager pBattleManager = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
                    pBattleManager.BuffArchive.OnAddBuff(tmpIns.GetBuffID(), rSkillDesc.m_pAttacker.GetBodyID(), rSkillDesc.m_pTarget.GetBodyID(), rSkillDesc.m_Time);
                }
            }
        }

        // The return value is the amount absorbed, measured after the refix, not the damage left
        // over.
        return nAbsorbDamage;
    }

    /// <summary>
    /// 受击伤害加成
    /// </summary>
    /// <param name="pAttack">攻击方</param>
    /// <param name="nDefence">受击方防御力</param>
    /// <param name="nHardDamage">基础伤害</param>
    /// <returns>成功返回伤害整型值，失败返回0</returns>
    public virtual int Hurt(BG_CharacterBody pAttack, int nDefence, int nHardDamage)
    {
        // Picks the first SkillScaleField row in table order whose m_SkillStep is at least
        // nDefence; its m_Scale multiplies the base damage and its m_FloatRate sets the random
        // spread. With no matching row the scale stays 0 and the result is 1.
        long nAttack = nHardDamage;
        long nTargetDef = 0;
        int nRand = 0;

        foreach (SkillScaleField field in Table<SkillScaleField>.GetElemAt())
        {
            if (field == null)
            {
                continue;
            }

            if (
                nDefence <= field.m_SkillStep
                )
            {
                nTargetDef = field.m_Scale;
                nRand = (int)field.m_FloatRate;
                break;
            }
        }

        // Example: damage 1000, scale 800, float rate 5 rolls from GetRand(-50, 50); a roll of 20
        // gives 800000 * 1020 / 1000 / 1000 = 816. The long type holds the product before both
        // divisions.
        long nDamage = nAttack * nTargetDef;
        int nRate = BG_BattleRand.Instance.GetRand(-10 * nRand, 10 * nRand);
        nDamage = nDamage * (1000 + nRate) / 1000 / 1000;
        // Any hit deals at least 1 damage, including when no scale row matched.
        if (nDamage <= 0)
            nDamage = 1;

        return (int)nDamage;
    }

    /// <summary>
    /// 受击治疗加成
    /// </summary>
    /// <param name="pCurer">治疗方</param>
    /// <param name="pTarget">受击方</param>
    /// <returns>成功返回治疗量，失败返回小于等于0的值</returns>
    public virtual int Cure(BG_CharacterBody pCurer, BG_CharacterBody pTarget, int nBasePercent)
    {
        // The curer's cure property plus the base percent gets a jitter of up to about 1 percent,
        // e.g. 500 with a roll of -10 gives 495, and never drops below 1.
        int nCd = pCurer.GetPropertyCure() + nBasePercent;
        int nRate = BG_BattleRand.Instance.GetRand(-10, 10);
        nCd = nCd * (1000 + nRate) / 1000;
        if (nCd <= 0)
            nCd = 1;

        return nCd;
    }

    /// <summary>
    /// 技能吸血
    /// </summary>
    /// <param name="pAttack">攻击方</param>
    /// <param name="pTarget">受击方</param>
    /// <param name="nHardDamage">固定伤害，即最终伤害</param>
    /// <returns>成功返回吸血量，失败返回小于等于0的值</returns>
    public virtual int SkillBloodSuck(BG_BuffDescribe buffDesc, BG_BuffInstance pSuckBuffInstance, int nHardDamage, int nNormalTargetHp)
    {
        // The suck amount is a flat point value, floored at 0, plus a percentage of either the
        // damage (type 0) or nNormalTargetHp (type 1); any other type uses only the flat points.
        // The logic comes from buffDesc, while the instance supplies the values.
        if (pSuckBuffInstance == null)
        {
            return 0;
        }

        if (nHardDamage <= 0)
        {
            return 0;
        }

        BG_BuffLogic008 pLogic = buffDesc.m_pLogic as BG_BuffLogic008;
        if (pLogic == null)
        {
            return 0;
        }

        // 先获取点数
        int nSuckPoint = pLogic.GetSuckPoint(pSuckBuffInstance);
        if (nSuckPoint < 0)
        {
            nSuckPoint = 0;
        }

        int nPercentType = pLogic.GetPercentType(pSuckBuffInstance);
        int nSuckPercent = pLogic.GetSuckPercent(pSuckBuffInstance);

        // 计算百分比
        if (nPercentType == 0)
        {
            long percent = nHardDamage;
            // 按固定百分比为基础计算
            percent = percent * nSuckPercent / 100;
            // Example: 10 points, percent 20 and 300 damage give 10 + 60 = 70.
            nSuckPoint += (int)percent;
        }
        else if (nPercentType == 1)
        {
            long percent = nNormalTargetHp;
            // 按目标百分点为基础计算
            percent = percent * nSuckPercent / 100;
            nSuckPoint += (int)percent;
        }

        return nSuckPoint;
    }

    /// <summary>
    /// 固定吸血
    /// </summary>
    /// <param name="pAttack">攻击方</param>
    /// <param name="pTarget">受击方</param>
    /// <param name="nHardDamage">固定伤害值</param>
    /// <returns>成功返回吸血量，失败返回0</returns>
    public virtual int Vampire(BG_CharacterBody pAttack, BG_CharacterBody pTarget, int nHardDamage)
    {
        if (nHardDamage > 0)
        {
            // The vampire property is a percentage of the damage, truncated, e.g. 40 * 250 / 100 =
            // 100.
            int nVampireValue = pAttack.GetPropertyVampire() * nHardDamage / 100;

            return nVampireValue;
        }

        return 0;
    }

    /// <summary>
    /// 伤害百分比
    /// </summary>
    /// <param name="pAttack">攻击方</param>
    /// <param name="pTarget">受击方</param>
    /// <param name="nHardDamage">固定伤害值</param>
    /// <returns>成功返回伤害值，失败返回0</returns>
    public virtual int GetDeepHurt(BG_CharacterBody pAttack, BG_CharacterBody pTarget, int nHardDamage)
    {
        BG_BuffProp pSkillBuff = GetSkillBuff();

        // A positive deep hurt value on the skill buff replaces the attacker's deep hurt
        // property instead of adding to it.
        int nPercent = 0;
        // A positive deep-hurt value on the skill buff replaces the attacker's deep-hurt property
        // instead of adding to it.
        if (pSkillBuff != null)
        {
            int nCurPercent = pSkillBuff.GetPropertyValue((uint)BasePropertyType.ePROYERTY_DEEP_HURT);
            if (nCurPercent > 0)
            {
                nPercent = nCurPercent;
            }
            else
            {
                nPercent = pAttack.GetPropertyDeepHurt();
            }
        }
        else
        {
            nPercent = pAttack.GetPropertyDeepHurt();
        }

        // A percentage increase, e.g. 1000 with 25 gives 1250; a negative percent lowers the
        // damage.
        nHardDamage = nHardDamage + nHardDamage * nPercent / 100;
        return nHardDamage;
    }

    /// <summary>
    /// 固定神圣伤害
    /// </summary>
    /// <param name="nHardDamage">固定伤害值</param>
    /// <returns>成功返回伤害值，失败返回0</returns>
    public int GetHolyHurt(BG_CharacterBody pAttack, BG_CharacterBody pTarget, int nHardDamage)
    {
        BG_BuffProp pSkillBuff = GetSkillBuff();

        // Holy damage is added as a flat amount, not as a percentage; a positive skill buff value
        // replaces the attacker's property.
        int nPercent = pAttack.GetPropertyHolyDamage();
        // Buff对神圣伤害的影响
        if (pSkillBuff != null)
        {
            int nCurPercent = pSkillBuff.GetPropertyValue((uint)BasePropertyType.ePROYERIY_HOLY_DAMAGE);
            if (nCurPercent > 0)
            {
                nPercent = nCurPercent;
            }
        }

        nHardDamage = nHardDamage + nPercent;
        return nHardDamage;
    }

    // ------------------------------------------------
    //
    // 计算相关公式虚函数
    //
    // ------------------------------------------------

    /// <summary>
    /// 获取攻击者的命中率上限(最大值)
    /// </summary>
    /// <returns>成功返回攻击者命中率上限，失败返回小于等于0的值</returns>
    public virtual int GetAttackMaxHit()
    {
        // The base limits are wide enough that they practically never clamp the hit value.
        return 9999999;
    }

    /// <summary>
    /// 获取攻击者的命中率下限(最小值)
    /// </summary>
    /// <returns>成功返回攻击者命中率下限，失败返回小于等于0的值</returns>
    public virtual int GetAttackMinHit()
    {
        return -9999999;
    }

    /// <summary>
    /// 获取公式类型 (SkillFormulaType), -1 for the base formula
    /// </summary>
    public virtual int GetFormulaType()
    {
        // -1 marks the base formula; subclasses return their SkillFormulaType.
        return -1;
    }

    /// <summary>
    /// 获取受击方的回避上限(最大值)
    /// </summary>
    /// <returns>成功返回受击方回避率上限，失败返回小于等于0的值</returns>
    public virtual int GetTargetMaxMiss()
    {
        // The base formula puts no limit on target miss; the PvE and PvP subclasses read a limit
        // from config.
        return int.MaxValue;
    }

    /// <summary>
    /// 获取命中率下限(最小值)
    /// </summary>
    /// <returns>成功返回命中率下限，失败返回小于等于0的值</returns>
    public virtual int GetMinHitRate()
    {
        // Read from game config on every call, so config changes take effect on the next roll.
        return (int)GameConfigField.GetValue(GameConfigKeys.BattleMinHitRate);
    }

    /// <summary>
    /// 获取受击方的回避下限(最小值)
    /// </summary>
    /// <returns>成功返回受击方回避率下限，失败返回小于等于0的值</returns>
    public virtual int GetTargetMinMiss()
    {
        return -9999999;
    }

    /// <summary>
    /// 获取受击方的吸收上限(最大值)
    /// </summary>
    /// <returns>成功返回受击方吸收率上限，失败返回小于等于0的值</returns>
    public virtual int GetTargetMaxAbsorb()
    {
        return (int)GameConfigField.GetValue(GameConfigKeys.MaxBattleAbsobPercent);
    }

    /// <summary>
    /// 获取攻击方的暴击率上限(最大值)
    /// </summary>
    /// <returns>成功返回攻击方暴击率上限，失败返回小于等于0的值</returns>
    public virtual int GetAttackMaxCri()
    {
        return (int)GameConfigField.GetValue(GameConfigKeys.MaxBattleCriPercent);
    }

    /// <summary>
    /// 设置技能Buff属性
    /// </summary>
    /// <param name="pBuffProp">技能Buff属性定义</param>
    /// <returns>无返回值</returns>
    public void SetSkillBuff(BG_BuffProp pBuffProp)
    {
        // Stays on this formula object until replaced, so passing null is the only way to stop a
        // previous skill's override from reaching later calculations.
        m_pBuffProp = pBuffProp;
    }

    /// <summary>
    /// 获取技能Buff属性
    /// </summary>
    /// <returns>成功返回技能Buff属性，失败返回小于等于0的值</returns>
    public BG_BuffProp GetSkillBuff()
    {
        return m_pBuffProp;
    }

    // ------------------------------------------------
    //
    // 内部调用接口
    //
    // ------------------------------------------------

    // 计算命中率
    protected virtual int CacluteHitRate(BG_CharacterBody pAttack, BG_CharacterBody pTarget)
    {
        // A positive skill buff hit value replaces the attacker's hit, and a positive percent then
        // scales it; ignore-miss is handled the same way. Example: hit 900, target miss 300,
        // ignore-miss 20 lowers miss by 60 to 240, giving a rate of 660.
        int nHit = pAttack.GetPropertyHit();
        int nIgnoreMiss = pAttack.GetPropertyIgnoreMiss();

        BG_BuffProp pSkillBuff = GetSkillBuff();
        if (pSkillBuff != null)
        {
            // 命中
            int nSkillHit = pSkillBuff.GetPropertyValue((uint)BasePropertyType.ePROYERTY_HIT);
            if (nSkillHit > 0)
            {
                nHit = nSkillHit;
            }

            int nPercent = pSkillBuff.GetPropertyPercent((uint)BasePropertyType.ePROYERTY_HIT);
            if(nPercent > 0)
                nHit = (nHit * nPercent) / 100;

            // 穿透
            int nSkillIgnore = pSkillBuff.GetPropertyValue((uint)BasePropertyType.ePROYERTY_IGNORE_MISS);
            if (nSkillIgnore > 0)
            {
                nIgnoreMiss = nSkillIgnore;
            }

            nPercent = pSkillBuff.GetPropertyPercent((uint)BasePropertyType.ePROYERTY_IGNORE_MISS);
            if (nPercent > 0)
                nIgnoreMiss = (nIgnoreMiss * nPercent) / 100;
        }

        int nMiss = pTarget.GetPropertyMiss();
        // Integer division truncates, e.g. miss 305 with ignore-miss 10 removes 30.
        int nIgnoreMissCount = (int)nMiss * nIgnoreMiss / 100;
        nMiss -= nIgnoreMissCount;

        // 先做范围检测
        int nMaxHit = GetAttackMaxHit();
        int nMinHit = GetAttackMinHit();
        if (nHit > nMaxHit)
        {
            nHit = nMaxHit;
        }

        if (nHit < nMinHit)
        {
            nHit = nMinHit;
        }

        // 目标范围检测
        int nMaxMiss = GetTargetMaxMiss();
        int nMinMiss = GetTargetMinMiss();
        if (nMiss < nMinMiss)
        {
            nMiss = nMinMiss;
        }

        if (nMiss > nMaxMiss)
        {
            nMiss = nMaxMiss;
        }

        int nHitRate = nHit - nMiss;
        
        // A negative difference becomes 0 here, and IsHit then raises it to the configured
        // minimum.
        if (nHitRate < 0)
        {
            nHitRate = 0;
        }

        return nHitRate;
    }

    //　计算吸收率
    protected virtual int CacluteAbsorbRate(BG_CharacterBody pAttack, BG_CharacterBody pTarget)
    {
        // The attacker does not affect the absorb rate in the base formula; only the target's
        // property, clamped to between 0 and the configured maximum, matters.
        int nAbsorbRate = pTarget.GetPropertyAbsorb();

        // 范围检测
        int nMaxRate = GetTargetMaxAbsorb();
        if (nAbsorbRate > nMaxRate)
        {
            nAbsorbRate = nMaxRate;
        }

        if (nAbsorbRate < 0)
        {
            nAbsorbRate = 0;
        }

        return nAbsorbRate;
    }

    // 计算暴击率
    protected virtual int CacluteCriRate(BG_CharacterBody pAttack, BG_CharacterBody pTarget)
    {
        // Both characters must be present, since the attacker's critical and the target's refix
        // are both read.
        Validatable.Assert(pAttack != null && pTarget != null);
        int nCritical = pAttack.GetPropertyCritical();

        BG_BuffProp pSkillBuff = GetSkillBuff();
        if (pSkillBuff != null)
        {
            int nSkillCritical = pSkillBuff.GetPropertyValue((uint)BasePropertyType.ePROYERTY_CRITICAL);
            if (nSkillCritical > 0)
            {
                nCritical = nSkillCritical;
            }

            int nPercent = pSkillBuff.GetPropertyPercent((uint)BasePropertyType.ePROYERTY_CRITICAL);
            if (nPercent > 0)
                nCritical = (nCritical * nPercent) / 100;
        }

        // 添加触发技能时修正暴击率
        nCritical -= pTarget.GetRefixSkillCritical();

        // The target's refix is subtracted before the clamp, e.g. critical 30 minus refix 40 gives
        // -10, which is then floored to 0.
        int nMaxCritical = GetAttackMaxCri();
        if (nCritical > nMaxCritical)
        {
            nCritical = nMaxCritical;
        }

        if (nCritical < 0)
        {
            nCritical = 0;
        }

        return nCritical;
    }

    // 属性定义
    private BG_BuffProp m_pBuffProp;
}
