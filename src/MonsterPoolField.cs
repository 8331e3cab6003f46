/*
 * Holds one monster-pool row of five columns. Parse fills the ID, pool, deploy and rate integers
 * and the prefab name, and logs and rejects the row if any integer fails to parse.
 */
using UnityEngine;
using System;

public class MonsterPoolField : Field{
	///<summary>
	/// ID
	/// </summary>
	public int ID;
	///<summary>
	/// 新怪物组ID
	/// </summary>
	public int miPoolID;
	///<summary>
	/// 新组部署方式
	/// </summary>
	public int miDeployID;
	///<summary>
	/// 新怪出现比例
	/// </summary>
	public int miRate;
	///<summary>
	/// 新怪prefab
	/// </summary>
	public string mstrPrefab;

	public override int GetKey()
	{
		return ID;
	}
	
	private const uint count = 5;
	public override uint GetCount()
	{
		return count;
	}

	public override bool Parse(string[] fields)
	{
		try{
			ID            = int.Parse(fields[0]);
			miPoolID           = int.Parse(fields[1]);
			miDeployID           = int.Parse(fields[2]);
			miRate              = int.Parse(fields[3]);
			mstrPrefab           = fields[4];
		}
		catch(Exception e)
		{
			Debug.LogException(e);
			return false;
		}
		return true;
	}
}
