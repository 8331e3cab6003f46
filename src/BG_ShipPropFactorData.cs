/*
 * Adds a lead ship's equipment, commander and commander passive skill bonuses to a body's dynamic
 * properties. BG_ShipPropFactorData holds the equipment archives per equip point and the commander
 * archive. BG_ShipPropFactor keeps a reference to one such data object and, through the player
 * factor overrides, adds corrections with SetPropertyRefix. Equipment adds its archive value plus
 * its table value per stat, then enchant values, then gem attributes. The commander adds flat
 * stats, a per-slot order attribute and passive buff effects. Talents contribute nothing in this
 * class.
 */
using System;
using UnityEngine;

public class BG_ShipPropFactorData
{
    /// <summary>
    /// 军官队表信息
    /// </summary>
    public CommanderArchive m_Comander;

    /// <summary>
    /// There is one slot per equip point. Clear leaves every slot null.
    /// </summary>
    public EquipArchive[] m_uEquip = new EquipArchive[(int)EQUIP_POINT.EQUIP_POINT_MAX];

    public BG_ShipPropFactorData()
    {
        Clear();
    }

    public void Clear()
    {
        for (int i = 0; i < (int)EQUIP_POINT.EQUIP_POINT_MAX; ++i)
        {
            m_uEquip[i] = null;
        }
        m_Comander = null;
    }

    /// <summary>
    /// This is a shallow copy. The equipment references are copied element by element into this
    /// object's existing array, and the commander reference is shared. rData's array must not be
    /// longer than this one.
    /// </summary>
    public void Copy(BG_ShipPropFactorData rData)
    {
        rData.m_uEquip.CopyTo(m_uEquip, 0);
        m_Comander = rData.m_Comander;
    }
}

public class BG_ShipPropFactor : BG_PlayerPropFactor
{
    //BODY属性系数表
    private BG_ShipPropFactorData m_pPropData;
    public BG_ShipPropFactor(BG_ShipPropFactorData pData)
    {
        Validatable.Assert(pData != null);
        // Only the reference is kept, so later changes to pData show up in the next calculation.
        m_pPropData = pData;
    }

    /// <summary>
    /// 装备加成
    /// </summary>
    protected override void CalcEquip(BG_BodyDynamicProperty rProperty)
    {
        // Every equip point is visited. An entry is skipped if its GUID is -1, its table ID is 0
        // or uint.MaxValue, or it has no equip table row.
        for (int i = 0; i < (int)EQUIP_POINT.EQUIP_POINT_MAX; ++i)
        {
            EquipArchive pEquipArchive = m_pPropData.m_uEquip[i];
            if (pEquipArchive.mEquipGUID.Value == -1)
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

            // Each stat correction is the archive's rolled value plus the equip table's base value
            // for that stat.
            rProperty.SetPropertyRefix((uint)ProType.ATTACK, pEquipArchive.mAttack + tabEquip.mAttack);
            rProperty.SetPropertyRefix((uint)ProType.DEFENCE, pEquipArchive.mDefence + tabEquip.mDefence);
            rProperty.SetPropertyRefix((uint)ProType.HIT, pEquipArchive.mShoot + tabEquip.mShoot);
            rProperty.SetPropertyRefix((uint)ProType.MISS, pEquipArchive.mMiss + tabEquip.mMiss);
            rProperty.SetPropertyRefix((uint)ProType.SHIELD, pEquipArchive.mShield + tabEquip.mShield);
            rProperty.SetPropertyRefix((uint)ProType.CRIT, pEquipArchive.mCrit + tabEquip.mCrit);
            rProperty.SetPropertyRefix((uint)ProType.CRIT_DAMAGE, pEquipArchive.mCritDamage + tabEquip.mCritDamage);
            rProperty.SetPropertyRefix((uint)ProType.MOVE_SPEED, pEquipArchive.mSpeed + tabEquip.mSpeed);
            rProperty.SetPropertyRefix((uint)ProType.VAMPIRE, pEquipArchive.mVampire + tabEquip.mVampire);

            // A positive enchant ID adds a second set of corrections from its table row. That
            // row's max HP value goes to SHIELD.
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

            // Only positive gem IDs with a table row count.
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
                    // Each of the gem's first mVaildCount attributes is applied at a tenth of its
                    // stored value, with unsigned integer division. A stored 125 gives 12.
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
        CommanderArchive pCommander = m_pPropData.m_Comander;
        // A GUID of -1 or a type of uint.MaxValue means no commander, and nothing is added.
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

        // The commander's order attribute for that slot is added only if one exists.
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
        // The manager and its skill logic manager are fetched first, because the buff logic that
        // turns buff rows into property types and values comes from them.
        BG_BattleManager pBattleManage = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(pBattleManage != null);
        BG_SkillLogicManager pSkillLogicManager = pBattleManage.GetSkillLogicManager();
        Validatable.Assert(pSkillLogicManager != null);
        // 技能效果
        for (int i = 0; i < GameDefine.MAX_COMMANDER_SKILL_COUNT; ++i)
        {
            CommanderSkill pSkill = m_pPropData.m_Comander.mSkillList[i];
            if (pSkill == null)
            {
                continue;
            }

            // Only skills of type 1 whose spell is passive are applied.
            if (pSkill.m_uSkillType != 1)
            {
                continue;
            }

            // 技能效果必须是被动类型
            SpellField pSpellInfo = Table<SpellField>.GetField((int)pSkill.m_uSkillID);
            Validatable.Assert(pSpellInfo != null);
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

    /// <summary>
    /// 天赋修正属性
    /// </summary>
    protected override void CalcTalent(BG_BodyDynamicProperty rProperty)
    {
    }
}
