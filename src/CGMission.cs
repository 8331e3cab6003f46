/*
 * Mission request where the type byte chooses the payload. CG_MISSION_POINT (0) sends the point ID
 * as an int, and CG_MISSION_FINISH (1) sends the ushort mission ID. CG_MISSION_OPEN (123), or any
 * other value, sends the type alone.
 */
using System;

public class CGMission : Message
{
	public enum CGMissionType
	{
        CG_MISSION_OPEN     = 123,
		CG_MISSION_POINT    = 0,
		CG_MISSION_FINISH   = 1
	}
	
	private byte	mType;
    private ushort mMissionID;
    /// <summary>
    /// Starts at -1, which is the value a point request sends if PoinID is never set.
    /// </summary>
    private int mPoinID = -1;
	
	public CGMission(): base((ushort)MsgDef.CGMission) {}
	public override void ToBuffer(Session s)
    {
        s.PushSendBuffer( mType );
        if ( mType==(byte)CGMissionType.CG_MISSION_POINT )
        {
            s.PushSendBuffer(mPoinID);
        }
        else if (mType == (byte)CGMissionType.CG_MISSION_FINISH)
        {
            s.PushSendBuffer(mMissionID);
        }
	}
	public byte Type
	{
		set{ mType=value; }
	}
	
    public ushort MissionID
	{
        set { mMissionID = value; }
	}
    public int PoinID
    {
        set { mPoinID = value; }
    }
};
