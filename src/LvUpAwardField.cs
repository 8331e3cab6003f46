/*
 * Describes level-up awards. Each LvUpAwardField row holds an ID and a list of LvUpAwardInfo
 * entries built from three parallel pipe-separated columns: award type, item type and count.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

// 等级奖励信息类型定义
public class LvUpAwardInfo
{
    //类型说明。0 为金币，1 为道具，2 为装备，3，为材料，4，宝石
    public enum AwardType
    {
        AWARD_MONEY,
        AWARD_ITEM,
        AWARD_EQUIP,
        AWARD_MATERIAL,
        AWARD_GEM,      //宝石
    }
    
    public byte m_uType;
    public uint m_uItemType;
    public uint m_uItemCount;

    public LvUpAwardInfo()
    {
        Clear();
    }

    public void Clear()
    {
        // byte.MaxValue matches none of the AwardType values, so a cleared entry has no award
        // type.
        m_uType = byte.MaxValue;
        m_uItemType = 0;
        m_uItemCount = 0;
    }
}

// 等级奖励信息
public class LvUpAwardField : Field
{
    public int mID = 0;
    public List<LvUpAwardInfo> m_Award = new List<LvUpAwardInfo>();

    static private uint count = 4;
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
            mID = int.Parse(fields[0]);
            string szTypes = fields[1];
            string szItemTypes = fields[2];
            string szCounts = fields[3];

            string[] types = szTypes.Split(new char[] { '|' });
            string[] itemTypes = szItemTypes.Split(new char[] { '|' });
            string[] counts = szCounts.Split(new char[] { '|' });
            // The type list drives the loop. If the item-type or count list is shorter, the index
            // throws and Parse returns false; extra items in those lists are ignored. For example,
            // "0|1", "0|2001" and "500|3" give two awards.
            for (int i = 0; i < types.Length; ++i)
            {
                LvUpAwardInfo info = new LvUpAwardInfo();
                info.m_uType = byte.Parse(types[i]);
                info.m_uItemType = uint.Parse(itemTypes[i]);
                info.m_uItemCount = uint.Parse(counts[i]);
                m_Award.Add(info);
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            return false;
        }

        return true;
    }
}
