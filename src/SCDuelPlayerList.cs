/*
 * Decodes the server's arena challenge reply and publishes it to the arena screen. FromBuffer
 * reads, in a fixed order, four count-prefixed challenger lists, then a count-prefixed top list,
 * then the player's own entry, and every entry has the same field layout. ProcessMessage checks
 * the session, hands the lists and the player's own entry to ArenaOpeate, builds the challenger
 * list, refreshes the arena UI and closes the wait indicator.
 */
using System.Collections.Generic;
using UnityEngine;

public class SCDuelPlayerList : Message
{
	#region field define

	byte mTopListCount;
	/// <summary>
	/// Holds the entry count of whichever list ReadDuelList read most recently; each call
	/// overwrites it, so only the last list's count remains.
	/// </summary>
	byte mCount;
	List< ArenaStruct > mDuelPlayerList1 = new List< ArenaStruct >();
	List< ArenaStruct > mDuelPlayerList2 = new List< ArenaStruct >();
	List< ArenaStruct > mDuelPlayerList3 = new List< ArenaStruct >();
	List< ArenaStruct > mDuelPlayerList4 = new List< ArenaStruct >();
	List< ArenaStruct > mTopList = new List< ArenaStruct >();
	ArenaStruct mSelfData = new ArenaStruct();

	#endregion


	#region method define
	public SCDuelPlayerList() : base( (ushort)MsgDef.SCRetDuelPlayerList )
	{
		mDuelPlayerList1.Clear();
		mDuelPlayerList2.Clear();
		mDuelPlayerList3.Clear();
		mDuelPlayerList4.Clear();
		mTopList.Clear();
	}
	
	public override Message CreateMessage()
	{
		return new SCDuelPlayerList();
	}

	public override void FromBuffer( Session s )
	{
		// The four lists must be read in this order, because each one in the stream begins with
		// its own count.
		ReadDuelList( s, mDuelPlayerList1 );
		ReadDuelList( s, mDuelPlayerList2 );
		ReadDuelList( s, mDuelPlayerList3 );
		ReadDuelList( s, mDuelPlayerList4 );

		
		//读取TOP5玩家战斗力信息
		s.PopRecvBuffer( out mTopListCount );
		for ( int i = 0; i < mTopListCount; ++i )
		{
			ArenaStruct Arena = new ArenaStruct();
			s.PopRecvBuffer( out Arena.mGUID );
			s.PopRecvBuffer( out Arena.mszName );
			s.PopRecvBuffer( out Arena.mBattleValue );
			s.PopRecvBuffer( out Arena.mLevel );
			s.PopRecvBuffer( out Arena.mRank );
		    Arena.mPvpBattleData.Read(s);
			
			mTopList.Add( Arena );
		}
		
		s.PopRecvBuffer( out mSelfData.mGUID );
		s.PopRecvBuffer( out mSelfData.mszName );
		s.PopRecvBuffer( out mSelfData.mBattleValue );
		s.PopRecvBuffer( out mSelfData.mLevel );
		s.PopRecvBuffer( out mSelfData.mRank );
	    mSelfData.mPvpBattleData.Read(s);
	}
	
	public override void ProcessMessage(Session s)
	{
		//服务器会话是否一致
		if ( Player.GameSession != s )
		{
			Debug.LogError( "{SCRetDuelPlayerList.ProcessMessage}错误的会话匹配" );
			return;
		}
		
		//保存新的挑战信息
		ArenaOpeate.Challenger1 = mDuelPlayerList1;
		ArenaOpeate.Challenger2 = mDuelPlayerList2;
		ArenaOpeate.Challenger3 = mDuelPlayerList3;
		ArenaOpeate.Challenger4 = mDuelPlayerList4;
		//保存TOP5玩家战斗力信息
		Player.PlayerBase.mRank = mSelfData.mRank;
		ArenaOpeate.SelfData = mSelfData;
		ArenaOpeate.TopListFive = mTopList;

	    //建立挑战列表
		if(Player.PlayerBase.mRank < 10)
		{
		    ArenaOpeate.BuildChallengerListEx();
		}
		else
		{
            ArenaOpeate.BuildChallengerList();
		}
		
		//更新挑战列表UI
		ArenaMainUI.FlushChallenageInfo();
		
		//关闭等待UI
		WaitUpdate.CloseWaitUpdate();

	    Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_ARENA_RANK, 0, 0);
	}
	
	//读取挑战列表数据
	void ReadDuelList( Session s, List< ArenaStruct > structList )
	{
		//读取挑战数据数目
		s.PopRecvBuffer( out mCount );
		// Reads a one-byte count, so the value is 0 to 255, then reads that many entries and
		// appends them to the caller's list. A count of zero reads nothing more.
		for ( int i = 0; i < mCount; ++i )
		{
			ArenaStruct Arena = new ArenaStruct();
			s.PopRecvBuffer( out Arena.mGUID );
			s.PopRecvBuffer( out Arena.mszName );
			s.PopRecvBuffer( out Arena.mBattleValue );
			s.PopRecvBuffer( out Arena.mLevel );
			s.PopRecvBuffer( out Arena.mRank );
		    Arena.mPvpBattleData.Read(s);
			
			structList.Add( Arena );
		}
	}
	#endregion
}
