/*
 * Growth fund request. The type byte is written first, and only GET_FUND (2) adds the table ID
 * byte. BUY_FUND (1) and any other type send the type byte alone.
 */
using System;

public class CGGrowUpFund : Message
{
    public enum CGFUNDTYPE
    {
       BUY_FUND=1,
       GET_FUND=2,
    }
    private byte mType;
    /// <summary>
    /// Read by ToBuffer only when the type is GET_FUND.
    /// </summary>
    private byte mTabID;

    public CGGrowUpFund()
        : base((ushort)MsgDef.CGGrowUpFund)
	{
	}
	
	public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(mType);
        if (mType == (byte)CGFUNDTYPE.BUY_FUND)
        {
        }
        else if (mType == (byte)CGFUNDTYPE.GET_FUND)
        {
            s.PushSendBuffer(mTabID);
        }
	}

    public byte Type
    {
        set { mType = value; }
    }
    public byte TabID
    {
        set { mTabID =value; }
    }
};
