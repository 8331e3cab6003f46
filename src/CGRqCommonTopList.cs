/*
 * Builds a ranking-list request whose four fields are written as type, self flag, CRC and page.
 * This write order differs from the order the fields are declared in.
 */
using System;

public class CGRqCommonTopList:Message
{
    private byte mbRqSelf;
    private byte mType;
    private uint mCRC;
    private byte mPage;
	
	public CGRqCommonTopList ():base((short)MsgDef.CGRqCommonTopList)
		{}

    /// <summary>
    /// Stores the bool as 1 or 0 because the flag is written as a single byte.
    /// </summary>
    public void SetRqSelfDate(bool ab)
    {
        if (true == ab)
            mbRqSelf = 1;
        else
            mbRqSelf = 0;
    }
	 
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

    public byte Type
    {
        set
        {
            mType = value;
        }
    }


	public override void ToBuffer (Session s)
	{
        s.PushSendBuffer(mType);
        s.PushSendBuffer(mbRqSelf);
        s.PushSendBuffer(mCRC);
        s.PushSendBuffer(mPage);
	}


}
