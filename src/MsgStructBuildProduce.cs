/*
 * Plain data holders for building production: troop and ship make orders, gathered counts, and
 * ship upgrade or change GUIDs. None of these classes writes to a session; callers fill their
 * public fields or properties directly. GatherProduceList keeps a list of type and count pairs,
 * and both gather classes inherit it.
 */
using System;
using System.Collections.Generic;


//所有建筑生产通用
public class CGBuildProduce_Common
{
	private int mTechID;

	public CGBuildProduce_Common()
	{
	}

    public int TechID
	{
		set { mTechID = value; }
        get { return mTechID; }
	}
};

public class MsgStructTroopsMake//兵种生产
{	
	/// <summary>
	/// Static, so every instance shares the capacity of 20, and both arrays get 20 slots.
	/// GetMaxCount returns this same value.
	/// </summary>
	static uint count=20;
	public uint[] mDataType =  new uint[count];
    public ushort[] mDataNum = new ushort[count];
    /// <summary>
    /// No code in this class ties this count to the array capacity.
    /// </summary>
    public int mNum;
	
	public MsgStructTroopsMake()
	{
	}

    public uint GetMaxCount()
    {
        return count;
    }


}
public class MsgStructShipMake//船生产
{
	public uint mType;
	
	public MsgStructShipMake()
	{
	}
}

public class CGBuildProduce_GatherRes  //采矿
{
	public int mResCount;
	public int mMaxCount;
	
	public CGBuildProduce_GatherRes()
	{
	}
};

public class GatherProduce
{
	public uint mType;
	public uint mCount;
	
	public GatherProduce()
	{
		mType=0;
		mCount=0;
	}
};

public class GatherProduceList
{
	private List<GatherProduce> mGatherList = new List<GatherProduce>( );
	
	public GatherProduceList()
	{
		
	}
	
	public List<GatherProduce> GatherList
	{
		get{ return mGatherList; }
		// The setter swaps in the caller's list, so the holder and the caller then share one list.
		set{ mGatherList=value; }
	}
};

public class MsgStructGatherTroop : GatherProduceList
{
	public MsgStructGatherTroop()
	{
	}
};

public class MsgStructGatherShip : GatherProduceList
{
	public MsgStructGatherShip()
	{
	}
};

public class MsgStructShipUpgrade
{
	public Int64 mUpgradeGUID;
	
	public MsgStructShipUpgrade()
	{
		
	}
};

public class MsgStructShipChange
{
	public Int64 mChangeGUID;
	
	public MsgStructShipChange()
	{
		
	}
};
