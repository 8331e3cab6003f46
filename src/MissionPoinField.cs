/*
 * Holds a mission point row from 16 columns: stage, type, experience, begin and end points, next
 * ID and name. Four (slot, amount) pairs are spread into the 17-slot mCurrCount array.
 */
using System;
using UnityEngine;

//任务点配置
public class MissionPoinField : Field
{
    public int mIndex;
    public int[] mCurrCount = new int[17];
    public byte mType;
    public int mExp;
    public ushort mBeginPoin;
    public ushort mEndPoin;
    public int mNextID;
    public byte mStage;
    public string mName;

    static private uint count = 16;
    public override int GetKey()
    {
        return mIndex;
    }
    public override uint GetCount()
    {
        return count;
    }
    public override bool Parse(string[] fields)
    {
        try
        {
            mIndex = int.Parse(fields[0]);
            mStage = (byte)int.Parse(fields[1]);
            mType = (byte)int.Parse(fields[2]);
            mExp = int.Parse(fields[3]);
            // Each pair writes its amount into mCurrCount at the slot index, so "3" and "10" set
            // slot 3 to 10. A negative slot skips the pair. A slot of 17 or more throws, and Parse
            // returns false. If a slot repeats, the later amount wins. Inside this method the
            // local count hides the static column count.
            int data = int.Parse(fields[4]);
            int count = int.Parse(fields[5]);
            if (data >= 0)
            {
                mCurrCount[data] = count;
            }
            data = int.Parse(fields[6]);
            count = int.Parse(fields[7]);
            if (data >= 0)
            {
                mCurrCount[data] = count;
            }
            data = int.Parse(fields[8]);
            count = int.Parse(fields[9]);
            if (data >= 0)
            {
                mCurrCount[data] = count;
            }
            data = int.Parse(fields[10]);
            count = int.Parse(fields[11]);
            if (data >= 0)
            {
                mCurrCount[data] = count;
            }
            mBeginPoin = (ushort)int.Parse(fields[12]);
            mEndPoin = (ushort)int.Parse(fields[13]);
            mNextID = int.Parse(fields[14]);

            mName = fields[15];
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            return false;
        }

        return true;
    }
}
