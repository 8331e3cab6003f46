/*
 * Holds the data objects that skill logic passes around. BG_SkillDescribe carries the attacker,
 * target, time, managers and skill row for one effect, and BG_EffectResult records one target's
 * outcome bits and damage. BG_SkillEffect gathers up to 64 such results for a release, and
 * BG_SkillFireCache hands out buff instances up to a fixed count. Unset state is marked with
 * sentinels such as 255, −1 and UInt32.MaxValue.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// 技能描述器
/// </summary>
public class BG_SkillDescribe
{
    public uint m_CalFormula; // 伤害公式
    public BG_CharacterBody m_pAttacker; // 施法者
    public BG_CharacterBody m_pTarget; // 给谁释放的
    public uint m_Time; // 时间
    public BG_SkillLogicManager m_pBuffLogicManager;
    public BG_BuffCache m_pBuffCache; // 缓冲区
    public BG_SkillLogicManager sklMgr;
    public SpellField m_pSkillInfo;
    public BG_BattleEvent m_pEffectEvent;
    public uint m_EventKey;

    public BG_SkillDescribe()
    {
        m_CalFormula = 0;
        m_pAttacker = null;
        m_pTarget = null;
        m_Time = 0;
        m_pBuffLogicManager = null;
        m_pBuffCache = null;
        m_EventKey = 0;
        m_pEffectEvent = null;
    }

    /// <summary>
    /// A describe is usable only with every reference below set and a nonzero time, so 0 serves as
    /// "no time"; m_CalFormula and sklMgr are not checked.
    /// </summary>
    public bool IsValid()
    {
        if (m_pAttacker == null)
        {
            return false;
        }

        if (m_pAttacker == null)
        {
            return false;
        }

        if (m_pTarget == null)
        {
            return false;
        }

        if (m_Time == 0)
        {
            return false;
        }

        if (m_pBuffLogicManager == null)
        {
            return false;
        }

        if (m_pBuffCache == null)
        {
            return false;
        }

        if (m_pSkillInfo == null)
        {
            return false;
        }

        if (m_pEffectEvent == null)
        {
            return false;
        }

        return true;
    }
}

/// <summary>
/// 技能效果
/// </summary>
public class BG_SkillEffect
{
    public int m_ReleaseIndex; // BG_Player中的技能表的索引表
    public uint m_SkillID; // 技能ID
    public BG_EffectResult[] m_Result = new BG_EffectResult[64]; // 技能的结果，由于技能可以引发多个效果，因此为数组
    public int m_ResultCount;
    public uint mTime;

    private uint mLongTime;

    public BG_SkillEffect()
    {
        Clean();
    }

    public uint BG_Time
    {
        get { return mTime; }
    }
    public uint LongTime
    {
        get { return mLongTime; }
        set { mLongTime = value; }
    }

    /// <summary>
    /// Marks the effect unused (index −1, skill ID UInt32.MaxValue) and empties the result slots;
    /// LongTime keeps its value.
    /// </summary>
    public void Clean()
    {
        m_ReleaseIndex = -1;
        m_SkillID = UInt32.MaxValue;
        System.Array.Clear(m_Result, 0, m_Result.Length);
        m_ResultCount = 0;
        mTime = 0;
    }

    /// <summary>
    /// 添加技能表达结果集
    /// </summary>
    public bool AddResult(BG_EffectResult rEffResult)
    {
        // The result array is fixed at 64 slots, and further results are refused with false rather
        // than overwriting earlier ones.
        if (m_ResultCount >= 64)
        {
            return false;
        }
        
        m_Result[m_ResultCount++] = rEffResult;
        return true;
    }
}

/// <summary>
/// 技能结果集
/// </summary>
public class BG_EffectResult
{
    public byte m_SelfIndex;
    public ushort m_EffResult;
    public int m_Damage; // + 表示正常伤害，- 表示加血
    public int m_HardDamage;

    public BG_EffectResult()
    {
        Clean();
    }

    public void Clean() 
    {
        // 255 is the "no target" marker that IsValid tests.
        m_SelfIndex = 255;
        m_EffResult = 0;
        m_Damage = 0;
        m_HardDamage = 0;
    }

    public bool IsValid()
    {
        if (m_SelfIndex == 255)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 增加结果
    /// </summary>
    public void AddResult(ushort nResult)
    {
        // Flags accumulate by OR: AddResult(8) followed by AddResult(32) leaves 40, and HaveResult
        // is true for either bit.
        m_EffResult |= nResult;
    }

    /// <summary>
    /// 是否有结果
    /// </summary>
    public bool HaveResult(ushort nResult)
    {
        return (m_EffResult & nResult) > 0;
    }
}

/// <summary>
/// 技能施放缓冲池
/// </summary>
public class BG_SkillFireCache
{
    uint m_BuffIndex;
    List<BG_BuffInstance> m_pBUffInstance = new List<BG_BuffInstance>();

    public BG_SkillFireCache()
    {
        m_BuffIndex = 0;
        m_pBUffInstance.Clear();
    }

    public void Clean()
    {
        m_BuffIndex = 0;
        m_pBUffInstance.Clear();
    }

    public BG_BuffInstance GetNextBuffCache()
    {
        // Each call allocates a new instance and counts it; after 512 calls, null is returned
        // until Clean resets the counter.
        if (m_BuffIndex >= 512)
        {
            return null;
        }

        BG_BuffInstance pBuff = new BG_BuffInstance();

        m_BuffIndex ++;
        return pBuff;
    }
}
