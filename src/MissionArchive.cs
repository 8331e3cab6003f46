/*
 * Mission progress, arena ranking entries and a read-only time span. MissionArchive holds an id, a
 * finish flag and three parameters. ArenaStruct adds PVP battle data to the simple arena entry and
 * reads both from a Session, base fields first. TimeSeg gets its bounds only through its
 * constructor.
 */
using System.Collections.Generic;
using System;
using System.Security.Cryptography;

public class TimeSeg
{
    private uint mFrom;

    private uint mTo;

    public TimeSeg( UInt32 beg, UInt32 end )
    {
        mFrom = beg;
        mTo = end;
    }

    /// <summary>
    /// Leaves both bounds at 0.
    /// </summary>
    public TimeSeg()
    {
    }

    /// <summary>
    /// 开始的时间
    /// </summary>
    public uint TimeFrom
    {
        get { return mFrom; }
    }

    /// <summary>
    /// 结束的时间
    /// </summary>
    public uint TimeTo
    {
        get { return mTo; }
    }
}

public class MissionArchive
{
    public const int MISSION_PRAM_NUM = 3;

    public UInt16 m_uMissionID;
    /// <summary>
    /// 是否完成
    /// </summary>
    public SByte m_Finish;
    public UInt32[] m_Pram = new UInt32[MISSION_PRAM_NUM];

    public MissionArchive()
    {
        Clear();
    }

    // 消除数据
    public void Clear()
    {
        m_uMissionID = 0;
        m_Finish = 0;

        for ( int i = 0; i < MISSION_PRAM_NUM; ++i )
        {
            m_Pram[i] = 0;
        }
    }

    // 拷贝数据
    public void Copy( MissionArchive archive )
    {
        m_uMissionID = archive.m_uMissionID;
        m_Finish = archive.m_Finish;

        for ( int i = 0; i < MISSION_PRAM_NUM; ++i )
        {
            m_Pram[i] = archive.m_Pram[i];
        }
    }

    // 设置第X个数据的值
    public void SetPram( int nIndex, uint value )
    {
        // There is no bounds check: an index outside 0 to MISSION_PRAM_NUM - 1 throws
        // IndexOutOfRangeException.
        m_Pram[nIndex] = value;
    }
}

public class SimpleArenaStruct
{
    // 数据
    public uint mGUID;
    public string mszName = string.Empty;
    public Int16 mRank;
    public UInt32 mBattleValue;
    public byte mLevel;

    public SimpleArenaStruct() { }

    public void Clear()
    {
        mGUID = 0;
        mszName = string.Empty;
        mRank = 0;
        mBattleValue = 0;
        mLevel = 0;
    }

    public void CopyTo( SimpleArenaStruct arg )
    {
        arg.mGUID = mGUID;
        arg.mszName = mszName;
        arg.mRank = mRank;
        arg.mBattleValue = mBattleValue;
        arg.mLevel = mLevel;
    }

    /// <summary>
    /// The read order is id, name, battle value, level, then rank, which is not the order the
    /// fields are declared in, so it has to follow the sender and not the class layout.
    /// </summary>
    public void Read( Session s )
    {
        s.PopRecvBuffer( out mGUID );
        s.PopRecvBuffer( out mszName );
        s.PopRecvBuffer( out mBattleValue );
        s.PopRecvBuffer( out mLevel );
        s.PopRecvBuffer( out mRank );
    }
}

public class ArenaStruct : SimpleArenaStruct
{
    public PvpBattleMemory mPvpBattleData = new PvpBattleMemory();

    public ArenaStruct() { }

    public void ClearData()
    {
        Clear();
        mPvpBattleData.Clear();
    }

    /// <summary>
    /// An overload, not an override. When the argument's static type is ArenaStruct this version is
    /// chosen and the PVP data is copied too; through a SimpleArenaStruct reference the base CopyTo
    /// runs instead.
    /// </summary>
    public void CopyTo( ArenaStruct data )
    {
        data.mGUID = this.mGUID;
        data.mszName = mszName;
        data.mRank = mRank;
        data.mBattleValue = mBattleValue;
        data.mLevel = mLevel;
        mPvpBattleData.CopyTo( data.mPvpBattleData );
    }

    public void ReadData( Session s )
    {
        // The base fields must be read before the PVP data, because the buffer is consumed in
        // order.
        Read( s );
        mPvpBattleData.Read( s );
    }
}
