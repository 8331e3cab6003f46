/*
 * Parses a ten-column daily lottery row in which columns 1–3 each pack two integers as "a|b"
 * (currency, item and equipment, each with a count) and the remaining columns are single integers
 * read in sequence through a running index.
 */
using System;
using UnityEngine;
using ProtoBuf;

public class EveryDayLotteryField : Field
{
    public int  m_ID;
    public int  m_nCurrencyType;
    public int  m_nCurrencyCount;
    public int  m_nItemID;
    public int  m_nItemCount;
    public int  m_nEquipID;
    public int  m_nEquipCount;
    public int  m_nMinPoint;
    public int  m_nMaxPoint;
    public int  m_nIsDoublePoint;
    public int  m_nRand;
    public int  m_nIsInform;
    public int  m_nIsDoubleTime;

    const uint count = 10;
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
            m_ID = int.Parse(fields[i++] );
            // A pair such as "3|500" splits to type 3 and count 500; a column without a '|' leaves
            // strArray with one element, so reading index 1 throws and Parse returns false.
            string[] strArray = fields[i++].Split('|');
            m_nCurrencyType = int.Parse(strArray[0]);
            m_nCurrencyCount= int.Parse(strArray[1]);
            strArray = fields[i++].Split('|');
            m_nItemID       = int.Parse(strArray[0]);
            m_nItemCount    = int.Parse(strArray[1]);
            strArray = fields[i++].Split('|');
            m_nEquipID      = int.Parse(strArray[0]);
            m_nEquipCount   = int.Parse(strArray[1]);
            // Column order differs from declaration order: column 4 is the double-point flag, and
            // only then come the minimum and maximum points in columns 5 and 6.
            m_nIsDoublePoint= int.Parse(fields[i++] );
            m_nMinPoint     = int.Parse(fields[i++] );
            m_nMaxPoint     = int.Parse(fields[i++] );
            m_nRand         = int.Parse(fields[i++] );
            m_nIsInform     = int.Parse(fields[i++] );
            m_nIsDoubleTime = int.Parse(fields[i++] );
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
