

//类型ID保留0～100
//vs 主动技数field
//passive  功能号
public enum BattleEventType
{
    /// <summary>
    /// The base class reports BTEVENT_NULL. Each subclass overrides GetEventType with one of these
    /// values, and the type pool uses that value to find pooled events.
    /// </summary>
    BTEVENT_NULL = 0,
    BTEVENT_START = 1,
    BTEVENT_PREPARE = 2,
    BTEVENT_FIRE = 3,
    BTEVENT_RELEASE = 4,
    BTEVENT_HIT = 5,
    BTEVENT_EFFECT = 6,
    BTEVENT_END = 7,
    BTEVENT_BUFF = 8,
    BTEVENT_AREA_EFFECT = 9,
};

public enum BATTLE_EFFECT_TARGET
{
    EFFECT_TARGET_ENEMY,
    EFFECT_TARGET_SELF
}

/// <summary>
/// 战斗播放事件基类
/// <remarks>
/// 以工厂模式构建战斗事件类，统一管理战斗事件的数据，目前战斗播放包括有以下几种战斗事件：
/// 1 准备事件
/// 2 发射技能事件
/// 3 技能释放事件
/// 4 击中事件
/// 5 效果事件
/// 6 结束事件
/// 在构造战斗播放数据的过程中，利用这些事件构成事件链来聚合战斗的播放过程事件对象
/// </remarks>
/// </summary>
public class BG_BattleEvent
{
    protected uint m_Time;
    /// <summary>
    /// No Clean in this file resets the key, so a reused event keeps its previous key until
    /// SetEventKey is called.
    /// </summary>
    protected uint m_EventKey;

    public BG_BattleEvent()
    {
        Clean();
    }

    public virtual BattleEventType GetEventType()
    {
        return BattleEventType.BTEVENT_NULL;
    }

    /// <summary>
    /// The base reset only zeroes the time. Subclasses that do not call base.Clean keep their time
    /// across a reset.
    /// </summary>
    public virtual void Clean()
    {
        m_Time = 0;
    }

    public uint GetTime()
    {
        return m_Time;
    }
    public void SetTime(uint nTime)
    {
        m_Time = nTime;
    }

    public uint GetEventKey()
    {
        return m_EventKey;
    }
    public void SetEventKey(uint Key)
    {
        m_EventKey = Key;
    }
}
//准备阶段的事件
public class BG_PrepareEvent : BG_BattleEvent
{
    private BG_CharacterBody m_pPreparer;

    public BG_PrepareEvent()
    {
        Clean();
    }

    public override BattleEventType GetEventType()
    {
        return BattleEventType.BTEVENT_PREPARE;
    }

    public override void Clean()
    {
        // This Clean does not call base.Clean, so only the preparer reference is dropped.
        m_pPreparer = null;
    }

    public void SetPreParer(BG_CharacterBody pBody)
    {
        m_pPreparer = pBody;
    }

    public BG_CharacterBody GetPreParer()
    {
        return m_pPreparer;
    }
}

//发射技能事件
public class BG_SkillFireEvent : BG_BattleEvent
{
    protected SpellField mSpellField;
    protected BG_CharacterBody m_pFirer;
    /// <summary>
    /// Links a fire event to the release it produced. Clean does not reset this link, so a reused
    /// fire event still points at its old release until SetReleEvent is called.
    /// </summary>
    protected BG_SkillReleaseEvent m_pReleaseEvent;

    public BG_SkillFireEvent()
    {
        Clean();
    }

    public override BattleEventType GetEventType()
    {
        return BattleEventType.BTEVENT_FIRE;
    }

    public override void Clean()
    {
        base.Clean();
        mSpellField = null;
        m_pFirer = null;
    }

    public void SetFirer(BG_CharacterBody pFirer)
    {
        m_pFirer = pFirer;
    }

    public BG_CharacterBody GetFirer()
    {
        return m_pFirer;
    }

    public void SetSkill(SpellField sp)
    {
        mSpellField = sp;
    }
    public uint GetSkillID()
    {
        // Throws if SetSkill has not been called since construction or Clean, because Clean sets
        // mSpellField to null.
        return (uint)mSpellField.ID;
    }

    public SpellField GetSkillInfo()
    {
        return mSpellField;
    }

    public void SetReleEvent(BG_SkillReleaseEvent pReleaseEvent)
    {
        m_pReleaseEvent = pReleaseEvent;
    }

    public BG_SkillReleaseEvent GetReleEvent()
    {
        return m_pReleaseEvent;
    }
}

/// <summary>
/// 一场战斗所独有的一次战斗结束事件
/// 只增生一次
/// </summary>
public class BG_BattleEndEvent : BG_BattleEvent
{
    public BG_BattleEndEvent()
    {
        Clean();
    }

    public override BattleEventType GetEventType()
    {
        return BattleEventType.BTEVENT_END;
    }

    public override void Clean()
    {
        base.Clean();
    }
}

//技能释放事件
public class BG_SkillReleaseEvent : BG_BattleEvent
{
    protected BG_CharacterBody m_pAttacker;
    protected SpellField mSpellField;
    protected BG_PrepareEvent m_pPreEvent;
    protected uint muAttNum;
    /// <summary>
    /// The initializer's object is discarded: the constructor calls Clean, which sets m_pEffect to
    /// null, so GetEffect returns null until SetEffect or Copy assigns one.
    /// </summary>
    protected BG_SkillEffect m_pEffect = new BG_SkillEffect();

    public BG_SkillReleaseEvent()
    {
        Clean();
    }

    public override BattleEventType GetEventType()
    {
        return BattleEventType.BTEVENT_RELEASE;
    }

    public override void Clean()
    {
        m_pAttacker = null;
        mSpellField = null;
        m_pEffect = null;

        m_pPreEvent = null;
    }

    public void SetAttacker(BG_CharacterBody pAttacker)
    {
        m_pAttacker = pAttacker;
    }

    public BG_CharacterBody GetAttacker()
    {
        return m_pAttacker;
    }

    public void SetSkill(SpellField sp)
    {
        mSpellField = sp;
    }
    public uint GetSkillID()
    {
        return (uint)mSpellField.ID;
    }

    public SpellField GetSkillInfo()
    {
        return mSpellField;
    }

    /// <summary>
    /// Copies references only, so both events share the same effect, prepare event and spell row.
    /// The attack count, time and key are not copied.
    /// </summary>
    public void Copy(BG_SkillReleaseEvent evt)
    {
        m_pPreEvent = evt.GetPreEvent();
        m_pAttacker = evt.GetAttacker();
        m_pEffect = evt.GetEffect();
        mSpellField = evt.GetSkillInfo();
    }

    public void SetEffect(BG_SkillEffect pEffect)
    {
        m_pEffect = pEffect;
    }

    public BG_SkillEffect GetEffect()
    {
        return m_pEffect;
    }

    public void SetPreEvent(BG_PrepareEvent pEvent)
    {
        m_pPreEvent = pEvent;
    }

    public BG_PrepareEvent GetPreEvent()
    {
        return m_pPreEvent;
    }

    public void SetAttNum(uint uNum)
    {
        muAttNum = uNum;
    }

    public uint GetAttNum()
    {
        return muAttNum;
    }
}

public class BG_SkillEffectInitial
{
    /// <summary>
    /// The accumulated damage value that SetEffectInitial stores for an effect event.
    /// </summary>
    private int m_DamageAccData;
    public BG_SkillEffectInitial()
    {
    }

    public void Clean()
    {
        m_DamageAccData = 0;
    }

    public int GetDamageAcc()
    {
        return m_DamageAccData;
    }

    public void SetDamageAcc(int nAcc)
    {
        m_DamageAccData = nAcc;
    }
}

//技能效果事件
public class BG_SkillEffectEvent : BG_BattleEvent
{
    /// <summary>
    /// This public field is not touched by Clean, so its value carries over when the event is
    /// reused.
    /// </summary>
    public HitTarget m_SelfTargetInfo;
    protected BG_CharacterBody m_pAttacker;
    protected BG_CharacterBody m_pTarget;
    /// <summary>
    /// uint.MaxValue is the value before SetSkillID is called, and Clean restores it.
    /// </summary>
    protected uint m_Skill = uint.MaxValue;
    protected BG_SkillReleaseEvent m_pReleaseEvent;
    /// <summary>
    /// Created once per event and never reset by Clean; SetEffectInitial only overwrites the damage
    /// value.
    /// </summary>
    protected BG_SkillEffectInitial m_EffectInitial = new BG_SkillEffectInitial();

    public BG_SkillEffectEvent()
    {
        Clean();
    }

    public override BattleEventType GetEventType()
    {
        return BattleEventType.BTEVENT_EFFECT;
    }

    public override void Clean()
    {
        base.Clean();
        m_Skill = uint.MaxValue;
        m_pAttacker = null;
        m_pTarget = null;
    }

    public void SetAttacker(BG_CharacterBody pAttacker)
    {
        m_pAttacker = pAttacker;
    }

    public BG_CharacterBody GetAttacker()
    {
        return m_pAttacker;
    }

    public void SetTarget(BG_CharacterBody pTarget)
    {
        m_pTarget = pTarget;
    }

    public BG_CharacterBody GetTarget()
    {
        return m_pTarget;
    }

    public void SetSkillID(uint skill)
    {
        m_Skill = skill;
    }

    public uint GetSkillID()
    {
        return m_Skill;
    }

    public void SetReleEvent(BG_SkillReleaseEvent pReleaseEvent)
    {
        m_pReleaseEvent = pReleaseEvent;
    }

    public BG_SkillReleaseEvent GetReleEvent()
    {
        return m_pReleaseEvent;
    }

    //设置伤害量
    public void SetEffectInitial(int nCurDamageAcc)
    {
        m_EffectInitial.SetDamageAcc(nCurDamageAcc);
    }

    public BG_SkillEffectInitial GetInintData()
    {
        return m_EffectInitial;
    }
}

/// <summary>
/// AreaOfEffect区域伤害事件
/// 区域伤害不允许合并
/// </summary>
public class BG_SkillAreaEffectEvent : BG_BattleEvent
{
    public HitTarget m_SelfTargetInfo;
    protected BG_CharacterBody m_pAttacker;
    protected BG_CharacterBody m_pTarget;
    protected uint m_Skill = uint.MaxValue;
    protected SkillAreaEffectField m_pAreaEffectInfo;
    protected int m_CurDamage;
    protected byte m_CurLayer;
    /// <summary>
    /// Indexed as [layer, column]. FreshNextAoeOccer and GetLayerInfo read layers 0 to 7 and
    /// columns 0 to 8, so the grid must be at least 8 by 9.
    /// </summary>
    protected BG_CharacterBody[,] m_pAoeSelectArray;
    protected BG_SkillReleaseEvent m_pReleaseEvent;

    public BG_SkillAreaEffectEvent()
    {
        Clean();
    }

    public override BattleEventType GetEventType()
    {
        return BattleEventType.BTEVENT_AREA_EFFECT;
    }

    public override void Clean()
    {
        base.Clean();
        m_Skill = uint.MaxValue;
        m_pAttacker = null;
        m_pTarget = null;
        m_pAreaEffectInfo = null;
        m_CurDamage = 0;
        m_CurLayer = 0;
    }

    /// <summary>
    /// Sets the participants and the owning release without touching the damage, layer or grid;
    /// ResetFirstAoe sets those separately.
    /// </summary>
    public void Init(BG_CharacterBody pAttacker, BG_CharacterBody pTarget, uint skill, BG_SkillReleaseEvent pReleaseEvent)
    {
        m_pAttacker = pAttacker;
        m_pTarget = pTarget;
        m_Skill = skill;
        m_pReleaseEvent = pReleaseEvent;
    }

    public BG_CharacterBody GetAttacker()
    {
        return m_pAttacker;
    }

    public BG_CharacterBody GetTarget()
    {
        return m_pTarget;
    }

    public uint GetSkillID()
    {
        return m_Skill;
    }

    public BG_SkillReleaseEvent GetReleEvent()
    {
        return m_pReleaseEvent;
    }


    /// <summary>
    /// Must be called before FreshNextAoeOccer or GetLayerInfo, since both read the effect row and
    /// the grid set here. It starts again at layer 0 with the first hit's damage.
    /// </summary>
    public void ResetFirstAoe(int nFirstDamage, SkillAreaEffectField pTabInfo, BG_CharacterBody[,] pAoeSelectBody)
    {
        m_CurDamage = nFirstDamage;
        m_CurLayer = 0;
        m_pAreaEffectInfo = pTabInfo;
        m_pAoeSelectArray = pAoeSelectBody;
    }

    //迭代下一个Aoe发生事件
    public bool FreshNextAoeOccer(int nReduceDamage)
    {
        // The layer advances before any check, so the first successful call moves to layer 1, and
        // the call that would reach layer 8 ends the chain.
        m_CurLayer++;
        if (m_CurLayer >= 8)
            return false;

        // The reduction moves the damage toward zero from either sign. Crossing zero ends the
        // chain, and a zero damage with a nonzero reduction also ends it. Example: 1000 with
        // reduction 100 becomes 900.
        if (nReduceDamage != 0)
        {
            if (m_CurDamage > 0)
            {
                m_CurDamage -= nReduceDamage;
                if (m_CurDamage < 0)
                    return false;
            }
            else if (m_CurDamage < 0)
            {
                m_CurDamage += nReduceDamage;
                if (m_CurDamage > 0)
                    return false;
            }
            else
            {
                return false;
            }
        }

        // The multiply is done in long so large damage times the percentage cannot overflow int.
        // Continuing the example with m_DecayPercent 20: 900 * 80 / 100 = 720.
        long lSqure = m_CurDamage;
        lSqure = lSqure * (100 - m_pAreaEffectInfo.m_DecayPercent) / 100;

        m_CurDamage = (int)lSqure;

        // Integer division can round small values to zero. For example, 1 * 80 / 100 is 0, which
        // ends the chain.
        if (m_CurDamage == 0)
            return false;

        // The chain continues only if the new layer has at least one non-null body that is both
        // active and alive.
        bool bHasRegularBody = false;
        for (int i = 0; i < 9; i++)
        {
            BG_CharacterBody pSelectBody = m_pAoeSelectArray[m_CurLayer, i];

            if (pSelectBody == null)
                continue;

            if (!pSelectBody.IsActive())
                continue;

            if (!pSelectBody.IsAlive())
                continue;

            bHasRegularBody = true;
            break;
        }

        if (bHasRegularBody == false)
            return false;

        return true;
    }

    /// <summary>
    /// Copies the current layer's active, living bodies in column order into pSelectBody and
    /// returns how many were copied. The caller's array must hold at least nMaxCount entries.
    /// </summary>
    public int GetLayerInfo(BG_CharacterBody[] pSelectBody, int nMaxCount)
    {
        int nSelcteCount = 0;
        for (int i = 0; i < 9; i++)
        {
            if (nSelcteCount >= nMaxCount)
                break;

            BG_CharacterBody pCharacter = m_pAoeSelectArray[m_CurLayer, i];

            if (pCharacter == null)
                continue;

            if (!pCharacter.IsActive())
                continue;

            if (!pCharacter.IsAlive())
                continue;

            pSelectBody[nSelcteCount++] = pCharacter;
        }

        return nSelcteCount;
    }

    public int GetDamage()
    {
        return m_CurDamage;
    }

    public SkillAreaEffectField GetAreaEffectInfo()
    {
        return m_pAreaEffectInfo;
    }
}
