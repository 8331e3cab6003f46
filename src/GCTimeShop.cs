/*
 * Reads the limited-time shop reply and passes it to the time-shop manager. The first byte is an
 * op result. It selects the payload: base state and begin/end times, a counted item list, or one
 * purchase record. GCTimeShopMsg reads only the part that result names, and the other parts keep
 * their earlier contents. GCTimeShop switches on the same result to call the matching ready or
 * failed method on the manager. It then closes the wait window for every result.
 */
using UnityEngine;
using System.Collections.Generic;

//限时折扣商店相关数据结构放在这里，虽然有拆分这两个协议，但是对应的服务器上，由于定义超过了2048，分成了两个类，所以可以看到这里写了两个类，协议还是一个
public class CommondityData
{
	public uint m_BuyCount;
	public byte m_ShopLogicType;
	public uint m_ItemType;
	public uint m_ItemNum;
	public uint m_CostType;
	public uint m_CostNum;
	
	public CommondityData()
	{
	}
	
	public void Read(Session s)
	{
		// Fields are popped in the sender's fixed order; reordering them would misread the record.
		s.PopRecvBuffer(out m_BuyCount);
		s.PopRecvBuffer(out m_ShopLogicType);
		s.PopRecvBuffer(out m_ItemType);
		s.PopRecvBuffer(out m_ItemNum);
		s.PopRecvBuffer(out m_CostType);
		s.PopRecvBuffer(out m_CostNum);
	}
};

public class GCTimeShopInfo
{
	public uint m_ShopID;
	public byte m_ItemLogicType;
	public uint m_ItemID;
	public uint m_ItemNum;
	public uint m_CostType;
	public uint m_CostCount;
	public uint m_CostOrigin;
	public byte m_SaleFlag;
	
	public GCTimeShopInfo()
	{
	}
	
	public void Read(Session s)
	{
		// Eight fields per entry, read in this order, with the sale flag last.
		s.PopRecvBuffer(out m_ShopID);
		s.PopRecvBuffer(out m_ItemLogicType);
		s.PopRecvBuffer(out m_ItemID);
		s.PopRecvBuffer(out m_ItemNum);
		s.PopRecvBuffer(out m_CostType);
		s.PopRecvBuffer(out m_CostCount);
		s.PopRecvBuffer(out m_CostOrigin);
		s.PopRecvBuffer(out m_SaleFlag);
	}
};

public class GCTimeShopList
{
	public byte m_ItemCount;
	public List<GCTimeShopInfo> m_ItemList = new List<GCTimeShopInfo>();
	
	public GCTimeShopList()
	{
	}

	public void Read(Session s)
	{
		// The list is cleared first so a repeated read does not append to older entries.
		m_ItemList.Clear();

		// The count is one byte, so the list holds 0 to 255 entries.
		s.PopRecvBuffer(out m_ItemCount);
		for (int i = 0; i < m_ItemCount; i++)
		{
			GCTimeShopInfo pTimeShopInfo = new GCTimeShopInfo();
			pTimeShopInfo.Read(s);
			
			m_ItemList.Add(pTimeShopInfo);
		}
	}
}

public class GCTimeShopBaseData
{
	public byte m_OpenState;
	public uint m_BeginTime;
	public uint m_EndTime;
	
	public GCTimeShopBaseData()
	{
	}
	
	public void Read(Session s)
	{
		s.PopRecvBuffer(out m_OpenState);
		s.PopRecvBuffer(out m_BeginTime);
		s.PopRecvBuffer(out m_EndTime);
	}
};

public class GCTimeShopMsg
{
	public byte m_OpResult;
	public GCTimeShopBaseData m_BaseData = new GCTimeShopBaseData();
	public GCTimeShopList m_ItemList = new GCTimeShopList();
	public CommondityData m_BuyData = new CommondityData();
	
	public GCTimeShopMsg()
	{
	}
	public void Read(Session s)
	{
		s.PopRecvBuffer(out m_OpResult);
		
		// Only the part named by the result is read. Base_Err, Buy_Err and unknown results read
		// nothing more.
		switch ((GCTimeShopOpTypeEnum)m_OpResult)
		{
		case GCTimeShopOpTypeEnum.Base_OK:
			{
				m_BaseData.Read(s);
			} break;
		case GCTimeShopOpTypeEnum.Base_Err:
			{
			} break;
		case GCTimeShopOpTypeEnum.List_OK:
			{
				m_ItemList.Read(s);
			} break;
		case GCTimeShopOpTypeEnum.List_Err:
			{
				// A list failure carries the base data, which is passed to the manager's
				// DataFailed.
				m_BaseData.Read(s);
			} break;
		case GCTimeShopOpTypeEnum.Buy_OK:
			{
				m_BuyData.Read(s);
			} break;
		case GCTimeShopOpTypeEnum.Buy_Err:
			{
			} break;
		default:
			{
			} break;
		}
	}
};

public class GCTimeShop : Message
{
	private GCTimeShopMsg mPacket = new GCTimeShopMsg();

	public GCTimeShop()
		: base((ushort)MsgDef.GCTimeShop)
	{
	}
	
	public override Message CreateMessage()
	{
		return new GCTimeShop();
	}
	
	public override void FromBuffer(Session s)
	{
		mPacket.Read(s);
	}
	
	public override void ProcessMessage(Session s)
	{
		switch ((GCTimeShopOpTypeEnum)mPacket.m_OpResult)
		{
		case GCTimeShopOpTypeEnum.Base_OK:
			{
				Singleton<TimeShopMgr>.Ins.BaseReady(mPacket.m_BaseData);
			} break;
		case GCTimeShopOpTypeEnum.Base_Err:
			{
				Singleton<TimeShopMgr>.Ins.BaseFailed();
			} break;
		case GCTimeShopOpTypeEnum.List_OK:
			{
				Singleton<TimeShopMgr>.Ins.DataReady(mPacket.m_ItemList);
			} break;
		case GCTimeShopOpTypeEnum.List_Err:
			{
				Singleton<TimeShopMgr>.Ins.DataFailed(mPacket.m_BaseData);
			} break;
		case GCTimeShopOpTypeEnum.Buy_OK:
			{
				Singleton<TimeShopMgr>.Ins.BuyReady(mPacket.m_BuyData);
			} break;
		case GCTimeShopOpTypeEnum.Buy_Err:
			{
				Singleton<TimeShopMgr>.Ins.BuyFailed();
			} break;
		default:
			{
			} break;
		}
		// Closed after every result, including unknown ones.
		WaitUpdate.CloseWaitUpdate();
	}
}
