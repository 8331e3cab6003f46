/*
 * Sends only the client time as a 32-bit value. ClientTime is readable and writable, and its
 * backing field is declared at the end of the class.
 */
using System;
public class CGLvUpPhysical : Message
{
    public CGLvUpPhysical() : base( (ushort)MsgDef.CGLvUpPhysical ){}
    public override void ToBuffer(Session s)
    {
						s.PushSendBuffer(mTime);
						return;
    }

    public UInt32 ClientTime
    {
        get { return mTime;}
        set { mTime = value; }
    }

	private UInt32 mTime = 0;
};
