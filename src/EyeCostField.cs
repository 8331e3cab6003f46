/*
 * Parses a three-column row of an ID, a currency type and a cost, all integers; any missing or
 * non-numeric column is logged and makes Parse return false.
 */
using System;
using UnityEngine;
using ProtoBuf;

public class EyeCostField : Field {
    const uint count = 3;
    public int mID;
    public int mCurrencyType;
    public int mCost;

    public override int GetKey() {
        return mID;
    }
    public override uint GetCount() {
        return count;
    }

    public override bool Parse(string[] fields) {
        try {
            mID = int.Parse(fields[0]);
            mCurrencyType = int.Parse(fields[1]);
            mCost = int.Parse(fields[2]);
        } catch ( Exception e ) {
            Debug.LogException(e);
            return false;
        }

        return true;
    }
}
