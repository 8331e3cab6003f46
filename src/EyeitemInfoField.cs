/*
 * Parses a two-column row mapping an ID to an item ID, both integers; a failure is logged and
 * Parse returns false.
 */
using System;
using UnityEngine;
using ProtoBuf;

public class EyeitemInfoField : Field {
    const uint count = 2;
	public int mID;
    public int mItemID;

    public override int GetKey() {
        return mID;
    }

    public override uint GetCount() {
        return count;
    }

    public override bool Parse(string[] fields) {
        try {
            mID = int.Parse(fields[0]);
            mItemID = int.Parse(fields[1]);
        } catch (Exception e) {
            Debug.LogException(e);
            return false;
        }

        return true;
    }
}
