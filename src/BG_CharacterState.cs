/// <summary>
/// 角色战斗状态
/// </summary>
public class BG_CharacterState
{
    /// <summary>
    /// 状态类型
    /// </summary>
    /// <returns>无返回值</returns>
    public virtual ChararStateType GetStateType()
    {
        // The base state reports an invalid type and allows casting, selection and CD counting.
        return ChararStateType.CHARSTATE_INVALID; 
    }

    /// <summary>
    /// 是否可释放技能
    /// </summary>
    /// <returns>成功返回true，失败返回false</returns>
    public virtual bool CanUseSpell()
    {
        return true;
    }

    /// <summary>
    /// 是否可被选中
    /// </summary>
    /// <returns>成功返回true，失败返回false</returns>
    public virtual bool CanBeSelect()
    {
        return true;
    }

    /// <summary>
    /// 是否可进行CD计时
    /// </summary>
    /// <returns>成功返回true,失败返回false</returns>
    public virtual bool CanCDRun()
    {
        return true;
    }
}

/// <summary>
/// 准备状态（产生异动期：近战远程等生成中，准备时间内不会开始僵直）
/// </summary>
public class BG_ParepareState : BG_CharacterState
{
    public override ChararStateType GetStateType()
    {
        return  ChararStateType.CHARSTATE_PREPARE; 
    }

    /// <summary>
    /// Preparing forbids casting and being selected, but the CD still counts.
    /// </summary>
    public override bool CanUseSpell()
    {
        return false;
    }

    public override bool CanBeSelect()
    {
        return false;
    }
}

/// <summary>
/// 吟唱（宣读咒语的时间）
/// </summary>
public class BG_SingState : BG_CharacterState
{
    public override ChararStateType GetStateType()
    {
        return  ChararStateType.CHARSTATE_SING; 
    }

    /// <summary>
    /// Singing forbids only casting; the character can still be selected and its CD counts.
    /// </summary>
    public override bool CanUseSpell()
    {
        return false;
    }
}

/// <summary>
/// 释放(发射产生运动期：近战产生视觉上的远离至目标可能会反向，远程发射投掷物等)
/// </summary>
public class BG_ReleaseState : BG_CharacterState
{
    public override ChararStateType GetStateType()
    {
        return  ChararStateType.CHARSTATE_RELEASEING; 
    }

    /// <summary>
    /// Releasing also forbids only casting.
    /// </summary>
    public override bool CanUseSpell()
    {
        return false;
    }
}

/// <summary>
/// 空闲CD状态(CD中，可选中，进行CD计时)
/// </summary>
public class BG_IdleCDState : BG_CharacterState
{
    /// <summary>
    /// Inherits every permission, so it is the only registered state with no restrictions.
    /// </summary>
    public override ChararStateType GetStateType()
    {
        return  ChararStateType.CHARSTATE_IDLECD; 
    }
}

/// <summary>
/// 死亡状态
/// </summary>
public class BG_DieState : BG_CharacterState
{
    public override ChararStateType GetStateType()
    {
        return ChararStateType.CHARSTATE_DIE; 
    }

    /// <summary>
    /// Death forbids casting and selection, but the base CanCDRun still returns true.
    /// </summary>
    public override bool CanUseSpell()
    {
        return false;
    }

    public override bool CanBeSelect()
    {
        return false;
    }
}
