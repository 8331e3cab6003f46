/*
 * Parses a VIP level row keyed by mID into three offers, each a (build type, minimum player level,
 * count) triple read from consecutive columns. The three arrays run in parallel, so index n in
 * each describes offer n. i walks columns 1 to 9, which with the ID gives the count of 10.
 */
using System;
using UnityEngine;

public class VipBuildField : Field
{
	// default field count
	const uint count = 10;

	// VIP等级
	public int		mID;
	// 优惠出售道具类型
	public int[]	mBuildType = new int[3];
	// 最低限制等级
	public int[]	mBuildPlayerMinlv = new int[3];
	// 出售道具数量
	public int[]	mBuildCount = new int[3];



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
			int i = 0;
			mID					= int.Parse(fields[i++]);

			mBuildType[0]		= int.Parse(fields[i++]);
			mBuildPlayerMinlv[0] = int.Parse(fields[i++]);
			mBuildCount[0]		= int.Parse(fields[i++]);

			mBuildType[1]		= int.Parse(fields[i++]);
			mBuildPlayerMinlv[1] = int.Parse(fields[i++]);
			mBuildCount[1]		= int.Parse(fields[i++]);

			mBuildType[2]		= int.Parse(fields[i++]);
			mBuildPlayerMinlv[2] = int.Parse(fields[i++]);
			mBuildCount[2]		= int.Parse(fields[i++]);
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}
		
		return true;
	}
}
