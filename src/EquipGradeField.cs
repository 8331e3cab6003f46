/*
 * Turns one 14-column equipment grade-up row into fields keyed by the current equipment ID, and
 * while parsing records in a shared static map which equipment each next grade comes from. Columns
 * 2–7 are three currency/cost pairs and columns 8–13 three item/amount pairs, stored index by
 * index in parallel arrays of length three.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class EquipGradeField : Field {
    const uint count = 14;
    private const uint EquipGradeCostCount = 3;

    public int mEquipID;
    public int mNextEquipID;
    public int[] mCurrency = new int[EquipGradeCostCount];
    public int[] mCost = new int[EquipGradeCostCount];
    public int[] mItemID = new int[EquipGradeCostCount];
    public int[] mItemNum = new int[EquipGradeCostCount];

    /// <summary>
    /// Maps a next-grade equipment ID to the ID it is upgraded from, filled by every parsed row
    /// whose next ID is positive and shared by all instances.
    /// </summary>
    public static Dictionary<int, int> mEquipGradeMap = new Dictionary<int, int>();

    public override int GetKey() {
        return mEquipID;
    }
    public override uint GetCount() {
        return count;
    }

    public override bool Parse(string[] fields) {
        try {
            mEquipID = int.Parse(fields[0]);
            mNextEquipID = int.Parse(fields[1]);
            mCurrency [0] = int.Parse (fields [2]);
            mCost [0] = int.Parse (fields [3]);
            mCurrency [1] = int.Parse (fields [4]);
            mCost [1] = int.Parse (fields [5]);
            mCurrency [2] = int.Parse (fields [6]);
            mCost [2] = int.Parse (fields [7]);
            mItemID[0] = int.Parse(fields[8]);
            mItemNum[0] = int.Parse(fields[9]);
            mItemID[1] = int.Parse(fields[10]);
            mItemNum[1] = int.Parse(fields[11]);
            mItemID[2] = int.Parse(fields[12]);
            mItemNum[2] = int.Parse(fields[13]);

            if (mNextEquipID > 0)
            {
                try
                {
                    // 只设置下一阶，间接做初次阶装备判别，可用来处理掉落
                    mEquipGradeMap.Add(mNextEquipID, mEquipID);
                }
                catch { }
            }
        } catch (Exception e) {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
