/*
 * Production state for one building. What it holds depends on the control type: tech level-up and
 * opening use BuildingProduce_Common, troop making uses BuildingTroopProduce, ship making uses
 * BuildingShipProduce, and resource gathering uses BuildingResFactory. SetCtrlType records the
 * type and creates a new data object for it. CopyTo calls SetCtrlType on the target and then
 * copies the matching object, so this archive's object for its current type must not be null. Only
 * the object matching GetCtrlType is meaningful; the other fields may still hold objects from
 * earlier types.
 */
using System;
using System.Collections.Generic;

/// 生产数据，外观不作为参数展示
public class BuildingProduceArchive
{
    // basic data.
    public ulong mBuildGuid;
    public UInt32 mFinishTime;

    // 逻辑层数据
    int mCtrlType = 0;
    public BuildingProduce_Common mCommonData = null;
    public BuildingTroopProduce mTroopData = null;
    public BuildingShipProduce mShipData = null;
    public BuildingResFactory mResFactory = null;

    public BuildingProduceArchive()
    {
    }


    /// <summary>
    /// Each call replaces the object for the new type with a fresh one, so data already in it is
    /// dropped.
    /// </summary>
    public void SetCtrlType(BuildFunCtrlEnum nValue)
    {
        mCtrlType = (int)nValue;

        switch (nValue)
        {
            case BuildFunCtrlEnum.TechLvUp:   // 科技升级
            case BuildFunCtrlEnum.TechOpen:   // 科技开启
                {
                    mTroopData = null;
                    mCommonData = new BuildingProduce_Common();
                }
                break;
            case BuildFunCtrlEnum.TroopMake:   // 招募兵种
                {
                    mCommonData = null;
                    mTroopData = new BuildingTroopProduce();
                }
                break;
            case BuildFunCtrlEnum.ShipMake:   // 建造船舰
                {
                    mCommonData = null;
                    mShipData = new BuildingShipProduce();
                }
                break;
            case BuildFunCtrlEnum.GatherRes:  // 采集资源
                {
                    mResFactory = null;
                    mResFactory = new BuildingResFactory();
                }
                break;
            // Any other control type only records the value and creates no data object.
            default:
                break;
        }
    }

    public BuildFunCtrlEnum GetCtrlType()
    {
        return (BuildFunCtrlEnum)mCtrlType;
    }

    /// <summary>
    /// Resets only the GUID and the control type. The finish time and the data objects are left as
    /// they are.
    /// </summary>
    public void Clear()
    {
        mBuildGuid = 0;
        mCtrlType = 0;
    }

    public void CopyTo(BuildingProduceArchive arg)
    {
        arg.mBuildGuid = this.mBuildGuid;
        arg.mFinishTime = this.mFinishTime;
        // This already gives arg a new data object for the type. The switch below allocates again
        // and copies into that second object.
        arg.SetCtrlType(this.GetCtrlType());
        switch (this.GetCtrlType())
        {
            case BuildFunCtrlEnum.TechLvUp:   // 科技升级
            case BuildFunCtrlEnum.TechOpen:   // 科技开启
                {
                    arg.mTroopData = null;
                    arg.mCommonData = new BuildingProduce_Common();
                    // Needs this archive's object for the current type to be non-null. SetCtrlType
                    // ensures that unless the public field was later set to something else.
                    mCommonData.CopyTo(arg.mCommonData);
                }
                break;
            case BuildFunCtrlEnum.TroopMake:   // 招募兵种
                {
                    arg.mCommonData = null;
                    arg.mTroopData = new BuildingTroopProduce();
                    this.mTroopData.CopyTo(arg.mTroopData);
                }
                break;
            case BuildFunCtrlEnum.ShipMake:   // 建造船舰
                {
                    arg.mCommonData = null;
                    arg.mShipData = new BuildingShipProduce();
                    this.mShipData.CopyTo(arg.mShipData);
                }
                break;
            case BuildFunCtrlEnum.GatherRes:  // 采集资源
                {
                    arg.mResFactory = null;
                    arg.mResFactory = new BuildingResFactory();
                    this.mResFactory.CopyTo(arg.mResFactory);
                }
                break;
            default:
                break;

        }
    }
}

public class BuildingProduce_Common
{
    public UInt32 mDataType;                //  科技id.
    public UInt32 mData;                    //  科技等级.

    public BuildingProduce_Common()
    {
    }

    public void CopyTo(BuildingProduce_Common arg)
    {
        arg.mDataType = this.mDataType;
        arg.mData = this.mData;
    }
}


public class MakeProduce
{
    public UInt32 mType;
    public UInt32 mCount;

    public MakeProduce()
    {
        mType = 0;
        mCount = 0;
    }
}

public class BuildingTroopProduce
{
    public UInt32 mTime;

    public List<MakeProduce> mProduce = new List<MakeProduce>();

    // 获得的物品，客户端参考
    public List<MakeProduce> mGain = new List<MakeProduce>();
    public UInt32 mGainTime;

    public BuildingTroopProduce()
    {
    }

    /// <summary>
    /// Builds new lists and new MakeProduce entries for both lists, so the target shares nothing
    /// with the source. mGainTime is not among the copied fields.
    /// </summary>
    public void CopyTo(BuildingTroopProduce arg)
    {
        arg.mTime = this.mTime;
        arg.mProduce = new List<MakeProduce>();
        foreach (var item in this.mProduce)
        {
            MakeProduce temp = new MakeProduce();
            temp.mType = item.mType;
            temp.mCount = item.mCount;
            arg.mProduce.Add(temp);
        }

        arg.mGain = new List<MakeProduce>();
        foreach (var item in this.mGain)
        {
            MakeProduce temp = new MakeProduce();
            temp.mType = item.mType;
            temp.mCount = item.mCount;
            arg.mGain.Add(temp);
        }
    }

    public void Clear()
    {
        this.mTime = 0;
        this.mProduce.Clear();
        this.mGain.Clear();
        this.mGainTime = 0;
    }
}
public class BuildingShipProduce
{
    public UInt32 mTime;
    public UInt32 mBalanceTime; //同时建造的船舰平衡时间点
    /// <summary>
    /// 0xffffffff marks that no make type is set, and Clear restores it.
    /// </summary>
    public UInt32 mMakeType = 0xffffffff;

    public BuildingShipProduce()
    {
    }

    public void Clear()
    {
        mTime = 0;
        mMakeType = 0xffffffff;
        mBalanceTime = 0;
    }

    public void CopyTo(BuildingShipProduce arg)
    {
        arg.mTime = this.mTime;
        arg.mMakeType = this.mMakeType;
        arg.mBalanceTime = this.mBalanceTime;
    }
}
public class BuildingResFactory
{
    public UInt32 m_nResCount;
    public UInt16 m_uAddValue;

    public BuildingResFactory()
    {
    }

    public void Clear()
    {
        m_nResCount = 0;
        m_uAddValue = 0;
    }

    public void CopyTo(BuildingResFactory arg)
    {
        arg.m_nResCount = this.m_nResCount;
        arg.m_uAddValue = this.m_uAddValue;
    }
}
