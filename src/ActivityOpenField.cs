/*
 * Reads one row of activity schedule data from a string array, turning the month, weekday and day
 * columns into bit flags and the time, currency, item and equipment columns into int arrays. Parse
 * reads columns 0 to 7 in order, then jumps to column 10, so columns 8 and 9 are never read.
 * GetKey returns the ID column and GetCount the column count. Any parse or index error is logged
 * through Debug.LogException and makes Parse return false, leaving the fields filled so far as
 * they are.
 */
using System;
using UnityEngine;

public class ActivityOpenField : Field
{
    /// <summary>
    /// Matches the columns Parse touches, indices 0 to 7 and 10 to 15.
    /// </summary>
    static uint count = 16;
    public int ID = 0;              //活动开启编号

    public int mActivityType = 0;   //活动类型 ActivityType
    public byte mbyWeekFlag = 0;    //周的标识位
    public BitFlag mMonFlag = new BitFlag(16); //月标识位
    public BitFlag mDayFlag = new BitFlag(32); //天标识位

    public int[] marrStartTime;  //开始时间(如果是时间戳格式,则只有一个数据)
    public int[] marrEndTime;	 //结束时间(如果是时间戳格式,则只有一个数据)
    public int miMaxTime = 0;	 //领取奖励次数

    public MDInfo mMD = null;	  //(时分秒格式)
    public int[] mCurrencyTypes; //玩家当前货币类型
    public int[] mCurrencyNums;  //玩家当前货币数量
    public int[] mItemTypes;	  //道具类型
    public int[] mItemNums;		  //道具数量
    public int[] mEquipTypes;	  //装备类型

	public enum ActivityType
	{
		ACT_DAY  = 0,	//每天
		ACT_WEEK = 1,   //每周
		ACT_MON  = 2,	//每月
        ACT_MON_WEEK = 3,   //每月周
        ACT_MON_DAY = 4    //每月日
	}


    public override int GetKey()
    {
        return ID;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            int index = 0;
            string[] split = null;

            ID = int.Parse(fields[index++]);
            // TryParse leaves the type at 0 when the column is not a number, instead of failing
            // the row.
            int.TryParse(fields[index++], out mActivityType);

            string key = fields[index++];
            // An empty month column sets no bits, and values outside 1 to 12 are ignored, so
            // "1|6|13" sets bits 1 and 6 only.
            if (!string.IsNullOrEmpty(key))
            {
                split = key.Split('|');
                for (int n = 0; n < split.Length; n++)
                {
                    int value = int.Parse(split[n]);
                    if (value > 0 && value < 13)
                    {
                        mMonFlag.SetBit(value, true);
                    }
                }
            }

            // "-1" means every weekday and sets all eight bits. Any other value must be a pipe
            // list of numbers, so an empty column makes int.Parse throw and the row fail.
            if (fields[index] == "-1")
            {
                ++index;
                mbyWeekFlag = 0xFF;
            }
            else
            {
                mbyWeekFlag = 0;
                split = fields[index++].Split('|');
                for (int n = 0; n < split.Length; n++)
                {
                    // Day 7 is stored in bit 0 and any other day n in bit n, so "1|3|7" gives 0x02
                    // | 0x08 | 0x01 = 0x0B.
                    if (split[n] == "7")
                    {
                        mbyWeekFlag |= 0x01;
                    }
                    else
                    {
                        mbyWeekFlag |= (byte)(1 << int.Parse(split[n]));
                    }                    
                }
            }

            key = fields[index++];
            if (!string.IsNullOrEmpty(key))
            {
                split = key.Split('|');
                for (int n = 0; n < split.Length; n++)
                {
                    int value = int.Parse(split[n]);
                    // Only days 1 to 31 are kept, and other values are dropped without error.
                    if (value > 0 && value < 32)
                    {
                        mDayFlag.SetBit(value, true);
                    }
                }
            }

            split = fields[index++].Split('|');
            marrStartTime = new int[split.Length];
            for ( int i = 0; i < split.Length; ++i )
            {
                // Entries that are not numbers become 0 here rather than failing the row.
                int.TryParse(split[i], out marrStartTime[i]);
            }

            split = fields[index++].Split('|');
            marrEndTime = new int[split.Length];
            for (int i = 0; i < split.Length; ++i)
            {
                int.TryParse(split[i], out marrEndTime[i]);
            }

            miMaxTime = int.Parse(fields[index++]);

            // Resets to column 10 wherever the reads above ended.
            index = 10;
            key = fields[index++];
            if (!string.IsNullOrEmpty(key))
            {
                split = key.Split('|');
                // The column needs at least three pipe-separated parts, or the row fails. An empty
                // column leaves mMD null.
                mMD = new MDInfo(int.Parse(split[0]), int.Parse(split[1]), int.Parse(split[2]));
            }

            // These five columns use int.Parse, so an empty or non-numeric entry fails the whole
            // row.
            split = fields[index++].Split('|');
            mCurrencyTypes = new int[split.Length];
            for (int i = 0; i < split.Length; ++i)
            {
                mCurrencyTypes[i] = int.Parse(split[i]);
            }

            split = fields[index++].Split('|');
            mCurrencyNums = new int[split.Length];
            for (int i = 0; i < split.Length; ++i)
            {
                mCurrencyNums[i] = int.Parse(split[i]);
            }

            split = fields[index++].Split('|');
            mItemTypes = new int[split.Length];
            for (int i = 0; i < split.Length; ++i)
            {
                mItemTypes[i] = int.Parse(split[i]);
            }

            split = fields[index++].Split('|');
            mItemNums = new int[split.Length];
            for (int i = 0; i < split.Length; ++i)
            {
                mItemNums[i] = int.Parse(split[i]);
            }

            split = fields[index++].Split('|');
            mEquipTypes = new int[split.Length];
            for (int i = 0; i < split.Length; ++i)
            {
                mEquipTypes[i] = int.Parse(split[i]);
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
