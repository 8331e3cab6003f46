/*
 * Holds one eye level-up step: for an attribute ID and begin level it gives the next level and the
 * item and money it costs. GetEyeLvUpField finds the step for an attribute's current value by
 * scanning every loaded row of the table.
 */
using System;
using UnityEngine;
using ProtoBuf;

public class EyeLvUpField : Field {
    const uint count = 8;
    public int mID;
    public int mAttrID;
    public int mBeginLv;
    public int mNextLv;
    public int mItemID;
    public int mItemNum;
    public int mMoneyID;
    public int mCostMoney;

    public override int GetKey() {
        return mID;
    }
    public override uint GetCount() {
        return count;
    }

    public override bool Parse(string[] fields) {
        try {
            mID = int.Parse(fields[0]);
            mAttrID = int.Parse(fields[1]);
            mBeginLv = int.Parse(fields[2]);
            mNextLv = int.Parse(fields[3]);
            mItemID = int.Parse(fields[4]);
            mItemNum = int.Parse(fields[5]);
            mMoneyID = int.Parse(fields[6]);
            mCostMoney = int.Parse(fields[7]);
        } catch (Exception e) {
            Debug.LogException(e);
            return false;
        }

        return true;
    }

    public static EyeLvUpField GetEyeLvUpField(UInt16 nAttrID, UInt16 nAttrValue)
    {
        UInt16 nLv = nAttrValue;
        // Hit and miss values are rounded down to a multiple of ten before matching, so a value of
        // 37 looks for the row whose begin level is 30; other attributes must match exactly.
        if (nAttrID == (UInt16)BasePropertyType.ePROYERTY_HIT || nAttrID == (UInt16)BasePropertyType.ePROYERTY_MISS)
        {
            nLv = (UInt16)(nAttrValue / 10 * 10);
        }

        var listEyeLvUp = Table<EyeLvUpField>.GetElemAt();

        // Linear scan that returns the first row matching both attribute and begin level, or null
        // when none does.
        foreach (EyeLvUpField field in listEyeLvUp)
        {
            if (field.mAttrID == nAttrID && field.mBeginLv == nLv)
            {
                return field;
            }
        }

        return null;
    }

}
