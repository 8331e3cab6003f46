/*
 * Holds one bonus-building row of six integer columns keyed by ID.
 */
using UnityEngine;
using System;

public class PlusBuildingField : Field{
	private const uint count = 6;

	///<summary>
	/// ID
	/// </summary>
	public int ID;
	///<summary>
	/// 范围
	/// </summary>
	public short mRadius;
	///<summary>
	/// 资源产生加成
	/// </summary>
	public int mResGain;
	///<summary>
	/// 建造力加成
	/// </summary>
	public int mBuildUpGain;
	///<summary>
	/// 建造时间缩短加成
	/// </summary>
	public int mBuildProduceTimeGain;
	///<summary>
	/// 建筑类型
	/// </summary>
	public int mClrType;

	public override int GetKey()
	{
		return ID;
	}	

	public override uint GetCount()
	{
		return count;
	}

	public override bool Parse(string[] fields)
	{
		try
		{
			ID = int.Parse(fields[0]);
			// The radius is parsed as int and cast to short, so values beyond the short range wrap
			// instead of failing.
			mRadius = (short)int.Parse(fields[1]);
            mResGain = int.Parse(fields[2]);
            mBuildUpGain = int.Parse(fields[3]);
            mBuildProduceTimeGain = int.Parse(fields[4]);
            mClrType = int.Parse(fields[5]);
		}
		catch(Exception e)
		{
			Debug.LogException(e);
            return false;
		}
		return true;
	}
}
