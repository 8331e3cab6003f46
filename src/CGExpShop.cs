/// <summary>
/// Request that writes the client time, the shop ID and the shop count, always in that fixed order.
/// </summary>
public class CGExpShop : Message
{
	private uint mClientTime;
	private uint mShopID;
	private ushort mShopNum;
	
	public CGExpShop() : base((ushort)MsgDef.CGExpShop)	{}
	public override void ToBuffer(Session s)
	{
		s.PushSendBuffer( mClientTime );
		s.PushSendBuffer( mShopID );
		s.PushSendBuffer( mShopNum );
	}
	
	public uint ClientTime
	{
		set{ mClientTime=value; }
	}
	
	public uint ShopID
	{
		set{ mShopID=value; }
	}
	
	public int ShopNum
	{
		// The int is cast to ushort with no range check, so 65537, for example, is stored and sent
		// as 1.
		set{ mShopNum=(ushort)value; }
	}
};
