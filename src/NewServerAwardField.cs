/*
 * Holds one new-server award row. Five columns, each a '|'-separated integer list, become the five
 * int arrays named for the money, item and equip awards.
 */
using UnityEngine;
using System;

public class NewServerAwardField : Field{
    public int ID;
    public int[] mAwardMoneyTypes;
    public int[] mAwardMoneyNums;
    public int[] mAwardItemTypes;
    public int[] mAwardItemNums;
    public int[] mAwardEquipTypes;

    public override int GetKey()
    {
        return ID;
    }

    private static uint count = 6;
    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            ID = int.Parse(fields[0]);

            string[] tempdatas = null;

            // Each array is sized from its own column's part count. Nothing here checks that
            // related arrays have matching lengths.
            tempdatas = fields[1].Split('|');
            mAwardMoneyTypes = new int[tempdatas.Length];
            for (int i = 0; i < tempdatas.Length; i++)
            {
                // An empty column splits into one empty part, which int.Parse rejects, so every
                // column needs at least one number.
                mAwardMoneyTypes[i] = int.Parse(tempdatas[i]);

            }

            tempdatas = fields[2].Split('|');
            mAwardMoneyNums = new int[tempdatas.Length];
            for (int i = 0; i < tempdatas.Length; i++)
            {
                mAwardMoneyNums[i] = int.Parse(tempdatas[i]);
            }

            tempdatas = fields[3].Split('|');
            mAwardItemTypes = new int[tempdatas.Length];
            for (int i = 0; i < tempdatas.Length; i++)
            {
                mAwardItemTypes[i] = int.Parse(tempdatas[i]);
            }

            tempdatas = fields[4].Split('|');
            mAwardItemNums = new int[tempdatas.Length];
            for (int i = 0; i < tempdatas.Length; i++)
            {
                mAwardItemNums[i] = int.Parse(tempdatas[i]);
            }

            tempdatas = fields[5].Split('|');
            mAwardEquipTypes = new int[tempdatas.Length];
            for (int i = 0; i < tempdatas.Length; i++)
            {
                mAwardEquipTypes[i] = int.Parse(tempdatas[i]);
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
