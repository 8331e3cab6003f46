/*
 * Builds a battle request. A fixed header of logic type, deploy id, client time and team-dirty
 * flag comes first. The flagship GUID, ship index and full team array follow only when the flag is
 * set. A tail chosen by the logic type comes last, and its fields live in the public BattleStarRs
 * and ArenaBattle holders that callers fill in place.
 */
using System.Collections.Generic;

public class BattleStarRs
{
    /// <summary>
    /// Both default to 0xFFFFFFFF and are sent as that unless assigned.
    /// </summary>
    public uint mStarID = 0xFFFFFFFF;
    public uint mTargetGUID = 0xFFFFFFFF;	
}

public class ArenaBattle
{
    public short    mRank;
    public GUID     mGuid = new GUID();
}

public class CSReqBattle : Message
{

    public CSReqBattle() : base((short)MsgDef.ReqBattle) {}

    private BattleLogicType     mLogicType;
    private uint                mDeployID;
    private byte                mMineOpType;
    private byte                mTeamDirty;
    private byte                mShipIndex;
    private uint                mClientTime;
    private byte                mWorldCupBatType;
    private byte                mParam;
    private uint                mMiningID;
    private GUID                mShipGUID = new GUID();
    /// <summary>
    /// Sized by BattleBody.MAX_PLAYER_FIGHTING_NUM. When the team is sent, every slot is written,
    /// empty or not.
    /// </summary>
    private uint []             mTeam = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM];
    public  BattleStarRs        mStarRs = new BattleStarRs();
    public  ArenaBattle         mArenaBt = new ArenaBattle();


    public override void ToBuffer(Session s)
    {
        // The logic type enum is narrowed to a byte for the header.
        s.PushSendBuffer((byte)mLogicType);
        s.PushSendBuffer(mDeployID);
        s.PushSendBuffer(mClientTime);
        s.PushSendBuffer(mTeamDirty);
        // The flag decides whether the team block follows. When it is clear, nothing but the flag
        // byte is spent on the team.
        if (TeamDirty == true)
        {
            s.PushSendBuffer(mShipGUID.Value);

            s.PushSendBuffer(mShipIndex);

            for (int i = 0; i < mTeam.Length; ++i)
            {
                s.PushSendBuffer(mTeam[i]);
            }
        }
        // Types with no fields in their case, and any value without a case, add nothing. For
        // example, BT_ARENA adds the short rank and then the opponent GUID.
        switch(mLogicType)
        {
            case BattleLogicType.BT_COMMON:
                break;
            case BattleLogicType.BT_STARRS:
                s.PushSendBuffer(mStarRs.mStarID);
                s.PushSendBuffer(mStarRs.mTargetGUID);
                break;
            case BattleLogicType.BT_NAVIGATE:
            case BattleLogicType.BT_WORLDBOSS:
            case BattleLogicType.BT_ENDLESS:
            case BattleLogicType.BT_PVPDEFEND:
            case BattleLogicType.BT_ALLIANCE_FUBEN:
            case BattleLogicType.BT_WORLDCUP_SIMULATE:
                break;
            case BattleLogicType.BT_ARENA:
            case BattleLogicType.BT_LEARNFROM:
                s.PushSendBuffer(mArenaBt.mRank);
                s.PushSendBuffer(mArenaBt.mGuid.Value);
                break;
            case BattleLogicType.BT_STAR_CAPTURE:
                s.PushSendBuffer(mMineOpType);
                s.PushSendBuffer(mMiningID);
                break;
            case BattleLogicType.BT_ALLIANCE:
                // BT_ALLIANCE reuses mStarRs.mTargetGUID, which AllianceBattleLeaderGUID sets.
                s.PushSendBuffer(mStarRs.mTargetGUID);
                break;
            case BattleLogicType.BT_LOGCI_WORLDCUP:
                s.PushSendBuffer(mStarRs.mTargetGUID);
                s.PushSendBuffer(mWorldCupBatType);
                break;
            case BattleLogicType.BT_LOGIC_ALLIANCEPVE:
                s.PushSendBuffer(mParam);
                break;
        }
   }

    public BattleLogicType LogicType
    {
        get { return mLogicType; }
        set { mLogicType = value; }
    }

    public uint Deploy
    {
        get { return mDeployID; }
        set { mDeployID = value; }
    }

    public bool TeamDirty
    {
        get
        {
            // Any nonzero stored byte reads as true, while the setter only ever stores 1 or 0.
            return mTeamDirty > 0;
        }
        set
        {
            if (true == value)
                mTeamDirty = 1;
            else
                mTeamDirty = 0;
        }
    }

    public long GUID
    {
        get { return mShipGUID.Value; }
        // Replaces the GUID object with a new one instead of updating the old one.
        set { mShipGUID = new GUID(value); }
    }

    public int ShipIndex
    {
        get { return mShipIndex; }
        // The cast keeps only the low 8 bits, so 300 becomes 44 and -1 becomes 255.
        set { mShipIndex = (byte)value; }
    }

    public byte MineOpType
    {
        get { return mMineOpType; }
        set { mMineOpType = value; }
    }

    public uint MiningID
    {
        get { return mMiningID; }
        set { mMiningID = value; }
    }
    public byte WorldCupBatType
    {
        get { return mWorldCupBatType; }
        set { mWorldCupBatType = value; }
    }
    public uint[] Team
    {
        get { return mTeam; }
        // Copies into the fixed array. A longer source makes CopyTo throw, and a shorter one
        // leaves the later slots as they were.
        set { value.CopyTo(mTeam, 0); }
    }

    public uint ClientTime
    {
        get { return mClientTime; }
        set { mClientTime = value; }
    }

    public uint AllianceBattleStarID
    {
        // Writes the same field as Deploy, so whichever is set last is what the header carries.
        set { mDeployID = value; }
    }

    public uint AllianceBattleLeaderGUID
    {
        set { mStarRs.mTargetGUID = value; }
    }
    public byte Param
    {
        set { mParam = value; }
    }
}
