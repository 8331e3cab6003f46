/*
 * Plain data holders: DT describes a placed building, with -1 and a zero GUID meaning unset, which
 * its Clear restores. MoveQueue pairs a GUID with two short positions and a move flag.
 */
using UnityEngine;

/// <summary>
/// 数据类
/// </summary>
public class DT
{
	public ulong mBuildGUID = 0;
	public int mIndex = -1;
	public int mRowX = -1;
	public int mRowY = -1;
	public int mX = -1;
	public int mZ = -1;
	public int mBuildID = -1;
	
	public void Clear()
	{
		mIndex = -1;
		mRowX = -1;
		mRowY = -1;
		mX = -1;
		mZ = -1;
		mBuildID = -1;

        mBuildGUID = 0;
	}
}

/// <summary>
/// 移动的队列
/// </summary>
public class MoveQueue
{
	public ulong mGUID = 0;
	public short mfPos = -1;
	public short msPos = -1;
	public bool mbMove = false;

	void Clear()
	{
		mGUID = 0;
		mfPos = 0;
		msPos = 0;
		mbMove = false;
	}
}
