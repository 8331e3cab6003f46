/*
 * Decides what a character may do by combining its current state object with each buff's logic,
 * and passes buff removal and incoming damage through those logics. The constructor registers five
 * states keyed by ChararStateType, and SetState switches the active one. Each capability check
 * fails when the state forbids it, or else when any buff logic forbids it; buffs without logic are
 * ignored. OnAttack and ClearMutualBuff first collect buff IDs and call RemoveBuff only after the
 * enumeration has finished.
 */
using System.Collections.Generic;

/// <summary>
/// 角色行为
/// </summary>
public class BG_CharacterBehaviour
{
    public BG_CharacterBehaviour(BG_CharacterBody pBody)
    {
        m_pBody = pBody;

        m_State.Add((int)ChararStateType.CHARSTATE_PREPARE, new BG_ParepareState());
        m_State.Add((int)ChararStateType.CHARSTATE_SING, new BG_SingState());
        m_State.Add((int)ChararStateType.CHARSTATE_RELEASEING, new BG_ReleaseState());
        m_State.Add((int)ChararStateType.CHARSTATE_IDLECD, new BG_IdleCDState());
        m_State.Add((int)ChararStateType.CHARSTATE_DIE, new BG_DieState());

        // A new character starts idle in CD, so it can cast, be selected and run its CD.
        SetState(ChararStateType.CHARSTATE_IDLECD);
    }

    // 是否能使用技能
    public virtual bool CanUseSpell()
    {
        // The state is checked first; a forbidding state skips the buff scan completely.
        bool bCanUseSpell = m_pCurState.CanUseSpell();
        if (!bCanUseSpell)
        {
            return false;
        }

        BG_CharBuffList buffList = m_pBody.GetBuffList();

        foreach (BG_BuffInstance instance in buffList.BuffList)
        {
            BG_BuffLogic pLogic = instance.GetBuffLogic();
            if (pLogic == null)
            {
                continue;
            }

            // One forbidding buff is enough to refuse.
            if (!pLogic.CanUseSpell(instance))
            {
                bCanUseSpell = false;
                break;
            }
        }

        return bCanUseSpell;
    }

    /// <summary>
    /// 是否可被选中
    /// </summary>
    /// <returns>成功返回true,失败返回false</returns>
    public virtual bool CanBeSelect()
    {
        bool bCanBeSelect = m_pCurState.CanBeSelect();
        if (!bCanBeSelect)
        {
            return false;
        }

        BG_CharBuffList buffList = m_pBody.GetBuffList();

        foreach (BG_BuffInstance instance in buffList.BuffList)
        {
            BG_BuffLogic pLogic = instance.GetBuffLogic();
            if (pLogic == null)
            {
                continue;
            }

            if (!pLogic.CanBeSelect(instance))
            {
                bCanBeSelect = false;
                break;
            }
        }

        return bCanBeSelect;
    }

    /// <summary>
    /// 是否能进行cd计时
    /// </summary>
    /// <returns>成功返回true,失败返回false</returns>
    public virtual bool CanCDRun()
    {
        bool bCanCD = m_pCurState.CanCDRun();
        if (!bCanCD)
        {
            return false;
        }

        BG_CharBuffList buffList = m_pBody.GetBuffList();
        foreach (BG_BuffInstance instance in buffList.BuffList)
        {
            BG_BuffLogic pLogic = instance.GetBuffLogic();
            if (pLogic == null)
            {
                continue;
            }

            if (!pLogic.CanCDRun(instance))
            {
                bCanCD = false;
                break;
            }
        }

        return bCanCD;
    }

    /// <summary>
    /// Buff添加前(已经确定可添加)
    /// </summary>
    /// <param name="rDesc">Buff描述</param>
    /// <returns>无返回值</returns>
    public virtual void BeforBuffAdd(BG_BuffDescribe rDesc)
    {
        // Conflicting buffs are cleared before the new buff is added.
        ClearMutualBuff(rDesc);
    }

    /// <summary>
    /// Buff添加后(已经确定添加)
    /// </summary>
    /// <param name="pInstance">已经添加到身上的Buff实例</param>
    /// <returns>无返回值</returns>
    public virtual void OnBuffAdd(BG_BuffInstance pInstance)
    {

    }

    /// <summary>
    /// Buff移除后(移除统一在之前完成，该接口中不允许进行任何移除操作)
    /// </summary>
    /// <param name="pInstance">移除的Buff实例</param>
    /// <returns>无返回值</returns>
    public virtual void OnBuffRemove(BG_BuffInstance pInstance)
    {
        // Hands the removal to the buff's logic together with this body and the buff ID.
        BG_BuffLogic pLogic = pInstance.GetBuffLogic();
        if (pLogic == null)
        {
            return;
        }

        // 执行Buff逻辑
        pLogic.OnRemove(m_pBody, pInstance.GetBuffID());
    }

    /// <summary>
    /// Tick回调(无需加入Battle Manager管理)
    /// </summary>
    public virtual void OnTick()
    {

    }

    /// <summary>
    /// 被攻击时回调(优先级为1，防御盾等Buff可能在该回调中进行伤害修正计算，优先级为3，护盾可能在该回调中直接进行计算)
    /// </summary>
    /// <param name="pAttacker">攻击方</param>
    /// <param name="nDamage">伤害值</param>
    /// <returns>伤害值</returns>
    public virtual int OnAttack(BG_CharacterBody pAttacker, uint nCurBattleTime, int nDamage)
    {
        // Damage passes through every buff logic in list order, each receiving the previous one's
        // output, e.g. 100 reduced to 60 by one logic is what the next logic sees.
        List<uint> removeList = new List<uint>();

        int nNewDamage = nDamage;

        BG_CharBuffList buffList = m_pBody.GetBuffList();
        foreach (BG_BuffInstance instance in buffList.BuffList)
        {
            BG_BuffLogic pLogic = instance.GetBuffLogic();
            if (pLogic == null)
            {
                continue;
            }

            // 执行伤害修正
            bool removeFlag = false;
            int sourceDamage = nNewDamage;
            // The logic sets removeFlag to ask for the buff's removal, which is put off until all
            // logics have run.
            pLogic.OnAttack(instance, pAttacker, m_pBody, sourceDamage, out removeFlag, out nNewDamage);

            if (removeFlag)
            {
                removeList.Add(instance.GetBuffID());
            }
        }

        foreach (uint buffID in removeList)
        {
            // Removals happen at the current battle time, after the damage has been fully
            // adjusted.
            m_pBody.RemoveBuff(buffID, nCurBattleTime);
        }

        return nNewDamage;
    }

    /// <summary>
    /// 技能释放时调用(优先级为1)
    /// </summary>
    /// <returns>无返回值</returns>
    public virtual void OnSkill()
    {

    }

    /// <summary>
    /// 命中目标时产生Buff回调(优先级为2)
    /// </summary>
    /// <returns>无返回值</returns>
    public virtual void OnHit()
    {

    }

    /// <summary>
    /// 死亡前回调(优先级为1)
    /// </summary>
    /// <returns>无返回值</returns>
    public virtual void BeforDie()
    {

    }

    /// <summary>
    /// 死亡(尸体留存)后回调
    /// </summary>
    /// <returns>无返回值</returns>
    public virtual void AfterDie()
    {

    }

    /// <summary>
    /// 设置角色的状态
    /// </summary>
    /// <param name="nState"></param>
    public void SetState(ChararStateType nState)
    {

        // The dictionary indexer throws for a state that was never registered, such as
        // CHARSTATE_INVALID.
        m_pCurState = m_State[(int)nState];
    }

    /// <summary>
    /// 注册状态
    /// </summary>
    /// <param name="pState">状态指针</param>
    /// <returns>无返回值</returns>
    public void RegisterState(BG_CharacterState pState)
    {

    }

    // 清除互斥Buff
    public void ClearMutualBuff(BG_BuffDescribe rDesc)
    {
        // Any existing buff whose logic ID appears in the incoming buff's mMutualType list is
        // marked for removal.
        BuffField pBuffField = rDesc.m_pBuffInfo;
        List<uint> lstMutualBuff = new List<uint>();

        BG_CharBuffList buffList = m_pBody.GetBuffList();

        foreach (BG_BuffInstance instance in buffList.BuffList)
        {
            BG_BuffLogic pLogic = instance.GetBuffLogic();
            if (pLogic == null)
            {
                continue;
            }

            foreach (int logicId in pBuffField.mMutualType)
            {
                if ((int)pLogic.GetLogicID() == logicId)
                {
                    lstMutualBuff.Add(instance.GetBuffID());
                }
            }
        }

        foreach (uint id in lstMutualBuff)
        {
            // Mutual buffs are removed at the new buff's time.
            m_pBody.RemoveBuff(id, rDesc.m_Time);
        }
    }

    protected BG_CharacterState m_pCurState;

    protected BG_CharacterBody m_pBody;

    /// <summary>
    /// Holds the state instances created in the constructor, keyed by the integer value of
    /// ChararStateType.
    /// </summary>
    protected Dictionary<int, BG_CharacterState> m_State = new Dictionary<int,BG_CharacterState>();
}
