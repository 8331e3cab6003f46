/*
 * Base attack skill: OnEventActive resolves one hit of a skill against one target into effect
 * results. It loads the spell's effect-logic row, checks the target, prepares the skill's buff and
 * rolls the hit. It then passes a damage number through flat and percent bonuses, target damage
 * cut, crit, defence, deep and holy hurt, shield, life steal, and absorb or rebound before calling
 * OnDamage. Each of these stages runs only when its flag on SkillEffectLogicField is set. The
 * virtual Get* hooks return 0 here, and subclasses supply base attack, flat and percent damage,
 * and the buff ID. resList[0] receives the target result, resList[1] the attacker's life-steal
 * result and resList[2] the rebound result.
 */
using System.Collections.Generic;

public class BG_AttackSkillLogic : BG_SkillLogic
{
    /// <summary>
    /// These hooks are read by OnEventActive; each returns 0 here, so a skill that overrides none
    /// of them starts from zero damage and carries no buff.
    /// </summary>
    public virtual int GetDamagePercent(BG_SkillDescribe desc)
    {
        return 0;
    }
    public virtual int GetDamagePoint(BG_SkillDescribe desc)
    {
        return 0;
    }
    public virtual int GetAttack(BG_SkillDescribe desc)
    {
        return 0;
    }
    public virtual int GetBuff(BG_SkillDescribe desc)
    {
        return 0;
    }
    /// <summary>
    /// Without a formula the attack always counts as a miss.
    /// </summary>
    public virtual bool IsHit(BG_SkillDescribe desc)
    {
        BG_Calformula pFormula = GetFormula(desc);
        if (pFormula == null)
        {
            return false;
        }

        return pFormula.IsHit(desc.m_pAttacker, desc.m_pTarget);
    } 

    public override bool OnEventActive(BG_SkillDescribe desc, List<BG_EffectResult> resList)
    {
        SpellField spellField = desc.m_pSkillInfo;

        if (spellField == null)
            return false;
        uint skillEffectID = spellField.mEffectLogicID;
        SkillEffectLogicField effectLogicField = Table<SkillEffectLogicField>.GetField(skillEffectID);
        if (effectLogicField == null)
        {
            return false;
        }
        
        // resList needs at least one entry; index 1 is read only for life steal and index 2 only
        // for rebound.
        BG_EffectResult res = resList[0];
        res.Clean();

        // A target that fails the suffer check gets a NOTARGET result with zero damage. The method
        // still returns true, so the caller receives a result rather than a failure.
        if (!CheckSufferValid(spellField, desc))
        {
            res.AddResult((ushort)EffectResultType.EFFRES_NOTARGET);
            res.m_SelfIndex = (byte)desc.m_pTarget.GetBodyID();
            res.m_Damage = 0;
            return true;
        } 

        BG_Calformula formula = GetFormula(desc);
        if (formula == null)
        {
            return false;
        }

        //出发回合机制
        CheckOverTimeBuff(desc, res);

        // buffProp is handed to the formula before the switch below fills it with skill-property
        // modifiers.
        BG_BuffProp buffProp = new BG_BuffProp();
        buffProp.Clean();
        formula.SetSkillBuff(buffProp);

        BG_BuffDescribe buffDesc = new BG_BuffDescribe();
        buffDesc.Clean();
        // m_BuffID starts at uint.MaxValue and m_pLogic at null. Only suck-blood and timed buffs
        // set them, and a non-null m_pLogic later decides whether a buff is added after the hit.
        buffDesc.m_BuffID = uint.MaxValue;
        buffDesc.m_pAttacker = desc.m_pAttacker;
        buffDesc.m_pTarget = desc.m_pTarget;
        buffDesc.m_Time = desc.m_Time;
        buffDesc.m_pLogic = null;
        buffDesc.m_pBuffInfo = null;
        buffDesc.m_pBuffLogicManager = desc.m_pBuffLogicManager;

        BG_BuffInstance suckBlockBuffInstance = null;

        if (desc.m_pBuffLogicManager != null)
        {
            // 获取BUFF
            int buff = GetBuff(desc);
            // A buff ID of 0 or below means the skill carries no buff, and the whole switch is
            // skipped.
            if (buff > 0)
            {
                BuffField buffInfo = Table<BuffField>.GetField(buff);

                if (buffInfo != null)
                {
                    BG_BuffLogic buffLogic = desc.m_pBuffLogicManager.GetBuffLogicByID(buffInfo.mBuffLogic);
                    if (buffLogic != null)
                    {
                        switch (buffLogic.GetBaseType())
                        {
                            case BuffBaseType.BUFF_PROPERTY:
                                {
                                    //buff属性是一个只有attack,magic选项的结果
                                    Validatable.Assert(false);

                                    for (int j = 0; j < buffInfo.mEffectCount; ++j)
                                    {
                                        desc.m_pTarget.SetPropertyRefix(
                                        (uint)buffLogic.GetPropValue(buffInfo, j),// prointer
                                        buffLogic.GetPropValue(buffInfo, j));// value
                                    }
                                }
                                break;
                            case BuffBaseType.BUFF_SKILL:
                                {
                                    switch (buffLogic.GetLogicID())
                                    {
                                        case BuffLogicType.eBUFFLGC_SKILL_PROPERTY:
                                            {
                                                for (int j = 0; j < buffInfo.mEffectCount; ++j)
                                                {
                                                    // Skill-property buffs only modify buffProp; nothing
                                                    // is added to the target.
                                                    buffProp.SetPropertyRefix(
                                                    (uint)buffLogic.GetPropType(buffInfo, j),
                                                    buffLogic.GetPropValue(buffInfo, j));
                                                }
                                            }
                                            break;
                                        case BuffLogicType.eBUFFLGC_SKILL_SUCKBLOOD:
                                            {
                                                buffDesc.m_BuffID = (uint)buff;
                                                buffDesc.m_pLogic = buffLogic;
                                                buffDesc.m_pBuffInfo = buffInfo;
                                                // On a miss this instance is given back to the cache
                                                // after the hit roll.
                                                suckBlockBuffInstance = desc.m_pTarget.AddBuff(buffDesc);
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                break;
                            case BuffBaseType.BUFF_TIME:
                                {
                                    // 一回合多次攻击BUFF加载未定
                                    if (desc.m_pBuffCache == null)
                                    {
                                        break;
                                    }

                                    // Reached only when a buff cache exists. The timed buff is
                                    // only described here and is added to the target after a
                                    // successful hit.
                                    buffDesc.m_BuffID = (uint)buff;

                                    buffDesc.m_pLogic = buffLogic;

                                    buffDesc.m_pBuffInfo = buffInfo;
                                }
                                break;
                        } 
                    }
                }
            }
        }

        // The hit roll comes after buff preparation. On a miss, only a MISS result with zero
        // damage is produced, and no timed buff is applied.
        bool isHit = IsHit(desc);
        if (!isHit)
        {
            if (suckBlockBuffInstance != null && desc.m_pBuffCache != null)
            {
                desc.m_pBuffCache.FreeObjCache(suckBlockBuffInstance);
            }
            res.m_Damage = 0;
            res.AddResult((ushort)EffectResultType.EFFRES_MISS);
            res.m_SelfIndex = (byte)desc.m_pTarget.GetBodyID();
            return true;
        }

        //击中后BUFF
        if (effectLogicField.m_bHitBuffBuild)
        {
            // Hit-triggered extra effects from the manager's subjoin logic run before the skill's
            // own buff is added.
            desc.m_pBuffLogicManager.GetSkillSubjoinLogic().SkillHitOperate(spellField, desc);
        }

        // Adds the timed buff now, after the hit. It also adds a suck-blood buff whose earlier
        // AddBuff returned null. A suck-blood instance already on the target is not added again.
        if (buffDesc.m_pLogic != null && suckBlockBuffInstance == null)
        {
            desc.m_pTarget.AddBuff(buffDesc);
        }

        //技能伤害附加计算(伤害与百分比伤害)

        int damage = GetAttack(desc);

        //1。攻击刷新部分
        if (effectLogicField.m_bAttackRefix)
        {
            // The refix receives the current base attack, and its result is added on top of it.
            damage += formula.GetAttackRefix(desc.m_pAttacker, spellField, damage);
        }
        

        //2。捆定目标伤害
        int valueDamage = GetDamagePoint(desc);

        //状态攻击部分目标伤害
        if (effectLogicField.m_bTargetDamageRefix)
        {
            valueDamage += desc.m_pAttacker.GetRefixSkillDamage((ushort)spellField.ID, desc.m_EventKey);
        }

        // 补全部分
        damage += valueDamage;

        //三、百分比伤害
        int percentDamage = GetDamagePercent(desc);

        //1、刷新百分比伤害
        if (effectLogicField.m_bTargetDamageRefix)
        {
            //状态攻击
            percentDamage += desc.m_pAttacker.GetRefixSkillDamageRate((ushort)spellField.ID, desc.m_EventKey);

            //普通刷新
            percentDamage += formula.GetAttackRepeatPercentRefix(desc.m_pAttacker, spellField);

            // Computed in long so that damage times percent cannot overflow int before the
            // division. Example: 200 damage at 50 percent gives 200 + 200*50/100 = 300. A zero or
            // negative total leaves damage unchanged.
            if (percentDamage > 0)
            {
                long temp = damage;

                temp += temp * percentDamage / 100;

                damage = (int)temp;
            }

            //额外百分比
            percentDamage = desc.m_pAttacker.GetRefixSkillDamageRateEx((ushort)spellField.ID, desc.m_EventKey);

            // The extra rate applies on top of the already raised damage, so 300 at 10 percent
            // becomes 330.
            if (percentDamage > 0)
            {
                long temp = damage;
                
                temp += temp * percentDamage / 100;

                damage = (int)temp;
            }
        }
        else if (percentDamage > 0)
        {
            // Without the refix flag the percentage replaces the damage instead of adding to it:
            // 200 at 150 percent becomes 300, and 200 at 50 percent drops to 100.
            long temp = damage;

            temp = temp * percentDamage / 100;

            damage = (int)temp;

        }

        //2、目标减伤，添加beatdowm属性，减伤百分比效果
        if (effectLogicField.m_bTargetDecDamage)
        {
            // Example: 300 damage with a 20 percent cut becomes 300 - 60 = 240. A zero or negative
            // cut leaves damage as it is.
            int cutPercent = desc.m_pTarget.GetPropertyDecDamge();

            if (cutPercent > 0)
            {
                long temp = damage;

                temp -= temp * cutPercent / 100;

                damage = (int)temp;
            }
        }

        // Snapshot taken after percentages and the damage cut; the no-shield branch rebuilds its
        // damage from this value.
        int damageCopy = damage;

        //四、暴击
        int targetHp = formula.GetTargetHpRefix(desc.m_pTarget, spellField);

        int criticalTimes = 0;
        bool critical = false;
        if (effectLogicField.m_bCrit)
        {
            // Crit times is a percent multiplier. Base 150, plus attacker crit damage 30, minus
            // the target's GetRefixSkillCriticalDamage 20, gives 160, so 200 damage becomes 320.
            criticalTimes = effectLogicField.m_CritTimes;

            if (effectLogicField.m_bCritTimesRefix)
            {
                criticalTimes += desc.m_pAttacker.GetPropertyCritDamage()
                    - desc.m_pTarget.GetRefixSkillCriticalDamage();
            }

            critical = formula.IsCirtical(desc.m_pAttacker, desc.m_pTarget);
            if (critical)
            {
                // A crit with zero or negative times is still flagged critical but leaves damage
                // unchanged.
                if (criticalTimes > 0)
                {
                    long temp = damage;
                    temp = temp * criticalTimes / 100;
                    damage = (int)temp;
                }
                res.AddResult((ushort)EffectResultType.EFFRES_CRITICAL);
            }
        }

        //五、计算最终伤害

        // 1、计算防御力
        int defPoint = 0;
        if (effectLogicField.m_bTargetDefance)
        {
            defPoint = desc.m_pTarget.GetPropertyDefence();

            int cutPercent = desc.m_pAttacker.GetRefixSkillTargetDef((ushort)spellField.ID, desc.m_EventKey);

            // Example: 80 defence with a 25 percent cut becomes 80*75/100 = 60. A cut above 100
            // would make it negative, so it is clamped to 0.
            if (cutPercent > 0)
            {
                defPoint = defPoint * (100 - cutPercent)/ 100;
                if (defPoint < 0)
                {
                    defPoint = 0;
                }
            }

            damage = formula.Hurt(desc.m_pAttacker, defPoint, damage);
        }

        //防御力补全部分
        int defPercent = 0;
        if (effectLogicField.m_bTarGetProInHurt)
        {
            defPercent = desc.m_pAttacker.GetTarGetProInHurt(desc.m_pTarget, desc.m_EventKey);
            damage += defPercent;
        }

        // 2、深度破坏,计算有闪光盾的伤害

        if (effectLogicField.m_bDeepHurt)
        {
            damage = formula.GetDeepHurt(desc.m_pAttacker, desc.m_pTarget, damage);
        }

        // 3、计算神圣伤害
        if (effectLogicField.m_bHolyHurt)
        {
            damage = formula.GetHolyHurt(desc.m_pAttacker, desc.m_pTarget, damage);
        }

        // 计算吸收盾
        int shield = 0;
        if (effectLogicField.m_bShield)
        {
            // The shield offset is computed from the fully processed damage, and res is passed
            // along as well.
            shield = formula.ProtectShieldOffset(desc, res, damage);
        }

        //这里进行状态判断
        if (shield > 0)
        {
            // Shield branch: the shield value is subtracted from the processed damage, and any
            // suck-blood instance is freed without healing the attacker.
            damage -= shield;
            if (suckBlockBuffInstance != null && desc.m_pBuffCache != null)
            {
                desc.m_pBuffCache.FreeObjCache(suckBlockBuffInstance);
            }
        }
        else
        {
            // No positive shield: damage is rebuilt from damageCopy. Defence is applied first and
            // crit after it, then deep and holy hurt, reusing defPoint, defPercent and the crit
            // roll from above.
            damage = damageCopy;

            // 1、计算防御力
            if (effectLogicField.m_bTargetDefance)
            {
                damage = formula.Hurt(desc.m_pAttacker, defPoint, damageCopy);
            }

            //防御力补全部分目标防御力百分比
            if (effectLogicField.m_bTarGetProInHurt)
            {
                damage += defPercent;
            }

            if (effectLogicField.m_bCrit)
            {
                if (critical)
                {
                    // 计算暴击倍数
                    if (criticalTimes > 0)
                    {
                        long temp = damage;
                        temp = temp * criticalTimes / 100;

                        damage = (int)temp;
                    }
                    res.AddResult((ushort)EffectResultType.EFFRES_CRITICAL);
                }
            }

            if (effectLogicField.m_bDeepHurt)
            {
                damage = formula.GetDeepHurt(desc.m_pAttacker, desc.m_pTarget, damage);
            }

            if (effectLogicField.m_bHolyHurt)
            {
                damage = formula.GetHolyHurt(desc.m_pAttacker, desc.m_pTarget, damage);
            }

            // Both life-steal steps below write into resList[1].
            BG_EffectResult selfResult = null;

            //吸血BUFF
            if (effectLogicField.m_bSuckBloodBuff)
            {
                if (suckBlockBuffInstance != null)
                {
                    // targetHp is the formula's value for the target, taken before any damage from
                    // this hit was applied.
                    int suckBloodBuffHP = formula.SkillBloodSuck(buffDesc, suckBlockBuffInstance, damage, targetHp);
                    if (suckBloodBuffHP > 0)
                    {
                        if (selfResult == null)
                        {
                            selfResult = resList[1];
                        }

                        if (selfResult != null)
                        {
                            selfResult.Clean();
                            // The heal is passed to the attacker's OnDamage as negative damage.
                            desc.m_pAttacker.OnDamage(desc, -suckBloodBuffHP, selfResult);
                        }
                    }
                    //Buff生命周期
                    desc.m_pBuffCache.FreeObjCache(suckBlockBuffInstance);

                }
            }

            //属性吸血
            if (effectLogicField.m_bSuckBloodProp)
            {
                //吸血攻击
                int suckBloodBuffPropHp = desc.m_pAttacker.GetPropertyVampire();
                //技能吸血
                int refixSkillPropAbsHp = desc.m_pAttacker.GetRefixSkillAbsHp((ushort)spellField.ID, desc.m_EventKey);

                // Example: 240 damage with vampire 10 and skill steal 5 gives 240*15/100 = 36 HP,
                // passed to OnDamage as -36.
                long temp = damage;

                temp = temp * (suckBloodBuffPropHp + refixSkillPropAbsHp) / 100;

                int attackerAddHp = (int)temp;

                if (attackerAddHp > 0)
                {
                    if (selfResult == null)
                    {
                        selfResult = resList[1];
                    }

                    if (selfResult != null)
                    {
                        selfResult.Clean();
                        desc.m_pAttacker.OnDamage(desc, -attackerAddHp, selfResult);
                    }
                }
            }
        }

        //六、计算最终伤害

        if (damage > 0)
        {
            // Only positive damage reaches absorb or normal damage; anything else falls to the
            // shield-protect result below.
            bool absorb = formula.IsAbsorb(desc.m_pAttacker, desc.m_pTarget);
            if (absorb)
            {
                res.AddResult((ushort)EffectResultType.EFFRES_ABSORB);
                //吸收的不受吸收加成影响
                damage = -damage;

                // Absorbed damage is negated before the final refix and OnDamage, the same
                // negative sign used above to heal the attacker.
                if (effectLogicField.m_bFinalDamageRefix)
                {
                    damage = formula.GetDamageRefix(desc.m_pTarget, spellField, damage);
                }

                desc.m_pTarget.OnDamage(desc, damage, res);

            }
            else
            {
                //最终伤害修正
                if (effectLogicField.m_bFinalDamageRefix)
                {
                    damage = formula.GetDamageRefix(desc.m_pTarget, spellField, damage);
                }

                //属性减伤
                damage = desc.m_pTarget.OnAttack(desc, res, damage);

                //反弹
                if (effectLogicField.m_bRebound)
                {
                    // The rebounded part is taken off the target's damage and dealt to the
                    // attacker through resList[2]. Example: 100 damage with a rebound of 30 leaves
                    // 70 for the target.
                    int reboundDamage = desc.m_pTarget.GetReboundDamage(damage);
                    if (reboundDamage > 0)
                    {
                        BG_EffectResult reboundResult = resList[2];
                        reboundResult.Clean();
                        reboundResult.AddResult((ushort)EffectResultType.EFFRES_REBOUND);
                        damage -= reboundDamage;
                        desc.m_pAttacker.OnDamage(desc, reboundDamage, reboundResult);
                    }
                }

                desc.m_pTarget.OnDamage(desc, damage, res);
            }
        }
        else
        {
            // Zero or negative damage calls no OnDamage. It records shield protection with
            // m_Damage set to shield, which is 0 when the shield stage did not run.
            res.AddResult((ushort)EffectResultType.EFFRES_SHIELD_PROTECT);
            res.m_Damage = shield;
            res.m_SelfIndex = (byte)desc.m_pTarget.GetBodyID();
        }

        return true;
    }
}
