/// <summary>
/// Skill buff logic reporting eBUFFLGC_SKILL_PROPERTY; its behaviour comes from BG_SkillBuffLogic.
/// </summary>
public class BG_BuffLogic001 : BG_SkillBuffLogic
{
    public BG_BuffLogic001() { }

    public override BuffLogicType GetLogicID()
    {
        return BuffLogicType.eBUFFLGC_SKILL_PROPERTY;
    }

}
