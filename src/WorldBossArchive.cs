/*
 * World boss ranking data: per-player detail entries, a score update, and the player's own rank.
 * Each class pairs Clear and CopyTo with a PopRecvBuffer that reads its fields from a Session in
 * declaration order.
 */
using System;

public class WorldBossDetailInfo
{
    public UInt32 muPlayerID;
    public Int64 muScore;
    public int miRank;
    public UInt16 muLv;
    public string mstrName;

    /// <summary>
    /// Fields keep their defaults until Clear or PopRecvBuffer runs, so a new instance has a null
    /// name and rank 0.
    /// </summary>
    public WorldBossDetailInfo()
    {
    }

    public void Clear()
    {
        muPlayerID = 0;
        muScore = 0;
        // Rank resets to -1 rather than 0.
        miRank = -1;
        muLv = 0;
        mstrName = String.Empty;
    }

    public void CopyTo( WorldBossDetailInfo arg )
    {
        arg.muPlayerID = muPlayerID;
        arg.muScore = muScore;
        arg.miRank = miRank;
        arg.muLv = muLv;
        arg.mstrName = mstrName;
    }

    public void PopRecvBuffer( Session s )
    {
        s.PopRecvBuffer( out muPlayerID );
        s.PopRecvBuffer( out muScore );
        s.PopRecvBuffer( out miRank );
        s.PopRecvBuffer( out muLv );
        s.PopRecvBuffer( out mstrName );
    }
}

public class WorldBossUpdateScore
{
    public byte mbyCount;
    public Int64 muScore;
    public UInt32 muOverTime;

    public WorldBossUpdateScore()
    {
    }

    public void Clear()
    {
        mbyCount = 0;
        muScore = 0;
        muOverTime = 0;
    }

    public void CopyTo( WorldBossUpdateScore arg )
    {
        arg.mbyCount = mbyCount;
        arg.muScore = muScore;
        arg.muOverTime = muOverTime;
    }

    public void PopRecvBuffer( Session s )
    {
        // The read order is count, score, then over time, and it must match the sender's order.
        s.PopRecvBuffer( out mbyCount );
        s.PopRecvBuffer( out muScore );
        s.PopRecvBuffer( out muOverTime );
    }
}

public class WorldBossSelfRank
{
    public UInt32 muRank;
    public UInt32 muOverTime;
    public byte mbyAwardIdx;

    public WorldBossSelfRank()
    {
    }

    public void Clear()
    {
        muRank = 0;
        muOverTime = 0;
        mbyAwardIdx = 0;
    }

    public void CopyTo( WorldBossSelfRank arg )
    {
        arg.muRank = muRank;
        arg.muOverTime = muOverTime;
        arg.mbyAwardIdx = mbyAwardIdx;
    }

    public void PopRecvBuffer( Session s )
    {
        // The read order is rank, over time, then award index, and it must match the sender's
        // order.
        s.PopRecvBuffer( out muRank );
        s.PopRecvBuffer( out muOverTime );
        s.PopRecvBuffer( out mbyAwardIdx );
    }
}
