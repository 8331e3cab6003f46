/*
 * Applies the buffs a skill carries at its different moments. Each hook reads up to three (buff
 * ID, chance) pairs from a row of the skill record's mBuffParam or mTargetBuffParam. It rolls
 * 1–100 against the chance plus the attacker's equipment bonus for that buff, and passes each
 * winning buff to AddBufEx for the attacker or the target. EquipSpell then adds any
 * equipment-linked buff keyed to the same buff ID. OnEventActive removes one-shot buffs tied to
 * the event key, and GetRefixProperty turns eBUFFLGC_ONCE_TARGET buffs into a numeric correction
 * instead of attaching them.
 */
using System.Collections.Generic;

public class BG_SkillSubjoinLogic
{
    // 描述    ：攻击前的处理
    // 输入    ：SpellField* pSkillInfo, BG_SkillDescribe& rSkillDesc
    //			 pSkillInfo - 技能基础数据, rSkillDesc - 技能执行描述
    // 输出    ：
    // 修改历史：2012-03-07
    public virtual void BeforRelease(SpellField pSkillInfo, BG_SkillDescribe rSkillDesc)
    {
    }

    public virtual void BeforReleaseEx(SpellField pSkillInfo, BG_SkillDescribe rSkillDesc)
    {
        // The value of SKILL_BEGIN picks the mBuffParam row that AddBuf reads.
        AddBuf(SkillEvent.SKILL_BEGIN, pSkillInfo, rSkillDesc);
    }

    // 描述    ：技能释放完毕调用
    // 输入    ：SpellField* pSkillInfo, BG_SkillDescribe& rSkillDesc
    //			 pSkillInfo - 技能基础数据, rSkillDesc - 技能执行描述
    // 输出    ：
    // 修改历史：2012-03-07
    public virtual void OnRelease(SpellField pSkillInfo, BG_SkillDescribe rSkillDesc)
    {
        // Same roll-and-add path as BeforReleaseEx, using the SKILL_END row.
        AddBuf(SkillEvent.SKILL_END, pSkillInfo, rSkillDesc);
    }

    // 描述    ：技能生效
    // 输入    ：SpellField* pSkillInfo, BG_SkillDescribe& rSkillDesc
    //			 pSkillInfo - 技能基础数据, rSkillDesc - 技能执行描述
    // 输出    ：
    // 修改历史：2012-03-07
    public virtual void OnEventActive(BG_SkillDescribe desc, List<BG_EffectResult> resList)
    {
        // The buff list is changed inside the scan, so after each removal the enumeration is
        // abandoned and restarted on a fresh list. The outer loop ends on the first full pass that
        // removes nothing.
        bool bRemove = true;
        while (bRemove)
        {
            bRemove = false;

            BG_CharBuffList buffList = desc.m_pAttacker.GetBuffList();
            foreach (BG_BuffInstance buf in buffList.BuffList)
            {
                BG_BuffLogic pLogic = buf.GetBuffLogic();
                if (pLogic == null)
                {
                    continue;
                }

                if (pLogic.GetBaseType() != BuffBaseType.BUFF_ONCE)
                {
                    continue;
                }

                if (desc.m_EventKey != buf.GetEventKey())
                {
                    continue;
                }

                // OnBuffLost runs while the buff is still in the list, before Remove takes it out
                // by ID.
                pLogic.OnBuffLost(desc.m_pAttacker);
                buffList.Remove(buf.GetBuffID());
                bRemove = true;
                break;
            }
        }
    }

    // 描述    ：在技能生效时添加附带的Buff
    // 输入    ：SpellField* pSkillInfo, BG_SkillDescribe& rSkillDesc
    //			 pSkillInfo - 技能基础数据, rSkillDesc - 技能执行描述
    // 输出    ：
    // 修改历史：2012-03-07
    public virtual bool AddBuf(SkillEvent Type, SpellField pSkillInfo, BG_SkillDescribe rSkillDesc)
    {
        // Each event row holds three buff slots. A slot whose ID is -1 or whose chance is 0 or
        // less is empty.
        for (int i = 0; i < 3; ++i)
        {
            int nBuffId = pSkillInfo.mBuffParam[(int)Type].m_nBuffID[i];
            int nRandom = pSkillInfo.mBuffParam[(int)Type].m_nRandom[i];
            if (nBuffId == -1 || nRandom <= 0)
            {
                continue;
            }
            // Example: a 30% slot with an equipment bonus of 10 succeeds when the roll is 40 or
            // less, since only a roll above the chance skips the slot.
            nRandom += rSkillDesc.m_pAttacker.GetShipSpellRandByEquipSpell(nBuffId);
            int nRand = BG_BattleRand.Instance.GetRand(1, 100);
            if (nRand > nRandom)
            {
                continue;
            }

            BuffField buff = Table<BuffField>.GetField(nBuffId);
            // eBUFFLGC_ONCE_TARGET buffs are skipped here. GetRefixProperty handles them instead.
            if (buff.mBuffLogic == (int)BuffLogicType.eBUFFLGC_ONCE_TARGET)
            {
                continue;
            }

            // bAtt is true, so every buff added at these events goes on the attacker.
            AddBufEx(pSkillInfo, rSkillDesc, nBuffId, true);
            EquipSpell(pSkillInfo, rSkillDesc, nBuffId, true);
        }
        // Always returns true, even when no slot fires.
        return true;
    }

    // 描述    ：取得技能属性修正值
    // 输入    ：SpellField* pSkillInfo, BG_SkillDescribe& rSkillDesc
    //			 pSkillInfo - 技能基础数据, rSkillDesc - 技能执行描述
    // 输出    ：int
    // 修改历史：2012-03-07
    public virtual int GetRefixProperty(SpellField pSkillInfo, BG_SkillDescribe rSkillDesc)
    {
        int nRefix = 0;
        for (int i = 0; i < 3; ++i)
        {
            // Always reads row 0 of mBuffParam, whatever the event. It keeps only slots whose buff
            // uses eBUFFLGC_ONCE_TARGET, the opposite of AddBuf's filter.
            int nBuffId = pSkillInfo.mBuffParam[0].m_nBuffID[i];
            int nRandom = pSkillInfo.mBuffParam[0].m_nRandom[i];
            if (nBuffId == -1 || nRandom <= 0)
            {
                continue;
            }
            nRandom += rSkillDesc.m_pAttacker.GetShipSpellRandByEquipSpell(nBuffId);
            int nRand = BG_BattleRand.Instance.GetRand(1, 100);
            if (nRand > nRandom)
            {
                continue;
            }
            BuffField buff = Table<BuffField>.GetField(nBuffId);

            if (buff.mBuffLogic != (int)BuffLogicType.eBUFFLGC_ONCE_TARGET)
            {
                continue;
            }
            // A new BG_BuffLogic012 is built for each slot rather than fetched from the manager,
            // and only its GetSkillCount result is used.
            BG_BuffLogic012 buffLogic = new BG_BuffLogic012();
            BG_BuffDescribe desc = new BG_BuffDescribe();
            desc.Clean();
            desc.m_BuffID = (uint)nBuffId;
            desc.m_pAttacker = rSkillDesc.m_pAttacker;
            desc.m_pTarget = rSkillDesc.m_pTarget;
            desc.m_pLogic = buffLogic;
            desc.m_pBuffInfo = buff;
            desc.m_SkillID = pSkillInfo.ID;
            desc.m_pBuffLogicManager = rSkillDesc.m_pBuffLogicManager;
            desc.m_uEventKey = rSkillDesc.m_EventKey;

            // Counts from every successful slot add up. The total is 0 when no slot fires.
            nRefix += buffLogic.GetSkillCount(desc);

            BG_BattleManager pBattleManager = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
            // The archive records the attacker as both source and receiver of this buff.
            pBattleManager.BuffArchive.OnAddBuff((uint)nBuffId, rSkillDesc.m_pAttacker.GetBodyID(), rSkillDesc.m_pAttacker.GetBodyID(), rSkillDesc.m_Time);
        }
        return nRefix;
    }

    // 描述    ：攻击生效后的操作
    // 输入    ：SpellField* pSkillInfo, BG_SkillDescribe& rSkillDesc
    //			 pSkillInfo - 技能基础数据, rSkillDesc - 技能执行描述
    // 输出    ：int
    // 修改历史：2012-03-07
    public virtual int SkillHitOperate(SpellField pSkillInfo, BG_SkillDescribe rSkillDesc)
    {
        for (int i = 0; i < 3; ++i)
        {
            // The first loop reads row 1 of mTargetBuffParam and puts buffs on the target (bAtt
            // false). The second reads row 1 of mBuffParam and puts buffs on the attacker. Unlike
            // AddBuf, neither loop skips eBUFFLGC_ONCE_TARGET buffs.
            int nBuffId = pSkillInfo.mTargetBuffParam[1].m_nBuffID[i];
            int nRandom = pSkillInfo.mTargetBuffParam[1].m_nRandom[i];
            if (nBuffId == -1 || nRandom <= 0)
            {
                continue;
            }
            nRandom += rSkillDesc.m_pAttacker.GetShipSpellRandByEquipSpell(nBuffId);
            int nRand = BG_BattleRand.Instance.GetRand(1, 100);
            if (nRand > nRandom)
            {
                continue;
            }
            AddBufEx(pSkillInfo, rSkillDesc, nBuffId, false);
            EquipSpell(pSkillInfo, rSkillDesc, nBuffId, false);
        }
        for (int i = 0; i < 3; ++i)
        {
            int nBuffId = pSkillInfo.mBuffParam[1].m_nBuffID[i];
            int nRandom = pSkillInfo.mBuffParam[1].m_nRandom[i];
            if (nBuffId == -1 || nRandom <= 0)
            {
                continue;
            }
            nRandom += rSkillDesc.m_pAttacker.GetShipSpellRandByEquipSpell(nBuffId);
            int nRand = BG_BattleRand.Instance.GetRand(1, 100);
            if (nRand > nRandom)
            {
                continue;
            }

            AddBufEx(pSkillInfo, rSkillDesc, nBuffId, true);
            EquipSpell(pSkillInfo, rSkillDesc, nBuffId, true);
        }
        // The return value is always 0.
        return 0;
    }

    private bool AddBufEx(SpellField pSkillInfo, BG_SkillDescribe rSkillDesc, int nBufID, bool bAtt)
    {
        BuffField buff = Table<BuffField>.GetField(nBufID);

        // The buff row's mBuffLogic indexes the manager's buff logic array. A row holding -1
        // yields a null logic, which is still stored in the describe and handed to AddBuff.
        BG_BuffLogic pLogic = rSkillDesc.m_pBuffLogicManager.GetBuffLogicByID(buff.mBuffLogic);
        BG_BuffDescribe bufDesc = new BG_BuffDescribe();
        bufDesc.Clean();
        bufDesc.m_BuffID = (uint)nBufID;
        bufDesc.m_pAttacker = rSkillDesc.m_pAttacker;
        bufDesc.m_pTarget = rSkillDesc.m_pTarget;
        bufDesc.m_pLogic = pLogic;
        bufDesc.m_pBuffInfo = buff;
        bufDesc.m_Time = rSkillDesc.m_Time;
        bufDesc.m_SkillID = pSkillInfo.ID;
        bufDesc.m_uEventKey = rSkillDesc.m_EventKey;
        bufDesc.m_pBuffLogicManager = rSkillDesc.m_pBuffLogicManager;

        uint nAttBodyID = rSkillDesc.m_pAttacker.GetBodyID();
        uint nTarBodyID = 0;
        // nTarBodyID records who received the buff, for the archive entry below.
        if (bAtt)
        {
            rSkillDesc.m_pAttacker.AddBuff(bufDesc);
            nTarBodyID = nAttBodyID;
        }
        else
        {
            rSkillDesc.m_pTarget.AddBuff(bufDesc);
            nTarBodyID = rSkillDesc.m_pTarget.GetBodyID();
        }

        // Only eBUFFLGC_ONCE_AGAIN and eBUFFLGC_ONCE_TARGET buffs are written to the battle
        // manager's BuffArchive. A null logic is never archived.
        if (pLogic != null && (pLogic.GetLogicID() == BuffLogicType.eBUFFLGC_ONCE_AGAIN || pLogic.GetLogicID() == BuffLogicType.eBUFFLGC_ONCE_TARGET))
        {
            BG_BattleManager pBattleManager = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
            pBattleManager.BuffArchive.OnAddBuff((uint)nBufID, nAttBodyID, nTarBodyID, rSkillDesc.m_Time);
        }

        return true;
    }

    public void EquipSpell(SpellField pSkillInfo, BG_SkillDescribe rSkillDesc, int nBufID, bool bAtt)
    {
        // Every equipment skill entry whose mShipSpellBufID equals the buff just added contributes
        // its mEquipSpellBufID, if positive, to the same side. The linked buff goes through
        // AddBufEx with no chance roll and does not trigger a further EquipSpell pass.
        BG_CharEquipSkillList equipList = rSkillDesc.m_pAttacker.GetEquipSkillList();
        foreach (EquipSpellField f in equipList)
        {
            if (f.mShipSpellBufID != nBufID)
            {
                continue;
            }

            if (f.mEquipSpellBufID <= 0)
            {
                continue;
            }

            AddBufEx(pSkillInfo, rSkillDesc, f.mEquipSpellBufID, bAtt);
        }
    }
}
