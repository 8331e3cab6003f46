/*
 * Static helpers over the home's building list (BuildDataList from HomeDataSource) and the
 * production records. They cover lookups by GUID, position, table ID and type; build limits from
 * the level and VIP tables; resource accrual for the three factory types; and message dispatch in
 * SendBuildMsg. A factory banks m_nResCount and accrues from mFinishTime at m_uAddValue per
 * hundred mine periods; mFinishTime 0 means paused. A building is busy when its own state is not
 * BUILD_FINISH, or when its production record has a control type other than UnKnow or GatherRes.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeData : HomeDataSource
{
	/// <summary>
	/// Handlers receive the building's table ID after SendBuildMsg handles a message;
	/// RegisterBuildMsgFun adds handlers with +=, so one registered twice runs twice.
	/// </summary>
	public delegate void ProcBuildMsg(uint uBuildTabID);

	public static ProcBuildMsg ProcbuildMessage;

	static uint			muDeTonken = 0;
	public static uint	DeTonken
	{
		set
		{
			muDeTonken = value;
		}
		get
		{
			return muDeTonken;
		}
	}
	
	/// <summary>
	/// Refresh state for the three home views; ResetData clears them together with the chest
	/// position lists.
	/// </summary>
	public static HomeRefresh				mRefresh = new HomeRefresh();
	public static HomeRefresh				mAllianceRef = new HomeRefresh();
	public static HomeRefresh				mFriendRef = new HomeRefresh();
	/// <summary>
	/// Positions for TRECHEST clicks go in mRefResPosList and LONGTRECHEST in mRefBoxPosList.
	/// </summary>
	public static List<TreChestPos>			mRefResPosList = new List<TreChestPos>();
	public static List<TreChestPos>			mRefBoxPosList	= new List<TreChestPos>();
	public static byte						muInAllianceMemberHome = 0;
	

	/// <summary>
	/// Tries the GUID first; the position is used only when nPos &gt;= 0, so the default -1 means
	/// GUID only.
	/// </summary>
	public static BuildingArchive GetBuild( ulong GUID, short nPos = -1)
	{
		BuildingArchive pBuild = GetBuildByGUID(GUID);
		if( pBuild == null && nPos >= 0)
		{
			pBuild = GetBuildByPos(nPos);
		}
		return pBuild;
	}

	public static BuildingArchive GetBuildByGUID( ulong GUID)
	{
		// Returns the first match, or null when the list is not set or the GUID is absent.
		if(BuildDataList == null) return null;
		for(int i = 0 ; i < BuildDataList.Count ; i ++)
		{
			if(BuildDataList[i].m_uBuildGUID == GUID)
				return BuildDataList[i];
		}
		return null;
	}

	public static BuildingArchive GetBuildByPos( short nPos)
	{
		for(int i = 0 ; i < BuildDataList.Count ; i ++)
		{
			if(BuildDataList[i].m_nBuildPos == nPos)
				return BuildDataList[i];
		}
		return null;
	}


	/// <summary>
	/// Removes only the first entry with this GUID. The halo and the production record are cleared
	/// before RemoveAt, because ClearBuildingProdByGUID looks the building up by GUID and would
	/// find nothing afterwards.
	/// </summary>
	public static void ClearBuildByGUID( ulong GUID)
	{
		for(int i = 0 ; i < BuildDataList.Count ; i ++)
		{
			if(BuildDataList[i].m_uBuildGUID == GUID)
			{
				HaloBuildHelper.OnDestroyBuild_Halo(GUID);
				ClearBuildingProdByGUID(GUID);
				BuildDataList.RemoveAt(i);
				break;
			}
		}
	}
	/// <summary>
	/// Turns the timeout states back into their in-progress states; all other states are left as
	/// they are.
	/// </summary>
	public static void ReBuildClientState()
	{
		foreach(BuildingArchive ctrl in BuildDataList)
		{
			if(ctrl.m_nBuildState == (byte)BuildState.BUILD_BUILDINGTIMEOUT)
			{
				ctrl.m_nBuildState = (byte)BuildState.BUILD_BUILDING;
			}
			else if(ctrl.m_nBuildState == (byte)BuildState.BUILD_BUILD_LEVELUPINGIMEOUT)
			{
				ctrl.m_nBuildState = (byte)BuildState.BUILD_LEVELUPING;
			}
		}
	}

	public static void ResetData()
	{
		HomeData.mRefresh.Clear();
		HomeData.mAllianceRef.Clear();
		HomeData.mFriendRef.Clear();
		mRefResPosList.Clear();
		mRefBoxPosList.Clear();
	}
	/// <summary>
	/// The GUID must already be in BuildDataList, otherwise Copy is called on null.
	/// </summary>
	public static void SetBuildingArchive(BuildingArchive build)
	{
		HomeData.GetBuildByGUID(build.m_uBuildGUID).Copy(build);
	}

	public static ulong GetBuildGUIDByPos(short nPos)
	{
		BuildingArchive build = GetBuildByPos(nPos);
		if( build != null)
			return build.m_uBuildGUID;
		return 0;
	}

	/// <summary>
	/// Counts the entries GetBuildingAndLvingList returns, which IsHaveBuildQueue compares with the
	/// queue size.
	/// </summary>
	public static int GetBuildingCount()
	{
		List<BuildingArchive> lhBuildList = GetBuildingAndLvingList();
		return lhBuildList.Count;
	}

	/// <summary>
	/// Picks the entry with the least remaining own build time; ties keep the earlier one. For
	/// example, 120 s and 45 s pick the 45 s one. Returns null when nothing is in progress.
	/// </summary>
	public static BuildingArchive GetBuildingRemainLessTimeBuild()
	{
		List<BuildingArchive> lhBuildList = GetBuildingAndLvingList();
		uint uCurTime = Player.GetCurServerTime();
		ulong uRemainSecond = 0;
		BuildingArchive pControl = null;

		foreach(BuildingArchive BuildInfo in lhBuildList)
		{
			ulong uTopTime = HomeData.GetRemainBuildSelfBusyTime(BuildInfo, uCurTime);
			if(pControl == null)
			{
				pControl = BuildInfo;
				uRemainSecond = uTopTime;
			}
			else
			{
				if(uTopTime < uRemainSecond)
				{
					uRemainSecond = uTopTime;
					pControl = BuildInfo;
				}
			}
		}
		return pControl;
	}

	public static List<BuildingArchive> GetBuildingAndLvingList()
	{
		List<BuildingArchive> lhBuildList = new List<BuildingArchive>();
		for(int i = 0 ; i < BuildDataList.Count ; i++)
		{
			// Finished and both timeout states are excluded; every other state counts as in
			// progress.
			if(BuildDataList[i].m_nBuildState != (byte)BuildState.BUILD_FINISH
			   && BuildDataList[i].m_nBuildState != (byte)BuildState.BUILD_BUILDINGTIMEOUT
			   && BuildDataList[i].m_nBuildState != (byte)BuildState.BUILD_BUILD_LEVELUPINGIMEOUT)
			{
				lhBuildList.Add(BuildDataList[i]);
			}
		}
		return lhBuildList;
	}

	public static bool IsHaveBuildorLevel()
	{
		return IsBuildFreeIndex();
	}

	public static bool IsHaveBuildQueue()
	{
		// Example: with 2 in progress and a queue of 2, no slot is free.
		if( GetBuildingCount() >= Player.PlayerBase.GetBuildQueueCount())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns the nCount-th (zero-based) entry whose state is non-zero, in list order, or null if
	/// there are fewer.
	/// </summary>
	public static BuildingArchive GetBuildingBuildByCount(int nCount)
	{
		int cnt = 0;
		for(int i = 0 ; i < BuildDataList.Count ; i++)
		{
			if(BuildDataList[i].m_nBuildState != 0)
			{
				if(nCount == cnt)
				{
					return BuildDataList[i];
				}
				cnt ++;
			}
		}
		return null;
	}

	public static BuildingArchive GetBuildByID(int nID)
	{
		for(int i = 0 ; i < BuildDataList.Count ; i++)
		{
			// Compares m_uBuildType, the table ID, and returns the first match.
			if(BuildDataList[i].m_uBuildType == nID)
				return BuildDataList[i];
		}
		return null;
	}

	public static bool IsBuildFreeIndex()
	{
		// The list holds at most 100 buildings; IsHaveBuildorLevel relies on this check.
		if(BuildDataList.Count >= 100)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// False only when the target row has mSole 1 and some existing building shares its mType; any
	/// other mSole always yields true.
	/// </summary>
	public static bool UniqueBuild(int nTabID)
	{
		BulidField sTab = HomeTabLogic.GetBuildTab(nTabID);
		foreach(BuildingArchive build in BuildDataList)
		{
			BulidField bTab = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
			if(bTab.mType == sTab.mType && sTab.mSole == 1)
			{
				return false;
			}
		}
		return true;
	}

	public static bool KcheckCreateBuild(int nTabID)
	{
		if(IsHaveBuildorLevel())
		{
			return UniqueBuild(nTabID);
		}
		return false;
	}

	public static BuildingArchive GetBuildByType( BuildBigType type)
	{
		foreach(BuildingArchive build in BuildDataList)
		{
			// Returns the first building whose table row has this big type (or, in the next
			// overload, this type), in list order.
			BulidField tabField = Table<BulidField>.GetField((int)build.m_uBuildType);
			if(tabField.mBigType == (int) type)
			{
				return build;
			}
		}
		return null;
	}

	public static BuildingArchive GetBuildByType( BuildType type)
	{
		foreach(BuildingArchive build in BuildDataList)
		{
			BulidField tabField = Table<BulidField>.GetField((int)build.m_uBuildType);
			if(tabField.mType == (int) type)
			{
				return build;
			}
		}
		return null;
	}
	
	public static int GetBuildCountByType( BuildType type)
	{
		int nCount = 0;
		foreach(BuildingArchive build in BuildDataList)
		{
			BulidField tabField = Table<BulidField>.GetField((int)build.m_uBuildType);
			if(tabField.mType == (int) type)
			{
				nCount += 1;
			}
		}
		return nCount;
	}

	public static void Add(BuildingArchive build)
	{
		BuildDataList.Add(build);
		HaloBuildHelper.OnBuildCreate_Halo(build.m_uBuildGUID);
	}

	/// <summary>
	/// A new building finishes at now plus the table's mTime, for example 1000 + 300 = 1300. A
	/// non-positive mTime creates it already finished with finish time 0. Add then also registers
	/// its halo.
	/// </summary>
	public static void Add(ulong GUID, short nPos, int nTabID, ushort uWorldID, bool bClient)
	{
		BulidField sTab = HomeTabLogic.GetBuildTab(nTabID);
		BuildingArchive build = new BuildingArchive();
		build.m_nBuildPos = nPos;
		build.m_uBuildGUID = GUID;
		build.m_uBuildType = (uint) nTabID;
		build.m_nBuildState = (byte) BuildState.BUILD_BUILDING;
		build.m_uWorldId = uWorldID;
		build.m_bClient = bClient;
		build.m_uFinishTime = (uint) ((uint)sTab.mTime + Player.GetCurServerTime());
		if(sTab.mTime <= 0)
		{
			build.m_uFinishTime= 0;
			build.m_nBuildState = (byte)BuildState.BUILD_FINISH;
		}
		HomeData.Add(build);
	}


	/// <summary>
	/// Returns early for Error, a zero GUID or an unknown building, and for any message type not
	/// handled below. For a handled type, including ReqHome once its base handler allows it, the
	/// handlers, the build-up UI clear and the WORKING effect at the end run.
	/// </summary>
	public static void SendBuildMsg(MsgDef mMsgDefType, byte type, ulong GUID)
	{

		if(mMsgDefType == MsgDef.Error)
			return;
		if(GUID <= 0)
			return;
		uint uCurTime = Player.GetCurServerTime();
		BuildingArchive build = GetBuildByGUID(GUID);
		if(build == null)
			return;
		if( mMsgDefType == MsgDef.ReqHome)
		{
			if(!HomeLogic.BuildMsgBaseHandle((CGHomeType)type, GUID, build.m_nBuildPos))
				return;
		}
		else if(mMsgDefType == MsgDef.CGMission)
		{
			if(Home.BuildMap.ContainsKey(build.m_uBuildGUID))
			{
				AudioSource audio = Home.BuildMap[build.m_uBuildGUID].GetComponent<BuildModelList>().audio;
				audio.clip = PlayNormalSound.sbuilding_GainMission;
				audio.Play();
			}
			MissionData.SendMissionMsg((CGMission.CGMissionType)type , 0);
		}
		else if(mMsgDefType == MsgDef.CGAlliance)
		{
			AllianceMsg.BuildTrends = false;
			AllianceMsg.UpdateAllianceMse(0);
		}
		else if( mMsgDefType == MsgDef.CSRqBuildingProduce)
		{
			CGRqBuildingProduce msg = new CGRqBuildingProduce();
			msg.CtrlType = type;
			msg.GUID = GUID;
			msg.ServerTime = uCurTime;
			switch((BuildFunCtrlEnum)type)
			{
			case BuildFunCtrlEnum.GatherRes:
				// Gathering works only on finished buildings.
				if(build.m_nBuildState != (byte)BuildState.BUILD_FINISH)
					return;
				// GetResStorageMaxCount returns uint.MaxValue, so the storage-full tips fire only
				// when the currency count equals that value.
				uint uMaxCount = GetResStorageMaxCount(GUID);
				uint uCurCount = GetCurrencyCountByBuildGUID(GUID);
				if( uCurCount >= uMaxCount)
				{
					string strResNum = Table<StrDicField>.GetField((int)STRDIC_TYPE.StorageFull).mStrContent;
					CommonTip.PushMsg(strResNum);
					return;
				}
				int iUpResExtra = 0;
				int iCurRes = GetResCount(GUID, uCurTime);
				// uint plus int is evaluated as long, so the sum cannot wrap. Example: max 1000,
				// held 900, accrued 250. Then 1150 > 1000, so 100 is sent and 150 stays in the
				// building through ClearRes.
				if((uCurCount+iCurRes) > uMaxCount)
				{
					if(uCurCount >= uMaxCount)
					{
						string strResNum = Table<StrDicField>.GetField((int)STRDIC_TYPE.StorageFull).mStrContent;
						CommonTip.PushMsg(strResNum);
						return;
					}
					int iLessSpace = (int)(uMaxCount - uCurCount);
					iUpResExtra = iCurRes - iLessSpace;
					msg.GatherRes.mResCount = iLessSpace;
				}
				else
				{
					msg.GatherRes.mResCount  = iCurRes;
				}
				// Nothing to collect: returns before sending and skips the common handlers at the
				// end.
				if( msg.GatherRes.mResCount == 0)
				{
					return;
				}

				// mMaxCount carries the full accrued amount, while mResCount carries the part that
				// fits.
				msg.GatherRes.mMaxCount = iCurRes;
				Player.SendMessage(msg, Player.GameSession);
				// The client credits the currency and resets the building's buffer right after
				// sending.
				AddCurrencyCountByBuildGUID(GUID, (uint)msg.GatherRes.mResCount);

				ClearRes(GUID, iUpResExtra, uCurTime);
				CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HOME_GATHERRES);

				HomeUIBase.GetHomeUIBase(HomeUIType.ERROR).RefreshUI();
				Home.mHomeScirpt.UpDateBuildAnim(null ,GUID, (uint)msg.GatherRes.mResCount);
				// 出效果
				Home.mHomeScirpt.UpDateBuileEffect( GUID , Home.BuildEff.WORK_FINISH);

				BulidField bulidField = Table<BulidField>.GetField((int)build.m_uBuildType);
				// Gather event kinds: 1 for ResFactory, 2 for OreFactory and 3 for
				// SeniorOreFactory; other types raise no event.
				int eventGatherType = -1;
				if(bulidField.mType == (int)BuildType.ResFactory)
				{
					eventGatherType = 1;
				}
				else if(bulidField.mType == (int)BuildType.OreFactory)
				{
					eventGatherType = 2;
				}
				else if(bulidField.mType == (int)BuildType.SeniorOreFactory)
				{
					eventGatherType = 3;
				}

				if(eventGatherType != -1)
				{
					Player.PlayerEvent(PLAYER_EVENT.EVENT_GATHER_RES, eventGatherType , msg.GatherRes.mResCount, 0);
				}
				break;
			case BuildFunCtrlEnum.ClientOpenFriendUI:
				{
					UIMgr.GetInstence().ShowUI(PathConfig.FriendUI, new object[]{0,2});
				}
				break;

			case BuildFunCtrlEnum.ClientOpenTechCenterUI:
				{
					HomeUIBase.BuildGUID = GetBuildGuidByType( (int)BuildType.TechCenter);
					UIMgr.GetInstence().ShowUI(PathConfig.TechnologyUI);
					BlinkTipCollect.ToggleTechCenter = false;
				}
				break;
			case BuildFunCtrlEnum.ClientOpenChangeFactoryUI:
				{
					// In another player's home, the change-factory UI opens only for friends or
					// alliance members; anyone else gets a tip.
					if(!HomeDataSource.IsInSelfHome())
					{
						if(!RelationMgr.IsFriend(OtherPlayer.PlayerGuid)
							&& !HomeDataSource.InAllianceMemberHome())
						{
							CommonTip.PushMsg(STRDIC_TYPE.NotFriendCantOpFun);
						}
						else
						{
							UIMgr.GetInstence().ShowUI(PathConfig.MagicUppUI);
						}
					}
					else
					{
						UIMgr.GetInstence().ShowUI(PathConfig.MagicUppUI);
					}
				}
				break;
			
			default:
				{
					// Only Confirm on a busy production does anything: tech jobs are confirmed,
					// and troop or ship jobs are collected. Every case still falls through to the
					// common handlers at the end.
					if(IsBuildFunBusy(GUID, uCurTime))
					{
						if((BuildFunCtrlEnum)type == BuildFunCtrlEnum.Confirm)
						{
							BuildingProduceArchive pProduce = HomeData.GetProduceByBuildGUID(GUID);
							if(pProduce.GetCtrlType() == BuildFunCtrlEnum.TechLvUp ||
								pProduce.GetCtrlType() == BuildFunCtrlEnum.TechOpen)
							{
								TechCenterDelegate.DealTechCenterConfirm(GUID);
							}
							else if(pProduce.GetCtrlType() == BuildFunCtrlEnum.TroopMake)
							{
								// 冲动，快将一直在生成的单位生成完成
								TroopFactoryOperator.GatherTroops(new GUID((long)GUID), uCurTime);
								VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_ProduceTroop);
								BlinkTipCollect.ToggleDeploy = true;
							}
							else if(pProduce.GetCtrlType() == BuildFunCtrlEnum.ShipMake)
							{
								// 冲动，快将一直在生成的舰艇生成完成
								ShipFactoryOperator.GatherShip(new GUID((long)GUID), uCurTime);
								VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_ProduceTroop);
								BlinkTipCollect.ToggleDeploy = true;
							}
						}
					}
				}
				break;
			}
		}
		else
		{
			return;
		}


		if(ProcbuildMessage != null)
		{
			ProcbuildMessage(build.m_uBuildType);
		}
		BuildFinishUI_List.ClearBuildUpUI(GUID);
		Home.mHomeScirpt.UpDateBuileEffect( GUID , Home.BuildEff.WORKING);
	}

	public static BuildingProduceArchive GetProduceByBuildGUID( ulong GUID)
	{
		return GetBuildProduce(GUID, false);
	}
	/// <summary>
	/// Linear search of HomeDataSource.BuildProduce. With bNewFlag, a missing record is created
	/// empty for this GUID and appended.
	/// </summary>
	public static BuildingProduceArchive GetBuildProduce(ulong ulBuildGuid, bool bNewFlag = false)
	{
		List<BuildingProduceArchive> BuildProduce = HomeDataSource.BuildProduce;
		foreach(BuildingProduceArchive produceArchive in BuildProduce)
		{
			if(produceArchive.mBuildGuid == ulBuildGuid)
			{
				return produceArchive;
			}
		}

		if(!bNewFlag)
		{
			return null;
		}
		
		BuildingProduceArchive newProduceArchive = new BuildingProduceArchive();
		newProduceArchive.mBuildGuid = ulBuildGuid;
		BuildProduce.Add(newProduceArchive);
		
		return newProduceArchive;
	}

	/// <summary>
	/// Searches Player.BuildProduce and removes the record of the building found by GUID; break
	/// stops the enumeration right after Remove changes the list.
	/// </summary>
	public static void ClearBuildingProdByGUID( ulong GUID)
	{
		foreach(BuildingProduceArchive pProduce in Player.BuildProduce)
		{
			BuildingArchive build = GetBuild(GUID, -1);
			if(build == null)
				continue;
			if(pProduce.mBuildGuid == build.m_uBuildGUID)
			{
				Player.BuildProduce.Remove(pProduce);
				break;
			}
		}
	}

	/// <summary>
	/// With bNewFlag, an absent tech is added at level 0 and returned; otherwise null.
	/// </summary>
	public static TechnologyArchive GetTechnologyArchive(int iTechID, bool bNewFlag)
	{
		Dictionary<int, TechnologyArchive> technologys = Player.Technologys;
		if(technologys.ContainsKey(iTechID))
		{
			return technologys[iTechID];
		}

		if(!bNewFlag)
		{
			return null;
		}

		TechnologyArchive newTechnologyArchive = new TechnologyArchive();
		newTechnologyArchive.muTechnologyId = (uint)iTechID;
		newTechnologyArchive.muTechnologyLevel = 0;

		technologys.Add(iTechID, newTechnologyArchive);
		return newTechnologyArchive;
	}

	public static TechnologyArchive GetTechnologyArchive(int iTechID)
	{
		return GetTechnologyArchive(iTechID, false);
	}

	/// <summary>
	/// For the three factory types, it ensures a record in Player.BuildProduce that accrues from
	/// now. If the building is still building or upgrading and its finish time has passed, accrual
	/// is backdated to that finish time. For example, finish 1000 and now 1200 give 200 s of
	/// output. ReCalcResTime then banks that output and sets the rate.
	/// </summary>
	public static void BeginResAdd(ulong GUID, uint uCurTime)
	{
		BuildingArchive build = GetBuild(GUID, -1);
		if(build == null)
			return;
		BulidField tabField = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
		if(tabField == null)
			return;

		if(tabField.mType == (int)BuildType.ResFactory ||
			tabField.mType == (int)BuildType.OreFactory ||
			tabField.mType == (int)BuildType.SeniorOreFactory)
		{
			BuildingProduceArchive pProduce = GetProduceByBuildGUID(GUID);
			if(pProduce == null)
			{
				BuildingProduceArchive newProduce = new BuildingProduceArchive();
				newProduce.mBuildGuid = build.m_uBuildGUID;
				newProduce.mFinishTime = uCurTime;
				newProduce.mResFactory = new BuildingResFactory();
				newProduce.mResFactory.Clear();
				Player.BuildProduce.Add(newProduce);
				pProduce = newProduce;
			}
			else
			{
				pProduce.mBuildGuid = build.m_uBuildGUID;
				pProduce.mFinishTime = uCurTime;
			}

			// 如果b建筑还没有建立完毕
			if(build.m_nBuildState == (byte) BuildState.BUILD_BUILDING
			   || build.m_nBuildState == (byte) BuildState.BUILD_BUILDINGTIMEOUT
			   || build.m_nBuildState == (byte) BuildState.BUILD_LEVELUPING
			   || build.m_nBuildState == (byte) BuildState.BUILD_BUILD_LEVELUPINGIMEOUT)
			{
				if(uCurTime > build.m_uFinishTime)
				{
					pProduce.mFinishTime = build.m_uFinishTime;
				}
			}
		}
		ReCalcResTime(GUID, uCurTime);
	}

	public static void RefreshRes(BuildingArchive build)
	{
	}

	/// <summary>
	/// Banks the accrual since mFinishTime at the current rate, then pauses by setting mFinishTime
	/// to 0, which GetResCount treats as no pending output.
	/// </summary>
	public static void StopResAdd(ulong GUID, uint uCurTime)
	{
		BuildingArchive build = GetBuildByGUID(GUID);
		if(build == null)
			return;
		BulidField tabField = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
		if(tabField == null)
			return;
		
		if(tabField.mType == (int)BuildType.ResFactory ||
			tabField.mType == (int)BuildType.OreFactory ||
			tabField.mType == (int)BuildType.SeniorOreFactory)
		{
			BuildingProduceArchive pProduce = GetProduceByBuildGUID(GUID);
			if(pProduce == null)
				return;

			int nGetRes = 0;
			if(pProduce.mFinishTime != 0)
			{
				ResMineField pField = HomeTabLogic.GetResMineTabByBuild(tabField.mIndex);
				nGetRes = Mathf.FloorToInt(((uint)(uCurTime - pProduce.mFinishTime))/pField.mTime);
			}
			pProduce.mResFactory.m_nResCount += (uint)Mathf.FloorToInt((float)(nGetRes * pProduce.mResFactory.m_uAddValue/100));
			pProduce.mFinishTime = 0;
		}
	}

	/// <summary>
	/// Banks output since mFinishTime at the old rate before installing the new one, so past time
	/// is not paid at the new rate. Accrual then restarts from now.
	/// </summary>
	public static void ReCalcResTime(ulong GUID, uint uCurTime)
	{
		// 把当前建筑计算出来
		BuildingArchive build = GetBuild(GUID, -1);
		if(build == null)
			return;
		BulidField tabField = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
		if(tabField == null)
			return;
		ResMineField pField = HomeTabLogic.GetResMineTabByBuild(tabField.mIndex);

		if(tabField.mType == (int)BuildType.ResFactory ||
			tabField.mType == (int)BuildType.OreFactory ||
			tabField.mType == (int)BuildType.SeniorOreFactory)
		{
			BuildingProduceArchive pProduce = GetProduceByBuildGUID(GUID);
			if(pProduce == null)
				return;

			int nGetRes = 0;
			if(pProduce.mFinishTime != 0)
			{
				nGetRes = Mathf.FloorToInt(((uint)(uCurTime - pProduce.mFinishTime))/pField.mTime);
			}
			// New rate is mResValue * (100 + gain) / 100 rounded up. For example, 15 * 110 = 1650
			// gives 17.
			int newSpeedUpData = pField.mResValue * (100 + build.m_nBuildResGain);
			if(newSpeedUpData % 100 > 0)
			{
				newSpeedUpData = newSpeedUpData / 100 + 1;
			}else{
				newSpeedUpData = newSpeedUpData / 100;
			}
			// nGetRes * m_uAddValue / 100 is integer arithmetic and truncates before the float
			// cast. For example, 20 periods at rate 17 give 340 / 100 = 3.
			pProduce.mResFactory.m_nResCount += (uint)Mathf.FloorToInt((float)(nGetRes * pProduce.mResFactory.m_uAddValue/100));
			pProduce.mResFactory.m_uAddValue = (ushort)newSpeedUpData;
			pProduce.mFinishTime = uCurTime;
		}
	}

	/// <summary>
	/// Read-only estimate: banked count plus whole periods since mFinishTime at the current rate,
	/// capped at mResMaxValue. For example, banked 40 plus 25 periods at 17 (425 / 100 = 4) gives
	/// 44. Non-factories and paused records give 0 pending.
	/// </summary>
	public static int GetResCount(ulong GUID, uint uCurTime)
	{
		BuildingArchive build = GetBuild(GUID, -1);
		if(build == null)
			return 0;
		BulidField tabField = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
		if(tabField == null)
			return 0;
		if(tabField.mType == (int)BuildType.ResFactory ||
			tabField.mType == (int)BuildType.OreFactory ||
			tabField.mType == (int)BuildType.SeniorOreFactory)
		{
			BuildingProduceArchive pProduce = GetProduceByBuildGUID(GUID);
			if(pProduce == null)
				return 0;
			int nGetRes = 0;
			ResMineField pField = HomeTabLogic.GetResMineTabByBuild(tabField.mIndex);
			if( uCurTime > pProduce.mFinishTime && pProduce.mFinishTime > 0)
			{
				nGetRes = (int)(uCurTime - pProduce.mFinishTime);
				nGetRes = Mathf.FloorToInt(nGetRes/ pField.mTime) ;
			}
			int nCurRes = Mathf.FloorToInt((float)(nGetRes * pProduce.mResFactory.m_uAddValue/100)) + (int)pProduce.mResFactory.m_nResCount;
			if( nCurRes > pField.mResMaxValue)
				nCurRes = pField.mResMaxValue;
			return nCurRes;
		}
		return 0;
	}

	/// <summary>
	/// Both return uint.MaxValue whatever the argument.
	/// </summary>
	public static uint GetResStorageMaxCount(ulong GUID)
	{
		return uint.MaxValue;
	}

	public static uint GetResStorageMaxCountEx(BuildType buildType)
	{
		return uint.MaxValue;
	}

	/// <summary>
	/// Sums the capacity row of every StoragePhyiscal building; 0 when there are none.
	/// </summary>
	public static uint GetStoPhyiscalCount()
	{
		uint nMaxCount = 0;
		foreach(BuildingArchive build in BuildDataList)
		{
			BulidField tabField = Table<BulidField>.GetField(build.m_uBuildType);
			// 如果是物理仓库类建筑
			if(tabField.mType == (int)BuildType.StoragePhyiscal)
			{
				StoragePhysicalField phyTab = Table<StoragePhysicalField>.GetField(build.m_uBuildType);
				nMaxCount += phyTab.muCount;
			}
		}
		return nMaxCount;
	}

	public static uint GetCurrencyCountByBuildGUID(ulong GUID)
	{
		BuildingArchive build = GetBuild(GUID, -1);
		if(build == null)
			return 0;
		BulidField tabField = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
		if(tabField == null)
			return 0;
		// Factory type picks the currency; any other building falls back to MONEY.
		CurrencyType moneyType = CurrencyType.MONEY;
		if(tabField.mType == (int)BuildType.ResFactory)
		{
			moneyType = CurrencyType.MONEY;
		}
		else if(tabField.mType == (int)BuildType.OreFactory)
		{
			moneyType = CurrencyType.ORE;
		}
		else if(tabField.mType == (int)BuildType.SeniorOreFactory)
		{
			moneyType = CurrencyType.SENIORORE;
		}

		return Player.PlayerBase.GetCurrencyCount(moneyType);
	}

	/// <summary>
	/// Credits nCount of the factory's currency and pushes a gather tip. It plays the type's gain
	/// sound when the model has audio, and raises vitality counts for MONEY and ORE only.
	/// </summary>
	public static  void AddCurrencyCountByBuildGUID(ulong GUID, uint nCount)
	{
		BuildingArchive build = GetBuild(GUID, -1);
		if(build == null)
			return;
		BulidField tabField = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
		if(tabField == null)
			return;
		CurrencyType moneyType = CurrencyType.MONEY;
		AudioSource pAudio = null;
		if(Home.BuildMap.ContainsKey(build.m_uBuildGUID))
			pAudio = Home.BuildMap[build.m_uBuildGUID].GetComponent<BuildModelList>().audio;
		if(tabField.mType == (int)BuildType.ResFactory)
		{
			moneyType = CurrencyType.MONEY;
			if(pAudio != null)
				pAudio.clip = PlayNormalSound.sbuilding_GainRes1;
			VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_ProduceMoney);
		}
		else if(tabField.mType == (int)BuildType.OreFactory)
		{
			moneyType = CurrencyType.ORE;
			if(pAudio != null)
				pAudio.clip = PlayNormalSound.sbuilding_GainRes2;
			VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_ProduceOre);
		}
		else if(tabField.mType == (int)BuildType.SeniorOreFactory)
		{
			moneyType = CurrencyType.SENIORORE;
			if(pAudio != null)
				pAudio.clip = PlayNormalSound.sbuilding_GainRes3;
		}

		if(pAudio != null)
			pAudio.Play();
		Player.PlayerBase.AddCurrency(moneyType, nCount);

		CostAndGetTipDataList tip = new CostAndGetTipDataList();
		tip.Clear();
		tip.AddMoney(moneyType, nCount);
		CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_GatherRes, tip);
	}

	/// <summary>
	/// Sets, rather than adds, the currency named by the mine table's mMoneyType.
	/// </summary>
	public static  void SetCurrencyCountByBuildGUID(ulong GUID, uint nCount)
	{
		BuildingArchive build = GetBuild(GUID, -1);
		if(build == null)
			return;
		BulidField tabField = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
		if(tabField == null)
			return;
		ResMineField pField = HomeTabLogic.GetResMineTabByBuild(tabField.mIndex);
		Player.PlayerBase.SetCurrency((CurrencyType)pField.mMoneyType, nCount);
	}

	/// <summary>
	/// Resets the banked count to nCount (negative becomes 0) and restarts accrual at uCurTime. For
	/// factories this assumes a production record exists.
	/// </summary>
	public static void ClearRes( ulong GUID, int nCount, uint uCurTime)
	{
		BuildingArchive build = GetBuild(GUID, -1);
		if(build == null)
		{
			return;
		}
		BulidField tabField = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
		if(tabField == null)
		{
			return;
		}
		BuildingProduceArchive pProduct = GetProduceByBuildGUID(build.m_uBuildGUID);
		if(tabField.mType == (int)BuildType.ResFactory ||
			tabField.mType == (int)BuildType.OreFactory ||
			tabField.mType == (int)BuildType.SeniorOreFactory)
		{
			pProduct.mFinishTime = uCurTime;
			pProduct.mResFactory.m_nResCount = (uint)(nCount<0?0:nCount);
		}
	}


	public static int GetBuildHighestLvByType( int varBuildType)
	{
		return GetBuildHighestLvByType(varBuildType,false);
	}
	/// <summary>
	/// Highest table level among buildings of this type, or 0 if none; lbForceSelf reads
	/// Player.Buildings instead of BuildDataList.
	/// </summary>
	public static int GetBuildHighestLvByType( int varBuildType, bool lbForceSelf)
	{
		List<BuildingArchive> ltBuildAch = HomeDataSource.BuildDataList;
		if(lbForceSelf)
			ltBuildAch = Player.Buildings;

		int liHighLevel = 0;
		
		int liBuildCount = ltBuildAch.Count;
		for(int i=0;i<liBuildCount;++i)
		{
			BulidField tabField = Table<BulidField>.GetField((int)ltBuildAch[i].m_uBuildType);
			if(tabField.mType == varBuildType)
			{
				if(liHighLevel < tabField.mLevel)
				{
					liHighLevel = tabField.mLevel;
				}
			}
		}
	
		return liHighLevel;
	}

	/// <summary>
	/// Among the player's idle buildings of the type, it keeps the highest level. A later
	/// equal-level building replaces the earlier one, except that for factories it must also hold
	/// at least as many resources per GetResCount. Returns null when every match is busy or none
	/// exists.
	/// </summary>
	public static BuildingArchive GetSelfFreeHightLvBuild(int varBuildType)
	{
		List<BuildingArchive>		ltBuildAch = Player.Buildings;
		BuildingArchive lFindBuild = null;
		int liHighLevel = 0;
		int liSrcRes = -1;
		uint uCurTime = Player.GetCurServerTime();
		int liBuildCount = ltBuildAch.Count;
		for(int i=0; i<liBuildCount; i++)
		{
			BulidField tabField = Table<BulidField>.GetField((int)ltBuildAch[i].m_uBuildType);
			if(tabField.mType == varBuildType)
			{
				if(liHighLevel <= tabField.mLevel)
				{
					if(IsBuildBusy(ltBuildAch[i],uCurTime))
					{
						continue;
					}
					int liNewRes = -1;
					if(tabField.mType == (int)BuildType.ResFactory
						|| tabField.mType == (int)BuildType.OreFactory
						|| tabField.mType == (int)BuildType.SeniorOreFactory
						)
					{
						liNewRes = GetResCount(ltBuildAch[i].m_uBuildGUID,uCurTime);
						if(liHighLevel == tabField.mLevel)
						{
							if(liNewRes < liSrcRes)
							{
								continue;
							}
						}
						liSrcRes = liNewRes;
					}
					liHighLevel = tabField.mLevel;
					lFindBuild = ltBuildAch[i];
				}
			}
		}

		return lFindBuild;
	}

	public static ulong GetBuildGuidByType( int varBuildType)
	{
		// First building of the type in BuildDataList; 0 when none.
		List<BuildingArchive> ltBuildAch = HomeDataSource.BuildDataList;
		
		int liBuildCount = ltBuildAch.Count;
		for(int i=0;i<liBuildCount;++i)
		{
			BulidField tabField = Table<BulidField>.GetField((int)ltBuildAch[i].m_uBuildType);
			if(tabField.mType == varBuildType)
			{
				return ltBuildAch[i].m_uBuildGUID;
			}
		}
		
		return 0;
	}

	/// <summary>
	/// Same as the other overloads but skips the building with uBuildGUID, giving the best level
	/// among the rest.
	/// </summary>
	public static int GetBuildHighestLvByType( int varBuildType, ulong uBuildGUID)
	{
		List<BuildingArchive> ltBuildAch = HomeDataSource.BuildDataList;
		int liHighLevel = 0;
		int liBuildCount = ltBuildAch.Count;
		for(int i = 0; i < liBuildCount; i++)
		{
			if(ltBuildAch[i].m_uBuildGUID == uBuildGUID)
			{
				continue;
			}
			BulidField tabField = Table<BulidField>.GetField((int)ltBuildAch[i].m_uBuildType);
			if(tabField.mType == varBuildType)
			{
				if(liHighLevel < tabField.mLevel)
				{
					liHighLevel = tabField.mLevel;
				}
			}
		}
		return liHighLevel;
	}


	/// <summary>
	/// Gives back the row's four build costs and shows them as a build-fail gain tip.
	/// </summary>
	public static void BuildAddCurrency(int nBuildTab)
	{
		BulidField tabField = HomeTabLogic.GetBuildTab(nBuildTab);
		Player.PlayerBase.AddCurrency(CurrencyType.MONEY, (uint)tabField.mNeedMoney);
		Player.PlayerBase.AddCurrency(CurrencyType.ORE, (uint)tabField.mNeedOre);
		Player.PlayerBase.AddCurrency(CurrencyType.SENIORORE, (uint)tabField.mNeedSeniorOre);
		Player.PlayerBase.AddCurrency(CurrencyType.TOKEN, (uint)tabField.mNeedToken);
		CostAndGetTipDataList tip = new CostAndGetTipDataList();
		tip.Clear();
		tip.AddMoney(CurrencyType.MONEY, (uint)tabField.mNeedMoney);
		tip.AddMoney(CurrencyType.ORE, (uint)tabField.mNeedOre);
		tip.AddMoney(CurrencyType.SENIORORE, (uint)tabField.mNeedSeniorOre);
		tip.AddMoney(CurrencyType.TOKEN, (uint)tabField.mNeedToken);
		CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_BuildFail, tip);
	}


	/// <summary>
	/// 建筑是否忙碌
	/// </summary>
	/// <param name="auBuildGuid"></param>
	/// <param name="nCurTime"></param>
	/// <returns></returns>
	public static bool IsBuildBusy(ulong auBuildGuid, uint nCurTime)
	{
		// Own build state is checked before production, in the same order GetRaminBuildBusyTime
		// uses.
		if(IsBuildSelfBusy(auBuildGuid, nCurTime))
		{
			return true;
		}

		if(IsBuildFunBusy(auBuildGuid, nCurTime))
		{
			return true;
		}

		return false;
	}

	public static bool IsBuildBusy(BuildingArchive build, uint nCurTime)
	{
		if(IsBuildSelfBusy(build, nCurTime))
		{
			return true;
		}
		
		if(IsBuildFunBusy(build, nCurTime))
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Reports own build time first, so a building that is upgrading with 60 s left and also
	/// producing returns 60.
	/// </summary>
	public static ulong GetRaminBuildBusyTime(ulong auBuildGuid, uint uTime, bool bFinish)
	{
		if(IsBuildSelfBusy( auBuildGuid, uTime))
		{
			return GetRemainBuildSelfBusyTime(auBuildGuid, uTime);
		}

		if(IsBuildFunBusy( auBuildGuid, uTime))
		{
			return GetRamianBuildFunBusyTime(auBuildGuid, uTime, bFinish);
		}
		return 0;
	}
	public static ulong GetRaminBuildBusyTime(BuildingArchive build, uint uTime, bool bFinish)
	{
		if(IsBuildSelfBusy( build, uTime))
		{
			return GetRemainBuildSelfBusyTime(build, uTime);
		}
		
		if(IsBuildFunBusy( build, uTime))
		{
			return GetRamianBuildFunBusyTime(build, uTime, bFinish);
		}
		return 0;
	}

	/// <summary>
	/// A production record whose control type is neither UnKnow nor GatherRes makes the building
	/// busy; a missing record does not.
	/// </summary>
	public static bool IsBuildFunBusy(ulong auBuildGuid , uint nCurTime)
	{
		BuildingArchive lBuild = GetBuild(auBuildGuid,-1);
		if(lBuild != null)
			auBuildGuid = lBuild.m_uBuildGUID;
		BuildingProduceArchive pProduce = GetProduceByBuildGUID(auBuildGuid);
		if( pProduce == null)
		{
			return false;
		}

		if(pProduce.GetCtrlType() == BuildFunCtrlEnum.UnKnow
			|| pProduce.GetCtrlType() == BuildFunCtrlEnum.GatherRes)
		{
			return false;
		}
		return true;
	}

	public static bool IsBuildFunBusy(BuildingArchive build , uint nCurTime)
	{
		BuildingProduceArchive pProduce = GetProduceByBuildGUID(build.m_uBuildGUID);
		if( pProduce == null)
		{
			return false;
		}
		
		if(pProduce.GetCtrlType() == BuildFunCtrlEnum.UnKnow
		   || pProduce.GetCtrlType() == BuildFunCtrlEnum.GatherRes)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns 0 when the building is idle. Tech jobs ask the tech center; troops return the time
	/// to finish everything when bFinish is set, otherwise the time to the next gain; ships always
	/// return the next-gain time.
	/// </summary>
	static ulong GetRamianBuildFunBusyTime(ulong auBuildGuid, uint uTime, bool bFinish)
	{
		if(!IsBuildBusy(auBuildGuid, uTime))
			return 0;
		BuildingProduceArchive pProduce = GetProduceByBuildGUID(auBuildGuid);
		// 开放科技
		if(pProduce.GetCtrlType() == BuildFunCtrlEnum.TechLvUp || pProduce.GetCtrlType() == BuildFunCtrlEnum.TechOpen)
		{
			return TechCenterDelegate.GetTechCenterProduceRemainTime(auBuildGuid, uTime);
		}
		else if(pProduce.GetCtrlType() == BuildFunCtrlEnum.TroopMake)
		{
			if(bFinish)
				return TroopFactoryOperator.GetFinishRemainTime(new GUID((long)auBuildGuid), uTime);
			return TroopFactoryOperator.GetGainRemainTime(new GUID((long)auBuildGuid), uTime);
		}
		else if(pProduce.GetCtrlType() == BuildFunCtrlEnum.ShipMake)
		{
			return ShipFactoryOperator.GetGainRemainTime(new GUID((long)auBuildGuid), uTime);
		}
		return 0;
	}

	static ulong GetRamianBuildFunBusyTime(BuildingArchive build, uint uTime, bool bFinish)
	{
		if(!IsBuildBusy(build, uTime))
			return 0;
		BuildingProduceArchive pProduce = GetProduceByBuildGUID(build.m_uBuildGUID);
		// 开放科技
		if(pProduce.GetCtrlType() == BuildFunCtrlEnum.TechLvUp || pProduce.GetCtrlType() == BuildFunCtrlEnum.TechOpen)
		{
			return TechCenterDelegate.GetTechCenterProduceRemainTime(build, uTime);
		}
		else if(pProduce.GetCtrlType() == BuildFunCtrlEnum.TroopMake)
		{
			if(bFinish)
				return TroopFactoryOperator.GetFinishRemainTime(new GUID((long)build.m_uBuildGUID), uTime);
			return TroopFactoryOperator.GetGainRemainTime(new GUID((long)build.m_uBuildGUID), uTime);
		}
		else if(pProduce.GetCtrlType() == BuildFunCtrlEnum.ShipMake)
		{
			return ShipFactoryOperator.GetGainRemainTime(new GUID((long)build.m_uBuildGUID), uTime);
		}
		return 0;
	}

	/// <summary>
	/// Any state except BUILD_FINISH counts, including the timeout states; an unknown GUID is not
	/// busy.
	/// </summary>
	public static bool IsBuildSelfBusy(ulong auBuildGuid, uint uTime)
	{
		BuildingArchive lBuild = GetBuild(auBuildGuid,-1);
		if(lBuild == null)
			return false;
		if(lBuild.m_nBuildState == (byte)BuildState.BUILD_FINISH)
		{
			return false;
		}
		return true;
	}

	public static bool IsBuildSelfBusy(BuildingArchive lBuild, uint uTime)
	{
		if(lBuild == null)
			return false;
		if(lBuild.m_nBuildState == (byte)BuildState.BUILD_FINISH)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only BUILDING and LEVELUPING report time: finish minus now in long, clamped at 0. For
	/// example, finish 1300 at now 1250 gives 50, and at now 1400 gives 0.
	/// </summary>
	static ulong GetRemainBuildSelfBusyTime(ulong auBuildGuid, uint uTime)
	{
		if(IsBuildBusy(auBuildGuid, uTime))
		{
			BuildingArchive lBuild = HomeData.GetBuildByGUID(auBuildGuid);
			if(lBuild.m_nBuildState == (byte)BuildState.BUILD_LEVELUPING
				|| lBuild.m_nBuildState == (byte)BuildState.BUILD_BUILDING
				)
			{
				long lremainTime = (long)lBuild.m_uFinishTime - uTime;
				if(lremainTime < 0)
				{
					return 0;
				}
				return (ulong)lremainTime;
			}
		}
		return 0;
	}

	public static ulong GetRemainBuildSelfBusyTime(BuildingArchive lBuild, uint uTime)
	{
		if(IsBuildBusy(lBuild, uTime))
		{
			if(lBuild.m_nBuildState == (byte)BuildState.BUILD_LEVELUPING
			   || lBuild.m_nBuildState == (byte)BuildState.BUILD_BUILDING
			)
			{
				long lremainTime = (long)lBuild.m_uFinishTime - uTime;
				if(lremainTime < 0)
				{
					return 0;
				}
				return (ulong)lremainTime;
			}
		}
		return 0;
	}

	public static void CanelBuildProduce(ulong auBuildGuid)
	{
		CanelBuildProduceCallBack(auBuildGuid);
	}

	public static bool SpeedUpBuildProduce(ulong auBuildGuid, uint uTime)
	{
		if(SpeedUpBuildProduceCallBack(auBuildGuid, uTime))
		{
			// Effects are refreshed only while the Home game state is current: WORKING is cleared
			// first, then FINISH is shown.
			if(GameState.Current.GetName() == "Home")
			{
				Home.mHomeScirpt.UpDateBuileEffect(auBuildGuid, Home.BuildEff.WORKING);
				Home.mHomeScirpt.UpDateBuileEffect(auBuildGuid, Home.BuildEff.FINISH);
			}
			return true;
		}
		return false;
	}


	/// <summary>
	/// Requires a production record for the GUID. Other control types cancel nothing, but the
	/// build-up UI is cleared either way.
	/// </summary>
	public static void CanelBuildProduceCallBack(ulong auBuildGuid)
	{
		BuildingProduceArchive pProduce = GetProduceByBuildGUID(auBuildGuid);
		switch(pProduce.GetCtrlType())
		{
		case BuildFunCtrlEnum.TechLvUp:
		case BuildFunCtrlEnum.TechOpen:
			TechCenterDelegate.DealTechCenterCancel(auBuildGuid);
			break;
		case BuildFunCtrlEnum.TroopMake:
			TroopFactoryOperator.CancelMake(new GUID((long)auBuildGuid));
			break;
		case BuildFunCtrlEnum.ShipMake:
			ShipFactoryOperator.CancelMake(new GUID((long)auBuildGuid));
			break;
		}
		BuildFinishUI_List.ClearBuildUpUI(auBuildGuid);
	}

	/// <summary>
	/// Successful troop or ship speed-ups also count toward vitality and flag the deploy blink.
	/// </summary>
	public static bool SpeedUpBuildProduceCallBack(ulong auBuildGuid, uint uTime)
	{
		bool bSpeedSucc = false;
		BuildingProduceArchive pProduce = GetProduceByBuildGUID(auBuildGuid);

		switch(pProduce.GetCtrlType())
		{
		case BuildFunCtrlEnum.TechLvUp:
		case BuildFunCtrlEnum.TechOpen:
			bSpeedSucc = TechCenterDelegate.DealTechCenterSpeedUp(auBuildGuid, uTime);
			break;
		case BuildFunCtrlEnum.TroopMake:
			bSpeedSucc = TroopFactoryOperator.SpeepUpMake(new GUID((long)auBuildGuid), uTime);
			if(bSpeedSucc == true)
			{
				VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_ProduceTroop);
				BlinkTipCollect.ToggleDeploy = true;
			}
			break;
		case BuildFunCtrlEnum.ShipMake:
			bSpeedSucc = ShipFactoryOperator.SpeepUpMake(new GUID((long)auBuildGuid), uTime);
			if(bSpeedSucc == true)
			{
				VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_ProduceTroop);
				BlinkTipCollect.ToggleDeploy = true;
			}
			break;
		}
		BuildFinishUI_List.ClearBuildUpUI(auBuildGuid);
		return bSpeedSucc;
	}

	/// <summary>
	/// Returns 0 when allowed, 1 for the total cap, 2 for the type cap and 3 for the class cap,
	/// checked in that order. The VIP extra from the first matching row that the player level
	/// qualifies for is added to all three limits. Example: type limit 3 + 1 extra = 4 with 4
	/// already built returns 2.
	/// </summary>
	public static int CanCreateNewBuild(int auBuildTabID)
	{
		BulidField lBulidField = Table<BulidField>.GetField(auBuildTabID);
		int liBuildType			= lBulidField.mType;
		int liBuildClass		= lBulidField.mBigType;
		int liPlayerLevel		= Player.PlayerBase.muLevel;
		BuildRestrictField lBuildLimitTab		= Table<BuildRestrictField>.GetField(liPlayerLevel);

		int liVipLv				= Player.GetVIPLevel();
		VipBuildField lVipBuildLimit = Table<VipBuildField>.GetField(liVipLv);
		
		int liExtraNum = 0;
		for( int tj = 0; tj < lVipBuildLimit.mBuildType.Length; ++tj )
		{
			if( lVipBuildLimit.mBuildType[tj] == liBuildType
			   && liPlayerLevel >= lVipBuildLimit.mBuildPlayerMinlv[tj] )
			{
				liExtraNum = lVipBuildLimit.mBuildCount[tj];
				break;	
			}
		}

		int liLimitTypeNum		= lBuildLimitTab.BuildTypeNum[liBuildType] + liExtraNum;
		int liLimitClassNum		= lBuildLimitTab.BuildClass[liBuildClass] + liExtraNum;
		int liTaleNum			= lBuildLimitTab.BuildAllNum + liExtraNum;

		int liCurLittleTypeNum	= 0;
		int liCurBigTypeNum		= 0;
		// Type and class counts come from Player.Buildings, while the total uses BuildDataList.
		GetCurTypeBuildNum( liBuildType, liBuildClass, out liCurLittleTypeNum, out liCurBigTypeNum);
		
		int liCurTotleBuildNum	= HomeDataSource.BuildDataList.Count;

		if( liCurTotleBuildNum >= liTaleNum )
		{
			return 1;
		}
		else if(liLimitTypeNum <= liCurLittleTypeNum)
		{
			return 2;
		}
		else if( liLimitClassNum <= liCurBigTypeNum)
		{
			return 3;
		}
		
		return 0;	
	}

	/// <summary>
	/// Room left is the smallest of the type, class and total room. For example, 4 - 2 = 2, 10 - 9
	/// = 1 and 30 - 20 = 10 give 1. The result is 0 when any cap is reached or a table row is
	/// missing.
	/// </summary>
	public static int GetCanBuildCount( int nBuildTabID)
	{
		BulidField lBulidField = Table<BulidField>.GetField(nBuildTabID);
		if( lBulidField == null )
		{
			Debug.LogError("HomeData:GetCanBuildCount lBuildTab = null nBuildTabID = " + nBuildTabID);
			return 0;
		}
		
		int liBuildType			= lBulidField.mType;
		int liBuildClass		= lBulidField.mBigType;
		int liPlayerLevel		= Player.PlayerBase.muLevel;
		BuildRestrictField lBuildLimitTab		= Table<BuildRestrictField>.GetField(liPlayerLevel);
		if( lBuildLimitTab == null )
		{
			Debug.LogError("HomeData:GetCanBuildCount lBuildLimitTab = null liPlayerLv = " + liPlayerLevel);
			return 0;
		}
		
		int liVipLv				= Player.GetVIPLevel();
		VipBuildField lVipBuildLimit = Table<VipBuildField>.GetField(liVipLv);
		if( lVipBuildLimit == null )
		{
			Debug.LogError("HomeData:GetCanBuildCount pvipFile = null nVipLv = " + liVipLv);
			
			return 0;
		}
		
		int liExtraNum = 0;
		for( int tj = 0; tj < lVipBuildLimit.mBuildType.Length; ++tj )
		{
			if( lVipBuildLimit.mBuildType[tj] == liBuildType
			   && liPlayerLevel >= lVipBuildLimit.mBuildPlayerMinlv[tj] )
			{
				liExtraNum = lVipBuildLimit.mBuildCount[tj];
				break;	
			}
		}
		
		int liLimitTypeNum		= lBuildLimitTab.BuildTypeNum[liBuildType] + liExtraNum;
		int liLimitClassNum		= lBuildLimitTab.BuildClass[liBuildClass] + liExtraNum;
		int liTaleNum			= lBuildLimitTab.BuildAllNum + liExtraNum;
		
		int liCurLittleTypeNum	= 0;
		int liCurBigTypeNum		= 0;
		GetCurTypeBuildNum( liBuildType, liBuildClass, out liCurLittleTypeNum, out liCurBigTypeNum);
		
		int liCurTotleBuildNum	= HomeDataSource.BuildDataList.Count;
		if( liCurTotleBuildNum >= liTaleNum || liLimitTypeNum <= liCurLittleTypeNum 
		   || liLimitClassNum <= liCurBigTypeNum )
		{
			return 0;
		}
		
		int liRetNum = liLimitTypeNum - liCurLittleTypeNum;
		int liCurRetNum = liLimitClassNum - liCurBigTypeNum;

		int liCurTaleNum = liTaleNum - HomeDataSource.BuildDataList.Count;
		if( liRetNum > liCurRetNum )
		{
			liRetNum = liCurRetNum;
		}
		if( liRetNum > liCurTaleNum )
		{
			liRetNum = liCurTaleNum;
		}
		
		return liRetNum;	
	}

	/// <summary>
	/// Adds GetCanBuildCount over every level-1 row, once per buildable type.
	/// </summary>
	public static int GetBuildingMaxCount()
	{
		int nCount = 0;
		// 统计当前建筑可以建造多少建筑
		foreach(BulidField lBulid in Table<BulidField>.GetElemAt())
		{
			if(lBulid.mLevel != 1)
				continue;
			nCount += GetCanBuildCount(lBulid.mIndex);
		}
	
		return nCount;
	}

	public static int GetBuildingMaxCountByType( BuildBigType Type)
	{
		int nCount = 0;
		// 统计当前建筑可以建造多少建筑
		foreach(BulidField lBulid in Table<BulidField>.GetElemAt())
		{
			if(lBulid.mBigType != (int)Type)
				continue;
			if(lBulid.mLevel != 1)
				continue;
			nCount += GetCanBuildCount(lBulid.mIndex);
		}
		return nCount;
	}

	/// <summary>
	/// Counts Player.Buildings; a building can add to both outputs.
	/// </summary>
	public static void GetCurTypeBuildNum( int aiLittleType, int aiBigType, out int ailittleNum, out int aiBigNum)
	{
		int liLittleNum = 0;
		int liBigNum = 0;
		foreach(BuildingArchive lBuildInfo in Player.Buildings)
		{
			BulidField lBuild = Table<BulidField>.GetField((int)lBuildInfo.m_uBuildType);
			if( lBuild.mBigType == aiBigType )
			{
				liBigNum++;
			}
			if( lBuild.mType == aiLittleType)
			{
				liLittleNum++;
			}
		}
		ailittleNum = liLittleNum;
		aiBigNum = liBigNum;
	}

	/// <summary>
	/// Smallest player level from 1 to 60 whose type limit plus the current VIP extra exceeds the
	/// number already built. For example, 2 built with limits 1 at level 1 and 3 at level 5 gives
	/// 5. Returns 0 if none up to 60 does.
	/// </summary>
	public static int GetNextBuildingLv( int nBuildTabID)
	{
		BulidField lBulidField = Table<BulidField>.GetField(nBuildTabID);
		int liBuildNum = GetBuildCountByType((BuildType)lBulidField.mType);
		int liBuildType	= lBulidField.mType;

		int liVipLv				= Player.GetVIPLevel();
		VipBuildField lVipBuildLimit = Table<VipBuildField>.GetField(liVipLv);

		int liExtraNum			= 0;
		int liPlayerLevel		= Player.PlayerBase.muLevel;
		for( int tj = 0; tj < lVipBuildLimit.mBuildType.Length; ++tj )
		{
			if( lVipBuildLimit.mBuildType[tj] == liBuildType
			   && liPlayerLevel >= lVipBuildLimit.mBuildPlayerMinlv[tj] )
			{
				liExtraNum = lVipBuildLimit.mBuildCount[tj];
				break;	
			}
		}

		for(int i = 1; i <= 60; i++)
		{
			BuildRestrictField lBuildLimitTab = Table<BuildRestrictField>.GetField(i);
			int liLimitLittleNum	= lBuildLimitTab.BuildTypeNum[liBuildType] + liExtraNum;
			if(liLimitLittleNum > liBuildNum)
			{
				return i;
			}
		}
		return 0;
	}

	public static void GetNextVipLv( int nBuildTabID, out int oVipLv, out int oPlayerLv)
	{
		BulidField lBulidField = Table<BulidField>.GetField(nBuildTabID);
		int liBuildNum = GetBuildCountByType((BuildType)lBulidField.mType);
		int liBuildType	= lBulidField.mType;

		int liLimitLittleNum	= 0;
		for(int i = 1; i <= 60; i++)
		{
			BuildRestrictField lBuildLimitTab = Table<BuildRestrictField>.GetField(i);
			liLimitLittleNum	= lBuildLimitTab.BuildTypeNum[liBuildType];
			if(liLimitLittleNum > liBuildNum)
			{
				break;
			}
		}

		// Reached only when even the level-60 limit is not above the current count. The first VIP
		// row in table order that allows more of this type supplies the VIP and player levels. No
		// such row, or a row with mID 0, gives -1 for both. If a player level suffices, both
		// outputs are 0.
		if(liLimitLittleNum <= liBuildNum)
		{
			int liVipLv	= 0;
			int liPlayerlv	= 0;
			bool lbFind = false;
			foreach(VipBuildField lVipBuildLimit in Table<VipBuildField>.GetElemAt())
			{
				if(lbFind) 
					break;
				for( int tj = 0; tj < lVipBuildLimit.mBuildType.Length; ++tj )
				{
					if( lVipBuildLimit.mBuildType[tj] == liBuildType)
					{
						if(lVipBuildLimit.mBuildCount[tj] > liBuildNum)
						{
							liVipLv = lVipBuildLimit.mID;
							liPlayerlv = lVipBuildLimit.mBuildPlayerMinlv[tj];
							lbFind = true;
							break;
						}
					}
				}
			}

			if(liVipLv > 0)
			{
				oVipLv = liVipLv;
				oPlayerLv = liPlayerlv;
				return;
			}

			oVipLv = -1;
			oPlayerLv = -1;
			return;
		}
		
		oVipLv = 0;
		oPlayerLv = 0;
	}

	/// <summary>
	/// Player level needed for the next upgrade row; 0 at the end of the chain (mNextIndex -1).
	/// </summary>
	public static int GetNextLvNeedPlayerLv( int nBuildTabID)
	{
		BulidField lBulidField = Table<BulidField>.GetField(nBuildTabID);

		if(lBulidField.mNextIndex == -1)
		{
			return 0;
		}
		
		lBulidField = Table<BulidField>.GetField(lBulidField.mNextIndex);
		return lBulidField.mPlayerLevel;
	}

	/// <summary>
	/// For black markets only, stores the building level and the table's count into the packed
	/// player parameters described by GameMD.
	/// </summary>
	public static void BuildingSetBlcakMarketRefTime(BuildType type,int tabID, int nBuildLv)
	{
		if(type == BuildType.BlackMarket)
		{
			BlackMarketBuildField filed = Table<BlackMarketBuildField>.GetField(tabID);
			Player.PlayerBase.SetPlayerParam(GameMD.MD_BLACKMARKET_BUILDLV.mIndex, GameMD.MD_BLACKMARKET_BUILDLV.mStart,
			                                 GameMD.MD_BLACKMARKET_BUILDLV.mLen, (uint)nBuildLv);
			Player.PlayerBase.SetPlayerParam(GameMD.MD_BLACKMARKET_COUNT.mIndex, GameMD.MD_BLACKMARKET_COUNT.mStart,
			                                 GameMD.MD_BLACKMARKET_COUNT.mLen, (uint)filed.mCount);
		}
	}

#region[撒盐/开宝箱/随机兵]

	/// <summary>
	/// Removes the first entry matching index and byte from the list for the click type; return
	/// follows Remove, so enumeration does not continue over the changed list.
	/// </summary>
	public static void ClearRefreshPos(CLICKEVENT_TYPE nType, int nIndex, byte uByte)
	{
		if(nType == CLICKEVENT_TYPE.TRECHEST)
		{
			foreach(TreChestPos pPos in mRefResPosList)
			{
				if(pPos.mnIndex == nIndex && pPos.muByte == uByte)
				{
					mRefResPosList.Remove(pPos);
					return;
				}
			}
		}

		if(nType == CLICKEVENT_TYPE.LONGTRECHEST)
		{
			foreach(TreChestPos pPos in mRefBoxPosList)
			{
				if(pPos.mnIndex == nIndex && pPos.muByte == uByte)
				{
					mRefBoxPosList.Remove(pPos);
					return;
				}
			}
		}
	}
	/// <summary>
	/// Skips entries that already match index, DT index and byte. Other click types add nothing.
	/// </summary>
	public static void AddRefreshPos(CLICKEVENT_TYPE nType, int nIndex, byte uByte, DT dt)
	{
		bool bADD = false;
		if(nType == CLICKEVENT_TYPE.TRECHEST)
		{
			bADD = true;
			foreach(TreChestPos pPos in mRefResPosList)
			{
				if(pPos.mnIndex == nIndex && pPos.mDT.mIndex == dt.mIndex && pPos.muByte == uByte)
				{
					bADD = false;
					break;
				}
			}
		}
		else if(nType == CLICKEVENT_TYPE.LONGTRECHEST)
		{
			bADD = true;
			foreach(TreChestPos pPos in mRefBoxPosList)
			{
				if(pPos.mnIndex == nIndex && pPos.mDT.mIndex == dt.mIndex && pPos.muByte == uByte)
				{
					bADD = false;
					break;
				}
				
			}
		}

		if(bADD)
		{
			TreChestPos pPos = new TreChestPos();
			pPos.mnIndex = nIndex;
			pPos.muByte = uByte;
			pPos.mDT	= dt;
			if(nType == CLICKEVENT_TYPE.TRECHEST)
			{
				mRefResPosList.Add(pPos);
			}
			else if(nType == CLICKEVENT_TYPE.LONGTRECHEST)
			{
				mRefBoxPosList.Add(pPos);
			}
		}
	}
	/// <summary>
	/// Matches on index and byte only, returning the first DT found, or null.
	/// </summary>
	public static DT GetTreChestPos(CLICKEVENT_TYPE nType, int nIndex, byte uByte)
	{
		if(nType == CLICKEVENT_TYPE.TRECHEST)
		{
			foreach(TreChestPos pPos in mRefResPosList)
			{
				if(pPos.mnIndex == nIndex && pPos.muByte == uByte)
				{
					return pPos.mDT;
				}
			}
		}
		else if(nType == CLICKEVENT_TYPE.LONGTRECHEST)
		{
			foreach(TreChestPos pPos in mRefBoxPosList)
			{
				if(pPos.mnIndex == nIndex && pPos.muByte == uByte)
				{
					return pPos.mDT;
				}
			}
		}
		return null;
	}
#endregion

	public static void RegisterBuildMsgFun( ProcBuildMsg func)
	{
		ProcbuildMessage += func;
	}

	/// <summary>
	/// Name of the first table row of the type, in table order; string.Empty if none.
	/// </summary>
	public static string GetBuildNameByType( BuildType type)
	{
		foreach(BulidField pBuld in Table<BulidField>.GetElemAt())
		{
			if(pBuld.mType == (int)type)
			{
				return pBuld.mName;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// True when a building of the type exists: in the player's own list when lbSelf is set,
	/// otherwise in the current home. Otherwise it pushes a tip and returns false. The tip says
	/// which player level is needed when the level-1 row requires more, and that nothing is built
	/// otherwise.
	/// </summary>
	public static bool CheckFunOPen ( BuildType type , bool lbSelf)
	{
		if(lbSelf == true)
		{
			foreach(BuildingArchive lBuild in Player.Buildings)
			{
				BulidField llBuildTab = Table<BulidField>.GetField((int)lBuild.m_uBuildType);

				if( llBuildTab.mType == (int)type)
				{
					return true;
				}
			}
		}
		else
		{
			BuildingArchive lBuild  = HomeData.GetBuildByType(type);

			if(lBuild != null)
				return true;
		}

		// 	建筑没有建
		int liPlayerLv = Player.PlayerBase.muLevel;
		string lstrBuildName = string.Empty;
		foreach(BulidField lBuldField in Table<BulidField>.GetElemAt())
		{
			if(lBuldField.mType == (int)type && lBuldField.mLevel == 1)
			{
				lstrBuildName = lBuldField.mName;
				if(lBuldField.mPlayerLevel > liPlayerLv)
				{
					// 玩家当前等级未开通该建筑
					CommonTip.PushMsg(STRDIC_TYPE.PlayerLVOpenBuildTip, lBuldField.mPlayerLevel, lstrBuildName);
					return false;
				}
				break;
			}
		}
		
		// xx 建筑没有建设
		CommonTip.PushMsg(STRDIC_TYPE.PlayerCurNoBuild,lstrBuildName);
		return false;
	}

	public static bool CheckFunOPen( BuildType type)
	{
		return CheckFunOPen(type, false);
	}

	/// <summary>
	/// Scans at most the first 100 of the player's buildings, skips ones not activated, and returns
	/// the highest level of the type, or 0.
	/// </summary>
	public static int GetBuildTypeMaxLv(BuildType auType)
	{
		int liRet = 0;
		for(int i = 0;i < 100;++i)
		{
			if(i >= Player.Buildings.Count)
				break;
			BuildingArchive buildInfo = Player.Buildings[i];
			if(!buildInfo.IsActivate())
				continue;
			BulidField buildTab = Table<BulidField>.GetField(buildInfo.m_uBuildType);
			if(buildTab.mType != (int)auType)
				continue;
			if(liRet < buildTab.mLevel)
			{
				liRet = buildTab.mLevel;
			}
		}
		return liRet;
	}

	/// <summary>
	/// Level of the first row of the type that has no next upgrade, the top of its chain; 0 if no
	/// such row exists.
	/// </summary>
	public static int GetBuildTypeMaxLvFormTab(BuildType auType)
	{
		int liRet = 0;
		foreach(BulidField buildTab in Table<BulidField>.GetElemAt())
		{
			if(buildTab.mType != (int)auType)
				continue;
			if(buildTab.mNextIndex != -1)
				continue;
			liRet = buildTab.mLevel;
			break;
		}
		return liRet;
	}
}
