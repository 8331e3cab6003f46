/*
 * Parses a three-column row into an ID and two name parts kept as raw text; only the ID must be an
 * integer, and a failure makes Parse return false.
 */
using System;
using UnityEngine;
using ProtoBuf;

public class FemaleNameField : Field {
    static uint count = 3;

    public int mID;
    public string mFirstname;
    public string mSecondname;

    public override int GetKey() {
        return mID;
    }

    public override uint GetCount() {
        return count;
    }

    public override bool Parse(string[] fields) {
        try {
            mID = int.Parse(fields[0]);
            mFirstname = fields[1];
            mSecondname = fields[2];
        } catch (Exception e) {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
