///
/// @file	Assets/GameClient/Core/BattleLogic/BG_CharSkillList.cs
/// @brief	角色的技能集合
///

using System;
using System.Collections.Generic;


/// <summary>
/// 角色的技能集合
/// </summary>
public class BG_CharSkillList : Dictionary<uint, BG_CharSkill>
{
    public BG_CharSkillList()
    {
    }

    public void Clean()
    {
        Clear();
    }

    /// <summary>
    /// Keys are insertion indices, so lookups by skill ID scan the values linearly, and only the
    /// first skill with that ID is counted.
    /// </summary>
    public void SkillUsed(uint nSkillID)
    {
        foreach ( KeyValuePair<uint, BG_CharSkill> info in this)
        {
            if (info.Value.GetID() == nSkillID)
            {
                info.Value.AddUseTime();
                break;
            }
        }
    }

    public void SetAgain(uint nSkillID, byte uFlag)
    {
        foreach (KeyValuePair<uint, BG_CharSkill> info in this)
        {
            if (info.Value.GetID() == nSkillID)
            {
                info.Value.SetAgain(uFlag);
                break;
            }
        }
    }

    /// <summary>
    /// An unknown skill ID gives 0.
    /// </summary>
    public byte GetAgain(uint nSkillID)
    {
        foreach (var charSkill in this)
        {
            if (charSkill.Value.GetID() == nSkillID)
                return charSkill.Value.GetAgain();
        }
        return 0;
    }

    public bool IsHaveSkill(uint nSkillID)
    {
        foreach (var charSkill in this)
        {
            if (charSkill.Value.GetID() == nSkillID)
                return true ;
        }
        return false;
    }

    /// <summary>
    /// The key is the current count, so entries added only through this method get keys 0, 1, 2 and
    /// so on.
    /// </summary>
    public void Add(BG_CharSkill skill)
    {
        Add((uint)this.Count, skill);
    }

    /// <summary>
    /// An unknown skill ID gives 0 uses.
    /// </summary>
    public uint GetUseTimes(uint nSkillID)
    {
        foreach (var charSkill in this)
        {
            if (charSkill.Value.GetID() == nSkillID)
                return charSkill.Value.GetUseTime();
        }

        return 0;
    }
}
