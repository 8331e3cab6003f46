/*
 * Holds one row of the technique opening table: an ID, a building level, an item ID and a
 * description, each read from its fixed column. If a column fails to parse, the error is logged
 * and Parse returns false.
 */
using System;
using UnityEngine;

//配置文件_技法配置
public class MagicAddOpenField : Field //功法开放表
{
    const uint count = 4;
    public int miID;//id
    public int miBuildLv;
    public int miItemID;
    public string strDes;

    public MagicAddOpenField() { }

    public override int GetKey()
    {
        return miID;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            miID = System.Int32.Parse(fields[0]);
            miBuildLv = System.Int32.Parse(fields[1]);
            miItemID = System.Int32.Parse(fields[2]);
            strDes = fields[3];
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            return false;
        }

        return true;
    }
}
