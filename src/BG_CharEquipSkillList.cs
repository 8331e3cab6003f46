/*
 * A list of equip-spell fields; Clean only empties it.
 */
using System.Collections.Generic;


/// <summary>
/// 角色装备技能集合
/// </summary>
public class BG_CharEquipSkillList : List<EquipSpellField>
{
    public BG_CharEquipSkillList()
    {
    }

    public virtual void Clean()
    {
        Clear();
    }
}
