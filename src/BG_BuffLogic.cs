/*
 * Base for buff behaviour in which every hook has a neutral default, so a subclass overrides only
 * what its buff changes. By default it is a property buff with an invalid logic ID that adds no
 * instance and lets damage through unchanged. It allows casting, cooldowns and selection, reflects
 * nothing, and reads type/value pairs from the buff row. Instances come from a BG_BuffCache pool,
 * and random numbers come from the shared BG_BattleRand sequence.
 */
using UnityEngine;

public class BG_BuffLogic 
{
    /// <summary>
    /// Offsets within one type/value pair of BuffField.mAttrList; ePropertyMax is the pair width,
    /// 2.
    /// </summary>
    public enum RfixProperty
    {
        ePropertyType = 0,
        ePropertyValue = 1,

        ePropertyMax = 2,
    };

	public BG_BuffLogic()
	{
	}

    public virtual BuffBaseType GetBaseType()
    {
        return BuffBaseType.BUFF_PROPERTY;
    }

    public virtual BuffLogicType GetLogicID()
    {
        return BuffLogicType.eBUFFLGC_INVALID;
    }

    // 为拥有者添加Buff
    public virtual BG_BuffInstance AddBuff(BG_CharacterBody pBody, BG_BuffCache pBuffCache, BG_BuffDescribe rBuffDesc)
    {
        return null;
    }

    // 当Buff脱落
    public virtual void OnBuffLost(BG_CharacterBody pBody)
    {}

    //适用Buff
    public virtual void OnBuffApply(BG_CharacterBody pBody)
    { }

    // 添加BUFF
    public virtual void OnOtherBuffAdd(BG_BuffEventParam rParam)
    { }
		
	// 当Buff发生开始或者结束
    public virtual void OnOccur(BG_BuffEventParam rParam)
    {
    }

    // 每Tick调用 
    public virtual void OnTick(BG_BuffEventParam rParam)
    {
    }

    // 移除BUFF
    public virtual void OnRemove(BG_CharacterBody pBody, uint nBuffID)
    { }

    //当其他人攻击自己时进行数值减免
    public virtual void OnAttack(BG_BuffInstance pInstance, BG_CharacterBody pAttacker, BG_CharacterBody pTarget, int nAttack, out bool bDropedOUT, out int nLeaveAttackOUT)
    {
        bDropedOUT = false;
        // By default the hit is not absorbed and the full damage remains.
        nLeaveAttackOUT = nAttack;
    }
    //当技能释放时
    public virtual void OnSkill(BG_BuffEventParam rParam)
    { }

    // 被技能击中
    public virtual void OnHit(BG_BuffEventParam rParam)
    { }

    //死亡时处理
    public virtual void BeforDie(BG_BuffEventParam rParam)
    { }
		
    //死亡后处理
    public virtual void AfterDie(BG_BuffEventParam rParam)
    { }

    //封技
    public virtual bool CanUseSpell(BG_BuffInstance pInstance)
    {
        return true;
    }

    //锁定
    public virtual bool CanCDRun(BG_BuffInstance pInstance)
    {
        return true;
    }

    //无敌
    public virtual bool CanBeSelect(BG_BuffInstance pInstance)
    {
        return true;
    }

    //伤害反弹
    public virtual int ReboundHurt(BG_BuffInstance pInstance, int nDamage)
    {
        // By default no damage is reflected.
        return 0;
    }

    //技能反弹
    public virtual int RebountBuffID(BG_BuffInstance pInstance, int nEffectBuffID)
    {
        // The default returns int.MaxValue rather than a buff ID.
        return int.MaxValue;
    }

    //Buff属性在Excel上的列
    //读取时使用,读取属性类型
    public virtual int GetPropType(BuffField pBuffinfo, int nIdx)
    {
        // Pair idx sits at mAttrList[2 * idx] (type) and [2 * idx + 1] (value), so idx 1 reads
        // entries 2 and 3.
        int iArraySkill = nIdx * (int)RfixProperty.ePropertyMax;
        return pBuffinfo.mAttrList[iArraySkill + (int)RfixProperty.ePropertyType];
    }
    //读取属性值
    public virtual int GetPropValue(BuffField pBuffinfo, int nIdx)
    {
        int iArraySkill = nIdx * (int)RfixProperty.ePropertyMax;
        return pBuffinfo.mAttrList[iArraySkill + (int)RfixProperty.ePropertyValue];
    }
    //读取主船的限定
    public virtual int GetRefixShipType(BuffField pBuffinfo, int nIdx)
    {
        return 0;
    }
    //读取技能的限定
    public virtual int GetRefixSkillType(BuffField pBuffinfo, int nIdx)
    {
        return 0;
    }
    //查询属性类型
    public virtual int GetRefixType(BG_BuffInstance pInstance)
    {
        return 0;
    }
    //查询属性值
    public virtual int GetRefixValue(BG_BuffInstance pInstance)
    {
        return 0;
    }
    //查询技能限定
    public virtual int GetRefixSkillType(BG_BuffInstance pInstance)
    {
        return 0;
    }
    
    public virtual void OnDoing(BG_BuffDescribe rBuffDesc)
    {

    }

    public BG_BuffInstance GetBuffInstance(BG_BuffCache pCache)
    {
        if (pCache == null)
        {
            Debug.LogError("[BuffLogic::GetBuffInstance] Get Next Buff Error, Buff Cache Not Enpugh. LOGIC=" + GetLogicID());
        }

        // Returns null once the pool has reached its creation limit and has no freed instance
        // left.
        BG_BuffInstance pInstance = pCache.MallocObjCache();
        return pInstance;
    }

    /* 通用随机 */
    public int GetRand(int from, int to)
    {
        // Draws from the shared battle sequence, so results depend on its seed and on every
        // earlier draw.
        return BG_BattleRand.Instance.GetRand(from, to);
    }

}
