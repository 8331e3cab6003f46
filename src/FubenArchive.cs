/*
 * Dungeon-related save data: a Position value, battle drop records, per-dungeon sub data, time
 * limit data, and a FubenArchive that owns lists of both. FubenArchive.CopyTo clears the target
 * and then adds a new copy of every sub-data and limit entry. The target ends up with equal values
 * and shares no list element with the source. A new BattleDrop defaults to NO_DROP, with zero id,
 * count and source index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds position information.
/// </summary>
public class Position
{
    public int x;
    public int y;
    public int z;

    public Position()
    {
    }

    /// <summary>
    /// Copies the three coordinates into an existing Position, which must not be null.
    /// </summary>
    public void CopyTo( Position p )
    {
        p.x = x;
        p.y = y;
        p.z = z;
    }
}

public class BattleDrop
{
    public DROP_TYPE mDropType;
    public Int32 mDropID;
    public Int32 mDropNum;
    public Int32 mDropFromIndex; // 掉落点对应的战斗编号
    /// <summary>
    /// The parameterless constructor leaves this at its default of 0.
    /// </summary>
    public Int64 mEuipGUID;

    public BattleDrop()
    {
        mDropType = DROP_TYPE.NO_DROP;
        mDropID = 0;
        mDropNum = 0;
        mDropFromIndex = 0;
    }

    /// <summary>
    /// Sets all five fields, in contrast with the parameterless constructor, which leaves the GUID
    /// at 0.
    /// </summary>
    public BattleDrop(Int32 fromIdx, DROP_TYPE dropType, Int32 itemID, Int32 itemNum, Int64 uGUID)
    {
        mDropType = dropType;
        mDropID = itemID;
        mDropNum = itemNum;
        mDropFromIndex = fromIdx;
        mEuipGUID = uGUID;
    }
}

/// <summary>
/// 副本子数据
/// </summary>
public class FubenSubData
{
    // 数据有效为1，否则为0
    public byte mbyData;
    public byte mbyStar;// 星级表示
    public byte mbyWipeCount;

    public uint muWipeCoolTime;
    public ushort muWipeDay;

    public FubenSubData()
    {
    }

    public void Clear()
    {
        mbyData = 0;
        mbyStar = 0;
        muWipeCoolTime = 0;
        mbyWipeCount = 0;
        muWipeDay = 0;
    }

    public void CopyTo(FubenSubData arg)
    {
        arg.mbyData = mbyData;
        arg.mbyStar = mbyStar;
        arg.muWipeCoolTime = muWipeCoolTime;
        arg.mbyWipeCount = mbyWipeCount;
        arg.muWipeDay = muWipeDay;
    }
}

public class FubenLimitData
{
    public UInt32 muOverTime;
    public UInt16 muWeek;
    public byte mbyDay;
    public byte mbyWeekCount;
    public byte mbyDayCount;

    public FubenLimitData()
    {
    }

    public void Clear()
    {
        muOverTime = 0;
        muWeek = 0;
        mbyDay = 0;
        mbyWeekCount = 0;
        mbyDayCount = 0;
    }

    public void CopyTo(FubenLimitData arg)
    {
        arg.muOverTime = muOverTime;
        arg.muWeek = muWeek;
        arg.mbyDay = mbyDay;
        arg.mbyWeekCount = mbyWeekCount;
        arg.mbyDayCount = mbyDayCount;
    }
};
/// <summary>
/// 副本信息
/// </summary>
public class FubenArchive
{
    public Int16 miFubenMapId;
    public Int16 miTowerMapId;
    public UInt32 miTowerRefreshTime;
    public byte miTowerRefreshCount;
    // 副本数据
    public List<FubenSubData> mData = new List<FubenSubData>();
    // 时间相关信息
    public List<FubenLimitData> mLimitData = new List<FubenLimitData>();

    // 复活上次
    public byte miDieFlag;
    public byte miDieCount;

    public FubenArchive()
    {
    }

    public void Clear()
    {
        miFubenMapId = 0;
        miTowerMapId = 0;
        miTowerRefreshTime = 0;
        miTowerRefreshCount = 0;
        mData.Clear();
        mLimitData.Clear();
        miDieFlag = 0;
        miDieCount = 0;
    }

    public void CopyTo(FubenArchive arg)
    {
        // Clearing first makes the copy replace the target's lists instead of appending to them.
        arg.Clear();

        arg.miFubenMapId = miFubenMapId;
        arg.miTowerMapId = miTowerMapId;
        arg.miTowerRefreshTime = miTowerRefreshTime;
        arg.miTowerRefreshCount = miTowerRefreshCount;
        arg.miDieFlag = miDieFlag;
        arg.miDieCount = miDieCount;

        foreach(FubenSubData d in mData)
        {
            FubenSubData v = new FubenSubData();
            d.CopyTo(v);
            arg.mData.Add(v);
        }

        foreach (FubenLimitData d in mLimitData)
        {
            FubenLimitData v = new FubenLimitData();
            d.CopyTo(v);
            arg.mLimitData.Add(v);
        }
    }
};
