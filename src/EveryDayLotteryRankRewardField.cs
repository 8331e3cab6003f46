/*
 * Parses a seven-column rank reward row: after the ID, six "x|y" columns fill two slots each of
 * currency, item and equipment rewards in that order, so columns 1–2 are currencies, 3–4 items and
 * 5–6 equipment.
 */
using System;
using UnityEngine;
using ProtoBuf;

public class EveryDayLotteryRankRewardField : Field
{
    public int m_ID;
    /// <summary>
    /// The six arrays form parallel pairs: index 0 or 1 of a type or ID array lines up with the
    /// same index of its count array.
    /// </summary>
    public int[] m_nCurrencyType = new int[2];
    public int[] m_nCurrencyCount = new int[2];
    public int[] m_nItemID = new int[2];
    public int[] m_nItemCount = new int[2];
    public int[] m_nEquipID = new int[2];
    public int[] m_nEquipCount = new int[2];

    const uint count = 7;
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
            // Each column must split into at least two integers; "4|200" sets currency type 4 with
            // count 200, while a missing part throws and makes Parse return false.
            string[] strArray = fields[i++].Split('|');
            m_nCurrencyType[0] = int.Parse(strArray[0]);
            m_nCurrencyCount[0] = int.Parse(strArray[1]);
            strArray = fields[i++].Split('|');
            m_nCurrencyType[1] = int.Parse(strArray[0]);
            m_nCurrencyCount[1] = int.Parse(strArray[1]);
            strArray = fields[i++].Split('|');
            m_nItemID [0]   = int.Parse(strArray[0]);
            m_nItemCount[0] = int.Parse(strArray[1]);
            strArray = fields[i++].Split('|');
            m_nItemID[1]   = int.Parse(strArray[0]);
            m_nItemCount[1] = int.Parse(strArray[1]);
            strArray = fields[i++].Split('|');
            m_nEquipID [0]      = int.Parse(strArray[0]);
            m_nEquipCount [0]   = int.Parse(strArray[1]);
            strArray = fields[i++].Split('|');
            m_nEquipID[1] = int.Parse(strArray[0]);
            m_nEquipCount[1] = int.Parse(strArray[1]);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
