/*
 * Reads a mining area's ID, name and owning star from columns 15, 16 and 17 of a row that GetCount
 * reports as 20 columns wide. The other columns are not read here.
 */
using System;
using UnityEngine;

// 采矿区数据
public class MiningAreaField : Field
{
    public int mAreaID;
    public string mAreaName;
    public uint mBelongStar;

    static private uint count = 20;
    public override int GetKey()
    {
        return mAreaID;
    }
    public override uint GetCount()
    {
        return count;
    }
    public override bool Parse(string[] fields)
    {
        try
        {
            mAreaID =  int.Parse(fields[15]);
            mAreaName = fields[16];
            mBelongStar = uint.Parse(fields[17]);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            return false;
        }
        return true;
    }
}
