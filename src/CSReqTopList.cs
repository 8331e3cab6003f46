/// <summary>
/// 请求排行榜
/// </summary>
public class CSReqTopList : Message
{
    private uint mCRC;
    private byte mPage;

    public CSReqTopList()
        : base((short)MsgDef.CSAskTopList)
    {}

    public uint CRC
    {
        set
        {
            mCRC = value;
        }
    }

    public byte Page
    {
        set
        {
            mPage = value;
        }
    }

    public override void ToBuffer(Session s)
    {
        // Sends the CRC as a uint, then the page byte. Both are 0 unless set.
        s.PushSendBuffer(mCRC);
        s.PushSendBuffer(mPage);
    }
}
