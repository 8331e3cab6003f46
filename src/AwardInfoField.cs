/*
 * Parses a four-column award row of ID, award kind, content and quantity.
 */
using System;
using UnityEngine;

public class AwardInfoField : Field
{
    /// <summary>
    /// Names the award kinds. Parse stores the raw integer and does not check it against this enum.
    /// </summary>
    public enum AwardType
    {
        eMoney = 0,
        eEquip,
        eItem
    };

    static uint count = 4u;
	public int ID;
    public int miAwardType;//奖励类型//0：货币//1：装备//2：物品
    public int miType;  //奖励内容
    public int miNum;   //数量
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
            miAwardType = int.Parse(fields[1]);
            miType = int.Parse(fields[2]);
            miNum = int.Parse(fields[3]);
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}
}
