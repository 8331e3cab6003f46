/// <summary>
/// 地图切换类消息
///   寻路穿越
/// </summary>
public class CSRequestChangeMap:Message
{
    private byte mDifficultyLv;
    private uint mTargetID;
    private uint mSendTime;
    /// <summary>
    /// The map and transfer ids default to -1 and are sent that way unless set.
    /// </summary>
    private short mMapID = -1;
    private short mTransferID = -1;

	public CSRequestChangeMap():base((short)MsgDef.CSRequestChangeMap)
	{

   }

	public short MapID
    {
        set
        {
            mMapID = value;
        }
    }

    public short TransferID
    {
        set
        {
            mTransferID = value;
        }
    }

    public byte DifficultyLv
    {
        set
        {
            mDifficultyLv = value;
        }
    }
    public uint TargetID
    {
        set
        {
            mTargetID = value;
        }
    }
    public uint SendTime
    {
        set
        {
            mSendTime = value;
        }
    }
	public override void ToBuffer (Session s)
	{
        // Every field is always written: map id and transfer id as shorts, then the difficulty
        // byte, then the target id and send time as uints.
        s.PushSendBuffer(mMapID);
        s.PushSendBuffer(mTransferID);
        s.PushSendBuffer(mDifficultyLv);
        s.PushSendBuffer(mTargetID);
        s.PushSendBuffer(mSendTime);
	}
}
