/// <summary>
/// 恒星挖矿的协议
/// </summary>
public class CGStarCapture:Message
{
    /// <summary>
    /// Takes a MsgSendType value. ToBuffer writes it first and uses it to choose which of the other
    /// fields follow.
    /// </summary>
    public byte mSendType;
    public uint mMiningPointID;
    public uint mGatherCount;
    public int mStarID;
    public ushort mSectionIndex;
	public CGStarCapture():base((short)MsgDef.CGStarCapture)
	{

	}

    public enum MsgSendType
    {
        ReqEnter = 0,
        Gather = 1,
        ReqPoint = 2,
        ReqSec=3
    };
	/// <summary>
	/// ReqEnter and ReqSec both send the star id and section index. ReqPoint sends the mining
	/// point, and Gather sends the point then the gather count. Any other type sends the type byte
	/// alone.
	/// </summary>
	public override void ToBuffer(Session s)
	{
        s.PushSendBuffer(mSendType);
        if (mSendType == (byte)MsgSendType.ReqEnter)
        {
            s.PushSendBuffer(mStarID);
            s.PushSendBuffer(mSectionIndex);
        }
        else if (mSendType == (byte)MsgSendType.ReqPoint)
        {
            s.PushSendBuffer(mMiningPointID);
        }
        else if (mSendType == (byte)MsgSendType.Gather)
        {
            s.PushSendBuffer(mMiningPointID);
            s.PushSendBuffer(mGatherCount);
        }
        if (mSendType == (byte)MsgSendType.ReqSec)
        {
            s.PushSendBuffer(mStarID);
            s.PushSendBuffer(mSectionIndex);
        }
	}
}
