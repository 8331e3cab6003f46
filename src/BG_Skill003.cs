/*
 * Self-sacrifice attack: the attacker dies when the skill fires, and the buff named by the
 * LOCK_SNIPE_BUFFID config entry is then added to the target if that buff's logic ID is 7. The
 * attack value comes either from an area event's own damage or from a share of the attacker's
 * current HP. The hit roll depends on a kill-chance parameter, and AfterEventActive afterwards
 * removes a snipe lock buff from the target.
 */
using System.Collections.Generic;

/// <summary>
/// 牺牲自己，对目标造成自身当前生命值百分比的伤害
/// </summary>
public class BG_Skill003 : BG_AttackSkillLogic
{
    /// <summary>
    /// Indices into the skill's m_EffectParam: kill chance, percent of HP turned into attack, and a
    /// splash count.
    /// </summary>
    enum DamageNum
    {
        EFFECT_SELF_RAND = 0,
        EFFECT_MAX_HP_PERCENT = 1,
        EFFECT_SPLUSH_NUM = 2,
    }

    public BG_Skill003()
    {

    }

    public override SkillLogicType GetLogicID()
    {
        return SkillLogicType.LGID_BASE_SELF_PERISH;
    }
    public override void OnFired(BG_SkillDescribe desc, List<BG_EffectResult> rEffResList)
    {
        BG_EffectResult result = rEffResList[0];

        // SetDie runs first, so the attacker is dead even when the buff below is not added.
        desc.m_pAttacker.SetDie(desc.m_pAttacker, result, desc);

        uint locktargetId1 = GameConfigField.GetValue(GameConfigKeys.LOCK_SNIPE_BUFFID);
        BuffField pBFBuffInfo = Table<BuffField>.GetField(locktargetId1);
        if (pBFBuffInfo == null)
        {
            return;
        }

        int nBFBuffID = pBFBuffInfo.mBuffLogic;
        // Only a buff whose table row carries logic ID 7 is added; otherwise OnFired ends after
        // the death.
        if (nBFBuffID != 7)
        {
            return;
        }

        BG_BuffLogic BFLogic = desc.m_pBuffLogicManager.GetBuffLogicByID(nBFBuffID);
        BG_BuffDescribe BFBuffDesc = new BG_BuffDescribe();
        BFBuffDesc.Clean();
        BFBuffDesc.m_BuffID = locktargetId1;
        BFBuffDesc.m_pAttacker = desc.m_pAttacker;
        BFBuffDesc.m_pTarget = desc.m_pTarget;
        BFBuffDesc.m_Time = desc.m_Time;
        BFBuffDesc.m_pLogic = BFLogic;
        BFBuffDesc.m_pBuffInfo = pBFBuffInfo;
        BFBuffDesc.m_pBuffLogicManager = desc.m_pBuffLogicManager;

        desc.m_pTarget.AddBuff(BFBuffDesc);
    }

    // 攻击力
    public override int GetAttack(BG_SkillDescribe desc)
    {
        if (desc.m_pSkillInfo == null)
        {
            Validatable.Assert(false);
        }

        if (desc.m_pEffectEvent == null)
        {
            Validatable.Assert(false);
        }

        int nAttack = 0;

        BG_BattleEvent  pEvent = desc.m_pEffectEvent;

        BG_SkillAreaEffectEvent pSkillEvent = pEvent as BG_SkillAreaEffectEvent;
        if (pSkillEvent == null)
        {
            // 非范围技能事件，直接取攻击者血量百分比
            long nHP = desc.m_pAttacker.GetHp();
            // Multiplying in long keeps HP × percent from overflowing before the division; for
            // example, 5000 HP at 60 gives 3000.
            nHP = nHP * GetMaxHpDamagePercent(desc.m_pSkillInfo.m_EffectParam) / 100;
            nAttack = (int)nHP;
        }
        else
        {
            // Area events supply the damage value directly.
            nAttack = pSkillEvent.GetDamage();
        }

        return nAttack;
    }

    public override bool IsHit(BG_SkillDescribe desc)
    {
        bool isHit = false;

        if (desc.m_pSkillInfo == null)
        {
            Validatable.Assert(false);
        }

        // Parameter 0 chooses the roll. Zero or below defers to the formula's normal hit test,
        // while a positive value is a percentage chance raised by the attacker's auto-blast refix.
        int nRandNum = GetKillRandom(desc.m_pSkillInfo.m_EffectParam);
        if (nRandNum <= 0)
        {
            // 自己牺牲的，肯定成功
            isHit = true;
        }

        bool bRet = false;
        if (isHit)
        {
            BG_Calformula pCalFormula = GetFormula(desc);
            if (pCalFormula == null)
            {
                return false;
            }

            bRet = pCalFormula.IsHit(desc.m_pAttacker, desc.m_pTarget);
        }
        else
        {
            int nHitTimesAdd = desc.m_pAttacker.GetRefixSkillAutoBlast((ushort)desc.m_pSkillInfo.ID, 0);
            nRandNum += nHitTimesAdd;

            // The skill hits when the roll is below the chance: parameter 30 plus refix 10 gives
            // 40, so a roll of 25 hits and a roll of 40 misses.
            int nRand = BG_BattleRand.Instance.GetRand(0, 100);
            if (nRand < nRandNum)
            {
                bRet = true;
            }
            else
            {
                bRet = false;
            }
        }

        return bRet;
    }

    public override void AfterEventActive(BG_SkillDescribe desc, List<BG_EffectResult> resList)
    {
        BG_CharBuffList curBuffs = desc.m_pTarget.GetBuffList();
        // Only the first lock-target buff of snipe type is removed, and the loop ends right after
        // the removal.
        foreach (BG_BuffInstance tar in curBuffs.BuffList)
        {
            BG_BuffLogic buffLogic = tar.GetBuffLogic();
            if (buffLogic == null)
            {
                continue;
            }

            if (buffLogic.GetLogicID() == BuffLogicType.eBUFFLGC_LOCK_TARGET)
            {

                BG_BuffLogic007 pLockBuffLogic = buffLogic as BG_BuffLogic007;
                if (pLockBuffLogic == null)
                {
                    continue;
                }

                LockBuffType lockType = pLockBuffLogic.GetLockType(tar);
                if (lockType == LockBuffType.eLOCK_SNIPE)
                {
                    // 如果目标有狙击，则不再处于狙击状态
                    desc.m_pTarget.RemoveBuff(tar.GetBuffID(), desc.m_Time);
                    break;
                }
            }
        }
    }

    int GetKillRandom(SkillParam rEffect) 
    {
        return rEffect.GetParam((uint)DamageNum.EFFECT_SELF_RAND);
    }

    int GetMaxHpDamagePercent(SkillParam rEffect)
    {
        return rEffect.GetParam((uint)DamageNum.EFFECT_MAX_HP_PERCENT);
    }

    int GetSplushNumber(SkillParam rEffect)
    {
        return rEffect.GetParam((uint)DamageNum.EFFECT_SPLUSH_NUM);
    }

    /// <summary>
    /// Gathers up to 8 of pSplushBody's teammates that are active, alive and selectable, excluding
    /// pSplushBody itself. If they fit in nSelectNum, all are copied; otherwise nSelectNum of them
    /// are drawn without repeats by moving the last available entry into each picked slot. Returns
    /// the number written, or 0 on null input, no team or no candidate.
    /// </summary>
    int GetRandomShufflePos(BG_CharacterBody pSplushBody, BG_CharacterBody[] pSelectArray, int nSelectNum) 
    {
        if (pSplushBody == null || pSelectArray == null)
            return 0;

        BG_BodyTeam pTeam = pSplushBody.GetTeam();
        if (pTeam == null)
            return 0;

        BG_CharacterBody[] pBodyGetArray = new BG_CharacterBody[8];
        int nBodyActualNum = 0;
        foreach (KeyValuePair<uint, BG_CharacterBody> body in pTeam)
        {
            BG_CharacterBody pTempBody = body.Value;
            if (pTempBody == null)
            {
                continue;
            }

            if (pTempBody.GetBodyID() == pSplushBody.GetBodyID())
                continue;
            if (!pTempBody.IsActive())
                continue;
            if (!pTempBody.IsAlive())
                continue;

            if (!pTempBody.CanSkillSelect()) // buff属性判断
                continue;

            pBodyGetArray[nBodyActualNum++] = pTempBody;
            if (nBodyActualNum >= 8) 
            {
                break;
            }
        }

        if (nBodyActualNum <= 0)
            return 0;

        // 满足数量要求
        if (nBodyActualNum <= nSelectNum)
        {
            for (uint idx = 0; idx < nBodyActualNum; ++idx)
            {
                pSelectArray[idx] = pBodyGetArray[idx];
            }

            return nBodyActualNum;
        }

        // 实际数量大于技能数量，随机
        int nRandValid = nBodyActualNum - 1;
        int nSelected = 0;
        for (uint idx = 0; idx < nSelectNum; ++idx)
        {
            uint randIdx = (uint)BG_BattleRand.Instance.GetRand(0, nRandValid);
            pSelectArray[nSelected++] = pBodyGetArray[randIdx];
            // The last pick needs no removal, so the loop stops before the swap.
            if (nSelected >= nSelectNum) 
            {
                break;
            }

            pBodyGetArray[randIdx] = pBodyGetArray[nRandValid--];
            if (nRandValid < 0)
                break;
        }

        return nSelected;
    }
}
