/*
 * Parses one five-column reward row: an ID, a pipe list of money amounts, an item pair, alliance
 * points and build points.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AllianceBattleRewardField : Field
{
    static uint count = 5;
    public int m_ID;
    public int[] m_Money = new int[17];
    public int m_ItemID;
    public int m_ItemCount;
    public int m_nAlliancePoint;
    public int m_nBuildPoint;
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
            int index = 0;
            m_ID = int.Parse(fields[index++]);
            string money = fields[index++];
            string[] temp = money.Split('|');
            for(int i = 0; i < temp.Length;i++)
            {
                int value = 0;
                int.TryParse(temp[i],out value);
                // Money amounts are stored by position. Entries past the 17 slots are dropped, and
                // unparsable ones become 0.
                if(i < m_Money.Length)
                {
                    m_Money[i] = value;
                }
            }
            string item = fields[index++];
            temp = item.Split('|');
            // The item is read only when the column splits into exactly two parts, so "301|2"
            // gives item 301 with count 2. Otherwise both keep their previous values.
            if (temp.Length == 2)
            {
                int.TryParse(temp[0], out m_ItemID);
                int.TryParse(temp[1], out m_ItemCount);
            }
            m_nAlliancePoint = int.Parse(fields[index++]);
            m_nBuildPoint = int.Parse(fields[index++]);
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}
}
