/*
 * Applies up to two buffs named in the skill parameters to the target. After the target check, it
 * runs the hit hook and looks each buff ID up in the BuffField table and the logic manager.
 * Time-based buffs are passed to the target's AddBuff with a describe built from the skill
 * descriptor. Once the target check and formula lookup pass, the result gets bit 1 and zero damage
 * whether or not any buff was added.
 */
using System.Collections.Generic;

/// <summary>
/// 添加buff
/// </summary>
public class BG_Skill002 : BG_SkillLogic
{
    public enum BuffEnum
    {
        BUFF_ID_1 = 0,
        BUFF_ID_2 = 1,
    }

    public BG_Skill002()
    {

    }

    public override SkillLogicType GetLogicID()
    {
        return SkillLogicType.LGID_NORMAL_BUFF;
    }

    public override bool OnEventActive(BG_SkillDescribe desc, List<BG_EffectResult> resList)
    {
        SpellField pSkill = desc.m_pSkillInfo;
        BG_EffectResult res = resList[0];

        if (!CheckSufferValid(pSkill, desc))
        {
            res.AddResult(8);
            res.m_SelfIndex = (byte)desc.m_pTarget.GetBodyID();
            res.m_Damage = 0;
            return true;
        }

        // The hit hook runs before the formula lookup, so it has already run when a missing
        // formula makes the method return false.
        desc.m_pBuffLogicManager.GetSkillSubjoinLogic().SkillHitOperate(pSkill, desc);

        BG_Calformula pCalFormula = GetFormula(desc);
        if (pCalFormula == null)
        {
            return false;
        }

        if (desc.m_pBuffLogicManager != null)
        {
            int[] nBuffArray = new int[3];
            // The array has three slots, but GetBuff fills at most two, one per BuffEnum index.
            int nBuffCount = GetBuff(pSkill.m_EffectParam, nBuffArray, 3);
            if (nBuffCount > 0)
            {
                for (int i = 0; i < nBuffCount; i++)
                {
                    int nBuffID = nBuffArray[i];
                    // IDs of zero or below, unknown table rows and missing logic are each skipped,
                    // so one bad entry does not stop the other buff.
                    if (nBuffID <= 0)
                    {
                        continue;
                    }

                    BuffField pBuffInfo = Table<BuffField>.GetField(nBuffID);
                    if (pBuffInfo == null)
                    {
                        continue;
                    }

                    BG_BuffLogic pBuffLogic = desc.m_pBuffLogicManager.GetBuffLogicByID(pBuffInfo.mBuffLogic);
                    if (pBuffLogic == null)
                    {
                        continue;
                    }

                    switch (pBuffLogic.GetBaseType())
                    {
                        // Only BUFF_TIME logic is applied here. Property and skill buffs are
                        // reported through Validatable.Assert, and any other base type is passed
                        // over.
                        case BuffBaseType.BUFF_PROPERTY:
                        case BuffBaseType.BUFF_SKILL:
                            {
                                 Validatable.Assert(false);
                             }break;
                        case BuffBaseType.BUFF_TIME:
                            {
                                // Without a buff cache, this buff is skipped.
                                if (desc.m_pBuffCache == null)
                                {
                                    break;
                                }

                                BG_BuffDescribe s_BuffDesc = new BG_BuffDescribe();
                                s_BuffDesc.m_BuffID = (uint)nBuffID;
                                s_BuffDesc.m_pAttacker = desc.m_pAttacker;
                                s_BuffDesc.m_pTarget = desc.m_pTarget;
                                s_BuffDesc.m_Time = desc.m_Time;
                                s_BuffDesc.m_pLogic = pBuffLogic;
                                s_BuffDesc.m_pBuffInfo = pBuffInfo;
                                s_BuffDesc.m_SkillID = pSkill.ID;
                                s_BuffDesc.m_uEventKey = desc.m_EventKey;
                                s_BuffDesc.m_pBuffLogicManager = desc.m_pBuffLogicManager;
                                // The attacker's refix duration for this skill and event key goes
                                // into m_uRefixTime.
                                s_BuffDesc.m_uRefixTime = (uint)desc.m_pAttacker.GetRefixBuffContinueTime((ushort)pSkill.ID, s_BuffDesc.m_uEventKey);
                                desc.m_pTarget.AddBuff(s_BuffDesc);
                            }break;
                    }
                }
            }
        }

        // 增加结果
        res.AddResult(1);
        res.m_Damage = 0;
        res.m_SelfIndex = (byte)desc.m_pTarget.GetBodyID();

        return true;
    }


    protected int GetBuff(SkillParam rEffect)
    {
        return rEffect.GetParam((uint)(BuffEnum.BUFF_ID_1));
    }
    /// <summary>
    /// Fills BuffArray with as many IDs as nArrNum allows, up to two, and returns the count;
    /// nArrNum 1 yields only the first ID, and 0 yields none.
    /// </summary>
    int GetBuff(SkillParam rEffect, int[] BuffArray, int nArrNum) 
    {
        int count = 0;
        if (nArrNum > 0)
        {
            int buff1 = rEffect.GetParam((uint)BuffEnum.BUFF_ID_1);
            BuffArray[count++] = buff1;
        }
        if (nArrNum > 1)
        {
            int buff2 = rEffect.GetParam((uint)BuffEnum.BUFF_ID_2);
            BuffArray[count++] = buff2;
        }
        
        return count;
    }
}
