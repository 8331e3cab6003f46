/*
 * Base type for network messages. It carries a type code and header fields: a player ID, a
 * connection number, a sequence byte and a server timestamp. Virtual hooks encode the message into
 * a Session, decode it from one, handle it, and produce a fresh instance. The base hooks do
 * nothing, and CreateMessage returns null, so every usable message type overrides them.
 */
using System.Net.Sockets;

using ProtoBuf;

public class Message
{
	protected short mMsgType;					 //消息类型
	
	protected uint mMsgGUID;                     //玩家ID
	protected uint mMsgSessionID;                //玩家唯一连接编号
	protected byte mMsgNum;                      //消息序列号
	protected uint mMsgServerTime;                 //增加消息时间戳		
	
	/// <summary>
	/// Fixed at 4 and exposed only through RecvHeadSize.
	/// </summary>
	private static int mRecvHeadSize = 0x00000004;       //消息头长度

    public Message(short type)
    { 
        mMsgType = type;
    }
    /// <summary>
    /// The cast wraps values above 32767 to negatives, so 0x8001 is stored as -32767.
    /// </summary>
    public Message(ushort type) : this((short)type) { }

	public static int RecvHeadSize
	{
		get{ return mRecvHeadSize;}
	}
	public uint MsgGUID
	{
		get{ return mMsgGUID;}
		set{ mMsgGUID = value;}
	}
	
	public uint MsgSessionID
	{
		get{ return mMsgSessionID;}
		set{ mMsgSessionID = value;}
	}
		
	public byte MsgNum
	{
		get{ return mMsgNum;}
		set{ mMsgNum = value;}
	}
	
	public uint MsgServerTime
	{
		get{ return mMsgServerTime;}
        set { mMsgServerTime = value; }
    }
    public short GetMsgType()
    { 
        return mMsgType;
    }
    //编码
    public virtual void ToBuffer(Session s)
    { 
    }
    //解码
    public virtual void FromBuffer(Session s)
    { 
    }
    //处理消息
    public virtual void ProcessMessage( Session s)
    { 
    }
    //创建消息
    public virtual Message CreateMessage()
    {
        // A null here makes MessageFactory.CreateMessage log an error and return null.
        return null;
    }
}
