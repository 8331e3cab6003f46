/// <summary>
/// Sends a commander operation as a type byte, a GUID and one parameter byte. All three are written
/// whatever PlayType is chosen.
/// </summary>
public class CSCommanderPlay:Message
{
    public enum PlayType
    {
        Play_ResetBattleEye = 0,    //重置之眼开关
        Play_ResetSkill = 1,        //重铸技能开关
        Play_UpGrade = 2,           //升阶特化
        Play_Eye_LvUp = 3,          //战斗之眼升级
        Play_Compose = 4,           //演算合成
        Play_GrowLvUp = 5,           //主舰领袖升级
    };

    /// <summary>
    /// Holds the byte form of a PlayType value, which is written without any check.
    /// </summary>
    private byte mOpType;
    private long mGUID;
    /// <summary>
    /// Always written, and 0 unless Param is set.
    /// </summary>
    private byte mParam;

    public long GUID
    {
        set { mGUID = value; }
    }	

    public byte OpType
    {
        set { mOpType = value; }
    }

    public byte Param
    {
        set { mParam = value; }
    }
    

	public CSCommanderPlay():base((short)MsgDef.CSReqCommanderPlay)
		{}

	public override void ToBuffer (Session s)
	{
        s.PushSendBuffer(mOpType);
        s.PushSendBuffer(mGUID);
        s.PushSendBuffer(mParam);
	}




}
