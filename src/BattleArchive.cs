/*
 * Battle rewards: equipment rewards with their stats, and numeric rewards such as money or
 * experience, kept in two lists owned by BattleAward. BattleAward.CopyTo clears the target's lists
 * and then adds new copies of each entry. The target ends up with the same values but shares no
 * list or element with the source.
 */
using System;
using System.Collections.Generic;

/// <summary>
///  奖励的军备数据
/// </summary>
public class AwardEquipData
{
    public UInt32 mType;
    public UInt32 mPos;
    public UInt32 mShoot;
    public UInt32 mMiss;
    public UInt32 mAttack;
    public UInt32 mDefence;
    public UInt32 mShield;
    public UInt32 mSpeed;

    public AwardEquipData() { }

    public void CopyTo(AwardEquipData tar)
    {
        tar.mType = mType;
        tar.mPos = mPos;
        tar.mShoot = mShoot;
        tar.mMiss = mMiss;
        tar.mAttack = mAttack;
        tar.mDefence = mDefence;
        tar.mShield = mShield;
        tar.mSpeed = mSpeed;
    }
}

/// <summary>
/// 获得的数值类战利品
/// </summary>
public class AwardStaticData
{
    public enum AwardType
    {
        AWARD_MONEY = 0,
        AWARD_EXP,
        AWARD_FRAG,
        AWARD_COMMANDER_EXP,
    }

    /// <summary>
    /// Holds an AwardType value as a byte, from 0 for money up to 3 for commander experience.
    /// </summary>
    public byte mType;                          // AwardType
    public byte mCurrencyType;               // m_byType，对应货币类型
    public UInt32 mCount;

    public AwardStaticData() { }

    public void CopyTo(AwardStaticData tar)
    {
        tar.mType = mType;
        tar.mCount = mCount;
        tar.mCurrencyType = mCurrencyType;
    }
}

/// <summary>
/// 战斗奖励
/// </summary>
public class BattleAward
{
    public int MAX_BATTLE_AWARD_EQUIP_NUM = 8;
    public int MAX_BATTLE_AWARD_STATIC_NUM = 8;


    // 军备奖励
    private List<AwardEquipData> mEquipList = new List<AwardEquipData>();

    // 数值类奖励
    private List<AwardStaticData> mStaticList = new List<AwardStaticData>();

    public BattleAward() { }

    /// <summary>
    /// Returns the live list, not a copy, so callers fill or clear the award through it directly.
    /// </summary>
    public List<AwardEquipData> EquipList
    {
        get
        {
            return mEquipList;
        }
    }

    public List<AwardStaticData> StaticList
    {
        get
        {
            return mStaticList;
        }
    }

    public void CopyTo(BattleAward ba)
    {
        // Clearing first makes the copy replace the target's rewards instead of appending to them.
        ba.EquipList.Clear();
        foreach (var eq in EquipList)
        {
            AwardEquipData equip = new AwardEquipData();
            eq.CopyTo(equip);
            ba.EquipList.Add(equip);
        }

        ba.StaticList.Clear();
        foreach (var st in StaticList)
        {
            AwardStaticData sta = new AwardStaticData();
            st.CopyTo(sta);
            ba.StaticList.Add(sta);
        }
    }
}
