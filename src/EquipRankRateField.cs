/*
 * Reads a 32-column row: an ID, a denominator in column 1, then three blocks of ten integers in
 * columns 2–11, 12–21 and 22–31.
 */
using System;
using UnityEngine;
using ProtoBuf;

public class EquipRankRateField : Field {
    const uint count = 32;

    public int mID;
    public int mDenominator;
    public int[] mNumerator = new int[10];
    public int[] mNumeratorTen = new int[10];
    public int[] mNumeratorHundred = new int[10];

    public override int GetKey() {
        return mID;
    }
    public override uint GetCount() {
        return count;
    }

    public override bool Parse(string[] fields) {
        try {
            mID = int.Parse(fields[0]);
            mDenominator = int.Parse(fields[1]);
            // Each loop offsets its index by the columns already consumed, so block value i comes
            // from column i + 2, i + 12 or i + 22; a row shorter than 32 columns throws and Parse
            // returns false.
            int i = 0;
            for ( i = 0; i < 10; ++ i ) {
                mNumerator[i] = int.Parse( fields[i + 2] );
            }
            for (i= 0; i < 10; ++i)
            {
                mNumeratorTen[i] = int.Parse(fields[i + 12]);
            }
            for (i= 0; i < 10; ++i)
            {
                mNumeratorHundred[i] = int.Parse(fields[i + 22]);
            }
        } catch (Exception e) {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
