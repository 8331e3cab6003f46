/*
 * Parses a two-column row mapping an integer ID to an explanation string taken verbatim from
 * column 1, returning false if the ID is not an integer.
 */
using System;
using UnityEngine;
using ProtoBuf;

public class ExplainField : Field {
    const uint count = 2;
	public int mID;
    public string strExplain;

    public override int GetKey() {
        return mID;
    }
    public override uint GetCount() {
        return count;
    }

    public override bool Parse(string[] fields) {
        try {
            mID = int.Parse(fields[0]);
            strExplain = fields[1];
        } catch (Exception e) {
            Debug.LogException(e);
            return false;
        }
        return true;
    }

}
