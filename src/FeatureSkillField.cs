/*
 * Reads feature skill rows: after the ID, three pairs of columns each hold a '|'-separated list of
 * ship step IDs and a list of skill IDs paired with it by index, parsed into one FeaturesSkillPor
 * per pair. Each group's org type is derived from its first ship ID, GetProSKill picks a group by
 * that type, and GetStepFeatureSkillID then picks the skill for the last step the given ship ID
 * reaches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FeaturesSkillPor
{
    public uint m_ShipOrgType;
    public uint m_ValidCount;
    public List<uint> m_ShipStepIDList = new List<uint>();  // 每突破时，满足的舰船ID
    public List<uint> m_SkillList = new List<uint>();       // 每突破时，对应的技能ID
     
    // 获取阶段节点技能ID
    public uint GetStepFeatureSkillID(uint nShipID)
    {
        uint nSkillID = uint.MaxValue;

        // 默认情况，最后一组（-1或者星级节点不满足，寻找上一个阶段）
        for (int i = m_ShipStepIDList.Count - 1; i >= 0; i--)
        {
            if (m_ShipStepIDList[i] == uint.MaxValue)
            {
                continue;
            }

            // 至少有一个可以开启，则使用该技能ID，处理未找到时，使用默认技能ID
            if (nShipID >= m_ShipStepIDList[i])
            {
                nSkillID = m_SkillList[i];
                break;
            }
        }

        return nSkillID;
    }
}

public class FeatureSkillField : Field
    {
        public int ID;
        private List<FeaturesSkillPor> mProSkill = new List<FeaturesSkillPor>();
        private static uint count = 7;

        /// <summary>
        /// Returns the first group whose org type equals nOrgType, or null if no group matches.
        /// </summary>
        public FeaturesSkillPor GetProSKill(uint nOrgType)
        {
            FeaturesSkillPor proSkill = null;
            foreach(FeaturesSkillPor var in mProSkill)
            {
                if(var.m_ShipOrgType == nOrgType)
                {
                    proSkill = var;
                    break;
                }
            }
            return proSkill;
        }

        public override int GetKey()
        {
            return ID;
        }

        public override uint GetCount()
        {
            return count;
        }

        // -1 in the ship ID column is stored as uint.MaxValue, which the step lookup skips.
        private static uint ParseShipID(string strShipID)
        {
            return strShipID.Trim() == "-1" ? uint.MaxValue : uint.Parse(strShipID);
        }

        public override bool Parse(string[] fields)
        {
            try
            {
                int index = 0;
                ID = int.Parse(fields[index++]);
                string[] strSplit = new string[] { "|" };
                for(int i = 0; i < 3; ++i)
                {
                    FeaturesSkillPor featureSkill = new FeaturesSkillPor();
                    string strShipIDList = fields[index++];
                    string strSkillList = fields[index++];

                    string[] strShipIDListArray = strShipIDList.Split(strSplit, System.StringSplitOptions.None);
                    string[] strSkillListArray = strSkillList.Split(strSplit, System.StringSplitOptions.None);
                    // Steps and skills pair by index, so a row whose two lists differ in length is
                    // rejected with an error and Parse returns false.
                    if (strShipIDListArray.Length != strSkillListArray.Length)
                    {
                        Debug.LogError("read feature skill cols not equal, ID=" + this.ID);
                        return false;
                    }

                    if(strShipIDListArray.Length > 0)
                    {
                        uint nFirstShipID = ParseShipID(strShipIDListArray[0]);
                        // The org type is the first ship ID divided by 100 with integer division,
                        // so 10305 gives 103.
                        featureSkill.m_ShipOrgType = nFirstShipID / 100;  // 改为通过配置ShipID计算，不再使用配置类型
                    }

                    for (int j = 0; j < strShipIDListArray.Length; ++j)
                    {
                        featureSkill.m_ShipStepIDList.Add(ParseShipID(strShipIDListArray[j]));
                    }

                    for(int k = 0; k < strSkillListArray.Length; ++k)
                    {
                        featureSkill.m_SkillList.Add(uint.Parse(strSkillListArray[k]));
                    }

                    // A group is added only after both its lists parse; a failure in a later group
                    // still leaves the earlier groups in mProSkill.
                    mProSkill.Add(featureSkill);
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
