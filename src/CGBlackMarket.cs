/*
 * Builds black market requests: ToBuffer always writes the type byte and the time, then adds
 * fields that depend on the type.
 */
using System;

public class CGBlackMarket : Message
{	
	// 黑市商店消息
	public enum CGBlackMarketType
	{
		MarketMsg_Refresh		= 0,	// 刷新黑市
		MarketMsg_Buy			= 1,	// 购买道具
		MarketMsg_RefreshEx		= 2,   // 刷新最近n次黑市
	}
	
	byte		mType;
	
	uint		muTime;
	
	byte		mIndex;
	
	int			mTabdID;

	ushort		mToken;
	
	public CGBlackMarket()	 : base((ushort)MsgDef.CGBlackMarket)
	{
	}
	
	public override void	ToBuffer(Session s)
	{  
		s.PushSendBuffer(mType);
		s.PushSendBuffer(muTime);
		
		// Buy adds the index byte and the table ID int, and Refresh adds the ushort token;
		// RefreshEx and any other type add nothing.
		if (mType == (byte)CGBlackMarketType.MarketMsg_Buy)
		{
			s.PushSendBuffer(mIndex);
			s.PushSendBuffer(mTabdID);
		}
		else if(mType == (byte)CGBlackMarketType.MarketMsg_Refresh)
		{
			s.PushSendBuffer(mToken);
		}
	}
	
	public byte Type
	{
		set
		{
			mType = value;
		}
	}
	
	public uint Time
	{
		set
		{
			muTime = value;
		}
	}
	
	public byte Index
	{		
		set
		{
			mIndex = value;
		}
	}
	
	public int TabID
	{
		set
		{
			mTabdID = value;
		}
	}	
	
	public ushort Token
	{
		set
		{
			mToken = value;
		}
	}
}
