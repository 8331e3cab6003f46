/*
 * Builds the client request for the everyday lottery. Callers set the write-only properties, then
 * ToBuffer writes the type byte and the time, followed by at most one extra field chosen by the
 * type. Only the CG_ values in CGType select a payload branch here. The GC_ values share the enum,
 * but no branch in this class reads them.
 */
using System;

public class CGEveryDayLottery : Message
{
    private byte mType;
    private uint mTime;
    private int mTabID;
    private uint mCRC;
    public enum CGType
    {
        CG_EDL_FREE_REWARD = 0,
        CG_EDL_CHARGE_REWARD = 1,
        CG_EDL_FULL_REWARD = 2,
        CG_EDL_RANK_REWARD = 4,
        CG_EDL_RANK_DATA = 5,
        GC_EDL_FREE_REWARD_SUCC = 10,
        GC_EDL_CHARGE_REWARD_SUCC = 11,
        GC_EDL_FULL_REWARD_SUCC = 12,
        GC_EDL_RANK_REWARD_SUCC = 13,
        GC_EDL_RANK_DATA_CRCSUCC = 14,
        GC_EDL_RANK_DATA_SUCC = 15,
        GC_EDL_RANK_TIMEOVER = 16,
        GC_EDL_RANK_REWARDMAIL_SUCC = 17,
    }

	public CGEveryDayLottery() : base((ushort)MsgDef.CGEveryDayLottery)
	{
	}
	
	public override void ToBuffer(Session s)
	{
        s.PushSendBuffer(mType);
        s.PushSendBuffer(mTime);
        // Free and rank reward requests append the table ID. For example, Type 4 writes the type
        // byte, the uint time, then the int TabID.
        if (mType == (byte)CGType.CG_EDL_FREE_REWARD || mType == (byte)CGType.CG_EDL_RANK_REWARD)
        {
            s.PushSendBuffer(mTabID);
        }
        else if (mType == (byte)CGType.CG_EDL_RANK_DATA)
        {
            // Rank data requests send the CRC instead. Types such as 1 or 2 end after the time.
            s.PushSendBuffer(mCRC);
        }
	}
    public byte Type
    {
        set { mType = value; }
    }
    public uint Times
    {
        set { mTime = value; }
    }
    public int TabID
    {
        set { mTabID = value; }
    }
    public uint CRC
    {
        set { mCRC = value; }
    }
};
