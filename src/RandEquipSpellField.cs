/*
 * Holds one random equip-spell row: an index, a total weight and 90 weight-and-skill pairs kept in
 * two parallel lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RandEquipSpellField : Field {
    public int mIndex;
    public int mAllRand;
    public List<int> mRandList = new List<int>();
    public List<int> mEquipSkill = new List<int>();

    public override int GetKey()
    {
        return mIndex;
    }

    /// <summary>
    /// One index column, one total column and 90 pair columns make 92.
    /// </summary>
    private static uint count = 92;
    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mIndex = int.Parse(fields[0]);
            mAllRand = int.Parse(fields[1]);
            for (int i = 0; i < 90; ++i )
            {
                // Each column reads weight|skill, and entry i of mRandList and mEquipSkill both
                // come from the same column. A column with fewer than two parts rejects the row.
                string[] dataArr = fields[2 + i].Split('|');
                mRandList.Add(int.Parse(dataArr[0]));
                mEquipSkill.Add(int.Parse(dataArr[1]));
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
