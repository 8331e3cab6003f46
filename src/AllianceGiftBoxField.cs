/*
 * Parses one five-column alliance gift box row keyed by its first column. Errors are logged and
 * return false.
 */
using System;
using UnityEngine;

public class AllianceGiftBoxField : Field
{
    static uint count = 5;
    public int mIndex;
    public byte m_uBuildLv;
    public int m_nAlliancePoint;
    public int m_nItemID;
    public byte m_uMDbyte;

	public override int GetKey()
	{
		return mIndex;
	}
	public override uint GetCount()
	{
		return count;
	}
	public override bool Parse(string[] fields)
	{
		try
		{
            mIndex          = int.Parse(fields[0]);
            // Both byte fields are narrowed from int, keeping only the low 8 bits of the parsed
            // value.
            m_uBuildLv      = (byte)(int.Parse(fields[1]));
            m_nAlliancePoint= int.Parse(fields[2]);
            m_nItemID       = int.Parse(fields[3]);
            m_uMDbyte       = (byte)(int.Parse(fields[4]));
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}
}
