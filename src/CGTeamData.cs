/*
 * Builds a formation update carrying the operation type, flagship position, flagship GUID and one
 * troop type per fighting slot, written in that order.
 */
using System;
/// <summary>
/// 旗舰和编队的数据
/// </summary>
public class CGTeamData : Message
{
    //多类型的定义
    public enum TeamDataOpType
    {
        OP_Pve = 0,             //pve关卡的
        OP_Capture = 1,         //霸占战
        OP_Arena=2,             //竞技场
        OP_WorldCup=3,          //世界杯
    };

    public CGTeamData() : base((short)MsgDef.CGTeamData)
    {
    }

    private byte mOpType;
    private byte mMainShipPos;
    private GUID mMainShipGUID = new GUID();
    /// <summary>
    /// Fixed at PlayerTeamData.MAX_PLAYER_FIGHTING_NUM entries, and ToBuffer writes every entry.
    /// The slot count on the wire therefore follows that constant.
    /// </summary>
    private uint[] mTroops = new uint[PlayerTeamData.MAX_PLAYER_FIGHTING_NUM];

    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(mOpType);
        s.PushSendBuffer(mMainShipPos);
        s.PushSendBuffer(mMainShipGUID.Value);

        foreach (uint iTroopType in mTroops)
        {
           s.PushSendBuffer(iTroopType);
        }
    }
    public byte OpType
    {
        set
        {
            mOpType = value;
        }
    }
    public GUID MainShipGUID
    {
        get
        {
            return mMainShipGUID;
        }
        set
        {
            // Copies the Value into the existing GUID object rather than keeping the caller's
            // instance.
            mMainShipGUID.Value = value.Value;
        }
    }
    public byte MainShipPos
    {
        get
        {
            return mMainShipPos;
        }
        set
        {
            mMainShipPos = value;
        }
    }

    public uint[] Troops
    {
        get
        {
            return this.mTroops;
        }
        set
        {
            // Copies into the fixed array. A shorter source leaves the remaining slots unchanged,
            // and a longer one makes CopyTo throw.
            value.CopyTo(mTroops, 0);
        }
    }
}
