//益智
public class EndlessAward
{
    /// <summary>
    /// Holds exactly three award IDs; Clear, CopyTo and PopRecvBuffer all walk the array in index
    /// order.
    /// </summary>
    public int[] mAwardIDs = new int[3];

    public void Clear()
    {
        for (int i = 0; i < mAwardIDs.Length; i++)
        {
            mAwardIDs[i] = 0;
        }
    }

    public void CopyTo(EndlessAward arg)
    {
        for (int i = 0; i < mAwardIDs.Length; i++)
        {
            arg.mAwardIDs[i] = this.mAwardIDs[i];
        }
    }

    public void PopRecvBuffer(Session s)
    {
        for (int i = 0; i < mAwardIDs.Length; i++)
        {
            s.PopRecvBuffer(out mAwardIDs[i]);
        }
    }
}

//益智存档
public class EndlessArchive
{
    public uint muMainShip;
    public ArenaStruct mSimpleArenaData = new ArenaStruct();
    public EndlessAward mAward = new EndlessAward();

    public void Clear()
    {
        mSimpleArenaData.Clear();
        mAward.Clear();
        muMainShip = 0;
    }

    public void CopyTo(EndlessArchive arg)
    {
        mSimpleArenaData.CopyTo(arg.mSimpleArenaData);
        mAward.CopyTo(arg.mAward);
        arg.muMainShip = this.muMainShip;
    }

    /// <summary>
    /// Stream order is main ship ID, arena data, then the three award IDs; the reads must keep this
    /// order.
    /// </summary>
    public void PopRecvBuffer(Session s)
    {
        s.PopRecvBuffer(out muMainShip);
        mSimpleArenaData.ReadData(s);
        mAward.PopRecvBuffer(s);
    }
}

//pvp副本公共参数
public class PvpFubenCommonArgStruct
{
    /// <summary>
    /// Every instance carries exactly eight integer parameters, and PopRecvBuffer always consumes
    /// eight values.
    /// </summary>
    public const int PVPFUBEN_COMMONARG_MAXNUM = 8;
    public int[] miParams = new int[PVPFUBEN_COMMONARG_MAXNUM];

    public void Clear()
    {
        for( int i = 0 ; i < PVPFUBEN_COMMONARG_MAXNUM; ++i)
            miParams[i] = 0;
    }

    public void CopyTo(PvpFubenCommonArgStruct arg)
    {
        for(int i = 0 ; i < PVPFUBEN_COMMONARG_MAXNUM; ++i)
            arg.miParams[i] = this.miParams[i];
    }

    public void PopRecvBuffer(Session s)
    {
        for (int i = 0; i < PVPFUBEN_COMMONARG_MAXNUM; ++i)
            s.PopRecvBuffer(out miParams[i]);
    }
}

//pvp副本档案
public class PvpFubenArchive
{
    public uint muMainShip;
    public ArenaStruct mArena = new ArenaStruct();
    public PvpFubenCommonArgStruct mArg = new PvpFubenCommonArgStruct();

    public void Clear()
    {
        muMainShip = 0;
        mArena.Clear();
        mArg.Clear();
    }

    public void CopyTo(PvpFubenArchive arg)
    {
        arg.muMainShip = this.muMainShip;
        this.mArena.CopyTo(arg.mArena);
        this.mArg.CopyTo(arg.mArg);
    }

    /// <summary>
    /// Stream order is main ship ID, arena data, then the eight parameters.
    /// </summary>
    public void PopRecvBuffer(Session s)
    {
        s.PopRecvBuffer(out muMainShip);
        mArena.ReadData(s);
        mArg.PopRecvBuffer(s);
    }
}

//防御副本排行榜
public class PvpFubenDefendRankInfo
{
    public uint muCostTime;//耗时
    public uint muGuid;
    /// <summary>
    /// This is a packed value. The low 16 bits are read by GetDayTime, bits 16 to 23 by GetStep,
    /// and the top byte by IsGetAward. For example, 0x01030005 gives day time 5, step 3 and award
    /// taken.
    /// </summary>
    public uint muParam;
    public string mstrName;

    public PvpFubenDefendRankInfo()
    {
    }

    public int GetDayTime()
    {
        return (int)muParam & 65535;
    }

    public bool IsGetAward()
    {
        // Any set bit in the top byte counts as true, not only bit 24.
        return (muParam & (0xff << 24)) != 0;
    }

    public void SetGetAward(bool lbFlag)
    {
        // The top byte is cleared first. Setting false turns 0x01030005 into 0x00030005, and
        // setting true leaves only bit 24 set in that byte.
        muParam &= (0x00ffffff);
        if (lbFlag)
        {
            muParam |= (1 << 24); 
        }
    }

    public int GetStep()
    {
        uint lstep = muParam;
        return (int)(lstep >> 16) & 0xff;
    }

    public void Clear()
    {
        muCostTime = 0;
        muGuid = 0;
        muParam = 0;
        mstrName = string.Empty;
    }

    public void CopyTo(PvpFubenDefendRankInfo arg)
    {
        arg.muCostTime = this.muCostTime;
        arg.muGuid = this.muGuid;
        arg.muParam = this.muParam;
        arg.mstrName = this.mstrName;
    }

    /// <summary>
    /// Reads cost time, ID, packed param and name, in that order.
    /// </summary>
    public void PopRecvBuffer(Session s)
    {
        s.PopRecvBuffer(out muCostTime); 
        s.PopRecvBuffer(out muGuid);
        s.PopRecvBuffer(out muParam);
        s.PopRecvBuffer(out mstrName);
    }
}
