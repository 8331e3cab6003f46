/// <summary>
/// Builds a shop request that always writes the request type, buy id, buy count and current time in
/// that order, whatever the request type.
/// </summary>
public class CGTimeShop : Message 
{
    private byte mReqType;
    private uint mBuyID;
    private uint mBuyCount;
    private uint mCurTime;

	public CGTimeShop():base((short)MsgDef.CGTimeShop)
		{}
    public CGTimeShopMsgType ReqType
    {
        set
        {
            // The enum is narrowed to a byte, so only its low 8 bits are sent.
            mReqType = (byte)value;
        }
    }
    public uint BuyID
    {
        set
        {
            mBuyID = value;
        }
    }
    public uint CurTime
    {
        set
        {
            mCurTime = value;
        }
    }
    public uint BuyCount
    {
        set
        {
            mBuyCount = value;
        }
    }
	
	public override void ToBuffer (Session s)
	{

        
        s.PushSendBuffer(mReqType);
        s.PushSendBuffer(mBuyID);
        s.PushSendBuffer(mBuyCount);
        s.PushSendBuffer(mCurTime);
	}


}
