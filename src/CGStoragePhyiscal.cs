/*
 * Builds a stamina request. The type byte and time are always written, and a ushort count follows
 * only for the two type values that need one.
 */
using System;
public class CGStoragePhyiscal : Message
{
    public enum CGStoragePhysicalType
    {
        Error = 0,
        StoragePhysical = 1,        //增加体力
        GetPhysicalByStorage = 2,   //请求体力
        GetPhysicalTime=3,          //刷新体力并且获取
    } ;
	
    private byte mType;
    private ushort muPhyiscalCount;
    private uint muTime;
   

    public byte Type
    {
        set
        {
            mType = value;
        }

    }

    public uint SendTime
    {
        set
        {
            muTime = value;
        }
    }

    public ushort PhyiscalCount
    {
        set
        {
            muPhyiscalCount = value;
        }
    }

	public CGStoragePhyiscal():base((short)MsgDef.CGStoragePhysical)
	{
	}

	public override void ToBuffer(Session s)
	{
        
        s.PushSendBuffer(mType);
        s.PushSendBuffer(muTime);
        // StoragePhysical and GetPhysicalByStorage both append the count. GetPhysicalTime, Error
        // and any other value stop after type and time. For example, type 2 with count 5 writes 2,
        // the time, then 5.
        if (mType == (byte)CGStoragePhysicalType.StoragePhysical)
        {
            s.PushSendBuffer(muPhyiscalCount);
        }
        else if (mType == (byte)CGStoragePhysicalType.GetPhysicalByStorage)
        {
            s.PushSendBuffer(muPhyiscalCount);

        }else if(mType == (byte)CGStoragePhysicalType.GetPhysicalTime)
        {
             
        }
	}
}
