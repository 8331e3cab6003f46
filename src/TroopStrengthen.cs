/*
 * Parses a troop strengthening row into an ID and a list of four attribute modifiers, each read
 * from three consecutive columns. TroopStrengthenInfo holds the attribute ID, value type and
 * adjustment of one modifier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public struct	TroopStrengthenInfo
{
	public int		m_nAttrID;		// 属性ID，0表示没有
	public int		m_nValue;		// 属性值类型（负数(xx)表示对部队中某种部队数量进行修正,正数(xx_0_0.xx_0.xx_1)表示军品全局修正）
	public int		m_nAddValue;	// 属性修正

	/// <summary>
	/// Resets all three members to zero.
	/// </summary>
	void	Clear()
	{
		m_nAttrID	= 0;
		m_nValue	= 0;
		m_nAddValue	= 0;
	}
}

public class TroopStrengthenField : Field
{
	const uint count = 13;

	public int mID;
	public List<TroopStrengthenInfo>	mStrengthenInfo = new List<TroopStrengthenInfo>();
	
	// Key
	public override int GetKey()
	{
		return mID;
	}

	// Count
	public override uint GetCount() { return count; }

	// Parse
	public override bool Parse(string[] fields)
	{
		try
		{
			mID = int.Parse(fields[0]);
			int idx = 1;
			// Four groups of three after the ID cover columns 1 to 12, hence the count of 13; all
			// four are added even when the attribute ID is 0.
			for (int i = 0; i < 4; ++i)
			{
				TroopStrengthenInfo strinfo;
				strinfo	= new TroopStrengthenInfo();

				strinfo.m_nAttrID		= int.Parse(fields[idx++]);
				strinfo.m_nValue		= int.Parse(fields[idx++]);
				strinfo.m_nAddValue		= int.Parse(fields[idx++]);
				mStrengthenInfo.Add(strinfo);
			}
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}
		
		return true;
	}
}
