/*
 * Builds home-scene requests. ToBuffer always writes the operation byte and a 64-bit GUID, then a
 * tail chosen by the operation, ranging from nothing to a list of moves or a scene-event record.
 * Callers set the write-only properties that the chosen operation reads and leave the rest at
 * their defaults. CGHomeMsgMove holds parallel arrays for a batched move, and only its first
 * mCount entries are written.
 */
using System;


/// <summary>
/// Three parallel arrays of 100 slots each, where entry i of every array describes the same move.
/// The byte mCount says how many slots are in use.
/// </summary>
public class CGHomeMsgMove
{
    public byte mCount = 0 ;
    public UInt64[] mGUID = new UInt64[100];
    public Int16[] mPos = new Int16[100];
    public Int16[] mCurPos = new Int16[100] ;
};

public class CGHomeMsg : Message
{
    private byte mType = 0;
    private int mTabID = 0;    
    private Int16 mPos = 0;
    private UInt64 mGUID = 0;
    private UInt32 muTime = 0;
    private byte mBuildQueueCount = 0;
    private UInt32 mFriendGUID = 0;
    private UInt32 mTroopsType = 0;
    private ushort mTroopsCount = 0 ;
    
    /// <summary>
    /// Scene-event fields start at 0xff or -1 rather than zero, and these are the values sent for
    /// any field the caller leaves unset.
    /// </summary>
    private byte mClickEventType = 0xff;
    private int mRanIndex = -1;
    private int mRanTabID = -1;
    private int mPram = -1;
    private byte mByetIndex = 0xff;
    private byte muHomeType = 0xff;

    public byte HomeType
    {
        // Readable as well as settable. It also decides whether a scene event carries the friend
        // GUID.
        get { return muHomeType; }
        set { muHomeType = value; }
    }
     
   
    /// <summary>
    /// Replaced wholesale through Move. The default instance has mCount 0, so a Move request with
    /// no batch assigned sends only a zero count.
    /// </summary>
    private CGHomeMsgMove mMove = new CGHomeMsgMove();
    
	public CGHomeMsg() : base((ushort)MsgDef.ReqHome)
	{
	}
	
	public override void ToBuffer(Session s)
	{
        s.PushSendBuffer(mType);
		s.PushSendBuffer(mGUID);
        
		// UnLock sends the table ID, time and position. The Upgrade, ResChg, mine and JuJu
		// branches send only muTime, and Gather sends nothing after the GUID.
		if (mType == (byte)CGHomeMsgType.UnLock )
		{
			s.PushSendBuffer(mTabID);
			s.PushSendBuffer(muTime);
			s.PushSendBuffer(mPos);
		}
		else if (mType == (byte)CGHomeMsgType.Upgrade)
		{
			s.PushSendBuffer(muTime);
		}
		else if (mType == (byte)CGHomeMsgType.ResChg)
		{
			s.PushSendBuffer(muTime);
		}
		else if (mType == (byte)CGHomeMsgType.Gather)
		{
		}
		else if (mType == (byte)CGHomeMsgType.mine)
		{
			s.PushSendBuffer( muTime );
		}
		else if (mType == 6)
		{
			s.PushSendBuffer( muTime );
		}
		else if(mType == (byte)CGHomeMsgType.Move)
		{
			s.PushSendBuffer( mMove.mCount );
			// mCount must not exceed the 100 array slots, or the indexing throws
			// IndexOutOfRangeException.
			for( int i=0; i<mMove.mCount; ++i )
			{
				s.PushSendBuffer( mMove.mGUID[i] );
				s.PushSendBuffer( mMove.mPos[i] );
				s.PushSendBuffer( mMove.mCurPos[i] );
			}
		}
		else if( mType == (byte)CGHomeMsgType.Buildings_QueueFlag )
		{
			s.PushSendBuffer(mBuildQueueCount);
		}
		else if(mType == (byte)CGHomeMsgType.JuJu)
		{
			s.PushSendBuffer( muTime  );
		}
		else if(mType == (byte)CGHomeMsgType.mSceneEvent )
		{
            // A scene event writes the click type, two ints, the index byte, the home type and the
            // time, then up to two optional fields.
            s.PushSendBuffer(mClickEventType);
            s.PushSendBuffer(mRanIndex);
            s.PushSendBuffer(mRanTabID);
            s.PushSendBuffer(mByetIndex);
            s.PushSendBuffer(muHomeType);
            s.PushSendBuffer(muTime);
            // The extra parameter (the chosen item) is sent only for a timed-chest click.
            if (mClickEventType == (byte)CLICKEVENT_TYPE.LONGTRECHEST)
            {
                s.PushSendBuffer(mPram);
            }
            // Any home type other than CG_Hometype_Home appends the friend GUID. This includes the
            // unset value 0xff.
            if (muHomeType != (byte)CGHomeMsgHomeType.CG_Hometype_Home)
            {
                s.PushSendBuffer(mFriendGUID);
            }
		}
        else if( mType == (byte)CGHomeMsgType.Troops_Rob )
        {
            // Troops_Rob sends a 32-bit troop type followed by a 16-bit count.
            s.PushSendBuffer(mTroopsType);
            s.PushSendBuffer(mTroopsCount);
        }
	}
    public byte Type
	{
		set{ mType = value; }
	}
	
	public int TabID
	{
		set{ mTabID = value; }
	}
    public Int16 Pos
	{
		set{ mPos = value; }
	}
    public UInt64 GUID
    {
        set { mGUID = value; }
	}
    public CGHomeMsgMove Move
    {
        set { mMove = value; }
    }

    public byte QueueCount
    {
        set { mBuildQueueCount = value; }
    }

    public UInt32 Time
    {
        set { muTime = value; }
    }

    public byte ClickEventType
    {
        set { mClickEventType = value; }
    }
    public int RanIndex
    {
        set { mRanIndex = value; }
    }
    public int RanTabID
    {
        set { mRanTabID = value; }
    }
    public int Pram
    {
        set { mPram = value; }
    }
    public byte ByetIndex
    {
        set { mByetIndex = value; }
    }

    public UInt32 FriendGUID
    {
        set { mFriendGUID = value; }
    }
    public UInt32 TroopsType
    {
        set { mTroopsType = value; }
    }
    public UInt16 TroopsCount
    {
        set { mTroopsCount=value ; }
    }
};
