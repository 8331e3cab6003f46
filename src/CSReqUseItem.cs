/// <summary>
/// 使用物品
/// </summary>
public class CSReqUseItem:Message
{
    private uint mItemID;
    private uint muTime;
    private ushort muCount;
    /// <summary>
    /// Starts as an empty string, so a string is written even when StrParam is never set.
    /// </summary>
    private string mStrParam = "";
	
	public CSReqUseItem():base((short)MsgDef.CSRqUseItem)
	{
        

	}
    public uint ItemID
    {
        set
        {
            mItemID = value;
        }
    }
    public uint CurTime
    {
        set
        {
            muTime = value;
        }
    }

    public ushort Count
    {
        set
        {
            muCount = value;
        }
    }
    public string StrParam
    {
        set
        {
            mStrParam = value;
        }
    }

	public override void ToBuffer (Session s)
	{
        // Uses a fixed layout: item id, time, count as a ushort, then the string parameter last.
        s.PushSendBuffer(mItemID);
        s.PushSendBuffer(muTime);
        s.PushSendBuffer(muCount);
        s.PushSendBuffer(mStrParam);
	}
}
