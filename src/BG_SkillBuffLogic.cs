/// <summary>
/// 技能buff，寄生在技能的buff，玩家身上不显示
/// </summary>
public class BG_SkillBuffLogic : BG_BuffLogic
{
    public BG_SkillBuffLogic()
    {

    }

    override public BuffBaseType GetBaseType()
    {
        return BuffBaseType.BUFF_SKILL;
    }

    /// <summary>
    /// Returns null when the describe is invalid or the cache yields no instance. Otherwise the
    /// instance is initialised from the describe and then passed to InitInstance, which does
    /// nothing here and is left for subclasses to override.
    /// </summary>
    public override BG_BuffInstance AddBuff(BG_CharacterBody pBody, BG_BuffCache pBuffCache, BG_BuffDescribe rBuffDesc)
    {
        // 先检查参数有效性
        if (!rBuffDesc.IsValid())
        {
            return null;
        }

        BG_BuffInstance pInstance = GetBuffInstance(pBuffCache);
        if (pInstance == null)
        {
            return null;
        }

        pInstance.Init(rBuffDesc);
        InitInstance(pInstance, rBuffDesc);
        return pInstance;
    }

    /// <summary>
    /// 初始化实例
    /// </summary>
    public virtual void InitInstance(BG_BuffInstance pInstance, BG_BuffDescribe rBuffDesc) 
    {

    }
}
