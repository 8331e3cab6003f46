/***********************************************************
*	基地界面建筑产兵建船修改及取消消息，结构体定义
**********************************************************/
public class CGRqBuildingProduce:Message
{
	//建筑GUID
	private ulong mGUID;
	//建筑操作类型
	private byte mCtrlType;
    //服务器时间
    private uint mServerTime;
	//建筑生产者公用数据
	private CGBuildProduce_Common mCommonData = new CGBuildProduce_Common();
	//建筑生产士兵
	private MsgStructTroopsMake mTroopMake = new MsgStructTroopsMake();
	//建筑生产战舰
	private MsgStructShipMake mShipMake = new MsgStructShipMake();
	//采集资源建筑
	private CGBuildProduce_GatherRes mGatherRes = new CGBuildProduce_GatherRes();
	//采集士兵数据
	private MsgStructGatherTroop mGatherTroops = new MsgStructGatherTroop();
	//置换战舰
	private MsgStructShipChange mShipChange = new MsgStructShipChange();
	//战舰更新
	private MsgStructShipUpgrade mShipUpgrade = new MsgStructShipUpgrade();

	public CGRqBuildingProduce ():base((short)MsgDef.CSRqBuildingProduce)
		{}

	public ulong GUID
	{
		set{mGUID = value;}
	}

	public byte CtrlType
	{
		set{mCtrlType = value;}
	}
    public uint ServerTime
    {
        set { mServerTime = value; }
    }
	//建筑生产者公用数据
	public CGBuildProduce_Common CommonData
	{
		get { return mCommonData; }
	}
	//建筑生产士兵
	public MsgStructTroopsMake TroopsMake
	{
		get{return mTroopMake;}
	}
	//建筑生产战舰
	public MsgStructShipMake ShipMake
	{
		get{return mShipMake;}
	}
	//采集资源建筑
	public CGBuildProduce_GatherRes GatherRes
	{
		get{ return mGatherRes; }
	}

	//采集士兵数据
	public MsgStructGatherTroop GatherTroops
	{
		get { return mGatherTroops; }
		// Unlike the other bodies, this one can be replaced outright. ToBuffer reads whichever
		// object is assigned when it runs.
		set { mGatherTroops = value; }
	}

	//置换战舰
	public MsgStructShipChange ShipChange
	{
		get{return mShipChange;}
	}
	//战舰更新
	public MsgStructShipUpgrade ShipUpgrade
	{
		get{return mShipUpgrade;}
	}
	

	public override void ToBuffer (Session s)
	{
		// The GUID, control type and server time form a header written for every control type.
		// Only the tail after it varies.
		s.PushSendBuffer (mGUID);
		s.PushSendBuffer (mCtrlType);
        s.PushSendBuffer(mServerTime);
		switch ((BuildFunCtrlEnum)mCtrlType)
		{
			// UnKnow, Confirm, Cancel and SpeedUp add no tail. GatherShip and any value without a
			// case also add none.
			case BuildFunCtrlEnum.UnKnow:
			case BuildFunCtrlEnum.Confirm:
			case BuildFunCtrlEnum.Cancel:
			case BuildFunCtrlEnum.SpeedUp:
			break;	

			case BuildFunCtrlEnum.TechLvUp:	
			case BuildFunCtrlEnum.TechOpen:
				s.PushSendBuffer(mCommonData.TechID);
				break;

			case BuildFunCtrlEnum.TroopMake:
				// mNum is both the written count and the loop bound, so mDataType and mDataNum
				// need at least mNum entries. For example, mNum 2 writes 2, then type0, num0,
				// type1, num1.
				s.PushSendBuffer(mTroopMake.mNum);
				for(int i = 0; i < mTroopMake.mNum; i++)
				{
					s.PushSendBuffer(mTroopMake.mDataType[i]);
					s.PushSendBuffer(mTroopMake.mDataNum[i]);
				}
				break;	

			case BuildFunCtrlEnum.ShipMake:
				s.PushSendBuffer(mShipMake.mType);
				break;	

			case BuildFunCtrlEnum.GatherRes:
				s.PushSendBuffer(mGatherRes.mResCount);
				s.PushSendBuffer(mGatherRes.mMaxCount);
				break;

			case BuildFunCtrlEnum.GatherTroops:
				// The list length goes out as a ushort, followed by one type/count pair per entry
				// in list order.
				s.PushSendBuffer((ushort) mGatherTroops.GatherList.Count);
				foreach(GatherProduce item in mGatherTroops.GatherList)
				{
					s.PushSendBuffer(item.mType);
					s.PushSendBuffer(item.mCount);
				}
				break;

			case BuildFunCtrlEnum.GatherShip:
				break;

			case BuildFunCtrlEnum.ShipChange:
				s.PushSendBuffer(mShipChange.mChangeGUID);
				break;

			case BuildFunCtrlEnum.ShipUpgrade:
				s.PushSendBuffer(mShipUpgrade.mUpgradeGUID);
				break;

			default:
				break;  
		}//switch
	}

}
