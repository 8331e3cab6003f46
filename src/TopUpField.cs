/*
 * Parses a five-column top-up package keyed by ID, with two diamond rewards encoded as
 * '|'-separated triples.
 */
using System;
using UnityEngine;

public class TopUpField : Field
{
	// default field count
	const uint count = 5;

	// 礼包序号
	public int ID;
	// 逻辑类型
	public byte LogicType;
	// 押宝礼包ID
	public int MoneyShopID;
	// 可获得钻石
	public MDInfo mMD;
	// 可获得钻石2
	public MDInfo mMD2;

	// Key
	public override int GetKey()
	{
		return ID;
	}

	// Count
	public override uint GetCount() { return count; }

	// Parse
	public override bool Parse(string[] fields)
	{
		try
		{
			int i = 0;
			ID = int.Parse(fields[i++]);
			LogicType = (byte)int.Parse(fields[i++]);
			MoneyShopID = int.Parse(fields[i++]);

			// "10|20|30" becomes MDInfo(10, 20, 30); any other part count, such as "10|20", leaves
			// mMD unassigned, while a non-numeric part throws and fails the row.
			string[] cost = fields[i++].Split(new char[] { '|' });
			if (cost.Length == 3)
			{
				mMD = new MDInfo(int.Parse(cost[0]), int.Parse(cost[1]), int.Parse(cost[2]));
			}

			// The second reward in column 4 follows the same rule.
			string[] cost2 = fields[i++].Split(new char[] { '|' });
			if (cost2.Length == 3)
			{
				mMD2 = new MDInfo(int.Parse(cost2[0]), int.Parse(cost2[1]), int.Parse(cost2[2]));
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
