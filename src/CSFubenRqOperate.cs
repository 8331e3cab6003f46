/// <summary>
/// 副本交互类型消息， 目前包含：重置闯塔次数、或消耗钻石增加一次闯塔挑战次数
/// </summary>
public class CSFubenRqOperate:Message
{
    public enum FubenOpType
    {
        eResetTower = 0x00,     //重置闯塔
        eFubenBuff = 0x01,      //设置副本BUFF
        eGetAward = 0x02,       //只要副本奖励并退出
        eWipeFuben = 0x03,      //扫荡副本
        eClearWipeCool = 0x04,  // 清除扫荡CD
        eResetWipeCount = 0x05,  //重置扫荡次数
        eResetFubenStep = 0x06,  //重置副本进度
        eBuyDieCount    = 0x07,  //购买死亡次数
 
    };
    /// <summary>
    /// Holds a FubenOpType value as a byte. ToBuffer reads it to decide which of the other fields
    /// to append.
    /// </summary>
    private byte miOpType;
    private byte mBuffIndex;
    private int mFubenID;
    private uint muSendTime;
    

	public CSFubenRqOperate():base((short)MsgDef.CSFunbenRqOperate)
		{}

    public byte OpType
    {
        set {miOpType = value;}
    }

    public byte BuffIndex
    {
        set { mBuffIndex = value; }
    }
    public int FubenID
    {
        set { mFubenID = value; }
    }
    /// <summary>
    /// Shares mFubenID with FubenID, so setting either one overwrites the other.
    /// </summary>
    public int FubenMapID
    {
        get { return mFubenID; }
        set { mFubenID = value; }
    }	

    public uint SendTime
    {
        get { return muSendTime; }
        set { muSendTime = value; }
    }	

	public override void ToBuffer (Session s)
	{
		s.PushSendBuffer(miOpType);
        // eFubenBuff appends the buff index. eGetAward and eResetFubenStep append only the fuben
        // id. The three wipe operations append the id then the send time. eResetTower,
        // eBuyDieCount and unknown values send the type byte alone.
        if (miOpType == (byte)FubenOpType.eFubenBuff)
        {
            s.PushSendBuffer (mBuffIndex);
        } 
        else if (miOpType == (byte)FubenOpType.eGetAward)
        {
            s.PushSendBuffer (mFubenID);
        }
        else if ( (miOpType == (byte)FubenOpType.eWipeFuben)
              ||  (miOpType == (byte)FubenOpType.eClearWipeCool)
              ||  (miOpType == (byte)FubenOpType.eResetWipeCount))
        {
            // For example, eWipeFuben with id 12 writes 3, then 12 as an int, then the send time
            // as a uint.
            s.PushSendBuffer (mFubenID);
            s.PushSendBuffer (muSendTime);
        }
        else if (miOpType == (byte)FubenOpType.eResetFubenStep)
        {
            s.PushSendBuffer(mFubenID);
        }
	}
}
