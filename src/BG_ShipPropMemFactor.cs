/*
 * Adds a lead ship's equipment, commander, commander skill and talent bonuses to a body's dynamic
 * properties, using data held in memory. BG_ShipPropFactorMemData owns its commander and talent
 * objects and holds equipment per equip point along with the main ship table ID.
 * BG_ShipPropMemFactor must receive that data through SetPropData before calculating. Without it,
 * every calculation returns and changes nothing. Corrections are added with SetPropertyRefix in
 * the same way as the equipment, commander and passive skill rules of the archive-based factor.
 * This class also checks for nulls, handles type-2 commander skills and applies talents filtered
 * by ship type.
 */
using UnityEngine;

public class BG_ShipPropFactorMemData
{
    public int m_uMainShipTabID;
    /// <summary>
    /// There is one slot per equip point. A null slot is skipped during calculation.
    /// </summary>
    public EquipArchive[] m_pEquip = new EquipArchive[(int)EQUIP_POINT.EQUIP_POINT_MAX];

    /// <summary>
    /// 军官队表信息
    /// </summary>
    public CommanderArchive m_Comander = new CommanderArchive();

    /// <summary>
    /// 天赋
    /// </summary>
    public TalentArchive m_Talent = new TalentArchive();

    public BG_ShipPropFactorMemData()
    {
        Clear();
    }

    public void Clear()
    {
        for (int i = 0; i < (int)EQUIP_POINT.EQUIP_POINT_MAX; ++i)
        {
            m_pEquip[i] = null;
        }
        m_Comander.Clear();
        m_Talent.Clear();
        // After Clear, the main ship ID is 0, so talent filtering then matches only limits of 0 or
        // 1.
        m_uMainShipTabID = 0;
    }
}

/*
 * 内存版的主船属性系数表
*/
class BG_ShipPropMemFactor : BG_PlayerPropFactor
{
    //BODY属性系数表
    private BG_ShipPropFactorMemData m_pPropData;
    public BG_ShipPropMemFactor()
    {
        // The factor starts with no data, which makes every Calc method a no-op until SetPropData
        // is called.
        m_pPropData = null;
    }

    public void SetPropData(BG_ShipPropFactorMemData pData)
    {
        Validatable.Assert(pData != null);
        // Only the reference is kept, so later edits to pData affect the next calculation.
        m_pPropData = pData;
    }

    /// <summary>
    /// 装备加成
    /// </summary>
    protected override void CalcEquip(BG_BodyDynamicProperty rProperty)
    {
        if (m_pPropData == null)
        {
            return;
        }

        for (int i = 0; i < (int)EQUIP_POINT.EQUIP_POINT_MAX; ++i)
        {
            EquipArchive pEquipArchive = m_pPropData.m_pEquip[i];
            // A slot is skipped if it is null, its ship GUID is -1, its table ID is 0 or
            // uint.MaxValue, or it has no equip table row.
            if (pEquipArchive == null)
            {
                continue;
            }

            if (pEquipArchive.mShipGUID.Value == -1)
            {
                continue;
            }

            if (pEquipArchive.mEquipTabID == uint.MaxValue || pEquipArchive.mEquipTabID == 0)
            {
                continue;
            }

            EquipField tabEquip = Table<EquipField>.GetField(pEquipArchive.mEquipTabID);
            if (tabEquip == null)
            {
                continue;
            }

            // Each stat correction is the archive value plus the table value for that stat.
            rProperty.SetPropertyRefix((uint)ProType.ATTACK, pEquipArchive.mAttack + tabEquip.mAttack);
            rProperty.SetPropertyRefix((uint)ProType.DEFENCE, pEquipArchive.mDefence + tabEquip.mDefence);
            rProperty.SetPropertyRefix((uint)ProType.HIT, pEquipArchive.mShoot + tabEquip.mShoot);
            rProperty.SetPropertyRefix((uint)ProType.MISS, pEquipArchive.mMiss + tabEquip.mMiss);
            rProperty.SetPropertyRefix((uint)ProType.SHIELD, pEquipArchive.mShield + tabEquip.mShield);
            rProperty.SetPropertyRefix((uint)ProType.CRIT, pEquipArchive.mCrit + tabEquip.mCrit);
            rProperty.SetPropertyRefix((uint)ProType.CRIT_DAMAGE, pEquipArchive.mCritDamage + tabEquip.mCritDamage);
            rProperty.SetPropertyRefix((uint)ProType.MOVE_SPEED, pEquipArchive.mSpeed + tabEquip.mSpeed);
            rProperty.SetPropertyRefix((uint)ProType.VAMPIRE, pEquipArchive.mVampire + tabEquip.mVampire);

            // A positive enchant ID adds its table row's values as well, with max HP going to
            // SHIELD.
            int nMagicAdd = (int)pEquipArchive.mMagicAdd;
            if (nMagicAdd > 0)
            {
                MagicAddField pTabMagicAdd = Table<MagicAddField>.GetField(nMagicAdd);
                Validatable.Assert(pTabMagicAdd != null);
                rProperty.SetPropertyRefix((uint)ProType.HIT, pTabMagicAdd.miHit);
                rProperty.SetPropertyRefix((uint)ProType.MISS, pTabMagicAdd.miMiss);
                rProperty.SetPropertyRefix((uint)ProType.ATTACK, pTabMagicAdd.miAttack);
                rProperty.SetPropertyRefix((uint)ProType.DEFENCE, pTabMagicAdd.miDefence);
                rProperty.SetPropertyRefix((uint)ProType.SHIELD, pTabMagicAdd.miMaxHp);
                rProperty.SetPropertyRefix((uint)ProType.CRIT, pTabMagicAdd.miCrit);
                rProperty.SetPropertyRefix((uint)ProType.CRIT_DAMAGE, pTabMagicAdd.miCritDamage);
                rProperty.SetPropertyRefix((uint)ProType.MOVE_SPEED, pTabMagicAdd.miSpeed);
                rProperty.SetPropertyRefix((uint)ProType.VAMPIRE, pTabMagicAdd.miVampire);
            }

            for (int j = 0; j < pEquipArchive.mGemID.Length; j++)
            {
                if (pEquipArchive.mGemID[j] <= 0)
                {
                    continue;
                }

                GemInfoField gemInfoField = Table<GemInfoField>.GetField(pEquipArchive.mGemID[j]);
                if (gemInfoField == null)
                {
                    continue;
                }

                for (int k = 0; k < gemInfoField.mVaildCount; k++)
                {
                    // Gem attribute values are divided by 10 using integer division, so 125 gives
                    // 12.
                    rProperty.SetPropertyRefix((uint)gemInfoField.mAttrList[k].mAttrID, (int)(gemInfoField.mAttrList[k].mValue / 10u));
                }
            }
        }
    }

    /// <summary>
    /// 军官增益
    /// </summary>
    protected override void CalcCommanerEffect(BG_BodyDynamicProperty rProperty)
    {
        if (m_pPropData == null)
        {
            return;
        }

        CommanderArchive pCommander = m_pPropData.m_Comander;
        if (pCommander == null)
        {
            return;
        }

        // A commander GUID of -1 or a type of uint.MaxValue means no commander is assigned.
        if (pCommander.muCommanderGUID.Value == -1)
        {
            return;
        }

        if (pCommander.muCommanderType == uint.MaxValue)
        {
            return;
        }

        rProperty.SetPropertyRefix((uint)ProType.ATTACK, (int)pCommander.mAttack);
        rProperty.SetPropertyRefix((uint)ProType.DEFENCE, (int)pCommander.mDefence);
        rProperty.SetPropertyRefix((uint)ProType.SHIELD, (int)pCommander.mShield);
        // 军令
        int nBodyPos = m_BodyInfo.m_Pos % SCBeginFight.SHIP_MAX_EACH_TEAM;
        Validatable.Assert(nBodyPos < 8 && nBodyPos >= 0);

        AttrValue pCommanderOrderInfo = pCommander.GetBattleEyeAttr(nBodyPos);
        if (pCommanderOrderInfo != null)
        {
            rProperty.SetPropertyRefix(pCommanderOrderInfo.mAttrID, pCommanderOrderInfo.mValue);
        }
    }

    /// <summary>
    /// 军官被动技能效果
    /// </summary>
    protected override void CalcPassivitySkill(BG_BodyDynamicProperty rProperty)
    {
        if (m_pPropData == null)
        {
            return;
        }

        CommanderArchive pCommander = m_pPropData.m_Comander;
        if (pCommander == null)
        {
            return;
        }

        BG_BattleManager pBattleManage = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(pBattleManage != null);
        BG_SkillLogicManager pSkillLogicManager = pBattleManage.GetSkillLogicManager();
        Validatable.Assert(pSkillLogicManager != null);
        // 技能效果
        for (int i = 0; i < GameDefine.MAX_COMMANDER_SKILL_COUNT; ++i)
        {
            CommanderSkill pSkill = pCommander.mSkillList[i];
            // Skills that are null, have no positive ID or are not active are skipped.
            if (pSkill == null || pSkill.m_uSkillID <= 0)
            {
                continue;
            }

            if (pSkill.IsActive == false)
            {
                continue;
            }

            // Type-2 skills are read from the commander skill table. Only logic 4 adds anything,
            // and it adds the row's value to MOVE_SPEED. Every other skill type goes through the
            // spell path below.
            if (pSkill.m_uSkillType == 2)
            {
                CommanderSkillField pTabCommanderSkillLogic = Table<CommanderSkillField>.GetField((int)pSkill.m_uSkillID);
                if (pTabCommanderSkillLogic.mLogicID == 4)
                {
                    rProperty.SetPropertyRefix((uint)ProType.MOVE_SPEED, (int)pTabCommanderSkillLogic.mValue);
                }
            }
            else
            {
                SpellField pSpellInfo = Table<SpellField>.GetField((int)pSkill.m_uSkillID);
                Validatable.Assert(pSpellInfo != null);
                // Only passive spells count. Their first effect parameter names the buff whose
                // effects become corrections.
                if (pSpellInfo.m_bPassivity == false)
                {
                    continue;
                }

                // 属性作用ID
                int bufferID = (int)pSpellInfo.m_EffectParam.GetParam(0u);
                BuffField bufferInfo = Table<BuffField>.GetField(bufferID);
                Validatable.Assert(bufferInfo != null);

                BG_BuffLogic pBufferLogic = pSkillLogicManager.GetBuffLogicByID(bufferInfo.mBuffLogic);
                Validatable.Assert(pBufferLogic != null);

                for (int propID = 0; propID < bufferInfo.mEffectCount; ++propID)
                {
                    rProperty.SetPropertyRefix((uint)pBufferLogic.GetPropType(bufferInfo, propID), pBufferLogic.GetPropValue(bufferInfo, propID));
                }
            }
        }
    }

    protected override void CalcTalent(BG_BodyDynamicProperty rProperty)
    {
        if (m_pPropData == null || m_pPropData.m_Talent == null)
        {
            return;
        }

        BG_BattleManager pBattleManage = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(pBattleManage != null);
        BG_SkillLogicManager pSkillLogicManager = pBattleManage.GetSkillLogicManager();
        Validatable.Assert(pSkillLogicManager != null);

        SpellField pSkillInfo = null;
        BuffField pBufferInfo = null;
        BG_BuffLogic pBufferLogic = null;

        int nMainShipID = m_pPropData.m_uMainShipTabID;
        // A fixed 80 talent slots are scanned. Skill IDs of 0 or below and non-passive spells are
        // skipped.
        for (int i = 0; i < 80; i++)
        {
            int nSkillID = m_pPropData.m_Talent.GetSkillID(i);
            if (nSkillID <= 0)
            {
                continue;
            }

            pSkillInfo = Table<SpellField>.GetField(nSkillID);
            Validatable.Assert(pSkillInfo != null);
            if (pSkillInfo.m_bPassivity == false)
            {
                continue;
            }
            // 技能作用 属性Buffer
            int nBufferID = (int)pSkillInfo.m_EffectParam.GetParam(0u);
            pBufferInfo = Table<BuffField>.GetField(nBufferID);
            Validatable.Assert(pBufferInfo != null);

            pBufferLogic = pSkillLogicManager.GetBuffLogicByID(pBufferInfo.mBuffLogic);
            Validatable.Assert(pBufferLogic != null);

            for (int j = 0; j < pBufferInfo.mEffectCount; j++)
            {
                int limitShipType = pBufferLogic.GetRefixShipType(pBufferInfo, j);
                // An effect is applied only when its ship-type limit is 0, is 1 or equals the main
                // ship table ID. With a main ship of 205, a limit of 205 applies and a limit of
                // 300 does not.
                if (limitShipType == nMainShipID || limitShipType == 0 || limitShipType == 1)
                {
                    rProperty.SetPropertyRefix((uint)pBufferLogic.GetPropType(pBufferInfo, j), pBufferLogic.GetPropValue(pBufferInfo, j));
                }
            }
        }
    }
}
