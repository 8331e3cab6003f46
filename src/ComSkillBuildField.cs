/*
 * Parses a 21-column row: a commander ID followed by ten skill ID/type pairs, read into SkillList
 * in column order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ComSkillBuildField : Field
{
    private const uint count = 21;
    /// <summary>
    /// 指挥官ID
    /// </summary>
    public int mCommanderID;

    /// <summary>
    /// 技能ID和类型
    /// </summary>
    public List<CommanderSkill> SkillList = new List<CommanderSkill>();

    public ComSkillBuildField()
    { 
    }

    public override int GetKey()
    {
        return mCommanderID;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mCommanderID = int.Parse(fields[0]);
            // 技能id和类型
            int noui = 1;
            for (int i = 0; i < 10; ++i)
            {
                CommanderSkill tempSkill = new CommanderSkill();
                // ushort and byte parsing reject values outside 0 to 65535 and 0 to 255 and fail
                // the row; unused slots still need numeric cells such as 0.
                tempSkill.m_uSkillID = ushort.Parse(fields[noui++]);
                tempSkill.m_uSkillType = byte.Parse(fields[noui++]);
                SkillList.Add(tempSkill);
            }

        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
