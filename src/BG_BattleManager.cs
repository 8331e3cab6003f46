/*
 * Simulates a battle between two teams as a time-ordered event queue, records what happened for
 * playback, and then settles victory, experience and item drops. CaculateFrame builds both teams
 * through the environment and runs Balance. Balance repeatedly takes the first entry of m_EventMap
 * and handles prepare, release, fire, effect, area-effect and end events. Each handler queues
 * follow-up events from the pools in m_pBattleCache, keyed by TimeToKey. The teams, the event map,
 * the key seed and m_SkillResCounter are shared across all of these methods. Init must succeed
 * before Clean does anything, and PlayerData must be set before CalAwardAddToPlayer reads the
 * commander's drop bonus.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Runtime.CompilerServices;
using System.Linq;

/// <summary>
///管理战斗
/// </summary>
public class BG_BattleManager
{
	private BG_BodyTeam m_pSelfTeam = null;
	/// <summary>
	/// CalFireRecord treats a firer with body ID 8 or more as belonging to this team and swaps the
	/// roles of the two team fields when it selects targets.
	/// </summary>
	private BG_BodyTeam m_pEnemyTeam = null;
	/// <summary>
	/// Owns the pooled event objects and the buff cache. The GetNext*Cache helpers and AddEndEvent
	/// draw from it, and a null result from a pool stops the scheduling that asked for it.
	/// </summary>
	private BG_BattleCache m_pBattleCache = null;
	private BG_SkillLogicManager m_pSkillManager = null;

	/// <summary>
	/// Holds pending events keyed by TimeToKey. Balance handles the first entry the map enumerates
	/// as the next event. The scans in RedyReleaseHandleGet stop at the first release past their
	/// window, so both rely on the map yielding keys in ascending order.
	/// </summary>
	private BG_BattleEventMap m_EventMap;

	/// <summary>
	/// Set only by Init, from the skill logic manager's own Init. Clean does nothing while this is
	/// false.
	/// </summary>
	private bool m_bInit = false;

	/// <summary>
	/// Low-order counter that TimeToKey adds to time*10000, so events at the same time get distinct
	/// keys. Clean resets it to 0.
	/// </summary>
	private int m_TimeKeySeed = 0;

	private BG_BattleValuate m_Valuate = null;

	private BattlePlayerData m_PlayerData = null;
	//玩家数据

	private bool m_DebugModel = false;

	private BG_BuffEventArchive m_BuffArchive;

	/// <summary>
	/// Builds every helper so the properties work before Init, but leaves m_bInit false, so Clean
	/// does nothing until Init has succeeded. Init later replaces the teams, the cache and the
	/// skill manager with new instances.
	/// </summary>
	public BG_BattleManager()
	{
		m_bInit = false;

		m_pSelfTeam = new BG_BodyTeam();

		m_pEnemyTeam = new BG_BodyTeam();

		m_pBattleCache = new BG_BattleCache();

		m_pSkillManager = new BG_SkillLogicManager();

		m_EventMap = new BG_BattleEventMap();

		m_Valuate = new BG_BattleValuate();

		m_BuffArchive = new BG_BuffEventArchive();

		m_PlayerData = null;

		DebugMode = false;

		m_SkillResInit = false;

		m_EventMap.Clear();

		m_SkillResCounter = new BG_BattleSkillCounter();
	}

	public BG_BuffCache BuffCache
	{
		// Read through the current battle cache, so after Init replaces the cache this returns the
		// new cache's buff cache.
		get { return m_pBattleCache.GetBuffCache(); }
	}

	public BattlePlayerData PlayerData
	{
		// CalAwardAddToPlayer reads this for the commander's drop bonus. Clean resets it to null.
		get { return m_PlayerData; }
		set
		{
			m_PlayerData = value;
		}
	}

	public BG_BattleValuate Valuate
	{
		// ReCalculateValuate writes its win flag here. CaculateFrame fills the valuate passed to
		// it instead, which may be a different object.
		get { return m_Valuate; }
		set
		{
			m_Valuate = value;
		}
	}

	public bool DebugMode
	{
		get { return m_DebugModel; }
		set
		{
			m_DebugModel = value;
		}
	}

	public BG_BuffEventArchive BuffArchive
	{
		get { return m_BuffArchive; }
	}

	/// <summary>
	/// Only stored and reset here. The constructor and Clean set it back to false.
	/// </summary>
	bool m_SkillResInit = false;
	public bool SkillResInit
	{
		get { return m_SkillResInit; }
		set { m_SkillResInit = value; }
	}

	public void Clean()
	{
		// Resets per-battle state so the manager can run another battle. Teams, events, pools, the
		// buff archive, the skill counter and the key seed are cleared. The skill logic manager
		// built by Init is kept.
		if ( !m_bInit )
			return;
		m_pSelfTeam.Clean();
		m_pEnemyTeam.Clean();
		m_EventMap.Clear();
		m_pBattleCache.Clean();

		// A new object rather than a reset, so a valuate read earlier through the Valuate property
		// keeps its old values.
		m_Valuate = new BG_BattleValuate();
		m_TimeKeySeed = 0;
		m_PlayerData = null;

		DebugMode = false;

		m_SkillResInit = false;

		m_BuffArchive.Clean();

		m_SkillResCounter.Clear();
	}
	/// <summary>
	/// 初始化
	/// </summary>
	/// <returns></returns>
	public bool Init()
	{
		// Replaces the objects the constructor built, so a team or cache reference taken before
		// Init points at the discarded instance.
		m_pSelfTeam = new BG_BodyTeam();
		if ( m_pSelfTeam == null )
		{
			Debug.LogError("ERROR! Init! m_pSelfTeam == null");
			return false;
		}

		m_pEnemyTeam = new BG_BodyTeam();
		if ( m_pEnemyTeam == null )
		{
			Debug.LogError("ERROR! Init! m_pEnemyTeam == null");
			return false;
		}

		m_pBattleCache = new BG_BattleCache();
		if ( m_pBattleCache == null )
		{
			Debug.LogError("ERROR! Init! m_pBattleCache == null");
			return false;
		}

		m_pSkillManager = new BG_SkillLogicManager();
		if ( m_pSkillManager == null )
		{
			Debug.LogError("ERROR! Init! m_pSkillManager == null");
			return false;
		}

		// The skill logic manager's Init result becomes both the init flag and the return value. A
		// false here leaves Clean disabled.
		m_bInit = m_pSkillManager.Init();

		return m_bInit;
	}

	/// <summary>
	/// 战斗模拟
	/// </summary>
	/// <param name="rBalance">战斗表</param>
	/// <param name="cBalance">描述战斗流程的数据</param>
	/// <param name="pEnvironment">战斗环境</param>
	/// <param name="valuate">反馈战斗数据的类</param>
	/// <param name="rBtSelfData">自己的战斗数据(服务器的)</param>
	/// <param name="rEnemyData">敌人的战斗数据(服务器的)</param>
	/// <returns></returns>
	public bool CaculateFrame(BG_BattleBalance rBalance, BattleBalance cBalance, BG_BtEnvironment pEnvironment, BG_BattleValuate valuate, BattleSelfResult rBtSelfData, BattleEnemyResult rEnemyData) {
		// Runs one battle from server data. It builds both teams, applies the lineup and team
		// effects, copies HP into cBalance and runs Balance. It then fills valuate with the team
		// stats, the win flag and the duration. Any exception is caught and returns false; n holds
		// the last step reached and is logged with it.
		int n = 0;
		try {
			bool bSuccess = false;
			n = 165;
			if ( rBtSelfData == null )
			{
				Debug.LogError("CaculateFrame rBtSelfData is null!  PlayerGUID:" + Player.PlayerBase.muGUID + " ");
				return false;
			}
			n = 171;
			// Used here only for the debug dump. The m_PlayerData field is not set by this method.
			BattlePlayerData mPlayerdata = rBtSelfData.m_PlayerData;
			n = 174;
			if ( this.DebugMode )
			{
				StringBuilder debugStringBuilder = new StringBuilder();
				debugStringBuilder.AppendLine("服务器发来的玩家数据：");
				debugStringBuilder.AppendLine("主舰数据：");
				ShipMemory shipMemory = mPlayerdata.mShipMemory;
				BodyProperty shipProperty = shipMemory.m_Prop;
				debugStringBuilder.AppendLine("主舰属性：");
				debugStringBuilder.AppendLine(shipProperty.ToString());
				debugStringBuilder.Append("主舰技能：");
				foreach ( uint skill in shipMemory.m_Skill )
				{
					debugStringBuilder.Append(skill.ToString() + ",");
				}
				debugStringBuilder.AppendLine("\n小舰属性影响器：");
				TroopPropFactorData factorData = mPlayerdata.mTroopFactor;
				debugStringBuilder.AppendLine(factorData.ToString());
				PlayerTeamData teamData = mPlayerdata.mTeamData;
				// Walks positions 0 to 7 of the team data. The main ship is printed separately
				// above, so its slot is skipped.
				for ( int i = 0; i < 8; i++ )
				{
					if ( i == teamData.mMainShipIndex ) continue;
					uint id = teamData.Troop[i];
					//判定天赋传递过来的小舰属性是否为空白值（代表没有传递小舰属性过来，工会boss中会出现这种情况）
					if ( id == System.UInt32.MaxValue || id == 0 )
						continue;
					ChildShipField troopField = Table<ChildShipField>.GetField(id);
					debugStringBuilder.AppendFormat("[TroopInfo][Pos] {0} ,Attack {1} ,Defence {2} ,Hit {3} ,LostRate {4} ,Lv {5} ,Miss {6}, Shield {7} ",
						i, troopField.mAttack, troopField.mDefence, troopField.mHit, troopField.mLostRate, troopField.mLv, troopField.mMiss, troopField.mShield);
					debugStringBuilder.Append(" Skill:");//技能
					foreach ( int skill in troopField.mSkillID )
					{
						debugStringBuilder.Append(" " + skill + " ");
					}
					debugStringBuilder.Append("\n");
				}
				Debug.Log(debugStringBuilder.ToString());
			}
			n = 224;
			// 初始化玩家Body
			bSuccess = pEnvironment.InitSelfBodys(rBtSelfData, m_pBattleCache, m_pSelfTeam);
			if ( !bSuccess )
				return false;
			// 初始化敌方
			n = 232;
			bSuccess = pEnvironment.InitEnemyBodys(rEnemyData, m_pBattleCache, m_pEnemyTeam);
			if ( !bSuccess )
				return false;
			// 有阵型就用阵型
			n = 239;
			DeployField lineupInfo = pEnvironment.GetLineupInfo();
			if ( m_pEnemyTeam == null )
				return false;
			if ( m_pSelfTeam == null )
				return false;
			// Without a lineup, SetLineup is skipped for both teams, but the team effects are
			// still updated.
			if ( lineupInfo != null )
			{
				m_pEnemyTeam.SetLineup(lineupInfo);
				m_pSelfTeam.SetLineup(lineupInfo);
				n = 254;
			}
			m_pEnemyTeam.UpdateTeamEffect();
			m_pSelfTeam.UpdateTeamEffect();
			// 创建场景, 填充战场信息
			n = 258;
			if ( rBalance == null )
				return false;
			n = 263;
			// FillScene receives only the enemy team and the scene from rBalance.
			pEnvironment.FillScene(m_pEnemyTeam, rBalance.GetScene());
			n = 263;
			// Index i holds the self body at position i, and i + 8 holds the enemy body at the
			// same position. For example, an enemy at position 2 with 1200 max HP writes
			// mHpInfo[10] = 1200. Empty positions leave their entries untouched.
			for ( int i = 0; i < 8; i++ ) {
				var bodyFri = m_pSelfTeam.GetCharByPos((uint)i);
				var bodyEme = m_pEnemyTeam.GetCharByPos((uint)i);
				if ( bodyFri != null ) {
					cBalance.mHpInfo[i] =  (int)bodyFri.GetMaxHp() ;
					cBalance.mHpDefaultInfo[i] =  (int)bodyFri.GetHp() ;
				}
				
				if ( bodyEme != null ) {
					cBalance.mHpInfo[i + 8] = (int)bodyEme.GetMaxHp();
					cBalance.mHpDefaultInfo[i + 8] = (int)bodyEme.GetHp();
				}
			}
			
			n = 283;
			if ( DebugMode )
			{
				StringBuilder debugStringBuilder = new StringBuilder();
				debugStringBuilder.AppendLine("[SelfTeam]");
				debugStringBuilder.AppendLine(m_pSelfTeam.ToString());
				debugStringBuilder.AppendLine("[EnemyTeam]");
				debugStringBuilder.AppendLine(m_pEnemyTeam.ToString());
				Debug.Log(debugStringBuilder.ToString());
			}
			n = 297;
			// 开始战斗
			bSuccess = Balance(pEnvironment, m_pBattleCache.GetEventCache(), rBalance.GetRecord(), cBalance);
			n = 300;
			if ( valuate == null )
				return false;
			n = 305;
			// mStat[0] holds the self team's statistics and mStat[1] the enemy's.
			valuate.mStat[0] = m_pSelfTeam.GetBattleStat();
			valuate.mStat[1] = m_pEnemyTeam.GetBattleStat();
			n = 308;
			bool bCalLoss = true;
			if ( bCalLoss )
				CalcLoss();

			n = 314;
			// The friendly side wins only when IsEveryOneLive is true for the self team and false
			// for the enemy team. Any other combination counts as a loss, including both teams
			// reporting true when the END event is reached.
			if ( m_pSelfTeam.IsEveryOneLive() && !m_pEnemyTeam.IsEveryOneLive() )
				valuate.mbFriendWin = true;
			else
				valuate.mbFriendWin = false;
			n = 322;
			// The battle duration is taken from the time of the last recorded effect, not from the
			// END event.
			valuate.mCostTime = rBalance.GetRecord().LastEffect.BG_Time;
			n = 325;
			return bSuccess;
		}
		catch ( Exception e ) {
			Debug.Log("CaculateFrame LastLinePos：" + n + " Exception:" + e);
			return false;
		}
	}

	/// <summary>
	/// Builds the self team from the locally stored player instead of server data. The main ship's
	/// properties come from its archive, its equipment and the current commander. Each troop's
	/// properties come from its table ID and the same commander. The main ship is added with team
	/// role 0 and troops with role 1. Troop slots that are empty, unmapped, or that fail property
	/// calculation or Init are skipped. Only a failed main ship Init returns false.
	/// </summary>
	public bool InitPlayerBodysLocal(BG_BodyTeam pTeam, PlayerTeamData rTeam, BG_BtEnvironment pEnvironment)
	{
		// 加入玩家主舰
		uint nMainShipPos = rTeam.mMainShipIndex;
		BG_CharacterBody pPlayerBody = new BG_PlayerBody();
		BG_PlayerBody pShip = pPlayerBody as BG_PlayerBody;
		ShipArchive pMainShip = Player.GetMainShip(Player.MainShipGuid);
		ShipMemory mShipMemory = new ShipMemory();
		mShipMemory.Clear();
		mShipMemory.m_Type = pMainShip.muShipType;
		BG_PlayerBodyInit pPlayerBodyInfo = new BG_PlayerBodyInit();
		pPlayerBodyInfo.Clean();
		pPlayerBodyInfo.m_Pos = (int)nMainShipPos;
		pPlayerBodyInfo.m_TeamRespon = 0;
		pPlayerBodyInfo.m_pShipMemory = mShipMemory;

		BG_PropertyBodyInfo propBodyInfo = new BG_PropertyBodyInfo();
		propBodyInfo.m_Pos = (byte)nMainShipPos;

		BG_PlayerPropEnvironmentFactor environmentFactor = new BG_PlayerPropEnvironmentFactor();
		environmentFactor.SetDeployID(pEnvironment.GetDeploy());
		environmentFactor.SetFubenBuff(0);

		BG_ShipSelfPropFactor shipSelfPropFactor = new BG_ShipSelfPropFactor();
		shipSelfPropFactor.SetShipArchive(pMainShip);

		BG_ShipPropFactorMemData shipPropFactorMem = new BG_ShipPropFactorMemData();
		shipPropFactorMem.Clear();

		int nEquipCount = 0;
		// Reads five equipment slots and skips missing equipment, so the pieces found are packed
		// at the front of m_pEquip. For example, equipment only in slots 1 and 4 lands at indices
		// 0 and 1.
		for ( int i = 0; i < 5; ++i )
		{
			long nShipEquipId = pMainShip.mEquipGUID[i].Value;
			EquipArchive pEquip = ItemOperate.GetShipEquipArchiveByGUID(nShipEquipId);
			if ( pEquip == null )
				continue;
			shipPropFactorMem.m_pEquip[nEquipCount++] = pEquip;
		}
		CommanderArchive pCommanderData = null;
		long nCommanderGUID = Player.CurCommanderGUID;
		// A commander GUID of 0 or less means there is no commander. m_Comander then stays as
		// cleared, and the troops below get a null commander.
		if ( nCommanderGUID > 0 ) {
			pCommanderData = CommanderOpeater.GetCommanderByGUID(nCommanderGUID);
			Validatable.Assert(pCommanderData != null);
			pCommanderData.CopyTo(shipPropFactorMem.m_Comander);
		}

		BG_ShipPropMemFactor shipMemPropFactor = new BG_ShipPropMemFactor();
		shipMemPropFactor.SetPropData(shipPropFactorMem);

		BG_PropertyFactorSet propertyFactorSet = new BG_PropertyFactorSet();
		propertyFactorSet.SetFactor(propBodyInfo, shipSelfPropFactor, environmentFactor, shipMemPropFactor);

		BG_PropertyCalculater propertyCalculater = new BG_PropertyCalculater();
		bool bSuccess = propertyCalculater.CalProperty(propertyFactorSet, mShipMemory.m_Prop);

		bSuccess = pShip.Init(pPlayerBodyInfo);
		if ( !bSuccess )
		{
			Debug.LogError("Warning: BattleManager::InitPlayerBodys Init Main Ship Error, GUID=" + Player.PlayerBase.muGUID);
			return false;
		}

		pTeam.Add(pPlayerBody);	// 向队伍中加入主舰 
		// 加入玩家小舰
		BG_TroopBodyInit pTroopBodyInfo = new BG_TroopBodyInit();
		ShipMemory pTroopData = new ShipMemory();
		pTroopBodyInfo.m_pShipMemory = pTroopData;
		pTroopBodyInfo.mBuffCache = m_pBattleCache.GetBuffCache();

		BG_PlayerPropEnvironmentFactor propertyEnv = new BG_PlayerPropEnvironmentFactor();
		BG_TroopSelfPropFactor troopSelfFactor = new BG_TroopSelfPropFactor();
		BG_TroopPropMemFactor troopMemPropFactor = new BG_TroopPropMemFactor();
		BG_TroopPropFactorMemData troopPropFactorMemData = new BG_TroopPropFactorMemData();

		BG_PropertyBodyInfo troopBodyInfo = new BG_PropertyBodyInfo();

		// Covers slots 0 to 7 except the main ship's. A troop type of 0 or uint.MaxValue marks an
		// empty slot, and so does a table ID of 0 or uint.MaxValue from TroopInterface.
		for ( uint nSendPos = 0; nSendPos < 8; ++nSendPos )
		{
			if ( nSendPos == nMainShipPos )
				continue;	// 排除主舰
			uint nTroopType = rTeam.Troop[nSendPos];
			if ( nTroopType == uint.MaxValue || nTroopType == 0 ) continue;

			uint nTabID = TroopInterface.GetTabIDByTroopType(nTroopType);
			if ( nTabID == uint.MaxValue || nTabID == 0 )
			{
				continue;
			}

			pPlayerBody = new BG_TroopBody();
			Validatable.Assert(pPlayerBody != null);

			BG_TroopBody pTroop = pPlayerBody as BG_TroopBody;
			if ( pTroop == null )
			{
				continue;
			}

			pTroopBodyInfo.Clean();
			pTroopBodyInfo.m_Pos = (int)nSendPos;
			pTroopBodyInfo.m_TeamRespon = 1;

			pTroopData.Clear();
			pTroopData.m_Type = nTabID;

			propertyEnv.SetDeployID(pEnvironment.GetDeploy());
			propertyEnv.SetFubenBuff(0);

			troopSelfFactor.SetID(nTabID);

			troopPropFactorMemData.m_pCommander = pCommanderData;
			troopMemPropFactor.SetFactorData(troopPropFactorMemData);

			troopBodyInfo.m_Pos = (byte)nSendPos;

			BG_PropertyFactorSet propertyFactorSet2 = new BG_PropertyFactorSet();
			propertyFactorSet2.SetFactor(troopBodyInfo, troopSelfFactor, environmentFactor, troopMemPropFactor);

			bSuccess = propertyCalculater.CalProperty(propertyFactorSet2, pTroopData.m_Prop);
			if ( !bSuccess ) continue;

			pTroopBodyInfo.m_pShipMemory = pTroopData;
			pTroopBodyInfo.mBuffCache = m_pBattleCache.GetBuffCache();

			bSuccess = pTroop.Init(pTroopBodyInfo);
			if ( !bSuccess )
				continue;

			pTeam.Add(pPlayerBody);
		}
        return true;
	}

	/// <summary>
	/// 做出战斗记录
	/// </summary>
	/// <param name="rParam">战斗环境</param>
	/// <param name="pCache">存储Event的地方</param>
	/// <param name="refRecord">记录参数（存储的地方）</param>
	/// <param name="cBalance">玩家版战斗记录数据</param>
	/// <returns></returns>
	public bool Balance(BG_BtEnvironment rParam, BG_BattleEventCache pCache, BG_BattleRecord refRecord, BattleBalance cBalance)
	{
		// Both the event pool and the event map are emptied first, so each call starts from
		// scratch. A battle time of 0 returns true without recording anything, not even a new
		// mRecord.
		pCache.Clean();
		m_EventMap.Clear();
		// The END event is queued at nTimeMax, so the loop stops at that time even when both teams
		// still have bodies standing.
		uint nTimeMax = rParam.GetBattleTime();
		if ( nTimeMax <= 0 )
			return true;
		// 首先加入结束
		if ( !AddEndEvent(nTimeMax) )
		{
			return false;
		}
		// 上阵的人准备
		if ( !AddBodyPrepare(rParam, cBalance.mEnterTime, cBalance.mPrepareTime) )
			return false;
		// 开始战斗运算
		refRecord.Clean();
		// A fresh BattleRecord for each call. Sings, releases, breaks and effects are appended to
		// it as events are handled.
		cBalance.mRecord = new BattleRecord();
		bool bFriHpZero = false;	// 一旦这为真，立刻结束战斗
		BG_SkillEffect pSkillEffect;
		// Each pass re-reads the first entry and removes it before handling it, so handlers can
		// queue new events, even at the current time, without disturbing the loop. The loop ends
		// when the map is empty, on END, when a death ends the battle, or when a pool runs out.
		while ( true ) {
			if ( bFriHpZero ) break;
			var enumer = m_EventMap.GetEnumerator();
			if ( !enumer.MoveNext() )
				break;
			BG_BattleEvent pEvent = enumer.Current.Value;
			if ( pEvent == null )
			{
				Debug.LogError("ERROR! Balance pEvent == null");
				return false;
			}
			uint nEventKey = enumer.Current.Key;
			// The enumerator is disposed before Remove, so the map is not changed while it is
			// being enumerated.
			enumer.Dispose();

			m_EventMap.Remove(nEventKey);
			// 增益结算在发生技能之前结算
			BeforEventBattle(pEvent.GetTime(), m_pSelfTeam, m_EventMap, cBalance);
			// The popped event has already left the map, so buff processing can move or cancel
			// only events that are still pending, not the one about to be handled.
			BeforEventBattle(pEvent.GetTime(), m_pEnemyTeam, m_EventMap, cBalance);
			// 是结束就停止计算
			if ( pEvent.GetEventType() == BattleEventType.BTEVENT_END )
			{
				cBalance.mRecord.mEndTime = pEvent.GetTime();
				break;
			} else if ( pEvent.GetEventType() == BattleEventType.BTEVENT_PREPARE )
			{
				BG_PrepareEvent pPrepareEvent = pEvent as BG_PrepareEvent;
				if ( pPrepareEvent == null )
				{
					Debug.LogError("ERROR! Balance pPreEvent == null");
					return false;
				}
				// A null preparer stops the whole simulation instead of skipping this event.
				BG_CharacterBody pBody = pPrepareEvent.GetPreParer();
				if ( pBody == null )
					break;
				// 登场的时候激活
				pBody.SetActive(true);
				AllSkillStart(pBody, pPrepareEvent.GetTime(), m_EventMap);	// 加入第一次使用技能的技能判断事件
				// 初始准备状态变为CD状态
				pBody.ChangeState(ChararStateType.CHARSTATE_IDLECD);
			} else if ( pEvent.GetEventType() == BattleEventType.BTEVENT_EFFECT )
			{
				BG_SkillEffectEvent pEffectEvent = pEvent as BG_SkillEffectEvent;
				if ( pEffectEvent == null )
				{
					Debug.LogError("ERROR! Balance pEffectEvent == null!");
					return false;
				}
				BG_SkillReleaseEvent pReleaseBindEvent = pEffectEvent.GetReleEvent();
				if ( pReleaseBindEvent == null )
				{
					Debug.LogError("ERROR! Balance pBindReleaseEvent == null!");
					return false;
				}
				// 第一次进入的时候这个地方是没有Effect的
				BG_SkillEffect pEffect = pReleaseBindEvent.GetEffect();
				// bPushed is false when a new BG_SkillEffect is made here. It is stored in
				// refRecord only after CalEffectRecord succeeds. The object AddEffect returns is
				// then bound to the release event, so later effect events of the same release add
				// their results to it.
				bool bPushed = true;
				if ( pEffect == null )
				{
					pSkillEffect = new BG_SkillEffect();
					pSkillEffect.Clean();
					pSkillEffect.m_SkillID = pEffectEvent.GetSkillID();
					pSkillEffect.m_ReleaseIndex = (int)pEffectEvent.GetAttacker().GetBodyID();
					pEffect = pSkillEffect;
					bPushed = false;
				}
				if ( !CalEffectRecord(pEffectEvent, pEffect, cBalance) )
				{
					// A failed calculation drops this effect event unrecorded. The new effect
					// object is discarded, and nothing is bound to the release.
					continue;
				}
				if ( !bPushed )
				{
					BG_SkillEffect pTempEffect = refRecord.AddEffect(pEffect);
					if ( pTempEffect == null )
					{
						Debug.LogError("Warning: BattleManager::Balance AddEffect Limited, Effect Pool Full");
						// A full effect pool ends the simulation, and Balance still returns true.
						break;
					}
					pReleaseBindEvent.SetEffect(pTempEffect);
				}
				// 判断敌方伤害
				if ( pEffect.m_SkillID > 0 )
				{
					// Each effect event frees one instance of its skill in m_SkillResCounter. The
					// FIRE branch created those instances when the skill fired.
					m_SkillResCounter.FreeObject((int)pEffect.m_SkillID);
				}
				// One DIE result ends the battle at this event's time if IsEveryOneLive is false
				// for the target's team. bFriHpZero is set for a team on either side.
				foreach ( BG_EffectResult pResult in pEffect.m_Result )
				{
					if ( pResult == null )
						continue;
					if ( !pResult.IsValid() )
					{
						continue;
					}
					if ( pResult.HaveResult((ushort)(EffectResultType.EFFRES_DIE)) )
					{
						BG_CharacterBody pTarget = pEffectEvent.GetTarget();
						if ( pTarget == null )
						{
							Debug.LogError("ERROR! pTarget == null");
							return false;
						}
						BG_BodyTeam pTeamt = pTarget.GetTeam();
						if ( pTeamt != null && !pTeamt.IsEveryOneLive() )
						{
							cBalance.mRecord.mEndTime = pEvent.GetTime();
							bFriHpZero = true;
							break;
						}
					}
				}
			} else if ( pEvent.GetEventType() == BattleEventType.BTEVENT_AREA_EFFECT )
			{
				BG_SkillAreaEffectEvent pEffectEvent = pEvent as BG_SkillAreaEffectEvent;
				if ( pEffectEvent == null )
				{
					Debug.LogError("ERROR ! Balance pReleaseEventReady == null");
					return false;
				}
				BG_SkillReleaseEvent pReleaseBindEvent = pEffectEvent.GetReleEvent();
				if ( pReleaseBindEvent == null )
				{
					Debug.LogError("ERROR! Balance pBindReleaseEvent == null!");
					return false;
				}
				// 第一次进入的时候这个地方是没有Effect的
				BG_SkillEffect pEffect = pReleaseBindEvent.GetEffect();
				bool bPushed = true;
				if ( pEffect == null )
				{
					pSkillEffect = new BG_SkillEffect();
					pSkillEffect.Clean();
					pSkillEffect.m_SkillID = pEffectEvent.GetSkillID();
					pSkillEffect.m_ReleaseIndex = (int)pEffectEvent.GetAttacker().GetBodyID();
					pEffect = pSkillEffect;
					bPushed = false;
				}
				// Same flow as the single-target branch, but the results come from CalAOERecord,
				// and no skill instance is freed in m_SkillResCounter.
				if ( !CalAOERecord(pEffectEvent, pEffect, cBalance) )
				{
					continue;
				}
				if ( !bPushed )
				{
					BG_SkillEffect pTempEffect = refRecord.AddEffect(pEffect);
					if ( pTempEffect == null )
					{
						Debug.LogError("Warning: BattleManager::Balance AddEffect Limited, Effect Pool Full");
						break;
					}
					pReleaseBindEvent.SetEffect(pTempEffect);
				}
				foreach ( BG_EffectResult pResult in pEffect.m_Result )
				{
					if ( pResult == null )
						continue;
					if ( !pResult.IsValid() )
					{
						continue;
					}
					if ( pResult.HaveResult((ushort)(EffectResultType.EFFRES_DIE)) )
					{
						BG_CharacterBody pTarget = pEffectEvent.GetTarget();
						if ( pTarget == null )
						{
							Debug.LogError("ERROR! pTarget == null");
							return false;
						}
						BG_BodyTeam pTeamt = pTarget.GetTeam();
						if ( pTeamt != null && !pTeamt.IsEveryOneLive() )
						{
							cBalance.mRecord.mEndTime = pEvent.GetTime();
							bFriHpZero = true;
							break;
						}
					}
				}
			} else if ( pEvent.GetEventType() == BattleEventType.BTEVENT_RELEASE )
			{
				BG_SkillReleaseEvent pReleaseEvent = pEvent as BG_SkillReleaseEvent;
				if ( pReleaseEvent == null )
				{
					Debug.LogError("ERROR ! Balance pReleaseEventReady == null");
					return false;
				}
				BG_CharacterBody pCharRelease = pReleaseEvent.GetAttacker();
				// A null attacker ends the simulation.
				if ( pCharRelease == null )
				{
					break;
				}
				// 进场身亡
				if ( !pCharRelease.IsAlive() )
				{
					// If a dead attacker's team still passes IsEveryOneLive, the attacker only
					// loses its pending release and fire events. Otherwise the battle ends here.
					BG_BodyTeam pTeamt = pCharRelease.GetTeam();
					if ( pTeamt != null && !pTeamt.IsEveryOneLive() )
					{
						cBalance.mRecord.mEndTime = pEvent.GetTime();
						bFriHpZero = true;
						break;
					}
					EventDieClear(pCharRelease, m_EventMap);
					continue;
				}
				//复用释放事件，重新添加到事件队列
				pReleaseEvent = RedyReleaseHandleGet(pReleaseEvent, m_EventMap);
				// AddBodySing returns false only when the attacker is null or a retry release
				// could not be queued. In those cases no sing is recorded.
				bool bSuccessSing = AddBodySing(pReleaseEvent, m_EventMap);
				if ( !bSuccessSing )
				{
					continue;
				}
				// 读条记录
				SkillSing mSkillSing = new SkillSing();
				mSkillSing.mIndex = (byte)pCharRelease.GetBodyID();
				mSkillSing.mSkill = pReleaseEvent.GetSkillID();
				mSkillSing.mTime = pReleaseEvent.GetTime();
				cBalance.mRecord.mSing.Add(mSkillSing);
			} else if ( pEvent.GetEventType() == BattleEventType.BTEVENT_FIRE )
			{
				BG_SkillFireEvent pFireEvent = pEvent as BG_SkillFireEvent;
				if ( pFireEvent == null )
				{
					Debug.LogError("ERROR ! Balance pFireEvent == null");
					return false;
				}
				BG_CharacterBody pCharFirer = pFireEvent.GetFirer();
				if ( pCharFirer == null )
				{
					break;
				}
				BG_SkillReleaseEvent pReleaseBindEvent = pFireEvent.GetReleEvent();
				if ( pReleaseBindEvent == null )
				{
					Debug.LogError("ERROR! Balance pBindReleaseEvent == null!");
					return false;
				}
				// The effect object is created when missing, as in the effect branch.
				// CalFireRecord fills it, and it is stored only if the fire succeeds.
				BG_SkillEffect pEffect = pReleaseBindEvent.GetEffect();
				bool bPushed = true;
				if ( pEffect == null )
				{
					pSkillEffect = new BG_SkillEffect();
					pSkillEffect.Clean();
					pSkillEffect.m_SkillID = pFireEvent.GetSkillID();
					pSkillEffect.m_ReleaseIndex = (int)pFireEvent.GetFirer().GetBodyID();
					pEffect = pSkillEffect;
					bPushed = false;
				}
				// 中间死亡
				if ( !pCharFirer.IsAlive() )
				{
					BG_BodyTeam pTeamt = pCharFirer.GetTeam();
					if ( pTeamt != null && !pTeamt.IsEveryOneLive() )
					{
						cBalance.mRecord.mEndTime = pEvent.GetTime();
						bFriHpZero = true;
						break;
					}
					// 清除后续事件
					EventDieClear(pCharFirer, m_EventMap);
					continue;
				}
				// A live firer leaves the sing state before the fire is computed.
				pCharFirer.ChangeState(ChararStateType.CHARSTATE_IDLECD);
				SkillRelease mSkillRelease = new SkillRelease();
				bool bRelease = CalFireRecord(pFireEvent, mSkillRelease, pEffect, cBalance);
				// 统计伤害次数
				if ( mSkillRelease.mSkill > 0 )
				{
					// Creates as many instances as the spell table's selection parameter at index
					// 1. For example, a value of 3 creates three instances for this skill, and
					// each later effect event of it frees one.
					SpellField pSpell = Table<SpellField>.GetField(mSkillRelease.mSkill);
					uint effectCount = pSpell.m_SelectParam.m_aParams[1];

					for ( int i = 0; i < effectCount; i++ )
					{
						m_SkillResCounter.CreateInst((int)mSkillRelease.mSkill);
					}
				}

				if ( bRelease )
				{
					if ( !bPushed )
					{
						BG_SkillEffect pTempEffect = refRecord.AddEffect(pEffect);
						if ( pTempEffect == null )
						{
							Debug.LogError("Warning: BattleManager::Balance AddEffect Limited, Effect Pool Full");
							break;
						}
						pReleaseBindEvent.SetEffect(pTempEffect);
					}
					// If the skill's Again value is 0, the next release comes after the refixed
					// cooldown, and release-type cooldown skills count as used. If Again is set,
					// the next release is at the next multiple of 500. A failed fire also retries
					// at the next multiple of 500.
					cBalance.mRecord.mRelease.Add(mSkillRelease);
					// 不能连续释放，那么加入下一次Release的时间
					if ( pCharFirer.GetSkillList().GetAgain(pFireEvent.GetSkillID()) == 0 )
					{
						// 下一个CD
						SpellField pInfo = pFireEvent.GetSkillInfo();
						if ( pInfo != null && pInfo.mCDType == SkillCDType.eCDTYPE_RELEASE )
						{
							pCharFirer.GetSkillList().SkillUsed(pFireEvent.GetSkillID());
						}
						// A false return means the release pool is empty, and the simulation
						// stops.
						if ( !AddNextReleaseEvt(pFireEvent.GetReleEvent()) )
						{
							break;
						}
					}
					else
					{
						if ( !AddNextReleaseEvt(pFireEvent.GetReleEvent(), false) )
						{
							break;
						}
					}
				}
				else
				{
					if ( !AddNextReleaseEvt(pFireEvent.GetReleEvent(), false) )
					{
						break;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// 开战
	/// </summary>
	/// <param name="pBody"></param>
	/// <param name="nTime"></param>
	/// <param name="evtMap"></param>
	private void AllSkillStart(BG_CharacterBody pBody, uint nTime, BG_BattleEventMap evtMap)
	{
		// bFirstSkill is not changed inside the loop, so every skill in the list gets its
		// FirstCDTime added. For example, entry at 200 with FirstCDTime 100 gives 300, which is
		// raised to 500. Entry at 1000 with FirstCDTime 0 stays at 1000. If the release pool runs
		// out, the remaining skills get no release.
		bool bFirstSkill = true;
		BG_CharSkillList list = pBody.GetSkillList();
		foreach ( var i in list ) {
			BG_CharSkill skill = i.Value;
			BG_SkillReleaseEvent pNextReleaseEvt = GetNextReleaseEventCache();
			if ( null == pNextReleaseEvt ) {
				Debug.LogError("Warning: BattleManager::AllSkillStart GetNextReleaseEventCache Limited");
				break;
			}
			uint nReleaseTime = nTime;
			if ( bFirstSkill ) {
				var fir = i.Value.GetField();
				nReleaseTime += (uint)fir.FirstCDTime;
				if ( nReleaseTime < 500 ) nReleaseTime = 500;
			}
			pNextReleaseEvt.SetTime(nReleaseTime);
			pNextReleaseEvt.SetAttacker(pBody);
			pNextReleaseEvt.SetSkill(skill.GetField());
			uint nKey = TimeToKey(nReleaseTime);
			pNextReleaseEvt.SetEventKey(nKey);
			pNextReleaseEvt.SetAttNum(0);
			evtMap.Add(nKey, pNextReleaseEvt);
		}
	}
	/// <summary>
	/// 清除事件
	/// </summary>
	/// <param name="pDieBody"></param>
	/// <param name="evtMap"></param>
	private void EventDieClear(BG_CharacterBody pDieBody, BG_BattleEventMap evtMap)
	{
		// Collects the keys of release events whose attacker, and fire events whose firer, has the
		// dying body's ID, then removes them after the scan. Effect and area-effect events already
		// queued stay, so damage that was already fired still lands.
		List<uint> removable = new List<uint>();
		foreach ( var i in evtMap ) {
			BG_BattleEvent evt = i.Value;
			Validatable.Assert(evt != null);

			if ( evt.GetEventType() == BattleEventType.BTEVENT_RELEASE ) {
				BG_SkillReleaseEvent release = evt as BG_SkillReleaseEvent;
				Validatable.Assert(release != null);
				BG_CharacterBody pChar = release.GetAttacker();
				if ( pChar.GetBodyID() != pDieBody.GetBodyID() )
					continue;
				removable.Add(i.Key);
			} else if ( evt.GetEventType() == BattleEventType.BTEVENT_FIRE ) {
				BG_SkillFireEvent fire = evt as BG_SkillFireEvent;
				Validatable.Assert(fire != null);
				BG_CharacterBody pChar = fire.GetFirer();
				if ( pChar.GetBodyID() != pDieBody.GetBodyID() )
					continue;
				removable.Add(i.Key);
			}
		}
		foreach ( var i in removable ) {
			evtMap.Remove(i);
		}
	}
	/// <summary>
	/// Applies buff effects for one team just before the event at nEvtBeginTime is handled. A buff
	/// that has started, has not been used, and whose logic reports CanCDRun as false can delay
	/// this body's releases and cancel its fires. The buff is marked used once it moves an event,
	/// so it acts at most once.
	/// </summary>
	private void BeforEventBattle(uint nEvtBeginTime, BG_BodyTeam pTeam, BG_BattleEventMap evtMap, BattleBalance cBalance)
	{
		BG_BattleEventMap TempTable = new BG_BattleEventMap();
		List<uint> AddTimeDelArray = new List<uint>();
		foreach ( var child in pTeam ) {
			BG_CharacterBody pChar = child.Value;
			if ( null == pChar ) {
				continue;
			}
			// Expired buffs are cleared first, so only buffs still present at this time can move
			// events.
			pChar.CheckClearOverTimeBuff(nEvtBeginTime);
			// 增益结算在发生技能之前结算
			BG_CharBuffList pBuffList = pChar.GetBuffList();
			AddTimeDelArray.Clear();
			foreach ( var it in pBuffList.BuffList ) {
				BG_BuffInstance pBuff = it;
				if ( pBuff == null ) {
					continue;
				}
				// Buffs that start after the event time are left for a later event.
				if ( pBuff.GetBeginTime() > nEvtBeginTime )
					continue;
				// 每一个buff结算一次
				BG_BuffLogic pBuffLogic = pBuff.GetBuffLogic();
				if ( pBuffLogic == null )
					continue;
				TempTable.Clear();
				AddTimeDelArray.Clear();
				if ( pBuff.GetUseFlag() > 0 ) // 已经处理过的buff，不用计算
					continue;
				// A buff whose logic reports CanCDRun is skipped. The rescheduling below applies
				// only when it is false.
				bool bCanCDRun = pBuffLogic.CanCDRun(pBuff);
				if ( bCanCDRun )
					continue;
				AddTimeDelArray.Clear();
				TempTable.Clear();
				// Each pending release of this body is cloned to its own time plus the buff's
				// continue time, and the original is removed. For example, a release at 3000 with
				// continue time 1500 moves to 4500. A continue time of 0 or less leaves releases
				// in place.
				foreach ( KeyValuePair<uint,BG_BattleEvent> it1 in evtMap )
				{
					BG_BattleEvent evt = it1.Value;
					if ( evt.GetEventType() == BattleEventType.BTEVENT_RELEASE )
					{
						BG_SkillReleaseEvent rl = evt as BG_SkillReleaseEvent;
						BG_CharacterBody attacker = null;
						if ( rl != null )
							attacker = rl.GetAttacker();
						if ( attacker != null && pChar.GetBodyID() == attacker.GetBodyID() )
						{
							// 通过了检查，进行单个处理
							int nContinueTime = pBuff.GetContinueTime();
							if ( nContinueTime > 0 )
							{
								uint nReleaseTime = rl.GetTime();
								nReleaseTime += (uint)nContinueTime;
								// 加入Release原临时表
								BG_SkillReleaseEvent pNextReleaseEvt = GetNextReleaseEventCache();
								if ( null != pNextReleaseEvt )
								{
									pNextReleaseEvt.Copy(rl);
									pNextReleaseEvt.SetTime(nReleaseTime);
									uint nKey = TimeToKey(nReleaseTime);
									TempTable.Add(nKey, pNextReleaseEvt);
									AddTimeDelArray.Add(it1.Key);
									pBuff.SetUseFlag(1);
								}
							}
						}
					}
					// 中断出手事件
					if ( evt.GetEventType() != BattleEventType.BTEVENT_FIRE ) continue;
					BG_SkillFireEvent fe = evt as BG_SkillFireEvent;
					if ( fe == null )
						continue;
					BG_CharacterBody firer = fe.GetFirer();
					if ( firer == null )
						continue;
					if ( pChar.GetBodyID() != firer.GetBodyID() )
						continue;

					// A pending fire of this body is cancelled. A break is recorded at the current
					// event time, the bound release is queued again at the buff's end time, and
					// the body returns to the idle cooldown state. The fire is removed even when
					// no replacement release can be drawn from the pool.
					AddTimeDelArray.Add(it1.Key);	// 将当前事件从Map中剔除
					uint nBreakTime = pBuff.GetEndTime();
					// 加入Release原临时表
					BG_SkillReleaseEvent pNextEvt = GetNextReleaseEventCache();
					if ( null == pNextEvt )
						continue;
					BG_SkillReleaseEvent ok = fe.GetReleEvent();
					if ( ok == null )
						continue;
					SkillBreak pBreakLine = new SkillBreak();
					pBreakLine.mIndex = (byte)pChar.GetBodyID();
					pBreakLine.mSkill = ok.GetSkillID();
					pBreakLine.mTime = nEvtBeginTime;
					cBalance.mRecord.mBreak.Add(pBreakLine);
					pNextEvt.Copy(ok);
					pNextEvt.SetTime(nBreakTime);
					uint nKey2 = TimeToKey(nBreakTime);
					TempTable.Add(nKey2, pNextEvt);
					pBuff.SetUseFlag(1);
					pChar.ChangeState(ChararStateType.CHARSTATE_IDLECD);
				}
				// 清除之前Release
				foreach ( var aa in AddTimeDelArray ) {
					// Removals and additions are gathered during the scan and applied here, buff
					// by buff, so evtMap is not changed while it is being enumerated.
					evtMap.Remove(aa);
				}
				// 加入之后Release
				foreach ( var tempTable in TempTable ) {
					evtMap.Add(tempTable.Key, tempTable.Value);
				}
			}
		}
	}

	/// <summary>
	/// Decides which of a body's nearby releases goes first, and moves that body's other releases
	/// up to nEnd to 500 after a reference time so they do not compete. Balance sings the returned
	/// event.
	/// </summary>
	private BG_SkillReleaseEvent RedyReleaseHandleGet(BG_SkillReleaseEvent pCurReady, BG_BattleEventMap evtMap)
	{
		BG_CharacterBody pBody = pCurReady.GetAttacker();
		if ( null == pBody )
			return null;
		uint nBegin = pCurReady.GetTime();
		// nEnd is the next multiple of 500 strictly after the current time: 1200 gives 1500, and
		// 1500 gives 2000.
		uint nBasetick = nBegin / 500 + 1;
		uint nEnd = nBasetick * 500;
		List<uint> removable = new List<uint>();
		List<BG_SkillReleaseEvent> restore = new List<BG_SkillReleaseEvent>();
		List<uint> restoreAt = new List<uint>();
		// If the current skill has Again set, it keeps its turn. Every other release of this body
		// in the window is pushed 500 later, and the Again value is cleared. For example, a
		// pending release at 1400 while handling one at 1200 moves to 1900.
		if ( pBody.GetSkillList().GetAgain(pCurReady.GetSkillID()) > 0 ) {
			foreach ( var i in evtMap ) {
				BG_BattleEvent evt = i.Value;
				Validatable.Assert(evt != null);
				if ( evt.GetEventType() != BattleEventType.BTEVENT_RELEASE )
					continue;
				BG_SkillReleaseEvent ready = evt as BG_SkillReleaseEvent;
				Validatable.Assert(ready != null);
				uint nInner = ready.GetTime();
				uint nAheadBase = 500 + nInner;
				if ( ready.GetTime() > nEnd ) {
					break;
				}
				if ( ready.GetAttacker() != pBody )
					continue;
				removable.Add(i.Key);
				restore.Add(ready);
				restoreAt.Add(nAheadBase);
			}
			// 清除满足条件的主角的CD
			pBody.GetSkillList().SetAgain(pCurReady.GetSkillID(), 0);
		} else {
			// Otherwise, the first pending release in the window whose skill has Again set takes
			// the current event's place, and its Again value is cleared.
			bool bFound = false;
			BG_SkillReleaseEvent pOrigin = pCurReady;

			foreach ( var i in evtMap ) {
				BG_BattleEvent evt = i.Value;
				Validatable.Assert(evt != null);
				if ( evt.GetEventType() != BattleEventType.BTEVENT_RELEASE )
					continue;
				BG_SkillReleaseEvent ready = evt as BG_SkillReleaseEvent;
				Validatable.Assert(ready != null);
				if ( ready.GetTime() > nEnd ) {
					break;
				}
				if ( ready.GetAttacker() != (pBody) )
					continue;
				if ( !bFound && pBody.GetSkillList().GetAgain(ready.GetSkillID()) > 0 ) {
					// 清除侦测性技能的Again标志位
					pBody.GetSkillList().SetAgain(ready.GetSkillID(), 0);
					// 调换
					BG_SkillReleaseEvent pTemp = pCurReady;
					pCurReady = ready;
					ready = pTemp;
					bFound = true;
					break;
				}
			}

			// The original event is queued again at its own time plus 500. Every other release of
			// the body in the window is pushed 500 later, and the key of the release that took
			// over is removed so it is not handled twice.
			if ( bFound ) {
				restore.Add(pOrigin);
				restoreAt.Add(500 + nBegin);
				foreach ( var i in evtMap ) {
					BG_BattleEvent evt = i.Value;
					Validatable.Assert(evt != null);
					if ( evt.GetEventType() != BattleEventType.BTEVENT_RELEASE )
						continue;
					BG_SkillReleaseEvent ready = evt as BG_SkillReleaseEvent;
					Validatable.Assert(ready != null);
					uint nInner = ready.GetTime();
					uint nAheadBase = 500 + nInner;
					if ( ready.GetTime() > nEnd ) {
						break;
					}
					if ( ready.GetAttacker() != (pBody) )
						continue;
					removable.Add(i.Key);
					if ( ready == pCurReady )
						continue;
					restore.Add(ready);
					restoreAt.Add(nAheadBase);
				}
			} else {
				// 开始寻找同技能权重最小的一个技能，用来填空
				uint nUseTime = pBody.GetSkillList().GetUseTimes(pCurReady.GetSkillID());
				foreach ( var i in evtMap ) {
					BG_BattleEvent evt = i.Value;
					Validatable.Assert(evt != null);
					if ( evt.GetEventType() != BattleEventType.BTEVENT_RELEASE )
						continue;
					BG_SkillReleaseEvent ready = evt as BG_SkillReleaseEvent;
					Validatable.Assert(ready != null);
					uint nInner = ready.GetTime();
					uint nAheadBase = 500 + nInner;
					if ( ready.GetTime() > nEnd ) {
						break;
					}
					if ( ready.GetAttacker() != (pBody) )
						continue;
					// 检查技能使用次数，优先去掉最小者
					uint nTempTimes = pBody.GetSkillList().GetUseTimes(ready.GetSkillID());
					if ( nTempTimes < nUseTime ) {
						BG_SkillReleaseEvent pTemp = pCurReady;
						pCurReady = ready;
						ready = pTemp;
						nUseTime = nTempTimes;
					}
					removable.Add(i.Key);
					restore.Add(ready);
					restoreAt.Add(nAheadBase);
				}
			}
		}
		// 先加后删
		for ( int i = 0; i < restore.Count; i++ ) {
			// Restored releases are new pooled events at the recorded times. If the pool runs out,
			// the remaining ones are dropped, while their old keys are still removed below.
			if ( !AddReleaseEvt(restore[i], restoreAt[i]) ) {
				break;
			}
		}
		restore.Clear();
		restoreAt.Clear();
		// 后删
		foreach ( var i in removable ) {
			evtMap.Remove(i);
		}
		removable.Clear();
		return pCurReady;
	}
	/// <summary>
	/// Turns a release into a sing. If the body can start the skill, AddFireEvt queues a fire event
	/// and puts the body in the sing state. If it cannot, or the fire cannot be queued, a new
	/// release is scheduled at the next multiple of 500.
	/// </summary>
	private bool AddBodySing(BG_SkillReleaseEvent pCurReady, BG_BattleEventMap evtMap)
	{
		BG_CharacterBody pBody = pCurReady.GetAttacker();
		if ( null == pBody )
			return false;
		// 判断技能是否可执行，如果不可执行，添加下个技能后即跳出
		bool bSuccessSing = pBody.CanStartSkill(pCurReady.GetSkillID());
		if ( !bSuccessSing ) {
			if ( !AddNextReleaseEvt(pCurReady, false) ) {
				return false;
			}
			return true;
		}
		bSuccessSing = AddFireEvt(pCurReady, evtMap);
		// 如果读条失败则直接添加下一次释放
		if ( !bSuccessSing )
		{
			if ( !AddNextReleaseEvt(pCurReady, false) )
			{
				return false;
			}
		}
		else
		{
			SpellField spell = pCurReady.GetSkillInfo();
			// Skills with sing-type cooldown count as used when the sing starts. Release-type
			// skills are counted in Balance once the fire succeeds.
			if ( spell != null && spell.mCDType == SkillCDType.eCDTYPE_SING )
				pBody.GetSkillList().SkillUsed(pCurReady.GetSkillID());
		}
		return true;
	}

	/// <summary>
	/// 统计损失
	/// </summary>
	private void CalcLoss()
	{
		BG_BattleStat dieStat = m_pSelfTeam.GetBattleStat();
		BG_BattleLossList pGameLossArray = dieStat.m_lossList;
		foreach ( var loss in pGameLossArray ) {
			int nLossCount = loss.m_LossCount;
			if ( nLossCount <= 0 ) continue;

			byte toType = loss.m_Type;
			switch ( toType ) {
			case (byte)BG_BattleLoss.BattleLossType.eLOSS_SHIP:
				break;
			case (byte)BG_BattleLoss.BattleLossType.eLOSS_TROOPS:
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Builds a key as time*10000 plus m_TimeKeySeed, then advances the seed, so events at the same
	/// time get different keys. For example, time 1500 with seed 3 gives 15000003, and the seed
	/// becomes 4. The product is cut to 32 bits, so times above 429496 wrap around. Each call uses
	/// up a seed value.
	/// </summary>
	protected uint TimeToKey(uint nTime)
	{
		// 为了避免碰撞，扩大10000倍
		const uint nTimeMask = 10000;
		ulong tick = unchecked(nTimeMask * (ulong)nTime);
		uint uRet = (uint)(tick + (ulong)m_TimeKeySeed);
		m_TimeKeySeed++;
		// 规定自增不会碰到低位
		if ( m_TimeKeySeed > nTimeMask )
			m_TimeKeySeed = 0;
		return uRet;
	}

	/// <summary>
	/// For example, ID 11 maps to 3, so IDs 3 and 11 share a position.
	/// </summary>
	protected uint IdToPos(uint nID)
	{
		// 取[0,7] = [0,8)
		nID %= 8;
		return nID;
	}
	/// <summary>
	/// 加入战斗结束事件
	/// </summary>
	/// <param name="nEndTime"></param>
	/// <returns></returns>
	protected bool AddEndEvent(uint nEndTime)
	{
		// The END event comes from GetEndEventCache and is keyed like any other event. A missing
		// event cache returns false, and Balance then stops.
		BG_BattleEventCache pCache = m_pBattleCache.GetEventCache();
		if ( null == pCache )
			return false;
		BG_BattleEndEvent pEndEvent = pCache.GetEndEventCache();
		pEndEvent.SetTime(nEndTime);
		uint nKey = TimeToKey(nEndTime);
		m_EventMap.Add(nKey, pEndEvent);
		return true;
	}
	protected bool AddBodyPrepare(BG_BtEnvironment rParam, uint[] clientEnterTime, uint[] clientPrepareTime)
	{
		// Entry and prepare times come from the environment for each position. They are copied
		// into the client arrays by body ID, and a prepare event is queued at the position's
		// prepare time. For example, a body with ID 9 at position 1 gets clientPrepareTime[9] =
		// PrepareTime[1]. Each team needs at least one entry reported, or the method returns
		// false. A pool shortage stops queuing further bodies but still returns true.
		if ( m_pSelfTeam == null ) {
			Debug.LogError("ERROR!  m_pSelfTeam == null");
			return false;
		}
		if ( m_pEnemyTeam == null ) {
			Debug.LogError("ERROR! m_pEnemyTeam == null");
			return false;
		}
		uint[] EnterTime = new uint[8];
		uint[] PrepareTime = new uint[8];
		int nEnterCount = rParam.GetPrepareTime(m_pSelfTeam, EnterTime, 8, PrepareTime, 8);
		if ( nEnterCount <= 0 )
			return false;
		foreach ( var child in m_pSelfTeam ) {
			BG_CharacterBody pChar = child.Value;
			if ( null == pChar )
				continue;
			int nBodyID = (int)pChar.GetBodyID();
			uint nPos = pChar.GetPos();
			Validatable.Assert(nPos < 8);
			uint nMapPos = PrepareTime[nPos];
			clientEnterTime[nBodyID] = EnterTime[nPos];
			clientPrepareTime[nBodyID] = PrepareTime[nPos];
			BG_PrepareEvent pPreEvent = GetNextPreEventCache();
			if ( null == pPreEvent )
				break;
			pPreEvent.SetTime(nMapPos);
			pPreEvent.SetPreParer(pChar);
			uint nKey = TimeToKey(nMapPos);
			m_EventMap.Add(nKey, pPreEvent);
			// 初始准备状态
			pChar.ChangeState(ChararStateType.CHARSTATE_PREPARE);
		}
		nEnterCount = rParam.GetPrepareTime(m_pEnemyTeam, EnterTime, 8, PrepareTime, 8);
		if ( nEnterCount <= 0 )
			return false;
		foreach ( var child in m_pEnemyTeam ) {
			BG_CharacterBody pChar = child.Value;
			if ( null == pChar )
				continue;
			int nBodyID = (int)pChar.GetBodyID();
			uint nPos = pChar.GetPos();
			Validatable.Assert(nPos < 8);
			uint nMapPos = PrepareTime[nPos];
			clientEnterTime[nBodyID] = EnterTime[nPos];
			clientPrepareTime[nBodyID] = PrepareTime[nPos];
			BG_PrepareEvent pPreEvent = GetNextPreEventCache();
			if ( null == pPreEvent )
				break;
			pPreEvent.SetTime(nMapPos);
			pPreEvent.SetPreParer(pChar);
            uint nKey = TimeToKey(nMapPos);
			m_EventMap.Add(nKey, pPreEvent);
			// 初始准备状态
			pChar.ChangeState(ChararStateType.CHARSTATE_PREPARE);
		}

        return true;
	}

	/// <summary>
	/// 取得下一个准备事件
	/// </summary>
	/// <returns></returns>
	protected BG_PrepareEvent GetNextPreEventCache()
	{
		// These four helpers draw pooled events from the battle cache. Callers treat a null result
		// as the pool being used up.
		return m_pBattleCache.GetEventCache().GetNextPreEventCache();
	}
	/// <summary>
	/// 取得下一个释放事件
	/// </summary>
	/// <returns></returns>
	protected BG_SkillReleaseEvent GetNextReleaseEventCache()
	{
		return m_pBattleCache.GetEventCache().GetNextReleaseEventCache();
	}
	/// <summary>
	/// 取得下一个效果事件
	/// </summary>
	/// <returns></returns>
	protected BG_SkillEffectEvent GetNextEffectEventCache()
	{
		return m_pBattleCache.GetEventCache().GetNextEffectEventCache();
	}
	/// <summary>
	/// 取得下一个发射事件
	/// </summary>
	/// <returns></returns>
	protected BG_SkillFireEvent GetNextFireEventCache()
	{
		return m_pBattleCache.GetEventCache().GetNextFireEventCache();
	}
	/// <summary>
	/// 计算伤害事件产生的效果数据
	/// </summary>
	/// <param name="pEffectEvent"></param>
	/// <param name="pSkillEffect"></param>
	/// <returns></returns>
	protected bool CalEffectRecord(BG_SkillEffectEvent pEffectEvent, BG_SkillEffect pSkillEffect, BattleBalance cBalance)
	{
		// Resolves one single-target effect. The spell's effect logic runs against the target, its
		// results go into pSkillEffect and the playback record, and a qualifying first result may
		// queue an area-effect event. Returns false only when the logic, attacker or target is
		// missing.
		uint nSkillID = pEffectEvent.GetSkillID();
		SpellField pSkillInfo = Table<SpellField>.GetField(nSkillID);
		uint nEffectLogicID = pSkillInfo.mEffectLogicID;
		SkillEffectLogicField pEffectInfo = Table<SkillEffectLogicField>.GetField(nEffectLogicID);
		uint nLogic = pEffectInfo.m_LogicID;
		BG_SkillLogic pSkillLogic = m_pSkillManager.GetLogicByID(nLogic);
		if ( null == pSkillLogic )
			return false;
		BG_SkillDescribe mDescSkill = new BG_SkillDescribe();
		mDescSkill.m_Time = pEffectEvent.GetTime();
		mDescSkill.m_pBuffLogicManager = m_pSkillManager;
		mDescSkill.m_pBuffCache = m_pBattleCache.GetBuffCache();
		mDescSkill.m_pSkillInfo = pSkillInfo;
		mDescSkill.m_EventKey = pEffectEvent.GetReleEvent().GetEventKey();
		mDescSkill.m_pEffectEvent = pEffectEvent;
		BG_CharacterBody pAttacker = pEffectEvent.GetAttacker();
		if ( null == pAttacker )
			return false;
		mDescSkill.m_pAttacker = pAttacker;
		BG_CharacterBody pTarget = pEffectEvent.GetTarget();
		if ( null == pTarget )
			return false;
		mDescSkill.m_pTarget = pTarget;
		mDescSkill.m_CalFormula = GetFormula(pAttacker, pTarget);

		// 64 cleared results are preallocated. The skill logic fills what it needs, and only
		// results reporting IsValid are recorded below.
		List<BG_EffectResult> rgExports = new List<BG_EffectResult>(64);
        for(int i =0;i< 64;i++ ) {
			var pResult = new BG_EffectResult();
            pResult.Clean();
			rgExports.Add(pResult);
        }
        bool bSuccess = pSkillLogic.OnEventActive(mDescSkill, rgExports);
		// A logic that declines still returns true here, so Balance stores the effect object with
		// no results.
		if ( !bSuccess )
			return true;
		pSkillLogic.AfterEventActive(mDescSkill, rgExports);
		BG_SkillSubjoinLogic pSubjoin = m_pSkillManager.GetSkillSubjoinLogic();
		pSubjoin.OnEventActive(mDescSkill, rgExports);

		// 记录事件内容
		pSkillEffect.mTime = pEffectEvent.GetTime();
		
		foreach ( var i in rgExports ) {
			if ( !i.IsValid() )
				continue;
			// 包装
			var mEffect = new SkillEffect();
			// Hard damage, when nonzero, replaces normal damage in the playback record. The
			// BG_EffectResult keeps both values.
			if ( i.m_HardDamage != 0 ) {
				mEffect.mDamage = i.m_HardDamage;
			} else {
				mEffect.mDamage = i.m_Damage;
			}
			mEffect.mEffResult = i.m_EffResult;
			mEffect.mReleaseIndex = (byte)pSkillEffect.m_ReleaseIndex;
			mEffect.mSelfIndex = i.m_SelfIndex;
			mEffect.mSkillID = pSkillEffect.m_SkillID;
			mEffect.mTime = pEffectEvent.GetTime();
			// Results that AddResult refuses are also left out of the playback record, so the two
			// stay in step.
			if ( !pSkillEffect.AddResult(i) )
				continue;
			cBalance.mRecord.mEffect.Add(mEffect);
        }

		// 范围伤害
        BG_EffectResult pFirst = rgExports[0];
		if ( null == pFirst ) {
			return true;
		}
		if ( !pFirst.IsValid() ) {
			return true;
		}
		if ( pFirst.m_Damage <= 0 ) {
			return true;
		}
		int nAoeID = pSkillInfo.m_AoeID;
		if ( nAoeID < 0 )
			return true;
		SkillAreaEffectField pAreaInfo = Table<SkillAreaEffectField>.GetField(nAoeID);
		if ( null == pAreaInfo )
			return true;
		ushort nCondition = pAreaInfo.m_Condition;
		if ( !pFirst.HaveResult(nCondition) )
			return true;
		int nRandom = pAreaInfo.m_Random;
		// For example, with m_Random 30, a roll of 45 gives no area effect and a roll of 30 gives
		// one.
		int nNow = BG_BattleRand.Instance.GetRand(0, 100);
		if ( nNow > nRandom ) {
			// 没有在概率内部
			return true;
		}

		BG_BattleEventCache pCache = m_pBattleCache.GetEventCache();
        if ( pCache == null ) {
            return true;
        }

        BG_SkillAreaEffectEvent pAfterEvent = pCache.GetNextAreaEffectEvent();
        if ( pAfterEvent == null ) {
            return true;
        }
        BG_AreaEffectLogic pEffectLogic = mDescSkill.m_pBuffLogicManager.GetAoeByID(pAreaInfo.m_SelectLogicID);
        if ( pEffectLogic == null ) {
            return true;
        }

        BG_CharacterBody[,] list = new BG_CharacterBody[8, 9];
        bSuccess = pEffectLogic.SelectBody(mDescSkill.m_pTarget, 3, list, 
			pAreaInfo.m_MaxLayerTimes, pAreaInfo.m_MaxSelectCount, pAreaInfo.m_SingleLayerCount);
        if ( !bSuccess ) {
            return true;
        }

        // The area's starting value is the first result's hard damage, minus its normal damage
        // when m_bLayerDamageOffset is set. For example, hard 500 and damage 300 give 200. A value
        // of 0 or less queues nothing.
        int nFirstValue = pFirst.m_HardDamage;
        if ( pAreaInfo.m_bLayerDamageOffset ) {
            nFirstValue -= pFirst.m_Damage;
		}
		if ( nFirstValue <= 0 ) {
			return true;
		}
        pAfterEvent.ResetFirstAoe(nFirstValue, pAreaInfo, list);
        //AOE 设置参数
        pAfterEvent.Init(pEffectEvent.GetAttacker(), pEffectEvent.GetTarget(), nSkillID, pEffectEvent.GetReleEvent());
        uint uNowTime = pEffectEvent.GetTime() ;
        // Scheduled m_DelayTime after this effect. The area event keeps the original release
        // event, so Balance adds its results to the same effect record.
        uint uAfterTime = uNowTime + pAreaInfo.m_DelayTime;
        pAfterEvent.SetTime(uAfterTime);
        //加入事件队列
        uint uKey = TimeToKey(uAfterTime);
        m_EventMap.Add(uKey, pAfterEvent);

        return true;
    }
	/// <summary>
	/// 计算AOE的效果
	/// </summary>
	/// <param name="pEffectEvent"></param>
	/// <param name="pSkillEffect"></param>
	/// <param name="cBalance"></param>
	/// <returns></returns>
	protected bool CalAOERecord(BG_SkillAreaEffectEvent pEffectEvent, BG_SkillEffect pSkillEffect, BattleBalance cBalance)
	{
		// Resolves one layer of an area effect. The skill logic runs against each body in the
		// layer, results with positive damage are recorded, and FreshNextAoeOccer decides whether
		// the same event runs again.
		uint nSkillID = pEffectEvent.GetSkillID();
		SpellField pSkill = Table<SpellField>.GetField(nSkillID);
		uint nLogicID = pSkill.mEffectLogicID;
		SkillEffectLogicField pLogic = Table<SkillEffectLogicField>.GetField(nLogicID);
		uint nLogic = pLogic.m_LogicID;
		BG_SkillLogic pSkillLogic = m_pSkillManager.GetLogicByID(nLogic);
		if ( null == pSkillLogic )
		{
			return false;
		}
		BG_SkillDescribe mDescSkill = new BG_SkillDescribe();
		mDescSkill.m_Time = pEffectEvent.GetTime();
		mDescSkill.m_pBuffLogicManager = m_pSkillManager;
		mDescSkill.m_pBuffCache = m_pBattleCache.GetBuffCache();
		mDescSkill.m_pSkillInfo = pSkill;
		mDescSkill.m_EventKey = pEffectEvent.GetReleEvent().GetEventKey();
		mDescSkill.m_pEffectEvent = pEffectEvent;
		BG_CharacterBody pAttacker = pEffectEvent.GetAttacker();
		if ( null == pAttacker )
			return false;
		mDescSkill.m_pAttacker = pAttacker;
		BG_CharacterBody[] pTarget = new BG_CharacterBody[9];
		// Takes up to 9 targets. No targets, or a damage value of 0, fails the call, and Balance
		// then drops the event.
		int nAoeResult = pEffectEvent.GetLayerInfo(pTarget, 9);
		if ( nAoeResult <= 0 ) {
			return false;
		}
		int nAoeInitDamage = pEffectEvent.GetDamage();
		if ( nAoeInitDamage == 0 ) {
			return false;
		}
		SkillAreaEffectField pAreaEffect = pEffectEvent.GetAreaEffectInfo();
		if ( null == pAreaEffect ) {
			Validatable.Assert(false);
		}
		int nComeOnDamage = 0;
		for ( int i = 0; i < nAoeResult; i++ ) {
			BG_CharacterBody pChar = pTarget[i];
			if ( pChar == null ) continue;
			mDescSkill.m_pTarget = pChar;
			mDescSkill.m_pEffectEvent = pEffectEvent;
			mDescSkill.m_CalFormula = GetFormula(pAttacker, pChar);
			List<BG_EffectResult> rgExports = new List<BG_EffectResult>(64);
			for ( int o = 0; o < 64; o++ ) {
				var pResult = new BG_EffectResult();
				pResult.Clean();
				rgExports.Add(pResult);
			}
			bool bSuccess = pSkillLogic.OnEventActive(mDescSkill, rgExports);
			if ( !bSuccess ) {
				continue;
			}
			pSkillEffect.mTime = pEffectEvent.GetTime();
			

			foreach ( var i1 in rgExports ) {
				if ( !i1.IsValid() )
					continue;
				// 包装
				if ( i1.m_Damage <= 0 )
					continue;
				var mEffect = new SkillEffect();
				if ( i1.m_HardDamage != 0 ) {
					mEffect.mDamage = i1.m_HardDamage;
				} else {
					mEffect.mDamage = i1.m_Damage;
				}
				mEffect.mEffResult = i1.m_EffResult;
				mEffect.mReleaseIndex = (byte)pSkillEffect.m_ReleaseIndex;
				mEffect.mSelfIndex = i1.m_SelfIndex;
				mEffect.mSkillID = pSkillEffect.m_SkillID;
				mEffect.mTime = pEffectEvent.GetTime();
				if ( !pSkillEffect.AddResult(i1) )	//将一个结果加入到技能存储结构体中
					continue;
				cBalance.mRecord.mEffect.Add(mEffect);
				// Damage is summed across all targets of the layer and passed to
				// FreshNextAoeOccer.
				nComeOnDamage += i1.m_Damage;
			}
		}

		// Without the layer damage offset, FreshNextAoeOccer is always given 0.
		if ( !pAreaEffect.m_bLayerDamageOffset )
			nComeOnDamage = 0;
		bool bSelfAgain = pEffectEvent.FreshNextAoeOccer(nComeOnDamage);
		// A repeat reuses the same event object, moved m_DelayTime later under a new key. Balance
		// already removed its previous key.
		if ( bSelfAgain ) {
			uint nNowTime = pEffectEvent.GetTime();
			uint nAfterTime = nNowTime + pAreaEffect.m_DelayTime;

			pEffectEvent.SetTime(nAfterTime);
			//加入事件队列
			uint uKey = TimeToKey(nAfterTime);
			m_EventMap.Add(uKey, pEffectEvent);
		}
		return true;
	}

	/// <summary>
	/// 计算公式   1我方->敌方,0敌方->我方,2其他
	/// </summary>
	/// <param name="pAttacker"></param>
	/// <param name="pTarget"></param>
	/// <returns></returns>
	protected uint GetFormula(BG_CharacterBody pAttacker, BG_CharacterBody pTarget)
	{
		// For example, player against monster gives 1 and monster against troop gives 0. Anything
		// else, such as troop against troop or monster against monster, gives 2.
		uint nFormula = 0;
		if ( pAttacker.GetBodyType() == BG_BodyType.eBODY_PlAYER && pTarget.GetBodyType() == BG_BodyType.eBODY_MONSTER ||
			pAttacker.GetBodyType() == BG_BodyType.eBODY_TROOP && pTarget.GetBodyType() == BG_BodyType.eBODY_MONSTER ) {
			nFormula = 1;
		} else if ( pAttacker.GetBodyType() == BG_BodyType.eBODY_MONSTER &&
		            pTarget.GetBodyType() == BG_BodyType.eBODY_PlAYER ||
		            pAttacker.GetBodyType() == BG_BodyType.eBODY_MONSTER &&
		            pTarget.GetBodyType() == BG_BodyType.eBODY_TROOP ) {
			nFormula = 0;
		} else {
			nFormula = 2;
		}
		return nFormula;
	}

	/// <summary>
	/// 计算发射事件产生的数据
	/// </summary>
	/// <param name="pFireEvent">发射事件</param>
	/// <param name="cSkillRelease">真正技能发射数据</param>
	/// <param name="pSkillEffect">为效果事件准备的预存器（不是效果事件）</param>
	/// <returns></returns>
	protected bool CalFireRecord(
		BG_SkillFireEvent pFireEvent,
		// 发射事件的相关信息
		SkillRelease cSkillRelease,
		// 释放的技能信息
		BG_SkillEffect pSkillEffect,
		// 产生的Effect的数据
		BattleBalance cBalance)
	{
		// 基本参数检查
		if ( pFireEvent == null ) {
			Debug.LogError("ERROR! CalReleaseRecord pReleaseEvent == null");
			return false;
		}
		// 查找目标选择器
		uint nSkillID = pFireEvent.GetSkillID();
		// Performs a fire. It finds the spell's target selector and effect logic, selects up to 16
		// targets with the teams seen from the firer's side, queues one effect event per target,
		// and records the release and any fire-time results. Returns false before queuing anything
		// when the selector, logic or firer is unusable or no target is selected.
		SpellField pSpell = Table<SpellField>.GetField(nSkillID);
		uint nSelect = pSpell.m_SelectorID;
		BG_TargetSelector pSelector = m_pSkillManager.GetSelectorByID(nSelect);
		if ( pSelector == null )
		{
			return false;
		}

		// 查找技能效果逻辑对象
		uint nEffect = pSpell.mEffectLogicID;
		SkillEffectLogicField pEffect = Table<SkillEffectLogicField>.GetField(nEffect);
		uint nLogic = pEffect.m_LogicID;
		BG_SkillLogic pSkillLogic = m_pSkillManager.GetLogicByID(nLogic);
		if ( null == pSkillLogic ) {
			return false;
		}

		// 选出的单位
		BG_CharacterBody[] rgChars = new BG_CharacterBody[16];

		BG_BodyTeam pMyTeam = m_pSelfTeam;
		BG_BodyTeam pEnemyTeam = m_pEnemyTeam;
		// 检查释放者是否还有效
		BG_CharacterBody pFirer = pFireEvent.GetFirer();
		if ( pFirer == null )
		{
			return false;
		}
		// An inactive or dead firer fails the fire. Balance then schedules a retry at the next
		// multiple of 500.
		if ( !pFirer.IsActive() ) {
			return false;
		}
		if ( !pFirer.IsAlive() ) {
			return false;
		}
		BG_SkillDescribe mDescSkill = new BG_SkillDescribe();
		mDescSkill.m_Time = pFireEvent.GetTime();
		mDescSkill.m_pBuffLogicManager = m_pSkillManager;
		mDescSkill.m_pBuffCache = m_pBattleCache.GetBuffCache();
		mDescSkill.m_pAttacker = pFirer;
		mDescSkill.m_EventKey = pFireEvent.GetReleEvent().GetEventKey();
		mDescSkill.m_pEffectEvent = pFireEvent;
        // 检查之前的技能效果动作，中断条件下中断
        pSkillLogic.BeforeRelease(pSpell, mDescSkill);
		// Bodies with ID 8 or more fire from the enemy side, so for them the enemy team is the own
		// team during selection.
		if ( pFirer.GetBodyID() >= 8 ) {
			pMyTeam = m_pEnemyTeam;
			pEnemyTeam = m_pSelfTeam;
		}
		// 调用选择器产生目标
        SelectParam mParam = new SelectParam();
		// 拷贝一份选择参数
		pSpell.m_SelectParam.CopyTo(mParam);
		// Index 1 of the copied selection parameter is raised by the firer's refix count and the
		// subjoin logic's refix, leaving the spell table's own SelectParam unchanged.
		int nAddValue = 1;
		mParam.m_aParams[nAddValue] += (uint)pFirer.GetRefixSkillCount((ushort)nSkillID, mDescSkill.m_EventKey);
		mParam.m_aParams[nAddValue] += (uint)m_pSkillManager.GetSkillSubjoinLogic().GetRefixProperty(pSpell, mDescSkill);

		// 选择目标
		uint nSelectNum = pSelector.Select(mParam, pFireEvent.GetFirer(), pMyTeam, pEnemyTeam, rgChars,
			16);
		// A selector that returns 0 fails the fire. Counts above 16 are clamped to the array size.
		if ( nSelectNum <= 0 )
			return false;
		if ( nSelectNum > 16 )
			nSelectNum = 16;
		// 填充技能效果事件
		pFireEvent.GetReleEvent().SetAttNum(nSelectNum);
		cSkillRelease.mSkill = nSkillID;
		cSkillRelease.mIndex = (byte)pFireEvent.GetFirer().GetBodyID();
		cSkillRelease.mTime = pFireEvent.GetTime();
		// One effect event per selected target, arriving flyTime after the fire; for example, a
		// fire at 2000 with flyTime 300 lands at 2300. All of them share the fire's release event,
		// which puts their results in one effect record.
		for ( uint i = 0; i < nSelectNum; i++ ) {
			BG_CharacterBody pCharTarget = rgChars[i];
			if ( pCharTarget == null )
				continue;
			// 存储记录的效果表
			BG_SkillEffectEvent pEffEvent = GetNextEffectEventCache();
			if ( null == pEffEvent ) {
				Debug.LogError("Warning: BattleManager::CalReleaseRecord GetNextEffectEventCache Limited");
				break;
			}

            pEffEvent.SetSkillID(pFireEvent.GetSkillID());
			pEffEvent.SetAttacker(pFirer);
			pEffEvent.SetTarget(pCharTarget);
			pEffEvent.SetReleEvent(pFireEvent.GetReleEvent());
			// 射出去修改当中的效果
			pEffEvent.SetEffectInitial(pFirer.GetDamageAcc().GetDamage());
			uint nResultTime = pFireEvent.GetTime() + (uint)pSpell.flyTime;
			pEffEvent.SetTime(nResultTime);
			uint nKey = TimeToKey(nResultTime);
			m_EventMap.Add(nKey, pEffEvent);
			HitTarget mHit = new HitTarget();
			mHit.mIndex = (byte)pCharTarget.GetBodyID();
			pEffEvent.m_SelfTargetInfo = mHit;
			cSkillRelease.mTarget.Add(mHit);
			// mDescSkill ends up pointing at the last target, and that is the target
			// BeforeReleaseEx and OnFired see.
			mDescSkill.m_pTarget = pCharTarget;
            mDescSkill.m_CalFormula = GetFormula(pFirer, pCharTarget);
        }
        pSkillLogic.BeforeReleaseEx(pSpell, mDescSkill);
        List<BG_EffectResult> rgExports = new List<BG_EffectResult>(64);
        for ( int i = 0; i < 64; i++ ) {
            var pResult = new BG_EffectResult();
            pResult.Clean();
            rgExports.Add(pResult);
		}

		// Results made at fire time are recorded under the fire's time, separately from the
		// per-target effect events.
		pSkillLogic.OnFired(mDescSkill, rgExports);
		// 记录事件内容
		pSkillEffect.mTime = pFireEvent.GetTime();
        foreach ( var vbIWantDestroyThis in rgExports ) {
            if ( !vbIWantDestroyThis.IsValid() ){
                continue;
            }
			// 包装
			var mEffect = new SkillEffect();
            if ( vbIWantDestroyThis.m_HardDamage != 0 ) {
                mEffect.mDamage = vbIWantDestroyThis.m_HardDamage;
            } else {
                mEffect.mDamage = vbIWantDestroyThis.m_Damage;
            }
            mEffect.mEffResult = vbIWantDestroyThis.m_EffResult;

            mEffect.mReleaseIndex = (byte)pSkillEffect.m_ReleaseIndex;
            mEffect.mSelfIndex = vbIWantDestroyThis.m_SelfIndex;
            mEffect.mSkillID = pSkillEffect.m_SkillID;
            mEffect.mTime = pFireEvent.GetTime();

			if ( !pSkillEffect.AddResult(vbIWantDestroyThis) )
				continue;
            cBalance.mRecord.mEffect.Add(mEffect);
        }
        return true;
	}

	/// <summary>
	/// Picks the next release time and passes it to AddReleaseEvt. With bAddCDTime, the refixed
	/// cooldown is added to the event's time; otherwise the time moves to the next multiple of 500.
	/// </summary>
	protected bool AddNextReleaseEvt(BG_SkillReleaseEvent pReleaseEvent, bool bAddCDTime)
	{
        if ( pReleaseEvent == null ) {
			Debug.LogError("ERROR! AddNextReleaseEvt  pReleaseEvent == null");
			return false;
		}
		uint nNextTime = 0;
		if ( bAddCDTime ) {
			uint nSkillID = pReleaseEvent.GetSkillID();
			if ( pReleaseEvent.GetAttacker() == null )
				return false;
			int nCD = pReleaseEvent.GetAttacker().GetRefixSkillCD((ushort)nSkillID, 0);
			// For example, a release at 3000 with a refixed cooldown of 2500 comes next at 5500.
			nNextTime = pReleaseEvent.GetTime() + (uint)nCD;
		} 
		else {
			// 获取下一个500的整数倍
			uint nObscureTime = pReleaseEvent.GetTime() / 500 + 1;
			// For example, 1200 becomes 1500 and 1500 becomes 2000, so an exact multiple still
			// moves forward.
			nNextTime = nObscureTime * 500;
		}
		return AddReleaseEvt(pReleaseEvent, nNextTime);
	}
	protected bool AddNextReleaseEvt(BG_SkillReleaseEvent pReleaseEvent)
	{
		// Shorthand that always adds the refixed cooldown.
		return AddNextReleaseEvt(pReleaseEvent, true);
	}
	/// <summary>
	/// Queues a new pooled release that copies only the attacker and skill of the given event, with
	/// a fresh key and an attack count of 0. The given event object is not put back into the map.
	/// </summary>
	protected bool AddReleaseEvt(BG_SkillReleaseEvent pReleaseEvent, uint nReleaseTime)
	{
		if ( pReleaseEvent == null ) {
			Debug.LogError("ERROR! AddReleaseEvt pReleaseEvent == null");
			return false;
		}
		BG_SkillReleaseEvent pNextReleaseEvt = GetNextReleaseEventCache();
		if ( null == pNextReleaseEvt ) {
			Debug.LogError("ERROR! Warning: BattleManager::AddReleaseEvt GetNextReleaseEventCache Limited null == pNextReleaseEvt");
			return false;
		}
		pNextReleaseEvt.SetAttacker(pReleaseEvent.GetAttacker());
		pNextReleaseEvt.SetSkill(pReleaseEvent.GetSkillInfo());
		pNextReleaseEvt.SetTime(nReleaseTime);
		uint nKey = TimeToKey(nReleaseTime);
		pNextReleaseEvt.SetEventKey(nKey);
		pNextReleaseEvt.SetAttNum(0);
		m_EventMap.Add(nKey, pNextReleaseEvt);

        return true;
	}
	/// <summary>
	/// Queues a pooled fire event bound to the release, switches the body to the sing state, and
	/// lets the skill's logic react through OnRelease. The fire keeps a reference to the release,
	/// which is how it later finds its effect record.
	/// </summary>
	protected bool AddFireEvt(BG_SkillReleaseEvent pReleaseEvent, BG_BattleEventMap evtMap)
	{
		if ( pReleaseEvent == null ) {
			Debug.LogError("ERROR! AddReleaseEvt pReleaseEvent == null");
			return false;
		}
		BG_SkillFireEvent pNextFireEvt = GetNextFireEventCache();
		if ( null == pNextFireEvt ) {
			Debug.LogError("ERROR! Warning: BattleManager::AddReleaseEvt GetNextReleaseEventCache Limited null == pNextReleaseEvt");
			return false;
		}
		BG_CharacterBody pBody = pReleaseEvent.GetAttacker();
		if ( null == pBody ) {
			return false;
		}
		uint nSkillID = pReleaseEvent.GetSkillID();
		pNextFireEvt.SetFirer(pBody);
		pNextFireEvt.SetSkill(pReleaseEvent.GetSkillInfo());
		pNextFireEvt.SetReleEvent(pReleaseEvent);
		uint nReleaseTime = pReleaseEvent.GetTime();
		uint nSkillSingDelay = pBody.GetRefixSkillSingTime(nSkillID, 0);
		// For example, a release at 5500 with a sing time of 800 fires at 6300.
		uint nFireTime = nReleaseTime + nSkillSingDelay;
		pNextFireEvt.SetTime(nFireTime);
		//fire事件是可以重复添加的
		uint nKey = TimeToKey(nFireTime);
		evtMap.Add(nKey, pNextFireEvt);
		// 切换状态，读条中
		pBody.ChangeState(ChararStateType.CHARSTATE_SING);

		SpellField pSKillField = pReleaseEvent.GetSkillInfo();
		if ( null == pSKillField ) {
			Validatable.Assert(false);
		}
		int nEffectLoginID = pSKillField.mEffectLogicID;
		SkillEffectLogicField pEffectLogicField = Table<SkillEffectLogicField>.GetField((uint)nEffectLoginID);
		if ( null != pEffectLogicField ) {
			BG_SkillLogic pSkillLogic = m_pSkillManager.GetLogicByID(pEffectLogicField.m_LogicID);
			if ( null != pSkillLogic ) {
				pSkillLogic.OnRelease(pSKillField, pBody);
			}
		}
		return true;
	}

	protected ushort GetShinnyNum(uint randNum)
	{
		// Returns a bucket index from 0 to 5, weighted by six config values.
		ushort nShinnyNum = 0;
		int[] mOddsArray = new int[6];
		for ( int i = 0; i < 6; i++ ) {
			mOddsArray[i] = (int)Table<GameConfigField>.GetField(i + 23).mValue;
		}
		uint totalOdds = 0;
		for ( int i = 0; i < 6; i++ ) {
			totalOdds += (uint)mOddsArray[i];
		}

		// The roll is reduced to 0–99 and scaled to the weight total, then rounded up. If the odds
		// reach the total exactly, no bucket matches and nShinnyNum stays 0.
		uint odds = (uint)Mathf.CeilToInt((((float)(randNum % 100)) * 1f / 100f) * totalOdds);

		uint nType = 0;
        for (int i = 0; i < 6; i++) 
        {
			// With weights 50, 30, 10, 5, 3, 2: randNum 50 gives odds 50, which fails the first
			// bucket (50 < 50) but passes the second (50 < 80), so it returns 1. randNum 25 or 0
			// returns 0.
			nType += (uint)mOddsArray[i];
			if ( odds < nType ){
				nShinnyNum = (ushort)i;
                break;
            }
		}
		return nShinnyNum;
	}

	public BG_SkillLogicManager GetSkillLogicManager()
	{
		return m_pSkillManager;
	}

	/// <summary>
	/// 检查战斗获取的物品，添加道具
	/// </summary>
	/// <param name="valuate"></param>
	/// <param name="pData"></param>
	/// <returns></returns>
	public bool CalAwardAddToPlayer(BG_BattleValuate valuate, BattlePlayerData pData)
	{
		// Settles rewards after a battle. It picks shiny enemy positions, draws one drop for each
		// dead enemy from its drop tables, adds items and equipment to the player on victory, and
		// registers the drops with BattleManager. On victory it also grants player and commander
		// experience from the deploy's monster team.
		ushort randNum = (ushort)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 0, 100);
		ushort nShinnyNum = GetShinnyNum(randNum);//闪亮敌人数量

        bool[] nShinnyArray = new bool[8];
        ushort[] nDistribution = new ushort[8];
        for (int i = 0; i < 8; i++) {
            nDistribution[i] = (ushort)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 0, 100);
        }

        ushort nLastTag = 255;
        ushort nLastIdx = 0;
        // Each pass picks the largest remaining distribution value that does not exceed the
        // previous pick and is not at the previous index. For example, with 90 at index 1, 40 at
        // index 4 and smaller values elsewhere, two shiny enemies mark positions 1 and 4.
        for (int i = 0; i < nShinnyNum; ++i) {
            ushort nTagChoice = 0;
            ushort nNormalChoice = 0;
            for (int j = 0; j < 8; j++) {
                if (nDistribution[j] > nTagChoice && nDistribution[j] <= nLastTag && j != nLastIdx)
                {
                    nTagChoice = nDistribution[j];
                    nNormalChoice = (ushort)j;
                }
            }

            nShinnyArray[nNormalChoice] = true;
            nLastTag = nTagChoice;
            nLastIdx = nNormalChoice;
        }

        // The drop bonus comes from the commander skills in PlayerData's troop factor, so
        // PlayerData must be set before this call.
        uint totalExtraValue = GetCommanderSKillEffect(PlayerData.mTroopFactor.mCommander.mSkillList, CommanderSkillLogicID.CSL_DROP);

        BattleManager.ResetDropList();
        CostAndGetTipDataList currentCostAndGetList = new CostAndGetTipDataList();
        currentCostAndGetList.Clear();
        // 根据击杀记录随机掉落
        for (int i = 0; i < 8; i++)
        {
            var pChar = m_pEnemyTeam.GetCharByPos((uint)i);
            if (null == pChar)
                continue;

            var pMonster = Table<MonsterField>.GetField(pChar.GetDataID());
            if (null == pMonster) {
                continue;
            }

            // Only dead enemy bodies drop anything.
            if (pChar.IsAlive())
                continue;

            DropListField[] pDropTableGroup = new DropListField[8];
            uint uDropCount = 0;
            uint uListId = 0;
            for (uint uLoop = 0; uLoop < 8; ++uLoop) {
                // Shiny positions draw from sureDropID and others from dropID. Up to 8 tables are
                // gathered; missing ones are skipped and logged when their ID was nonzero.
                if (nShinnyArray[i]) {

                    if (uLoop >= pMonster.sureDropCount)
                        uListId = 0;
                    else {
                        uListId = (uint)pMonster.sureDropID[uLoop];
                    }

                    if (uListId != 0) {
                        pDropTableGroup[uDropCount] = Table<DropListField>.GetField(uListId);
                    } else {
                        nShinnyArray[i] = false;
                    }


                } else {

                    if (uLoop >= pMonster.dropCount)
                        uListId = 0;
                    else {
                        uListId = (uint)pMonster.dropID[uLoop];
                    }
                    if (uListId != 0) {
                        pDropTableGroup[uDropCount] = Table<DropListField>.GetField(uListId);
                    }

                }
                if (pDropTableGroup[uDropCount] == null) {
					if (uListId != 0)
                        UnityEngine.Debug.LogError("DropList Err!, Monster=" + pChar.GetDataID() + ", uDropListId=" + uListId +
                                 ", shinnyFlags=" + nShinnyArray[i]);
                } else {
                    uDropCount++;
                }
            }
			if (uDropCount <= 0)
                continue;

			DropListField.DropItem pRandItem = GetRandItem(pDropTableGroup, uDropCount, totalExtraValue);
            if (null == pRandItem) {
                // A null item returns at once. Later positions get no drop, the shiny list is not
                // saved, and no experience or tip is given.
                return true;
            }
            //==================结算（记录道具，加入到玩家背包）===================
            byte uDropType = pRandItem.dropType;
            uint uValue = (uint)(pRandItem.itemID);
            uint uNumber = (uint)(pRandItem.num);
		
			EquipArchive pArchive = null;
			// 胜利的时候才加入背包
			if ( valuate.mbFriendWin )
			{
                // Items and equipment go into the bag only on victory, but the drop is still
                // registered with BattleManager below whenever dropType is nonzero.
                if (uDropType == (byte)DROP_TYPE.DROP_ITEM)
                {
                    if (ItemOperate.AddNewItem((uint)pRandItem.itemID, uNumber))
                    {
                        currentCostAndGetList.AddItem(pRandItem.itemID, uNumber);
                    }
                }
                else if (uDropType == (byte)DROP_TYPE.DROP_EQUIP)
                {
                    pArchive = ItemOperate.AddNewEquip((uint)pRandItem.itemID);
                    if (pArchive != null)
                    {
                        currentCostAndGetList.AddEquip(pRandItem.itemID);
                    }
                }
            }
			if ( uDropType != 0 )
			{
				long guid = 0;
				if ( null != pArchive )
				{
					// Equipment drops carry the new equipment's GUID; other drops use 0.
					guid = pArchive.mEquipGUID.Value;
				}
                BattleManager.AddDrop(i, (DROP_TYPE)uDropType, (int)uValue, (int) uNumber, guid);
			}
		}
		//闪亮掉落记录保存 
		BattleManager.ShinnyList = nShinnyArray;

        // The monster team used for experience comes from BattleManager.Deploy through the deploy
        // table, not from the enemy bodies.
        int deployID = BattleManager.Deploy;
        //通过配置表获取当前阵型的实际信息
        MapDeployField mDeployField = Table<MapDeployField>.GetField(deployID);
        //获取相应的怪物组内容
        MonsterTeamField mTeamField = Table<MonsterTeamField>.GetField(mDeployField.MonsterTeamID);
		//玩家战胜的时候才能获取经验值
		if ( valuate.mbFriendWin ) {
            uint extraExp = CommanderOpeater.GetCommanderSKillEffect(CommanderSkillLogicID.CSL_EXP);
			// For example, Exp 200 with a 10 percent bonus gives 220, and a SystemParamRate of 150
			// then gives 330.
			int finalExp = mTeamField.Exp + mTeamField.Exp * (int)extraExp / 100;
			finalExp = Mathf.FloorToInt(finalExp * BattleManager.SystemParamRate / 100f);

            // Commander experience gets the same skill bonus but is not scaled by SystemParamRate.
            int finalCommanderExp = mTeamField.CommanderExp + mTeamField.CommanderExp * (int)extraExp / 100;

			Player.AddExp(finalExp);
			Player.AddCommanderExp((uint)finalCommanderExp);

			currentCostAndGetList.AddMoney(CurrencyType.CMDEXP, (uint)finalCommanderExp);
        }

        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Battle, currentCostAndGetList);
        
        return true;
	}

	/// <summary>
	/// 获取随机道具
	/// </summary>
	/// <param name="pDropLists">可选掉落表数组</param>
	/// <param name="uDropListCount">掉落表数量</param>
	/// <param name="uRefix">掉落加成百分比</param>
	/// <returns></returns>
	public DropListField.DropItem GetRandItem(DropListField[] pDropLists, uint uDropListCount,
												uint uRefix)
	{
		// Draws one item across several drop tables. The tables' mMaxDropSum values form one
		// range, the roll picks the table whose share contains it, and that table's item
		// probabilities are added from the table's start until they reach the roll. Entries with
		// itemID 0 become harder to hit as uRefix grows.
		uint uMaxDropSum = 0;
		DropListField pDropList = null;
		uint uListId = 0;
		for (uListId = 0; uListId < uDropListCount; ++uListId) {
			pDropList = pDropLists[uListId];
			if ( pDropList != null ) {
				uMaxDropSum += (uint)pDropList.mMaxDropSum;
			} else {
				UnityEngine.Debug.LogError("GetRandItem Err!! pDropList=null, uDropListCount="
									+ uDropListCount + ", uListId=" + uListId);
			}
		}
        uint uRandValue = 0;
        if (uMaxDropSum == 0) {
            uRandValue = 0;
        } else {
            // The roll runs from 1 to the sum through RandomPro. A sum of 0 gives a roll of 0.
            uRandValue = (uint)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 1, (int)uMaxDropSum);
        }

        uint nBigCount = 0;
		uint uOldCount = 0;
		uint uIndex = 0;

		while (true) {
			pDropList = null;
			// For example, tables with sums 60 and 40 and a roll of 75: the first table reaches
			// only 60, so the second is chosen. Its item probabilities 10 and 20 then bring the
			// running count to 70 and 90, so the second item matches.
			for (uListId = 0; uListId < uDropListCount; ++uListId) {

				pDropList = pDropLists[uListId];
				if ( pDropList != null ) {
					nBigCount = (uint)pDropList.mMaxDropSum;
				}
				if ( uOldCount + nBigCount >= uRandValue) {
					break;
				}
				uOldCount += (uint)pDropList.mMaxDropSum;
			}

			if ( pDropList != null ) {
				for ( uIndex = 0; uIndex < pDropList.mMaxInvalidItemCount; ++uIndex )
				{
					uOldCount += (uint)pDropList.mDropItem[(int)uIndex].probability;
					if (uOldCount >= uRandValue)
					{
						if (pDropList.mDropItem[(int)uIndex].itemID == 0)
						{
							// If the matched entry is empty, the count must also reach the roll
							// raised by uRefix percent. For example, roll 75 with uRefix 20 needs
							// 90; otherwise the walk continues to the next item.
							if (uOldCount >= (uRandValue + uRandValue * uRefix / 100)) {
								return pDropList.mDropItem[(int)uIndex];
							}
						} else {
							return pDropList.mDropItem[(int)uIndex];
						}
					}
				}
			}
		}
    }

	public uint GetCommanderSKillEffect(CommanderSkill[] m_uSkilList, CommanderSkillLogicID eID)
	{
		// Adds up the table mValue of each commander-type skill whose logic ID equals eID. Skills
		// with ID 0 and other skill types add nothing. For example, two matching skills worth 10
		// and 5 give 15, which the callers use as a percentage.
		uint uAdpSkillExtraEffect = 0;
		for ( int i = 0; i < m_uSkilList.Length; i++ ) {
			CommanderSkill skillArchive = m_uSkilList[i];
			Validatable.Assert(skillArchive != null);

			if ( skillArchive.m_uSkillID <= 0 )
				continue;
			if ( skillArchive.m_uSkillType == (byte)CommanderSkillType.SKILL_TYPE_COMMANDER ) {

				CommanderSkillField pActiveSkillInfo = Table<CommanderSkillField>.GetField((int)skillArchive.m_uSkillID);
				Validatable.Assert(pActiveSkillInfo != null);
				if ( pActiveSkillInfo.mLogicID == (int)eID ) {
					uAdpSkillExtraEffect += pActiveSkillInfo.mValue;
				}
			} else {
				continue;
			}
		}
		return uAdpSkillExtraEffect;
	}

	/// <summary>
	/// 模拟掉落功能，前端需要知道怪物掉落什么，一次性随机生成
	/// </summary>
	/// <param name="aiDeployID"></param>
	/// <returns></returns>
	public List<DropListField.DropItem> SimulateCalcKillMonsterAward(int aiDeployID)
	{
		// Predicts the drops of a monster team from the tables without fighting. It repeats the
		// shiny choice and drop-table gathering of CalAwardAddToPlayer for every monster position,
		// using the commander's drop bonus. It adds nothing to the player and only resets
		// BattleManager's drop list.
		List<DropListField.DropItem> winList = new List<DropListField.DropItem>();

		MonsterTeamField pMonsTeam = Table<MonsterTeamField>.GetField(aiDeployID);
		// 随机
		ushort randNum = (ushort)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 0, 100);
		ushort nShinnyNum = GetShinnyNum(randNum);

		bool[] nShinnyArray = new bool[8];
		ushort[] nDistribution = new ushort[8];
		for ( int i = 0; i < 8; i++ ) {
			nDistribution[i] = (ushort)RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN, 0, 100);
		}

		ushort nLastTag = 255;
		ushort nLastIdx = 0;
		for ( int i = 0; i < nShinnyNum; ++i ) {
			ushort nTagChoice = 0;
			ushort nNormalChoice = 0;
			for ( int j = 0; j < 8; j++ ) {
				if ( nDistribution[j] > nTagChoice && nDistribution[j] <= nLastTag && j != nLastIdx )
				{
					nTagChoice = nDistribution[j];
					nNormalChoice = (ushort)j;
				}
			}

			nShinnyArray[nNormalChoice] = true;
			nLastTag = nTagChoice;
			nLastIdx = nNormalChoice;
		}

		CommanderArchive pData = CommanderOpeater.GetCommanderByGUID(Player.CurCommanderGUID);                

		int totalIndex = 0;
		CommanderSkill[] pSkill = new CommanderSkill[10];

		for (int i = 0; i < pSkill.Length; i++)
		{
			pSkill[i] = new CommanderSkill();
			pSkill[i].Clean();
		}
		// The commander's skills are copied into a fixed array of 10 cleaned entries before the
		// drop bonus is summed.
		foreach ( CommanderSkill commanderSkill in pData.mSkillList ) {
			commanderSkill.CopyTo(pSkill[totalIndex++]);
		}

		uint totalExtraValue = GetCommanderSKillEffect(pSkill, CommanderSkillLogicID.CSL_DROP);

		BattleManager.ResetDropList();
		for ( int i = 0; i < 8; i++ ) {
			// Monster IDs come from the team table by position, and IDs of 0 or less mark empty
			// positions. Whether a monster died plays no part here.
			int monsterId = pMonsTeam.MonsterIDs[i];
			if ( monsterId <= 0 )
				continue;

			MonsterField pMonster = Table<MonsterField>.GetField(monsterId);
			if ( null == pMonster ) {
				continue;
			}

			DropListField[] pDropTableGroup = new DropListField[8];

			uint uDropCount = 0;
			uint uListId = 0;
			for ( uint uLoop = 0; uLoop < 8; ++uLoop ) {

				if ( nShinnyArray[i] ) {

					if ( uLoop >= pMonster.sureDropCount )
						uListId = 0;
					else {
						uListId = (uint)pMonster.sureDropID[uLoop];
					}

					if ( uListId != 0 ) {
						pDropTableGroup[uDropCount] = Table<DropListField>.GetField(uListId);
					} else {
						nShinnyArray[i] = false;
					}
				} else {

					if ( uLoop >= pMonster.dropCount )
						uListId = 0;
					else {
						uListId = (uint)pMonster.dropID[uLoop];
					}
					if ( uListId != 0 ) {
						pDropTableGroup[uDropCount] = Table<DropListField>.GetField(uListId);
					}
				}

				if ( pDropTableGroup[uDropCount] == null ) {
					if ( uListId != 0 )
						UnityEngine.Debug.LogError("DropList Err!, Monster="
											+ monsterId + ", uDropListId=" + uListId
											+ ", shinnyFlags=" + nShinnyArray[i]);
				} else
					uDropCount++;
			}

			if ( uDropCount <= 0 )
				continue;


			DropListField.DropItem pRandItem = GetRandItem(pDropTableGroup, uDropCount, totalExtraValue);

			if ( null == pRandItem ) {
				return winList;
			}

			// Only item and equipment drops are returned.
			if ( pRandItem.dropType == (byte)DROP_TYPE.DROP_ITEM || pRandItem.dropType == (byte)DROP_TYPE.DROP_EQUIP ) {
				winList.Add(pRandItem);
			}
		}
		return winList;
	}

    /// <summary>
    /// 重算胜负
    /// </summary>
	/// <param name="m_DieFlag"></param>
	public void ReCalculateValuate(BitFlag m_DieFlag)
	{
		// 我方
		bool bMyKeepAlive = false;
		// Recomputes the win flag from a death bit set indexed by body ID instead of the bodies'
		// own alive state. A side counts as alive if any of its bodies has its bit clear.
		foreach ( KeyValuePair<uint,BG_CharacterBody> c in m_pSelfTeam ) {
			BG_CharacterBody pChar = c.Value;
			if ( null == pChar ) {
				continue;
			}
			int nBodyID = (int)pChar.GetBodyID();
			if ( !m_DieFlag.IsSetBit(nBodyID) ) {
				bMyKeepAlive = true;
				break;
			}
		}

		//敌方
		bool bEnemyKeepAlive = false;
		foreach ( KeyValuePair<uint, BG_CharacterBody> c in m_pEnemyTeam ) {
			BG_CharacterBody pChar = c.Value;
			if ( null == pChar ) {
				continue;
			}
			int nBodyID = (int)pChar.GetBodyID();
			if ( !m_DieFlag.IsSetBit(nBodyID) ) {
				bEnemyKeepAlive = true;
				break;
			}
		}

		bool bFriendWin = false;
		// For example, one self body with its bit clear and every enemy body flagged gives a win.
		// Any enemy body with a clear bit gives a loss.
		if ( bMyKeepAlive && !bEnemyKeepAlive ) {
			bFriendWin = true;
		}
		// Writes to the manager's own Valuate, not to the valuate passed to CaculateFrame.
		Valuate.mbFriendWin = bFriendWin;
	}

	/// <summary>
	/// Holds per-skill instance counts. The FIRE branch of Balance creates them, each effect event
	/// frees one, GetSkillMaxInst reads them and Clean clears them.
	/// </summary>
	BG_BattleSkillCounter m_SkillResCounter = null;
	/// <summary>
	/// Returns the current instance count for the skill, or 0 if the counter is null.
	/// </summary>
	public int GetSkillMaxInst(uint key)
	{
		int skillID = (int)key;
		if (m_SkillResCounter != null)
		{
			return m_SkillResCounter.GetSkillCount(skillID);
		}
		return 0;
	}

	public uint GetBattleCRC(BG_BattleBalance mBalance)
	{
		byte sum1 = 0;
		byte sum2 = 0;
		foreach ( BG_SkillEffect e in mBalance.m_Record.Effects ) {
			for ( int i = 0; i < e.m_ResultCount; ++i ) {
				BG_EffectResult r = e.m_Result[i];
				if ( r == null )
					continue;
				sum1 += (byte)r.m_Damage;
				sum2 += (byte)r.m_EffResult;
			}
		}
		return 0;
	}

	/// <summary>
	/// Byte addition wraps modulo 256. For example, team values 200 and 100 give 44.
	/// </summary>
	private byte GetPropCRC()
	{
		byte crcValue = 0;
		crcValue += (byte)m_pSelfTeam.GetCRC();
		crcValue += (byte)m_pEnemyTeam.GetCRC();
		return crcValue;
	}
}
