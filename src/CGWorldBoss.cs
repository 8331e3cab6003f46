/// <summary>
/// Builds a world boss request that writes the request type and, for eGetAward only, the send time
/// after it.
/// </summary>
public class CGWorldBoss:Message
{
    public enum eRqType
    {
        eGetAward = 0x00,   
        eHistory = 0x01,    
        eTopList = 0x02,    
    };

    private byte mRqType;
    private uint mSendTime;

    public byte RqType
    {
        set { mRqType = value; }
    }	

    public uint SendTime
    {
        set { mSendTime = value; }
    }	

    public CGWorldBoss():base((short)MsgDef.CGWorldBoss)
		{}
	
	public override void ToBuffer (Session s)
	{
        s.PushSendBuffer(mRqType);
        // eHistory and eTopList send just the type byte.
        if (mRqType == (byte)eRqType.eGetAward)
        {
           s.PushSendBuffer(mSendTime);
        }
	}

}
