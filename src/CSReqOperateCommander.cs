/// <summary>
/// 部署，卸任，解雇，升级指挥官
/// </summary>
public class CSReqOperateCommander : Message
{
    public enum OP_COMMANDER
    {
        OP_DeployCommander       = 0x00,    //部署指挥官
        OP_UnDeployCommander     = 0x01,    //卸任指挥官
        OP_DelCommander          = 0x02,    //解雇指挥官
        OP_CommanderLevelup      = 0x03,    //指挥官升级
    };

    /// <summary>
    /// Holds the byte form of an OP_COMMANDER value.
    /// </summary>
    private byte mOpType;
    private long mCommnaderGUID;

	public CSReqOperateCommander()
        :base((short)MsgDef.CSReqOperateCommander)
	{}

    public long CommnaderGUID
    {
        set
        {
             mCommnaderGUID = value;
        }
    }

    public byte OpType
    {
        set
        {
            mOpType = value;
        }
    }
	
	public override void ToBuffer (Session s)
	{
        // Every operation sends the same two fields, the operation byte followed by the commander
        // GUID as a long, with no per-type branching.
        s.PushSendBuffer(mOpType);
        s.PushSendBuffer(mCommnaderGUID);
	}
}
