
/// <summary>
/// Builds endless shop requests: ToBuffer writes the operation type, shop type and client time, and
/// adds the buy index only when the operation type is 1, the Bye value. Operation type and buy
/// index are set through methods, the others through properties.
/// </summary>
public class CGEndlessShop : Message
{
	//请求类型
	public enum EndlessShopMsgType
	{
		Refresh		= 0,		// 刷新商店
		Bye			= 1,		// 购买
		FreeFresh	= 2,		// 免费刷新
	}
	byte	mBuyIndex;
	byte	mShopType;
	byte	mOperType;
	uint	mClientTime;
	
	public CGEndlessShop()	 : base((ushort)MsgDef.CGEndlessShop)
	{
		
	}
	
	public override void	ToBuffer(Session s)
	{		
		s.PushSendBuffer(mOperType);	
		s.PushSendBuffer(mShopType);
		s.PushSendBuffer(mClientTime);
		if (mOperType == 1)
		{
			s.PushSendBuffer(mBuyIndex);
		}
		else
		{
			
		}
	}

	public void SetBuyIndex(byte nIndex)
	{
		mBuyIndex = nIndex;
	}

	public void SetOperType(byte nType)
	{
		mOperType = nType;
	}	

	public uint ClientTime
	{
		get
		{
			return mClientTime;
		}
		set 
		{
			mClientTime = value;
		}
	}	
	
	public byte ShopType
	{
		get
		{
			return mShopType;
		}
		set
		{
			mShopType = value;
		}
	}
}
