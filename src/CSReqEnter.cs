/*
 * Builds the enter request, writing the version, platform, account id, billing key and device name
 * in that order.
 */
using System;

public class CSReqEnter:Message
{
    private uint mVersion;
    /// <summary>
    /// Defaults to 3 and is sent as 3 unless Platform is set.
    /// </summary>
    private byte mPlatform = 3;
    private UInt64 mAccountID;
    private string mDeviceName = string.Empty;
    private UInt32 mBillingKey;


    public CSReqEnter() : base((short)MsgDef.ReqEnter)
    {
        // The device name is taken once here from Game.DeviceModel and has no setter.
        mDeviceName = Game.DeviceModel;
    }

    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(mVersion);
        s.PushSendBuffer(mPlatform);
        s.PushSendBuffer(mAccountID);
        s.PushSendBuffer(mBillingKey);
        s.PushSendBuffer(mDeviceName);
    }
    public uint Version
    {
        set { mVersion = value; }
    }
    public UInt64 AccountID
    {
        set { mAccountID = value; }
    }

    public uint BillingKey
    {
        set { mBillingKey = value; }
    }

    public byte Platform
    {
        set { mPlatform = value; }
    }
}
