/*
 * Payment status request. The type byte is always written, and only CG_PAY_DONE (1) appends the
 * purchase data bytes together with their length as a ushort.
 */
using System;
using System.Text;

public class CGPaySucceed : Message
{
	public enum CGMissionType
	{
		CG_PAY_UNDONE       = 0,
		CG_PAY_DONE         = 1,
		CG_PAY_FAIL         = 2,
		CG_PAY_DOING        = 3,
		CG_PAY_REDONE       = 4,
        CG_PAY_ORDERID       = 5
	}

    private byte mType;
    private byte[] mIAPData;

    public CGPaySucceed() : base((ushort)MsgDef.CGPaySucceed)
    {

    }

    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer( mType );
        if ( mType==(byte)CGMissionType.CG_PAY_DONE )
        {
            if (mIAPData == null)
            {
                // Null data is replaced by the encoding of string.Empty, so the push below gets a
                // length of 0 instead of a null reference.
                this.mIAPData = Encoding.UTF8.GetBytes(string.Empty);
            }
            // Data longer than 65535 bytes does not fit the ushort length cast.
            s.PushSendBuffer(this.mIAPData, (ushort)this.mIAPData.Length);
        }
    }

    public byte Type
    {
        set{ mType = value; }
    }

    public byte[] IAPData
    {
        set { mIAPData = value; }
    }
};
