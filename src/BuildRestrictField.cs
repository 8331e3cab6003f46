/*
 * Holds per-player-level building limits parsed from a 45-column row keyed by PlayerLv.
 */
using UnityEngine;
using System;

public class BuildRestrictField : Field 
{
    public int PlayerLv;          //玩家等级
    public int BuildAllNum;  //建筑总数量
    public int[] BuildClass;     //建筑分类数量
    public int[] BuildTypeNum;      //建筑类型数量

    public BuildRestrictField() { }
    private const uint count = 45;
    public override int GetKey()
    {
        return PlayerLv;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            PlayerLv = int.Parse(fields[0]);
            BuildAllNum = int.Parse(fields[1]);
            // Columns 2 to 5 fill the four class limits and columns 6 to 44 the 39 per-type
            // limits; with columns 0 and 1 that accounts for all 45.
            BuildClass = new int[4];
            for (int i = 0; i < 4; i++ )
            {
                BuildClass[i] = int.Parse(fields[2+i]);
            }
            
            BuildTypeNum = new int[39];
            for (int i = 0; i < 39; i++)
            {
                BuildTypeNum[i] = int.Parse(fields[6 + i]);
            }

        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }
}
