/*
 * Parses per-troop-type upgrade costs from one row: an ID, then 30 groups of three columns giving
 * a troop type, a '|'-separated currency list and a '|'-separated item list. Each group becomes a
 * StrengthenCost stored by troop type in mCostInfo. The Get methods read those costs back by troop
 * type and position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lists run in parallel: index n of mCurrencyType matches index n of mCurrencyCount, and index
/// n is shared in the same way across the three item lists.
/// </summary>
public	class	StrengthenCost
{
	public uint mTroopType;
	public List<int>	mCurrencyType	= new List<int>();
	public List<int>	mCurrencyCount	= new List<int>();

	public List<int>	mItemID			= new List<int>();
	public List<int>	mItemCount		= new List<int>();
	public List<int>	mItemToToken	= new List<int>();
}

public class TroopStrengthenCostField : Field
{
	const uint count = 91;
	const uint MaxCount = 30;

	public	int mID;

	Dictionary<uint, StrengthenCost> mCostInfo = new Dictionary<uint, StrengthenCost>();
	
	// Key
	public override int GetKey()
	{
		return mID;
	}

	// Count
	public override uint GetCount()
	{
		return count;
	}

	// Parse
	public override bool Parse(string[] fields)
	{
		try
		{
			mID = int.Parse(fields[0]);
			int i = 1;

			string sep = "|";
			string[] strSplit = { sep };
			
			int	idx	= 0;
			for (int tidx = 0; tidx < MaxCount; ++tidx)
			{
				StrengthenCost cost = new StrengthenCost();
				cost.mTroopType	= uint.Parse(fields[i++]);

				string szCurStr	= fields[i++];
				string[] curSplit		= szCurStr.Split(strSplit, StringSplitOptions.None);

				idx = 0;
				// Currencies come in (type, count) pairs, and integer division drops a trailing
				// odd token, so "1|100|2" yields one pair; an empty cell splits to one empty
				// string and gives zero pairs without any parse.
				for (int cidx = 0; cidx < (curSplit.Length / 2); ++cidx)
				{
					cost.mCurrencyType.Add(int.Parse(curSplit[idx++]));
					cost.mCurrencyCount.Add(int.Parse(curSplit[idx++]));
				}

				string szItemStr = fields[i++];
				curSplit = szItemStr.Split(strSplit, StringSplitOptions.None);

				idx = 0;
				// Items come in (ID, count, token) triples under the same rule: "5|2|9" gives one
				// entry, and "5|2" gives none.
				for (int iidx = 0; iidx < (curSplit.Length / 3); ++iidx)
				{
					cost.mItemID.Add(int.Parse(curSplit[idx++]));
					cost.mItemCount.Add(int.Parse(curSplit[idx++]));
					cost.mItemToToken.Add(int.Parse(curSplit[idx++]));
				}

				// When a troop type repeats within a row, the first group is kept and later ones
				// are dropped.
				if (mCostInfo.ContainsKey(cost.mTroopType) == false)
				{
					mCostInfo.Add(cost.mTroopType, cost);
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}

		return true;
	}

	//获取每种兵种升阶道具中道具的ID
	public int	GetCostItemID(uint uTroopType, int nIdx)
	{
		// Returns 0 for an unknown troop type; an nIdx outside the list throws
		// ArgumentOutOfRangeException, which is not caught here, and the other getters behave the
		// same way.
		if (mCostInfo.ContainsKey(uTroopType))
		{
			StrengthenCost cost = mCostInfo[uTroopType];
			return	cost.mItemID[nIdx];
		}

		return 0;
	}

	//获取每种兵种升阶道具中所对应的数量
	public int	GetCostItemCount(uint uTroopType, int nIdx)
	{
		if (mCostInfo.ContainsKey(uTroopType))
		{
			StrengthenCost cost = mCostInfo[uTroopType];
			return	cost.mItemCount[nIdx];
		}

		return 0;
	}

	//获取道具转换ID
	public int	GetItemToToken(uint uTroopType, int nIdx)
	{
		if (mCostInfo.ContainsKey(uTroopType))
		{
			StrengthenCost cost = mCostInfo[uTroopType];
			return	cost.mItemToToken[nIdx];
		}
		
		return 0;
	}
	
	//每种兵种升阶要用到的资源类型
	public int	GetCostCurrencyType(uint uTroopType, int nIdx)
	{
		if (mCostInfo.ContainsKey(uTroopType))
		{
			StrengthenCost cost = mCostInfo[uTroopType];
			return	cost.mCurrencyType[nIdx];
		}		
		
		return 0;
	}

	public int	GetCostCurrencyCount(uint uTroopType, int nIdx)
	{
		if (mCostInfo.ContainsKey(uTroopType))
		{
			StrengthenCost cost = mCostInfo[uTroopType];
			return	cost.mCurrencyCount[nIdx];
		}		
		
		return 0;
	}
}
