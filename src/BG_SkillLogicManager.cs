///////////////////////////////////////////////////////////////////////////////////////////
// 文件名：SkillLogicManager.cs
// 功能：武器逻辑管理器，负责逻辑的注册、管理和查询
// 2012-03-07：初始建立
///////////////////////////////////////////////////////////////////////////////////////////
using System;

/// <summary>
/// Registry that maps numeric IDs to one shared instance each of skill logic, target selector, AOE
/// logic and buff logic. Each Register call files an instance under the ID the instance reports
/// about itself, and each Get method indexes straight into the matching array.
/// </summary>
public class BG_SkillLogicManager
{
    // public:
    // 构造＆析构
    public BG_SkillLogicManager()
    {
        // Clears the arrays that the field initializers created, so every slot is null until Init
        // registers an instance into it.
        Array.Clear(m_pLogics, 0, m_pLogics.Length);
        Array.Clear(m_pSelectors, 0, m_pSelectors.Length);
        Array.Clear(m_pAoes, 0, m_pAoes.Length);
        Array.Clear(m_pBuffs, 0, m_pBuffs.Length);
    }

    // 初始化
    public bool Init()
    {
        // 攻击逻辑
        RegisterLogic(new BG_Skill000());
        // Each instance chooses its own slot through its ID method, so the order of these calls
        // does not set the slots. If two instances report the same ID, only the later one is kept.
        RegisterLogic(new BG_Skill001());
        RegisterLogic(new BG_Skill002());
        RegisterLogic(new BG_Skill003());
        RegisterLogic(new BG_Skill004());
        // AOE逻辑
        RegisterAOE(new BG_AreaEffectLogic001());
        RegisterAOE(new BG_AreaEffectLogic002());
        RegisterAOE(new BG_AreaEffectLogic003());
        // 目标选择逻辑
        RegisterSelector(new BG_TargetSelector000());
        RegisterSelector(new BG_TargetSelector001());
        RegisterSelector(new BG_TargetSelector002());
        RegisterSelector(new BG_TargetSelector003());
        RegisterSelector(new BG_TargetSelector004());
        RegisterSelector(new BG_TargetSelector005());
        RegisterSelector(new BG_TargetSelector006());
        // BUFF逻辑
        RegisterBuff(new BG_BuffLogic000());
        RegisterBuff(new BG_BuffLogic001());
        RegisterBuff(new BG_BuffLogic002());
        RegisterBuff(new BG_BuffLogic003());
        RegisterBuff(new BG_BuffLogic004());
        RegisterBuff(new BG_BuffLogic005());
        RegisterBuff(new BG_BuffLogic006());
        RegisterBuff(new BG_BuffLogic007());
        RegisterBuff(new BG_BuffLogic008());
        RegisterBuff(new BG_BuffLogic009());
        RegisterBuff(new BG_BuffLogic010());
        RegisterBuff(new BG_BuffLogic011());
        RegisterBuff(new BG_BuffLogic012());
        RegisterBuff(new BG_BuffLogic013());
        RegisterBuff(new BG_BuffLogic014());
        RegisterBuff(new BG_BuffLogic015());
        RegisterBuff(new BG_BuffLogic016());
        RegisterBuff(new BG_BuffLogic017());
        RegisterBuff(new BG_BuffLogic020());
        //技能BUFF行为逻辑
        RegisterSkillSubjoinLogic(new BG_SkillSubjoinLogic());
        // Init always reports success. A null instance is simply dropped, and an out-of-range ID
        // is only asserted on, not reported through this result.
        return true;
    }

    // 描述    ：通过ID获取技能逻辑
    // 输入    ：unsigned int nLogicID
    //			nLogicID - ID
    // 输出    ：BG_SkillLogic*
    //			非空 获取成功
    //			nNull 获取失败
    // 修改历史：2012-03-07
    public BG_SkillLogic GetLogicByID(uint id)
    {
        // uint.MaxValue means "no logic" and returns null without logging. Any other ID at or past
        // LGID_MAXNUMBER logs an error. A valid ID whose slot was never registered also yields
        // null.
        if (id == uint.MaxValue)
        {
            return null;
        }

        if (id >= (uint)SkillLogicType.LGID_MAXNUMBER)
        {
            UnityEngine.Debug.LogError("SkillLogicManager::GetLogicByID Bad ID, id=" + id);
            return null;
        }

        return m_pLogics[id];
    }

    // 描述    ：通过ID所需的目标选择器
    // 输入    ：unsigned int id
    //			id - ID
    // 输出    ：BG_TargetSelector*
    //			非空 获取成功
    //			nNull 获取失败
    // 修改历史：2012-03-07
    public BG_TargetSelector GetSelectorByID(uint id)
    {
        // Same convention as GetLogicByID. uint.MaxValue means none, and an ID at or above
        // SP_TARGET_SELECT_MAXNUMBER is logged as bad.
        if (id == uint.MaxValue)
        {
            return null;
        }

        if (id >= (uint)SkillTargetMode.SP_TARGET_SELECT_MAXNUMBER)
        {
            UnityEngine.Debug.LogError("SkillLogicManager::GetSelectorByID Bad ID, id=" + id);
            return null;
        }

        return m_pSelectors[id];
    }

    public BG_AreaEffectLogic GetAoeByID(int id)
    {
        // For AOE IDs, 0 is the "none" value. Slot 0 is therefore never returned, even if an AOE
        // logic reported that type.
        if (id == 0)
        {
            return null;
        }

        if (id >= (int)AreaEffctDamageType.AOE_LOGIC_NUM)
        {
            UnityEngine.Debug.LogError("SkillLogicManager::GetAoeByID Bad ID, id=" + id);
            return null;
        }

        return m_pAoes[id];
    }

    // Buff逻辑
    public BG_BuffLogic GetBuffLogicByID(int id)
    {
        // -1 means no buff logic. AddBufEx passes a buff table row's mBuffLogic straight in, so a
        // row holding -1 gets a null logic back.
        if (id == -1)
        {
            return null;
        }

        if (id >= (int)BuffLogicType.eBUFFLGC_MAX_INDEX)
        {
            UnityEngine.Debug.LogError("SkillLogicManager::GetBuffLogicByID Bad ID, id=" + id);
            return null;
        }

        return m_pBuffs[id];
    }

    /// <summary>
    /// The field is initialized with an instance and Init only replaces it, so this is non-null
    /// unless RegisterSkillSubjoinLogic is handed null.
    /// </summary>
    public BG_SkillSubjoinLogic GetSkillSubjoinLogic()
    {
        return m_pSkillSubjoinLogic;
    }

    // 描述    ：注册技能逻辑
    // 输入    ：BG_SkillLogic* pLogic
    //			pLogic - 技能逻辑
    // 输出    ：
    // 修改历史：2012-03-07
    // 日志    ：2012-03-07 根据需求修改了函数
    private void RegisterLogic(BG_SkillLogic pLogic)
    {
        if (pLogic == null)
        {
            return;
        }

        // The ID comes from the instance itself. The assert checks only the upper bound, and the
        // array write below throws if the ID is negative or past the end.
        int id = (int)pLogic.GetLogicID();
        Validatable.Assert(id < (int)SkillLogicType.LGID_MAXNUMBER);
        m_pLogics[id] = pLogic;
    }
    // 注册目标选择器
    private void RegisterSelector(BG_TargetSelector pSelector)
    {
        if (pSelector == null)
        {
            return;
        }

        // Selectors are filed by the SkillTargetMode they report, which is the same value callers
        // pass to GetSelectorByID.
        int id = (int)pSelector.GetSelectMode();
        Validatable.Assert(id < (int)SkillTargetMode.SP_TARGET_SELECT_MAXNUMBER);
        m_pSelectors[id] = pSelector;
    }

    private void RegisterAOE(BG_AreaEffectLogic pLogic)
    {
        if (pLogic == null)
        {
            return;
        }

        int id = (int)pLogic.GetLogicType();
        Validatable.Assert(id < (int)AreaEffctDamageType.AOE_LOGIC_NUM);
        m_pAoes[id] = pLogic;
    }

    private void RegisterBuff(BG_BuffLogic pBuff)
    {
        if (pBuff == null)
        {
            return;
        }

        int id = (int)pBuff.GetLogicID();
        Validatable.Assert(id < (int)BuffLogicType.eBUFFLGC_MAX_INDEX);
        m_pBuffs[id] = pBuff;
    }

    private void RegisterSkillSubjoinLogic(BG_SkillSubjoinLogic p)
    {
        // Unlike the other Register methods, this has no null check, so a null argument replaces
        // the default instance.
        m_pSkillSubjoinLogic = p;
    }

    // 技能逻辑列表
    private BG_SkillLogic[] m_pLogics = new BG_SkillLogic[(int)SkillLogicType.LGID_MAXNUMBER];
    // 目标选择器列表
    private BG_TargetSelector[] m_pSelectors = new BG_TargetSelector[(int)SkillTargetMode.SP_TARGET_SELECT_MAXNUMBER];
    // 一条目标BUFF
    private BG_BuffLogic[] m_pBuffs = new BG_BuffLogic[(int)BuffLogicType.eBUFFLGC_MAX_INDEX];
    // AOE逻辑列表
    private BG_AreaEffectLogic[] m_pAoes = new BG_AreaEffectLogic[(int)AreaEffctDamageType.AOE_LOGIC_NUM];
    // 技能因果相逻辑
    private BG_SkillSubjoinLogic m_pSkillSubjoinLogic = new BG_SkillSubjoinLogic();
}
