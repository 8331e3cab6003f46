/*
 * Plain data records, each filled from a Session receive buffer by calling PopRecvBuffer once per
 * field in a fixed order. The read order must therefore match the sender's layout exactly. Clear
 * resets fields, and CopyTo writes values into an existing instance rather than creating one. Some
 * records pack flags as bits in 32-bit words, and some sum their numbers into a check value.
 * Others hold lists or fixed arrays whose sizes the copy and read loops depend on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps a current and a previous player ID, score and name side by side, plus step, award flag and
/// timing fields.
/// </summary>
public class AllianceFubenArchive
{
	public UInt32 muAllinaceID;
	public UInt32 muOverTime;
	public UInt32 muMonsterPoolID;
	public UInt32 muMonsterHp;
	public byte muStep;
	public UInt32 muCurPlayerID;
	public UInt32 muCurScore;
	public string mstrCurPlayerName;
	public UInt32 muPreOverTime;
	public UInt32 muPrePlayerID;
	public UInt32 muPreScore;
	public string mstrPrePlayerName;
	public byte mbyAwardFlag;
	
	public AllianceFubenArchive()
	{
	}
	
    public void Clear()
    {
		muAllinaceID = 0;	
		muOverTime = 0;	
		muMonsterPoolID = 0;	
		muMonsterHp = 0;	
		muStep = 0;		
		muCurPlayerID = 0;		
		muCurScore = 0;			
		mstrCurPlayerName = string.Empty;
		muPreOverTime = 0;			
		muPrePlayerID = 0;			
		muPreScore = 0;				
		mstrPrePlayerName = string.Empty;
		mbyAwardFlag = 0;
    }

    public void CopyTo(AllianceFubenArchive arg)
    {
		arg.muAllinaceID = muAllinaceID;
		arg.muOverTime = muOverTime;
		arg.muMonsterPoolID = muMonsterPoolID;
		arg.muMonsterHp = muMonsterHp;
		arg.muStep = muStep;
		arg.muCurPlayerID = muCurPlayerID;
		arg.muCurScore = muCurScore;
		arg.mstrCurPlayerName = mstrCurPlayerName;
		arg.muPreOverTime = muPreOverTime;
		arg.muPrePlayerID = muPrePlayerID;
		arg.muPreScore = muPreScore;
		arg.mstrPrePlayerName = mstrPrePlayerName;
		arg.mbyAwardFlag = mbyAwardFlag;
    }

    /// <summary>
    /// Fields are read in declaration order, and muStep and mbyAwardFlag are single bytes, so
    /// moving any line shifts every later field.
    /// </summary>
    public void PopRecvBuffer(Session s)
    {
        s.PopRecvBuffer(out muAllinaceID);
        s.PopRecvBuffer(out muOverTime);
        s.PopRecvBuffer(out muMonsterPoolID);
        s.PopRecvBuffer(out muMonsterHp);
        s.PopRecvBuffer(out muStep);
        s.PopRecvBuffer(out muCurPlayerID);
        s.PopRecvBuffer(out muCurScore);
        s.PopRecvBuffer(out mstrCurPlayerName);
		s.PopRecvBuffer(out muPreOverTime);
        s.PopRecvBuffer(out muPrePlayerID);
        s.PopRecvBuffer(out muPreScore);
        s.PopRecvBuffer(out mstrPrePlayerName);
        s.PopRecvBuffer(out mbyAwardFlag);

    }
}

public class AllianceFubenAwardPlayerInfo
{
	public UInt32 m_uOverTime;
	public UInt32 m_uPlayerID;
	public byte m_byAwardFlag;
	
	public AllianceFubenAwardPlayerInfo()
	{
	}
	
    public void Clear()
    {
		// Zeroes both the time and the player ID in one chained assignment.
		m_uOverTime = m_uPlayerID = 0;	
		m_byAwardFlag = 0;
    }

    public void CopyTo(AllianceFubenAwardPlayerInfo arg)
    {
		arg.m_uOverTime = m_uOverTime;
		arg.m_uPlayerID = m_uPlayerID;
		arg.m_byAwardFlag = m_byAwardFlag;
    }

    public void PopRecvBuffer(Session s)
    {
        s.PopRecvBuffer(out m_uOverTime);
        s.PopRecvBuffer(out m_uPlayerID);
        s.PopRecvBuffer(out m_byAwardFlag);
    }
}

public class PlayerAllianceFubenArchive
{
	const int MAX_AWARD_NUM = 3;
	
	public UInt32 muOverTime;
	public UInt32 muAllianceID;
	public UInt32 muMonsterPoolID;
	public UInt32 muMonsterHp;
	public byte mbyStep;
	public UInt32 muScore;
	/// <summary>
	/// Always three entries from the initializer, which CopyTo and PopRecvBuffer rely on when they
	/// index the target.
	/// </summary>
	public UInt32[] mAwardIds = new UInt32[MAX_AWARD_NUM];
	
	public PlayerAllianceFubenArchive()
	{
	}
	
    public void Clear()
    {
		muOverTime = 0;
		muAllianceID = 0;	
		muMonsterPoolID = 0;	
		muMonsterHp = 0;	
		mbyStep = 0;	
		muScore = 0;
		for ( int i = 0; i < MAX_AWARD_NUM; i++)
		{
			mAwardIds[i] = 0;
		}
    }

    public void CopyTo(PlayerAllianceFubenArchive arg)
    {
		arg.muOverTime = muOverTime;		
		arg.muAllianceID = muAllianceID;
		arg.muMonsterPoolID = muMonsterPoolID;
		arg.muMonsterHp = muMonsterHp;
		arg.mbyStep = mbyStep;
		arg.muScore = muScore;
		for ( int i = 0; i < MAX_AWARD_NUM; i++)
		{
			arg.mAwardIds[i] = mAwardIds[i];
		}
    }

    public void PopRecvBuffer(Session s)
    {
        s.PopRecvBuffer(out muOverTime);
        s.PopRecvBuffer(out muAllianceID);
        s.PopRecvBuffer(out muMonsterPoolID);
        s.PopRecvBuffer(out muMonsterHp);
        s.PopRecvBuffer(out mbyStep);
        s.PopRecvBuffer(out muScore);
        // Exactly three award IDs follow the score in the stream.
        for ( int i = 0; i < MAX_AWARD_NUM; i++)
		{
        	s.PopRecvBuffer(out mAwardIds[i]);
		}
    }
}

public class GemTabValue
{
	public UInt32 mGemID;
	public int mCount;
	
	public GemTabValue()
	{
	}
}

public class GemAttrValue
{
	public int mAttrID;	
	public UInt32 mValue;
	
	public GemAttrValue()
	{
	}
	
	public void CopyTo(GemAttrValue ra)
	{
		ra.mAttrID = mAttrID;
		ra.mValue = mValue;
	}
	
	public void Clear()
	{
		mAttrID = 0;
		mValue = 0;
	}
}

public class AchievementArchive
{
	/// <summary>
	/// Ten words of 32 bits give flag positions 0 to 319 in each array.
	/// </summary>
	public const int ARCHIVE_NUM = 10;
	
	public UInt32[] mAchievement = new UInt32[ARCHIVE_NUM];
	public UInt32[] mAchievementAward = new UInt32[ARCHIVE_NUM];
	
	public AchievementArchive()
	{
	}
	
	public void Clear()
	{
		Array.Clear(mAchievement, 0, ARCHIVE_NUM);
		Array.Clear(mAchievementAward, 0, ARCHIVE_NUM);
	}
	
	public void CopyTo( AchievementArchive arg)
	{
		mAchievement.CopyTo( arg.mAchievement,0);
		mAchievementAward.CopyTo( arg.mAchievementAward,0);
	}
	
	/// <summary>
	/// All ten achievement words come first, then all ten award words.
	/// </summary>
	public void Read(Session s)
	{
		for (int i=0;i<ARCHIVE_NUM;i++)
		{
			s.PopRecvBuffer( out mAchievement[i]);
		}
		for( int i=0;i<ARCHIVE_NUM;i++)
		{
			s.PopRecvBuffer( out mAchievementAward[i]);
		}
	}
	
	/// <summary>
	/// Reads word nPos/32, bit nPos%32, so position 70 reads word 2, bit 6. Positions from 320 up
	/// return false.
	/// </summary>
	public bool IsFinish( int nPos)
	{
		int nArchive = (int)nPos/32;
		if ( nArchive < 0 || nArchive >= ARCHIVE_NUM)
		{
			return false;
		}
		
		UInt32 nValue = mAchievement[nArchive];
		nValue = (UInt32)nValue >> ( nPos%32);
		UInt32 nValue2 = nValue&0x00000001;
		
		return (nValue2 == 1);
	}
	
	/// <summary>
	/// Only sets the bit. No method here clears a single flag; only Clear zeroes whole arrays.
	/// </summary>
	public void SetFinish( int nPos)
	{
		int nArchive = (int)nPos/32;
		if ( nArchive < 0 || nArchive >= ARCHIVE_NUM)
		{
			return;
		}
		UInt32 nValue = mAchievement[nArchive];
		UInt32 nValue2 = 1;
		nValue2 = (UInt32)nValue2 <<(nPos%32);
		nValue |= nValue2;
		mAchievement[nArchive] = nValue;
	}
	
	/// <summary>
	/// Same layout as IsFinish, read from the award array.
	/// </summary>
	public bool IsAward(int nPos) { 
		int nArchive = (int)nPos/32;
		if ( nArchive < 0 || nArchive >= ARCHIVE_NUM)
		{
			return false;
		}
		
		UInt32 nValue = mAchievementAward[nArchive];
		nValue = (UInt32)nValue >> ( nPos%32);
		UInt32 nValue2 = nValue&0x00000001;
		
		return (nValue2 == 1);
	}
	
	/// <summary>
	/// Same as SetFinish, applied to the award array.
	/// </summary>
	public void SetAward(int nPos) { 
		int nArchive = (int)nPos/32;
		if ( nArchive < 0 || nArchive >= ARCHIVE_NUM)
		{
			return;
		}
		UInt32 nValue = mAchievementAward[nArchive];
		UInt32 nValue2 = 1;
		nValue2 = (UInt32)nValue2 <<(nPos%32);
		nValue |= nValue2;
		mAchievementAward[nArchive] = nValue;
	}
}

/// <summary>
/// Pairs an ID with a name; Read takes the ID first, then the name.
/// </summary>
public class AchievementBase
{
	UInt32 mGUID;
	String mszName;
	
	public AchievementBase()
	{
	}
	
	void Clear()
	{
		mGUID = 0;
		mszName = String.Empty;
	}
	
	public void CopyTo(AchievementBase rData)
	{
		rData.mGUID = mGUID;
		rData.mszName = mszName;
	}
	
	public UInt32 PlayerGUID{
		get{return this.mGUID;}
		set{this.mGUID = value;}
	}
	
	public String PlayerName{
		get{return this.mszName;}
		set{this.mszName = value;}
	}
		
	public void Read(Session s)
	{
		s.PopRecvBuffer( out mGUID);
		s.PopRecvBuffer( out mszName);
	}
}

public class ServerAchievement
{
	public int mAchievementID;
	
	public List<AchievementBase> mBaseList = new List<AchievementBase>();
	
	public ServerAchievement()
	{
	}
	
	/// <summary>
	/// Overwrites entries of rData's list at matching indices without adding any. rData needs at
	/// least as many entries as this list, or the indexer throws.
	/// </summary>
	public void CopyTo( ServerAchievement rData)
	{
		rData.mAchievementID = mAchievementID;
		for (int i=0;i<this.mBaseList.Count;i++)
		{
			this.mBaseList[i].CopyTo( rData.mBaseList[i]);
		}
	}
	
	/// <summary>
	/// The entry count is one byte, so there are at most 255 entries. New entries are appended
	/// without clearing, so reading twice keeps both sets.
	/// </summary>
	public void Read(Session s)
	{
		s.PopRecvBuffer( out this.mAchievementID);
		byte byCount = 0;
		s.PopRecvBuffer( out byCount);
		for (int i=0;i<(int)byCount;i++)
		{
			AchievementBase vBase = new AchievementBase();
			vBase.Read( s);
			mBaseList.Add( vBase);
		}
	}
}

public class TroopStrengthenArchive
{
	public UInt32 m_nTroopID;
	/// <summary>
	/// Four levels, read after the ID. GetTroopStrengthenLv throws for indexes outside 0 to 3.
	/// </summary>
	public UInt16[] m_uStrengthenLv = new UInt16[4];
	
	public TroopStrengthenArchive()
	{
	}
	
	public UInt16 GetTroopStrengthenLv(int nIdx)
	{
		return m_uStrengthenLv[nIdx];
	}
	
	public void SetTroopTopID(UInt32 uTroopType)
	{
		m_nTroopID = uTroopType;
	}
	
	public UInt32 GetTroopTopID()
	{
		return m_nTroopID;
	}
	
	/// <summary>
	/// Resets only the ID; the four levels keep their values.
	/// </summary>
	public void Clear()
	{
		m_nTroopID = 0;
	}
	
	public void Read( Session s)
	{
		s.PopRecvBuffer( out m_nTroopID);
		for( int i=0;i<4;i++)
		{
			s.PopRecvBuffer( out m_uStrengthenLv[i]);
		}
	}
}

public class TroopStrengthenDataEx
{
	public UInt16[] m_uStrengthenLv = new UInt16[4];
	
	public TroopStrengthenDataEx()
	{
	}
	
	public void Clean()
	{
		Array.Clear( m_uStrengthenLv, 0, m_uStrengthenLv.Length);
	}
	
	public void Read(Session s)
	{
		for (int i=0;i<4;i++)
		{
			s.PopRecvBuffer( out m_uStrengthenLv[i]);
		}
	}
	
	/// <summary>
	/// Plain sum of the four levels: 1, 2, 3 and 4 give 10, and any reordering of the same levels
	/// gives the same result.
	/// </summary>
	public UInt32 GetCrc()
	{
		UInt32 uCrc = 0;
		for ( int i=0;i<4;i++)
		{
			uCrc += m_uStrengthenLv[i];
		}
		return uCrc;
	}
	
	public void CopyTo( TroopStrengthenDataEx pData)
	{
		m_uStrengthenLv.CopyTo( pData.m_uStrengthenLv, 0);
	}
}

public class TroopStrengthenData
{
	/// <summary>
	/// Eight groups of four levels. The constructor's Clean call fills each slot, so later methods
	/// index them without null checks.
	/// </summary>
	public TroopStrengthenDataEx[] mStrengthenData = new TroopStrengthenDataEx[8];
	
	public TroopStrengthenData()
	{
		Clean();
	}
	
	/// <summary>
	/// The first call allocates empty groups; later calls zero the existing groups in place.
	/// </summary>
	public void Clean()
	{
		for ( int i=0;i<mStrengthenData.Length;i++)
		{
			if ( mStrengthenData[i] == null)
			{
				mStrengthenData[i] = new TroopStrengthenDataEx();	
			}
			else
			{
				mStrengthenData[i].Clean();
			}
		}
	}
	
	/// <summary>
	/// Copies level values into rdata's existing groups rather than sharing group objects.
	/// </summary>
	public void CopyTo( TroopStrengthenData rdata)
	{
		for ( int i=0;i<mStrengthenData.Length;i++)
		{
			this.mStrengthenData[i].m_uStrengthenLv.CopyTo( rdata.mStrengthenData[i].m_uStrengthenLv,0);	
		}
	}
	
	public void Read( Session s)
	{
		for( int i=0;i<mStrengthenData.Length;i++)
		{
			mStrengthenData[i].Read( s);
		}
	}
	
	/// <summary>
	/// Sum of all 32 levels across the eight groups.
	/// </summary>
	public UInt32 GetCrc()
	{
		UInt32 uCrc = 0;
		for ( int i=0;i<mStrengthenData.Length;i++)
		{
			uCrc += mStrengthenData[i].GetCrc();
		}
		return uCrc;
	}
	
	public TroopStrengthenDataEx GetTopLvData(int nIdx)
	{
		return mStrengthenData[nIdx];
	}
}

//排行榜上每一行对应的条目状态。
public class CommonTopListItem
{
	public UInt32 mGUID;
	public string mszName = string.Empty;
	public Int16 mRank;
	public UInt32 mValue;
	public byte mLevel;
	
	public CommonTopListItem()
	{
	}
	
	public void Clear()
	{
		mGUID = 0;
		mszName = String.Empty;
		mRank = 0;
		mValue = 0;
		mLevel = 0;
	}
	
	public void CopyTo( CommonTopListItem arg)
	{
		arg.mGUID = this.mGUID;
		arg.mszName = this.mszName;
		arg.mRank = this.mRank;
		arg.mValue = this.mValue;
		arg.mLevel = this.mLevel;
	}
	
	/// <summary>
	/// Reads the level before the rank, which differs from declaration order, and reads the name
	/// through a different Session method than the other records use.
	/// </summary>
	public void Read( Session s)
	{
		s.PopRecvBuffer( out mGUID);
		s.PopRecvBuffUTF8_Len8( out mszName);
		s.PopRecvBuffer( out mLevel);
		s.PopRecvBuffer( out mRank);
		s.PopRecvBuffer( out mValue);
	}
	
	/// <summary>
	/// Adding the signed rank makes the sum a long, which the cast turns back into UInt32. GUID
	/// 100, rank 3, level 5 and value 1000 give 1108.
	/// </summary>
	public UInt32 GetCRC()
	{
		return (UInt32)(mGUID + mRank + mLevel + mValue);
	}
}
