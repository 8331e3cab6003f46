/// <summary>
/// 优秀指挥官招募列表
/// </summary>
public class CSReqRecruitList:Message
{
    private ulong mBuildGUID;
    /// <summary>
    /// A byte flag set directly by the caller; any byte value is sent as given.
    /// </summary>
    private byte mIsMoney;
    private uint mReqTime;

	public CSReqRecruitList()
        : base((short)MsgDef.CSReqRecuruitList)
		{}

    public ulong BuildGUID
    {
        set
        {
            mBuildGUID = value;
        }
    }

    public byte IsMoney
    {
        set
        {
            mIsMoney = value;
        }
    }

    public uint ReqTime
    {
        set
        {
            mReqTime = value;
        }
    }

	public override void ToBuffer (Session s)
	{
        // The money flag goes out first, ahead of the building GUID and request time, which
        // differs from the order the fields are declared in.
        s.PushSendBuffer(mIsMoney);
        s.PushSendBuffer(mBuildGUID);
        s.PushSendBuffer(mReqTime);
	}
}
