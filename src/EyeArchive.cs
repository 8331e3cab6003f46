/*
 * Attribute definitions: each has an id, a rate, two upper limits and a list of interval ranges,
 * and each range has its own min, max and rate. EyeAttr.Clear zeroes its numbers and empties the
 * list.
 */
using System.Collections.Generic;
using System;

public class IntervalValue
{
    public int mMin;
    public int mMax;
    public int mRate;

    public IntervalValue() { }

    public void Clear()
    {
        mMin = 0;
        mMax = 0;
        mRate = 0;
    }
}

public class EyeAttr
{
    /// 属性id
    public UInt16 mAttrID;

    /// 概率
    public int mRate;

    /// 属性上限
    public int mMax;

    /// 粟子增加部分
    public int mMax60;

    ///区间取值
    public List<IntervalValue> mValue = new List<IntervalValue>();

    public EyeAttr() { }

    public void Clear()
    {
        mAttrID = 0;
        mRate = 0;
        mMax = 0;
        mMax60 = 0;

        // This empties the list; the IntervalValue objects it held are not cleared themselves.
        mValue.Clear();
    }
}
