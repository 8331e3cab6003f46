/*
 * Sailing request that always writes the state byte, a 32-bit time and a 16-bit target ID.
 * SailType takes the byte for a SailState value, where MOVE is 0, PAUSE is 1 and STOP is 2.
 */
using System;

public class CGReqSail : Message
{
    public enum SailState
    {
        MOVE,
        PAUSE,
        STOP,
    }

	private byte	mSailState;
	private UInt32	mTime;
	private UInt16	mTargetID;

	public CGReqSail() : base( (ushort)MsgDef.CGReqSail ) { }

	public override void ToBuffer( Session s )
	{
		s.PushSendBuffer( mSailState );
		s.PushSendBuffer( mTime );
		s.PushSendBuffer( mTargetID );
	}

	public byte SailType
	{
		set { mSailState = value; }
	}

	public UInt32 CurrentTime
	{
		set { mTime = value; }
	}

	public UInt16 TargetID
	{
		set { mTargetID = value; }
	}
};
