/*
 * Parses a 14-column usable-item row keyed by mIndex that describes what using the item grants:
 * experience, currencies, up to five equipment pieces, items with counts, lottery pools and
 * several flags. Lists are read from '|'-separated cells; the fixed arrays are filled in place,
 * and the lists are appended to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UseItemField : Field
{
	// default field count
	const uint count = 14;

	// 获得的物品序号
	public int		   mIndex;
	// 给玩家经验
	public int		   mExp;
	// 获得货币
	public List<int>   mCurrency = new List<int>();
	// 获得装备
	public int[]	   mEquip = new int[5];
	// 获得物品
	public int[]	   mItem = new int[5];
	// 获得物品数量
	public int[]	   mItemCount = new int[5];
	// 是否会引发抽奖事件
	public byte		   mMagicFlag;
	// 抽奖奖池
	public List<uint>  mPoolID = new List<uint>();
	// 抽出奖池类型 1.原奖池随机奖品 2. 抽额外奖池
	public byte        mPoolType;
	// 获得普通队伍经验
	public int		   mCommExp;
	// 获得战阶点数
	public int		   mTalentPoint;
	// 调查报告/不能使用原因
	public byte        mUseFlag;

	// 随机查询个数
	public byte		   mRandCount;

	// 限定玩家使用数量
	public int		   mMaxUseCount;


	// Key
	public override int GetKey()
	{
		return mIndex;
	}

	// Count
	public override uint GetCount() { return UseItemField.count; }

	// Parse
	public override bool Parse(string[] fields)
	{
		try
		{
			mIndex			= int.Parse(fields[0]);
			mExp			= int.Parse(fields[1]);

			// The currency cell may hold any number of values, all kept in order as one flat list;
			// an empty cell throws on int.Parse and rejects the row.
			string[] strSplit = fields[2].Split(new char[] {'|'});
			int value = 0;
			for (int i = 0; i < strSplit.Length; ++i)
			{
				value = int.Parse(strSplit[i]);
				mCurrency.Add(value);
			}

			strSplit = fields[3].Split(new char[] {'|'});
			// This cell and the next two need at least five values each; fewer makes strSplit[i]
			// throw IndexOutOfRangeException and the row fails, while extra values are ignored.
			for (int i = 0; i < 5; ++i)
			{
				value = int.Parse(strSplit[i]);
				mEquip[i] = value;
			}
			
			strSplit = fields[4].Split(new char[] {'|'});
			for (int i = 0; i < 5; ++i)
			{
				value = int.Parse(strSplit[i]);
				mItem[i] = value;
			}

			strSplit = fields[5].Split(new char[] {'|'});
			for (int i = 0; i < 5; ++i)
			{
				value = int.Parse(strSplit[i]);
				mItemCount[i] = value;
			}

			mMagicFlag		= (byte)(int.Parse(fields[6]));

			strSplit = fields[7].Split(new char[] {'|'});
			uint poolId = 0;
			for (int i = 0; i < strSplit.Length; ++i)
			{
				poolId = uint.Parse(strSplit[i]);
				// Zero pool IDs mark empty slots and are skipped, so "3|0|7" stores 3 and 7; a
				// negative value makes uint.Parse throw.
				if (poolId > 0)
				{
					mPoolID.Add(poolId);
				}
			}
			mPoolType = (byte)(int.Parse(fields[8]));

			mCommExp		= int.Parse(fields[9]);

			mTalentPoint	= int.Parse(fields[10]);
			mUseFlag		= (byte)(int.Parse(fields[11]));
			mRandCount		= (byte)(int.Parse(fields[12]));
			mMaxUseCount	= int.Parse(fields[13]);
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}
		
		return true;
	}
}
