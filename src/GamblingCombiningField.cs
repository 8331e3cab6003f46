/*
 * Parses a six-column row giving a money type and amount as the cost and a target type, ID and
 * count as the result, all integers. TargetType lists target kinds 1 to 3, while miTargetType
 * stays a plain int that Parse does not check against the enum.
 */
using System;
using UnityEngine;


public class GamblingCombiningField : Field
{
    public enum TargetType
    {
        eItem =  1, 
        eEquip = 2,
        eTroop = 3
    }

    private const uint count = 6;
    public int ID;
    public int miNeedMoneyType;
    public int miNeedMoneyNum;
    public int miTargetType;
    public int miTargetID;
    public int miTargetNum;

    public override int GetKey()
    {
        return ID;
    }

    public override uint GetCount()
    {
        return (uint)count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            ID = int.Parse(fields[0]);
            miNeedMoneyType = int.Parse(fields[1]);
            miNeedMoneyNum = int.Parse(fields[2]);
            miTargetType = int.Parse(fields[3]);
            miTargetID = int.Parse(fields[4]);
            miTargetNum = int.Parse(fields[5]);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
