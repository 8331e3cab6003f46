/*
 * Parses a five-column row: an ID followed by four reward columns, each written as "type|id|count"
 * and unpacked into slot 0–3 of three parallel arrays.
 */
using System;
using UnityEngine;
using ProtoBuf;

public class EveryDayLotteryPointRewardField : Field
{
    public int m_ID;
    public int[] m_RewardType = new int[4];
    public int[] m_RewardID = new int[4];
    public int[] m_RewardCount = new int[4];

    const uint count = 5;
    public override int GetKey()
    {
        return m_ID;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            int i = 0;
            m_ID = int.Parse(fields[i++]);
            // For a column "2|1001|5" slot 0 gets type 2, ID 1001 and count 5; fewer than three
            // parts throws and Parse returns false, while slots already filled keep their values.
            string[] strArray = fields[i++].Split('|');
            m_RewardType[0] = int.Parse(strArray[0]);
            m_RewardID[0] = int.Parse(strArray[1]);
            m_RewardCount[0] = int.Parse(strArray[2]);
            strArray = fields[i++].Split('|');
            m_RewardType[1] = int.Parse(strArray[0]);
            m_RewardID[1] = int.Parse(strArray[1]);
            m_RewardCount[1] = int.Parse(strArray[2]);
            strArray = fields[i++].Split('|');
            m_RewardType[2] = int.Parse(strArray[0]);
            m_RewardID[2] = int.Parse(strArray[1]);
            m_RewardCount[2] = int.Parse(strArray[2]);
            strArray = fields[i++].Split('|');
            m_RewardType[3] = int.Parse(strArray[0]);
            m_RewardID[3] = int.Parse(strArray[1]);
            m_RewardCount[3] = int.Parse(strArray[2]);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
