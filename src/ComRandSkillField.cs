/*
 * Builds shared static tables of commander skills, grouped by pool, while each row is parsed.
 * Parse adds the row's RandSkill to its pool list and adds the raw rate to the pool total. It then
 * turns the stored rate into a running total within the pool. Rows of one pool have to arrive
 * contiguously for those totals to hold, and parsing again without Clear appends the same skills a
 * second time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ComRandSkillField : Field
{
    private const uint count = 5;
    /// <summary>
    /// ID
    /// </summary>
    public int mID;
    public RandSkill Skill = new RandSkill();
    //存储指挥官技能分组随机可能性
    /// <summary>
    /// <分组，几率>
    /// </summary>
    public static Dictionary<int, int> mSkillRandRate = new Dictionary<int, int>();

    /// <summary>
    /// Running total across consecutive rows; reset only when a pool is seen for the first time.
    /// </summary>
    private static int mLastRate = 0; //记录上一个技能分组的百分比基数
    //存储指挥官技能分组 第一个参数是技能分组，第二个参数是具体技能
    public static Dictionary<int, List<RandSkill>> mSkillGroup = new Dictionary<int, List<RandSkill>>();

    public class RandSkill
    {
        public int mSkillPool;
        public int mRate;
        public int mSkillID;
        public int mSkillType;
    }

    public override int GetKey()
    {
        return mID;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mID = int.Parse(fields[0]); //技能ID
            Skill.mSkillPool = int.Parse(fields[1]); //技能分组ID
            Skill.mRate = int.Parse(fields[2]); //技能随机概率，注意这个是根据前面已有概率计算得来
            Skill.mSkillID = int.Parse(fields[3]); //技能ID
            Skill.mSkillType = int.Parse(fields[4]); //技能类型

            if (!mSkillGroup.ContainsKey(Skill.mSkillPool))
            {
                List<RandSkill> tempSkill = new List<RandSkill>();
                mSkillGroup.Add(Skill.mSkillPool, tempSkill);
                mSkillGroup[Skill.mSkillPool].Add(Skill);
                mLastRate = 0;
            }
            else
            {
                mSkillGroup[Skill.mSkillPool].Add(Skill);
            }

            if (!mSkillRandRate.ContainsKey(Skill.mSkillPool))
            {
                mSkillRandRate.Add(Skill.mSkillPool, Skill.mRate);
            }
            else
            {
                // Uses the raw rate, because the cumulative adjustment comes afterwards. For
                // example, pool 1 rows with 30 and 50 give a pool total of 80 and stored rates of
                // 30 and 80.
                mSkillRandRate[Skill.mSkillPool] += Skill.mRate;
            }

            // Skill is already in the pool list by reference, so the list sees this cumulative
            // value.
            Skill.mRate += mLastRate;
            mLastRate = Skill.mRate;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }

    /// <summary>
    /// mLastRate is left as is, but after clearing, the next row's pool is new and resets it.
    /// </summary>
    public static void Clear()
    {
        mSkillGroup.Clear();
        mSkillRandRate.Clear();
    }

}
