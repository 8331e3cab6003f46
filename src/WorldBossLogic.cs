/*
 * Client-side state for the world boss activity. Server replies arrive through the ProcessMsg
 * methods, which update cached data and fire events for the UI screens. Participant count, history
 * record and top list live in static fields. Rank, reward tier, claim flag, attempt count, score
 * and the two expiry times are kept in player params through GetMD and SetMD. The history and
 * top-list getters send a server request while nothing is cached. ProcessGetAward credits the
 * first valid currency reward of the tier locally and reports the claim.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

public class WorldBossLogic : MonoBehaviour
{
	/// <summary>
	/// Stays 0 until a server count arrives and is reset by Init.
	/// </summary>
	private static uint muPlayerCount = 0;

	private static WorldBossDetailInfo mHistory;
	private static List<WorldBossDetailInfo> mTopList;

	public static void Init()
	{
		muPlayerCount = 0;
		mHistory = null;
		// Null means nothing is cached yet, which makes the getters request data from the server.
		mTopList = null;
		EventMgr.RegisterEvent(EventEnum.OnBattleEnd, OnBattleEnd);
	}

	//通知副本结束
	public static void OnBattleEnd(EventArgEx arg)
	{
		if(arg == null)
			return;
		if (arg.GetCount() > 0)
		{
			// The first event argument is used as the map table id.
			int id = (int)arg.Get<int>(0);

			MapDeployField res = Table<MapDeployField>.GetField(id);
			// Only a world boss map reopens the boss screen and counts toward vitality.
			if (res.DeployType == (int)DEPLOY_TYPE.WORLDBOSS) //关闭战斗界面
			{
				UIMgr.GetInstence().ShowUI(PathConfig.WorldBossUI);

				//增加过么并通知UI红点刷新
				VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_WorldBoss);
            }																				
		}
	}

	public static void ProcessMsgPlayerCount(uint auCount)
	{
		muPlayerCount = auCount;
		EventMgr.FireEvent(EventEnum.OnWorldBossAllCount);
	}

	public static void ProcessMsgHistory(WorldBossDetailInfo aData)
	{
		if(mHistory == null)
			mHistory = new WorldBossDetailInfo();
		// A single cached instance is reused across updates.
		aData.CopyTo(mHistory);
		EventMgr.FireEvent(EventEnum.OnUpdateWorldBossHistory);
	}

	public static void ProcessMsgTopList(List<WorldBossDetailInfo> aListData)
	{
		if(mTopList == null)
			mTopList = new List<WorldBossDetailInfo>();
		// Each push replaces the whole list rather than merging.
		mTopList.Clear();
		for(int i = 0; i < aListData.Count; i++)
		{
			WorldBossDetailInfo data = new WorldBossDetailInfo();
			aListData[i].CopyTo(data);
			mTopList.Add(data);
		}
		EventMgr.FireEvent(EventEnum.OnUpdateWorldBossToplist);
	}

	public static void ProcessMsgSeldRank(WorldBossSelfRank aData)
	{
		SetRank((int)aData.muRank);
		SetAwardIdx(aData.mbyAwardIdx);
		SetAwardOverTime((int)aData.muOverTime);
		// Flag 1 marks a claimable reward; ProcessGetAward writes 0.
		SetAwardFlag(1);
		Singleton<ActivityUI_AwardsLogic>.Instance().CheckWorldBossAwardData();

		Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_WORLD_BOSS_RANK, aData.muRank, 0);
	}

	public static void ProcessMsgUpdateCount(WorldBossUpdateScore aData)
	{
		SetCount(aData.mbyCount);
		SetScore(aData.muScore);
		SetScoreOverTime((int)aData.muOverTime);
	}

	public static uint GetPlayerCount()
	{
		return muPlayerCount;
	}

	public static bool IsCanGetAward()
	{
		if(IsAwardOverTime() == false && GetAwardFlag() == 1)
			return true;
		return false;
	}

	public static bool IsAwardOverTime()
	{
		// Strictly greater, so a claim at exactly the expiry time is still allowed.
		return Player.GetCurServerTime() > GetAwardOverTime();
	}

	public static int GetMaxCount()
	{
		return ActivityOpenLogic.GetMaxCount(GameDefine.ACTIVITY_WORLD_BOSS_ID);
	}

	public static bool IsScoreOverTime()
	{
		return Player.GetCurServerTime() > GetScoreOverTime();
	}

	//为了UI显示读最高档的奖励
	public static int GetAwardMoney(int aiIdx)
	{
		WorldBossAwardField res = Table<WorldBossAwardField>.GetField(aiIdx);
		// Picks the first entry whose type is at least 0 and amount above 0; types [-1, 2] with
		// amounts [0, 500] give 500, and no match gives 0.
		for(int i = 0; i < res.marrMoneyType.Length; i++)
		{
			if(res.marrMoneyType[i] >= 0 && res.marrMoneyNum[i] > 0)
			{
				return res.marrMoneyNum[i];
			}
		}
		return 0;
	}

	public static string GetHistoryInfo()
	{
		if(mHistory == null)
		{
			// Returns empty until the reply reaches ProcessMsgHistory and fires
			// OnUpdateWorldBossHistory.
			SendRqToSvr(CGWorldBoss.eRqType.eHistory);
			return string.Empty;
		}
		// An empty name or zero score is shown as no record.
		if(mHistory.mstrName.Length == 0 || mHistory.muScore == 0)
		{
			return string.Empty;
		}
		string str = mHistory.mstrName + " " + mHistory.muScore;
		return str;
	}

	public static List<WorldBossDetailInfo> GetTopList()
	{
		if(mTopList == null)
		{
			// Still returns null on this call, so callers must handle null and refresh on
			// OnUpdateWorldBossToplist.
			SendRqToSvr(CGWorldBoss.eRqType.eTopList);
		}
		return mTopList;
	}

	public static void ProcessGetAward()
	{
		if(IsCanGetAward() == true)
		{
			WorldBossAwardField res = Table<WorldBossAwardField>.GetField(GetAwardIdx());

			CostAndGetTipDataList tip = new CostAndGetTipDataList();
			tip.Clear();																    
			
			PublicReward.AddBegin();
			
			for(int i = 0; i < res.marrMoneyType.Length; i++)
			{
				if(res.marrMoneyType[i] >= 0 && res.marrMoneyNum[i] > 0)
				{
					Player.PlayerBase.AddCurrency((CurrencyType)res.marrMoneyType[i], (uint)res.marrMoneyNum[i]);
					tip.AddMoney((CurrencyType)res.marrMoneyType[i], (uint)res.marrMoneyNum[i]);

					// Clearing the flag at once makes a second click fail IsCanGetAward.
					SetAwardFlag(0);

                    //上报领取奖励
					SendRqToSvr(CGWorldBoss.eRqType.eGetAward);
					CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_WORLDBOSS_REAWRD);
					
					PublicReward.AddItem(TopUpAwardType.eMoney, res.marrMoneyType[i], res.marrMoneyNum[i]);
					// Only the first valid entry is granted, matching what GetAwardMoney shows.
					break;
				}
			}
			PublicReward.AddEnd();
			PublicReward.Show();
			
			CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_WorldBoss, tip);
		}
		// The award check runs whether or not a claim happened.
		Singleton<ActivityUI_AwardsLogic>.Instance().CheckWorldBossAwardData();
	}

	public static void SendRqToSvr(CGWorldBoss.eRqType aiType)
	{
		CGWorldBoss Rqs = new CGWorldBoss();
		Rqs.RqType = (byte)aiType;
		// Only the claim request carries the client's current server time.
		if(aiType == CGWorldBoss.eRqType.eGetAward)
			Rqs.SendTime = Player.GetCurServerTime();
		Player.SendMessage(Rqs);
	}
	

	public static long GetScore()
	{
		ulong uiH = (ulong)GetMD(GameMD.MD_WORLDBOSS_HISTORY_VALUE_H);
		ulong uiL = (ulong)GetMD(GameMD.MD_WORLDBOSS_HISTORY_VALUE_L);
		// Joins two 32-bit halves; H = 1 and L = 5 give 4294967301. The mask on L discards sign
		// extension when the stored int is negative.
		long llValue = ((long)uiH << 32) & unchecked((long)0xffffffff00000000) | (long)uiL & 0x00000000ffffffff;
		return llValue;
	}
	public static int GetScoreOverTime()
	{
		return GetMD(GameMD.MD_WORLDBOSS_OVERTIME);
	}
	public static int GetRank()
	{
		return GetMD(GameMD.MD_WORLDBOSS_TOP);
	}
	public static int GetCount()
	{
		return GetMD(GameMD.MD_WORLDBOSS_COUNT);
	}
	public static int GetAwardFlag()
	{
		return GetMD(GameMD.MD_WORLDBOSS_GETAWARDFLAG);
	}
	public static int GetAwardIdx()
	{
		return GetMD(GameMD.MD_WORLDBOSS_GETAWARDIDX);
	}
	public static int GetAwardOverTime()
	{
		return GetMD(GameMD.MD_WORLDBOSS_AWARDOVERTIME);
	}

	public static void SetScore(long iValue)
	{
		// Inverse of GetScore: 4294967301 splits into H = 1 and L = 5.
		uint uiL = (uint)(iValue & 0x00000000ffffffff);
		uint uiH = (uint)((iValue>>32) & 0x00000000ffffffff);
		SetMD(GameMD.MD_WORLDBOSS_HISTORY_VALUE_H, uiH);
		SetMD(GameMD.MD_WORLDBOSS_HISTORY_VALUE_L, uiL);
	}
	public static void SetScoreOverTime(int iValue)
	{
		SetMD(GameMD.MD_WORLDBOSS_OVERTIME, iValue);
	}
	public static void SetRank(int iValue)
	{
		SetMD(GameMD.MD_WORLDBOSS_TOP, iValue);
	}
	public static void SetCount(int iValue)
	{
		SetMD(GameMD.MD_WORLDBOSS_COUNT, iValue);
	}
	public static void SetAwardFlag(int iValue)
	{
		SetMD(GameMD.MD_WORLDBOSS_GETAWARDFLAG, iValue);
	}
	public static void SetAwardIdx(int iValue)
	{
		SetMD(GameMD.MD_WORLDBOSS_GETAWARDIDX, iValue);
	}
	public static void SetAwardOverTime(int iValue)
	{
		SetMD(GameMD.MD_WORLDBOSS_AWARDOVERTIME, iValue);
	}






	private static int GetMD(MDInfo aMD)
	{
		MDInfo MD = aMD;
		// Reads the field that the MDInfo's index, start and length describe.
		return Player.PlayerBase.GetPlayerParam(MD.mIndex, MD.mStart, MD.mLen);
	}

	private static void SetMD(MDInfo aMD, int aiValue)
	{
		MDInfo MD = aMD;
		// Negative ints are reinterpreted as large unsigned values.
		Player.PlayerBase.SetPlayerParam(MD.mIndex, MD.mStart, MD.mLen, (uint)aiValue);
	}

	private static void SetMD(MDInfo aMD, uint auValue)
	{
		MDInfo MD = aMD;
		Player.PlayerBase.SetPlayerParam(MD.mIndex, MD.mStart, MD.mLen, auValue);
	}
}
