/*
 * Parses a three-column award row keyed by ID: a pipe-separated list of money amounts followed by
 * an "item|count" pair.
 */
using System;


using UnityEngine;

public class SpacePvpAwardField : Field
{
    public int m_ID;
    public int m_ItemID;
    public int m_ItemCount;
    /// <summary>
    /// Holds up to 17 amounts by position; slots the row does not name keep their earlier value,
    /// which is 0 on a fresh object.
    /// </summary>
    public int[] m_Money = new int[17];

    private static UInt32 count = 3;
    public override int GetKey()
    {
        return (int)m_ID;
    }

    public override UInt32 GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            int nIndex = 0;
            m_ID = int.Parse(fields[nIndex++]);

            string strMoney = fields[nIndex++];
            string[] up = strMoney.Split('|');
            for (int i = 0; i < up.Length; ++i)
            {
                int nValue = 0;
                // TryParse sets nValue to 0 on failure, so "5|x|7" stores 5, 0 and 7; parts beyond
                // the 17th are dropped.
                int.TryParse(up[i], out nValue);

                if (i < m_Money.Length)
                {
                    m_Money[i] = nValue;
                }
            }

            string strItem = fields[nIndex++];
            up = strItem.Split('|');
            // Only a cell with exactly two parts is used: "12|3" gives item 12 and count 3, while
            // "12" or "12|3|4" leaves both fields unchanged.
            if(up.Length == 2)
            {
                int.TryParse(up[0], out m_ItemID);
                int.TryParse(up[1], out m_ItemCount);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }
}
