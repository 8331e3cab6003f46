/*
 * Keeps daily vitality state in player parameters: a total score, a count per activity, one bit
 * per award marking it claimed, and a day stamp. IncCountByVitalityType first runs CheckData,
 * which wipes all of this when the server day changes, then raises the activity count up to its
 * target and adds that activity's share of score. ProcessGetAward checks the score and claim bit,
 * grants items and currency locally, notifies the server and sets the bit. Changes are announced
 * through OnVitalityChg, which the badge button listens to.
 */
using UnityEngine;
using System.Collections.Generic;

public class VitalityMgr
{
    /////////////////////////////////////////////////////
    /// 接口
	public static void ProcessGetAward( int aiAward )
	{
		// A refused claim still fires OnRefreshVitality so open screens redraw to the real state.
		if( false == IsCanGetAward( aiAward ) )
		{
			CommonTip.PushMsg( Table<StrDicField>.GetField((int)STRDIC_TYPE.VitalityAwardGetFail).mStrContent );
			EventMgr.FireEvent(EventEnum.OnRefreshVitality);
			return ;
		}
		VitalityAwardField fi =Table<VitalityAwardField>.GetField(aiAward);
		
		//清掉即将生成的列表
		List<ItemArchive> listNewItem = new List<ItemArchive>();
		for( int i = 0 ; i < fi.marrItemType.Length ; i ++ )
		{
			if( fi.marrItemType[i] > 0 && fi.marrItemNum[i] > 0 )
			{
				ItemArchive item = new ItemArchive();
				item.mItemId = (uint)fi.marrItemType[i];
				item.mItemNum = (uint)fi.marrItemNum[i];
				listNewItem.Add(item);
			}
		}
		
		//是否有足够的格子生成 道具
		if( false == ItemOperate.CanAddItem( listNewItem ) )
		{
			CommonTip.PushMsg( Table<StrDicField>.GetField((int)STRDIC_TYPE.BagFull).mStrContent );
			return ;
		}
		
		/////
		CostAndGetTipDataList dataForTip = new CostAndGetTipDataList();
		dataForTip.Clear();
		
		//获取奖励
		foreach( ItemArchive item in listNewItem )
		{
			// Only items that were actually added appear in the gain tip.
			if(ItemOperate.AddNewItem(item.mItemId, item.mItemNum))
			{
				dataForTip.AddItem((int)item.mItemId,item.mItemNum);
			}
		}
		
		for( int i = 0 ; i < fi.marrMoneyType.Length ; i ++ )
		{
			// Currency type 0 is accepted here, as in the award panel, while items need a type
			// above 0.
			if( fi.marrMoneyType[i] >= 0 && fi.marrMoneyNum[i] > 0 )
			{
				Player.PlayerBase.AddCurrency((CurrencyType)fi.marrMoneyType[i], (uint)fi.marrMoneyNum[i]);
				dataForTip.AddMoney((CurrencyType)fi.marrMoneyType[i], (uint)fi.marrMoneyNum[i]);
			}
		}
		
		CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Vitality,dataForTip);
		
		/////////
		Player.SendMessage(new CGVitality(){AwardID = (byte)aiAward});
		
		CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_VITALITY_AWARD);

		//请求成功以后 本最设置已领取标志，防止再网回来之前多次请求
		SetGetAwardFlag( aiAward , true );
		
		/////////
		CommonTip.PushMsg( Table<StrDicField>.GetField((int)STRDIC_TYPE.VitalityAwardGetSucess).mStrContent );
		EventMgr.FireEvent(EventEnum.OnRefreshVitality);
		EventMgr.FireEvent(EventEnum.OnVitalityChg);
	}

    /// 能够领取的活跃度奖赏数目
	public static int GetCanGetAwardCount()
	{
		int liRet = 0;
		int liScore = GetCurScore();
		// An award counts when its required score is reached and its bit is clear; e.g. with score
		// 60 and awards needing 30, 60 and 90, the first already claimed, the count is 1.
		foreach(VitalityAwardField fi in Table<VitalityAwardField>.GetElemAt())
		{
			if( fi.miScore <= liScore && false == IsGetedAward( fi.ID ) )
			{
				liRet ++;
			}
		}
		return liRet;
	}
	
	public static void AddCurScore( int aiScore )
	{
		SetCurScore( (uint)(aiScore + GetCurScore() ) );
	}


	////////////////////////////////////////
	///		MD封装
	////////////////////////////////////////
	//当前活跃度
	public static int GetCurScore()
	{
		return Player.PlayerBase.GetPlayerParam( GameMD.MD_VITALITY_SCORE );
	}
	//是否已领取 奖赏
	public static bool IsGetedAward( int aiAwardID )
	{
		MDInfo md = GameMD.MD_VITALITY_AWARD_GETFLAG;
		// IDs past the bit range are logged and treated as already claimed, so they are never
		// counted or granted.
		if( aiAwardID >= md.mLen )
		{
			Debug.LogError( "Err IsGetedAward aiAwardID >= md.mLen aiAwardID = "+ aiAwardID + ", md.mLen = "+ md.mLen );
			return true;
		}
		// Reads one bit at offset mStart plus the ID inside parameter mIndex.
		return Player.PlayerBase.GetPlayerParam( md.mIndex , md.mStart + aiAwardID , 1 ) == 1;
	}
	//已经达到条件，但还没领取？
	public static bool IsCanGetAward( int aiAwardID )
	{
		int liScore = GetCurScore();
		VitalityAwardField fi = Table<VitalityAwardField>.GetField( aiAwardID );
		if( fi.miScore <= liScore && false == IsGetedAward( aiAwardID ) )
		{
			return true;
		}
		return false;
	}
	//设置活跃度奖赏已领取标志
	public static void SetGetAwardFlag( int aiAwardID , bool abFlag )
	{
		MDInfo md = GameMD.MD_VITALITY_AWARD_GETFLAG;
		// Out-of-range IDs are logged and no bit is written.
		if( aiAwardID >= md.mLen )
		{
			Debug.LogError( "Err SetGetAwardFlag aiAwardID >= md.mLen aiAwardID = "+ aiAwardID + ", md.mLen = "+ md.mLen );
			return ;
		}
		uint luFlag = 0;
		if( abFlag )
			luFlag = 1;
		Player.PlayerBase.SetPlayerParam( md.mIndex , md.mStart + aiAwardID , 1 , luFlag );
	}
	
	//判断数据是否有效，无效则清空，并返回是否清过
	public static bool CheckData()
	{
		bool lbClear = false;
		
		int liTime = GetValidTime();
		
		System.DateTime now = GameTool.ConvertTime( Player.GetCurServerTime(), Player.GetCurServerTimeZone() );
		
		// Packs the server-local date into one number from the two-digit year, the zero-based
		// month and the day, two decimal digits each, so any change of day gives a different
		// stamp.
		int liCurTime = now.Year%100;
		liCurTime = liCurTime*100 + (now.Month-1);
		liCurTime = liCurTime*100 + now.Day;
		if( liCurTime != liTime )
		{
			lbClear = true;
			SetValidTime( (uint)liCurTime );
		}
		
		// The reset clears the score, all twelve activity counts and every award bit listed in the
		// award table, then returns true.
		if( lbClear )
		{
			SetCurScore( 0 );
			SetCountByVitalityType( VITALITY_TYPE.eType_EnterGame , 0 );
			SetCountByVitalityType( VITALITY_TYPE.eType_ProduceTroop , 0 );
			SetCountByVitalityType( VITALITY_TYPE.eType_ProduceMoney , 0 );
			SetCountByVitalityType( VITALITY_TYPE.eType_ProduceOre , 0 );
			SetCountByVitalityType( VITALITY_TYPE.eType_UseSpeed , 0 );
			SetCountByVitalityType( VITALITY_TYPE.eType_StoryFuben , 0 );
			SetCountByVitalityType( VITALITY_TYPE.eType_Arena , 0 );
			SetCountByVitalityType( VITALITY_TYPE.eType_Capture , 0 );
			SetCountByVitalityType( VITALITY_TYPE.eType_Plunder , 0 );
			SetCountByVitalityType( VITALITY_TYPE.eType_VisiteFriend , 0 );
			SetCountByVitalityType( VITALITY_TYPE.eType_WorldBoss , 0 );
			SetCountByVitalityType( VITALITY_TYPE.eType_TowerFuben , 0 );
			
			//清掉领取奖赏标志
			foreach(VitalityAwardField fi in Table<VitalityAwardField>.GetElemAt())
			{
				SetGetAwardFlag( fi.ID , false );
			}

			EventMgr.FireEvent(EventEnum.OnVitalityChg);
			return true;
		}
		return false;
	}

    //活动次数 相关 MD 封装
	//获取指定活动的当前活跃度
	public static int GetCountByVitalityType( VITALITY_TYPE aeType )
	{
		return Player.PlayerBase.GetPlayerParam( GetCountMDByType( aeType ) );
	}
	//自增指定活动的当前活跃度
	public static void IncCountByVitalityType( VITALITY_TYPE aeType )
	{
		// The day check runs first so a count left from an earlier day is cleared before it is
		// incremented.
		CheckData();
		
		if( IsVitalityTypeCountMax( aeType ) )
			return ;
		
		SetCountByVitalityType( aeType , (uint)(GetCountByVitalityType( aeType ) + 1) );
		int liTypeID = (int)aeType;
		VitalityField vitality = Table<VitalityField>.GetField(liTypeID);
		// Each step adds the activity's score divided by its target count using integer division;
		// e.g. score 10 over target 5 adds 2 per step.
		AddCurScore( vitality.miScore / vitality.miCount );
		EventMgr.FireEvent(EventEnum.OnVitalityChg);
	}
	
	public static bool IsVitalityTypeCountMax( VITALITY_TYPE aeType )
	{
		int liTypeID = (int)aeType;
		VitalityField vitality = Table<VitalityField>.GetField(liTypeID);
		// The cap is reached only when the count exactly equals the target.
		if( GetCountByVitalityType( aeType ) == vitality.miCount )
			return true;
		return false;
	}

	////////////////////
	///	内部函数
	////////////////////
	//################
	//### MD封装 功能函数 在TB的配合下 可以将每个活动映射到相应的MD
	//################
	//类型-MD
	static MDInfo GetCountMDByType( VITALITY_TYPE aeType )
	{
		// Each activity type maps to its own count parameter; unmapped types yield null.
		switch( aeType )
		{
			case VITALITY_TYPE.eType_EnterGame:
				return GameMD.MD_VITALITY_COUNT_1;
			case VITALITY_TYPE.eType_ProduceTroop:
				return GameMD.MD_VITALITY_COUNT_2;
			case VITALITY_TYPE.eType_ProduceMoney:
				return GameMD.MD_VITALITY_COUNT_3;
			case VITALITY_TYPE.eType_ProduceOre:
				return GameMD.MD_VITALITY_COUNT_4;
			case VITALITY_TYPE.eType_UseSpeed:
				return GameMD.MD_VITALITY_COUNT_5;
			case VITALITY_TYPE.eType_StoryFuben:
				return GameMD.MD_VITALITY_COUNT_6;
			case VITALITY_TYPE.eType_Arena:
				return GameMD.MD_VITALITY_COUNT_7;
			case VITALITY_TYPE.eType_Capture:
				return GameMD.MD_VITALITY_COUNT_8;
			case VITALITY_TYPE.eType_Plunder:
				return GameMD.MD_VITALITY_COUNT_9;
			case VITALITY_TYPE.eType_VisiteFriend:
				return GameMD.MD_VITALITY_COUNT_10;
			case VITALITY_TYPE.eType_WorldBoss:
				return GameMD.MD_VITALITY_COUNT_11;
			case VITALITY_TYPE.eType_TowerFuben:
				return GameMD.MD_VITALITY_COUNT_12;
			default:
				return null;
		}
	}


	//获取当天有意义的时间
	static int GetValidTime()
	{
		return Player.PlayerBase.GetPlayerParam( GameMD.MD_VITALITY_TIME );
	}
	//设置当天有意义的时间
	static void SetValidTime( uint aiTime )
	{
		Player.PlayerBase.SetPlayerParam( GameMD.MD_VITALITY_TIME , aiTime );
	}
	
	/////
	//设置当前活跃度
	public static void SetCurScore( uint auScore )
	{
		Player.PlayerBase.SetPlayerParam( GameMD.MD_VITALITY_SCORE , auScore );
	}
	
	//设置指定活动的当前活跃度
	public static void SetCountByVitalityType( VITALITY_TYPE aeType , uint auValue )
	{
		Player.PlayerBase.SetPlayerParam( GetCountMDByType( aeType ) , auValue );
	}
}
