/*
 * Equipment play request in which the play type byte decides which of the client time, equipment
 * GUID and inheritance GUID follow, always in that relative order. UpGrade (0) sends only the
 * equipment GUID, and FreshSkill (1) sends only the time. ChangeSkill (2) sends the time then the
 * GUID, and InheritSkill (3) sends the time, the GUID and the source equipment GUID. Any other
 * type sends the byte alone.
 */
using System;

public class CGReqEquipPlay : Message
{
    public enum EquipPlayType
    {
        UpGrade=0, 
        FreshSkill,
        ChangeSkill,
        InheritSkill,
    }

    private byte mPlayType = 0;
    private UInt32 mClientTime = 0;
    private Int64 mEquipGuid = 0;
	private Int64 mInheritEquipGUID = 0; // 传承时使用的装备GUID

    public CGReqEquipPlay() : base((ushort)MsgDef.CGReqEquipPlay) {}

    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(mPlayType);

        if ( mPlayType == (byte)EquipPlayType.UpGrade )
        {
            s.PushSendBuffer(mEquipGuid);
        }
        else if ( mPlayType == (byte)EquipPlayType.FreshSkill )
        {
            s.PushSendBuffer(mClientTime);
        }
        else if (mPlayType == (byte)EquipPlayType.ChangeSkill)
        {
            s.PushSendBuffer(mClientTime);
            s.PushSendBuffer(mEquipGuid);
        }
        else if (mPlayType == (byte)EquipPlayType.InheritSkill)
        {
            s.PushSendBuffer(mClientTime);
            s.PushSendBuffer(mEquipGuid);
            s.PushSendBuffer(mInheritEquipGUID);
        }
    }

    public Int64 EquipGuid
    {
        set { mEquipGuid = value; }
    }
    public byte PlayType
    {
        set { mPlayType = value; }
    }
    public UInt32 ClientTime
    {
        set { mClientTime = value; }
    }
    public Int64 InheritEquipGuid
    {
        set { mInheritEquipGUID = value; }
    }
};
