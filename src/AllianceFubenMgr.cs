/*
 * Holds the client-side alliance fuben state: the alliance-wide archive, the player's own archive,
 * the last battle award and the top-award claim info, each filled from server data by the OnRecv
 * handlers. Progress is a step index into the AllianceFubenField table. A step shows a monster
 * while its HP is above zero and a reward box once it is zero, and TriggerCreatObj fires the event
 * that spawns whichever applies. Winning a battle or receiving player data runs that trigger
 * again, and claiming the box advances the step and requests fresh player data, repeating the
 * cycle until the step reaches the table's row count.
 */
using UnityEngine;

public class AllianceFubenMgr : Singleton<AllianceFubenMgr>
{
    /// <summary>
    /// Set from outside this class. CheckCanEnter refuses entry while it is true and reports the
    /// configured AllianceFubenOpenLv value.
    /// </summary>
    public bool IsAllianceFubenToLow
    {
        get;
        set;
    }

	/// <summary>
	/// Alliance-wide archive. It is non-null only between its receipt and CloseEnterUI or Clear,
	/// and while it is set it supplies GetStep.
	/// </summary>
	AllianceFubenArchive mAllianceFubenArchvie;
	/// <summary>
	/// The player's own progress. It is set on receipt and nulled by Clear and SendExitFuben, and
	/// most gameplay methods dereference it directly, so they need data to have arrived first.
	/// </summary>
	PlayerAllianceFubenArchive mPlayerAllianceFubenArchive;

	/// <summary>
	/// Stays -1 until SetNextDeploy is called, and returns to -1 after Clear.
	/// </summary>
	int miNextDeployID = -1;
	BattleAward mBattleAward;
	/// <summary>
	/// Created once and filled in place by CopyTo, so Clear resets it rather than replacing it.
	/// </summary>
	AllianceFubenAwardPlayerInfo mAwardPlayerInfo = new AllianceFubenAwardPlayerInfo();

	public void OnRecvPlayerAllianceFubenData(PlayerAllianceFubenArchive lData)
	{
		mPlayerAllianceFubenArchive = new PlayerAllianceFubenArchive();
		lData.CopyTo(mPlayerAllianceFubenArchive);

		// Spawns the monster or box for the step just received.
		TriggerCreatObj();
	}
	public void OnRecvAllianceFubenData(AllianceFubenArchive lData)
	{
		mAllianceFubenArchvie = new AllianceFubenArchive();
		lData.CopyTo(mAllianceFubenArchvie);

		// The previous round's top player, expiry time and claim flag are repacked as award info
		// and routed through OnRecvAllianceAwardPlayerInfo, so the activity award check runs as
		// well.
		AllianceFubenAwardPlayerInfo tempData = new AllianceFubenAwardPlayerInfo();
		tempData.m_uOverTime = mAllianceFubenArchvie.muPreOverTime;
		tempData.m_uPlayerID = mAllianceFubenArchvie.muPrePlayerID;
		tempData.m_byAwardFlag = mAllianceFubenArchvie.mbyAwardFlag;

		OnRecvAllianceAwardPlayerInfo(tempData);

		EventMgr.FireEvent(EventEnum.OnRecvAllianceFubenData);
	}

	public void OnRecvAllianceAwardPlayerInfo( AllianceFubenAwardPlayerInfo arg)
	{	
		arg.CopyTo( mAwardPlayerInfo );		
		Singleton<ActivityUI_AwardsLogic>.Instance().CheckAllianceFubenAwardData();
	}

	public void OnRecvMonsterDie()
	{
		CommonTip.PushMsg(STRDIC_TYPE.AllianceFubenMonsterDied);
		// The tip is shown even with no cached player data; only the monster removal and respawn
		// need the archive.
		if (null == mPlayerAllianceFubenArchive)
			return;
		OnMonsterDie();
	}

	public void OnRecvBattleAward(BattleAward aData)
	{
		mBattleAward = new BattleAward();
		aData.CopyTo(mBattleAward);

		// A zero win flag leaves the monster alive with the HP the server reports. Any other value
		// grants the step's win rewards and treats the monster as killed.
		if (mBattleAward.mbyWin == 0)
		{
			if (mBattleAward.muAllianceMoney > 0)
			{
				uint skillValue = CommanderOpeater.GetCommanderSKillEffect(CommanderSkillLogicID.CSL_ALLIANCE);
				// Server amount plus the commander skill percentage: 200 with skill 15 gives 200 +
				// 15*200/100 = 230, with the multiply done before the integer division.
				uint allianceMoney = mBattleAward.muAllianceMoney + skillValue * mBattleAward.muAllianceMoney / 100;
				AddAllianceMoney(allianceMoney);
			}
            mPlayerAllianceFubenArchive.muMonsterHp = mBattleAward.muCurMonsterHp;
		}
		else
		{
			uint curStep = GetStep();
			AllianceFubenField field = Table<AllianceFubenField>.GetField((int)curStep);
			// The table value only gates the grant; the amount given is the server's, scaled by
			// the same skill bonus.
			if (field.miBattleWinAllianceMoney > 0)
			{
				uint skillValue = CommanderOpeater.GetCommanderSKillEffect(CommanderSkillLogicID.CSL_ALLIANCE);
				uint allianceMoney = mBattleAward.muAllianceMoney + skillValue * mBattleAward.muAllianceMoney / 100;
				AddAllianceMoney(allianceMoney);
			}
			CostAndGetTipDataList getMoneys = new CostAndGetTipDataList();
			getMoneys.Clear();
			// A negative money type or a zero amount skips the currency reward, but the tip is
			// pushed anyway.
			if (field.miBattleWinMoneyType >= 0 && field.miBattleWinMoneyNum > 0)
			{
				Player.PlayerBase.AddCurrency((CurrencyType)field.miBattleWinMoneyType, (uint)field.miBattleWinMoneyNum);
				getMoneys.AddMoney((CurrencyType)field.miBattleWinMoneyType, (uint)field.miBattleWinMoneyNum);
			}
			CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_AllianceFuben, getMoneys);

			// Because HP becomes 0 while the step is unchanged, the respawn now creates this
			// step's box.
			OnMonsterDie();
		}

		// Reported after both outcomes.
		Player.PlayerEvent(PLAYER_EVENT.EVENT_ALLIANCE_FB, 38, 1, 1);
	}

	public void OnMonsterDie()
	{
        // Zeroing HP first makes TriggerCreatObj choose the box instead of the monster for the
        // current step.
        mPlayerAllianceFubenArchive.muMonsterHp = 0;

		EventMgr.FireEvent(EventEnum.OnEndlessMarchMonster_Del, GetStep());
		TriggerCreatObj();
	}

	public PlayerAllianceFubenArchive GetPlayerData()
	{
		return mPlayerAllianceFubenArchive;
	}

	public void OpenEnterUI()
	{
		// The request goes out before the UI opens, and IsRecvAllianceFubenData stays false until
		// the alliance data arrives.
		SendRqAllianceFubenMgrInfo();
        UIMgr.GetInstence().ShowUI(PathConfig.AllianceStageUI);
	}

	public void CloseEnterUI()
	{
		// After this, GetStep falls back to the player archive's step.
		mAllianceFubenArchvie = null;
	}

	void AddAllianceMoney(uint auValue)
	{
		// Updates both the own-member record and the matching entry in the member list, the latter
		// only when it is found.
		AllianceManager.GetAllianceData().mSelfMember.AddPoint(auValue);
		AllianceMemberBaseData alinceMember = AllianceManager.GetAllianceData().GetAllianceByPlayerEx(Player.PlayerBase.muGUID);
		if (null != alinceMember)
			alinceMember.AddPoint(auValue);
	}

	public void Clear()
	{
		mAllianceFubenArchvie = null;
		mPlayerAllianceFubenArchive = null;
		miNextDeployID = -1;
		mBattleAward = null;
		mAwardPlayerInfo.Clear();
	}

    public BattleAward GetBattleAward()
	{
		return mBattleAward;
	}

    public void EnterFuben()
	{
		// Resolves the configured map to its transfer ID and fires OnEnterStage with the current
		// server time; this method itself only fires the event and hides the stage UI.
		int mapID = (int)GameConfigField.GetValue(GameConfigKeys.AllianceFubenMapID);
		MapConfigField field = Table<MapConfigField>.GetField(mapID);
		int transferID = field.transferID;
		uint uiExitTime = Player.GetCurServerTime();
		EventMgr.FireEvent(EventEnum.OnEnterStage, transferID, uiExitTime);

		UIMgr.GetInstence().HideUI(PathConfig.AllianceStageUI);
	}

	public bool CheckCanOpenEnterUI()
	{
		if(0 == Player.PlayerBase.muAllianceID)
		{
			CommonTip.PushMsg(STRDIC_TYPE.NotAlliance);
			return false;
		}
		return true;
	}

	public bool IsInAllianceFuben()
	{
		// Map IDs -1 and 0 count as not being on a map, so the table is not queried for them.
		if (Player.MapID == -1 || Player.MapID == 0)
			return false;
        MapConfigField mapField = Table<MapConfigField>.GetField((int)Player.MapID);
        int deployType = mapField.DeployType;
        if (deployType == (int)Logic.MAP_DEPLOY_TYPE.PvpAllianceFuben)
            return true;
		return false;
	}

	public void OnLoadMapOk()
	{
		// Only maps whose deploy type is PvpAllianceFuben react. With cached player data the
		// monster or box is respawned at once.
		if (IsInAllianceFuben())
		{
			if (null == mPlayerAllianceFubenArchive)//请求数据成功后会创建怪物和宝箱
				SendRqPlayerAllianceFubenData();
			else
				TriggerCreatObj();
		}
	}

	public void RqGetTopAward()
	{
		if (!IsCanGetAward(true))
			return;

		uint awardItemType = GameConfigField.GetValue(GameConfigKeys.AllianceFubenAwardItemType);
		uint awardItemNum = GameConfigField.GetValue(GameConfigKeys.AllianceFubenAwardItemNum);
		uint allianceAwardMoney = GameConfigField.GetValue(GameConfigKeys.AllianceFubenAwardMoneyNum);
		// Nothing is granted when the bag cannot hold the item.
		if (!ItemOperate.CanAddItem(awardItemType, awardItemNum))
		{
			CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.BagFull).mStrContent);
			return;
		}
		CostAndGetTipDataList getItems = new CostAndGetTipDataList();
		getItems.Clear();
		ItemOperate.AddNewItem(awardItemType, awardItemNum);
		getItems.AddItem((int)awardItemType, awardItemNum);
		AddAllianceMoney(allianceAwardMoney);
		// The claim is marked locally at once, so IsCanGetAward rejects a second claim before
		// fresh data arrives.
		mAwardPlayerInfo.m_byAwardFlag = 1;
		CommonTip.PushMsg(STRDIC_TYPE.PvpDefendAwardGetOk);
		SendGetTopAward();
		CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_AllianceFubenTop, getItems);
		PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sany_Reward;
		PlayNormalSound.sui_AudioSource.audio.Play();
		Singleton<ActivityUI_AwardsLogic>.Instance().CheckAllianceFubenAwardData();
	}

	public void RqGetBoxAward()
	{
        if (!ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_AllianceFuben))
        {
            CommonTip.PushMsg(STRDIC_TYPE.AllianceFubenNotOpen);
            return;
        }

		// Rejects the claim when the cached archive belongs to an alliance other than the player's
		// current one.
		if (Player.PlayerBase.muAllianceID != mPlayerAllianceFubenArchive.muAllianceID)
		{
			CommonTip.PushMsg(STRDIC_TYPE.AllianceFubenAllianceDataErr);
			return;
		}
		CostAndGetTipDataList getBoxItems = new CostAndGetTipDataList();
		getBoxItems.Clear();

		// Only the first award ID is used, and 0 means no pool award. Award type 0 grants
		// currency, 1 grants one equipment and 2 grants items, and equipment and items appear in
		// the tip only when adding them succeeded.
		uint monsterPoolIdx = mPlayerAllianceFubenArchive.mAwardIds[0];
		if (monsterPoolIdx > 0)
		{
			AwardInfoField awardInfoField = Table<AwardInfoField>.GetField((int)monsterPoolIdx);
			if (awardInfoField.miAwardType == 0)
			{
				Player.PlayerBase.AddCurrency((CurrencyType)awardInfoField.miType, (uint)awardInfoField.miNum);
				getBoxItems.AddMoney((CurrencyType)awardInfoField.miType, (uint)awardInfoField.miNum);
			}
			else if (awardInfoField.miAwardType == 1)
			{
				if (null != ItemOperate.AddNewEquip((uint)awardInfoField.miType))
					getBoxItems.AddEquip(awardInfoField.miType, 1);
			}
			else if (awardInfoField.miAwardType == 2)
			{
				if (ItemOperate.AddNewItem((uint)awardInfoField.miType, (uint)awardInfoField.miNum))
					getBoxItems.AddItem(awardInfoField.miType, (uint)awardInfoField.miNum);
			}
		}

		// The step's table row adds currency and alliance money on top of the pool award, with the
		// same negative-type or zero-amount skip.
		uint curStep = GetStep();
		AllianceFubenField field = Table<AllianceFubenField>.GetField((int)curStep);
		if (field.miBoxMoneyType >= 0 && field.miBoxMoneyNum > 0)
		{
			Player.PlayerBase.AddCurrency((CurrencyType)field.miBoxMoneyType, (uint)field.miBoxMoneyNum);
			getBoxItems.AddMoney((CurrencyType)field.miBoxMoneyType, (uint)field.miBoxMoneyNum);
		}
		if (field.miBoxAllianceMoney > 0)
		{
			AddAllianceMoney((uint)field.miBoxAllianceMoney);
		}
		SendRqBoxAward();
		CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_AllianceFubenBox, getBoxItems);
		// The box delete event carries the step from before the increment below.
		EventMgr.FireEvent(EventEnum.OnEndlessMarchBox_Del, GetStep());
		// Advances the player's step locally. The new step then decides between the end screen and
		// a request for the next step's data, whose reply spawns the next monster.
		mPlayerAllianceFubenArchive.mbyStep++;
		if (GetStep() >= GetMaxMonsterCount())
		{
			UIMgr.GetInstence().ShowUI(PathConfig.TimeStageEndUI);
		}
        else
        {
            SendRqPlayerAllianceFubenData();
        }
	}

	public void RqExitFuben()
	{
		SendExitFuben();
	}

	public bool IsRecvAllianceFubenData()
	{
		return !(null == mAllianceFubenArchvie);
	}

	/// <summary>
	/// These four getters read the alliance archive directly, so IsRecvAllianceFubenData must be
	/// true before they are called.
	/// </summary>
	public string GetCurTopPlayerName()
	{
		return mAllianceFubenArchvie.mstrCurPlayerName;
	}

	public uint GetCurTopPlayerScore()
	{
		return mAllianceFubenArchvie.muCurScore;
	}

	public string GetPreTopPlayerName()
	{
		return mAllianceFubenArchvie.mstrPrePlayerName;
	}

	public uint GetPreTopPlayerScore()
	{
		return mAllianceFubenArchvie.muPreScore;
	}

	public uint GetStep()
	{
		// The alliance archive takes priority when present. Otherwise the player archive's byte
		// step is used, so that archive must then be set.
		if (mAllianceFubenArchvie != null)
			return mAllianceFubenArchvie.muStep;
		else
			return mPlayerAllianceFubenArchive.mbyStep;
	}

	public int GetLiveMonsterCount()
	{
		return GetMaxMonsterCount() - GetDieMonsterCount();
	}

	public int GetDieMonsterCount()
	{
        // With no player data, no monsters count as dead.
        if (mPlayerAllianceFubenArchive == null)
            return 0;
		// Counts cleared monsters as the steps before the current one, plus the current one once
		// its HP is 0. For example, step 2 with HP 0 gives 3, and with 8 table rows
		// GetLiveMonsterCount then gives 5.
		if (mPlayerAllianceFubenArchive.muMonsterHp > 0)
			return (int)GetStep();
		else
			return (int)GetStep() + 1;
	}

	public int GetMaxMonsterCount()
	{
		// The number of rows in AllianceFubenField is the number of steps.
		return Table<AllianceFubenField>.GetCount();
	}

	public bool CheckCanEnter()
	{
        // The checks run in order and stop at the first failure. Missing alliance data fails
        // without a tip.
        if (!ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_AllianceFuben))
        {
            CommonTip.PushMsg(STRDIC_TYPE.AllianceFubenNotOpen);
            return false;
        }
		if (IsAllianceFubenToLow)
		{
			int limitNum = (int)GameConfigField.GetValue(GameConfigKeys.AllianceFubenOpenLv);
			CommonTip.PushMsg(STRDIC_TYPE.NeedAllianceLvToLow, limitNum);
			return false;
		}
		if (!IsRecvAllianceFubenData())
			return false;
		if (GetStep() >= GetMaxMonsterCount())
		{
			CommonTip.PushMsg(STRDIC_TYPE.AllianceFubenIsKillAllMonster);
			return false;
		}
		return true;
	}

	public void SetNextDeploy(int aiDeploy)
	{
		miNextDeployID = aiDeploy;
		// Listeners are notified on every call, even when the value is unchanged.
		EventMgr.FireEvent(EventEnum.OnEndlessMarchBox_NextDeployChg);
	}

	public int GetNextDeploy()
	{
        return miNextDeployID;
	}

	public uint GetMonsterMaxHpByMonsterPoolIdx(uint luMonsterId)
	{
		// Follows monster pool to map deploy to monster team and takes the first positive monster
		// ID in the team, looking up -1 if none is positive. It returns that monster's m_uSheild
		// value.
		MonsterPoolField nextMonsterPoolfield = Table<MonsterPoolField>.GetField(luMonsterId);
		MapDeployField mapDeployField = Table<MapDeployField>.GetField((int)nextMonsterPoolfield.miDeployID);
		MonsterTeamField monsterTeamField = Table<MonsterTeamField>.GetField(mapDeployField.MonsterTeamID);
		int monsterID = -1;
		foreach (int i in monsterTeamField.MonsterIDs)
		{
			if (i > 0)
			{
				monsterID = i;
				break;
			}
		}
		MonsterField monsterField = Table<MonsterField>.GetField(monsterID);
		return (uint)monsterField.m_uSheild;
	}

	public bool IsCanGetAward(bool abShowTip)
	{
		// Fails, in order, when no winner is recorded (ID 0), when the claim window has passed,
		// when the winner is another player, or when the flag shows the award was already claimed.
		// abShowTip decides whether the reason is shown.
		if (mAwardPlayerInfo.m_uPlayerID <= 0)
		{
			if (abShowTip)
				CommonTip.PushMsg(STRDIC_TYPE.NoAward);
			return false;
		}
		if (IsPreAwardOverTime())
		{
			if (abShowTip)
				CommonTip.PushMsg(STRDIC_TYPE.PvpDefendRankAwardOverTime);
			return false;
		}
		if (mAwardPlayerInfo.m_uPlayerID != Player.PlayerBase.muGUID)
		{
			if (abShowTip)
				CommonTip.PushMsg(STRDIC_TYPE.NoAward);
			return false;
		}
		if (mAwardPlayerInfo.m_byAwardFlag == 1)
		{
			if (abShowTip)
				CommonTip.PushMsg(STRDIC_TYPE.AllianceFubenAwardHasGet);
			return false;
		}
		return true;
	}

	public void SendRqAllianceFubenMgrInfoForAward()
	{
		CGAllianceFuben cgMessage = new CGAllianceFuben();
		cgMessage.RqType = 5;

		Player.SendMessage(cgMessage);
	}

	public void SendRqAllianceFubenMgrInfo()
	{
		CGAllianceFuben cgMessage = new CGAllianceFuben();
		cgMessage.RqType = 0;

		Player.SendMessage(cgMessage);
	}

	void SendRqPlayerAllianceFubenData()
	{
		CGAllianceFuben cgMessage = new CGAllianceFuben();
		cgMessage.RqType = 2;

		Player.SendMessage(cgMessage);
	}

	void SendExitFuben()
	{
		// Player data is dropped before sending, so OnLoadMapOk requests it again on the next
		// fuben map load.
		mPlayerAllianceFubenArchive = null;
		CGAllianceFuben cgMessage = new CGAllianceFuben();
		cgMessage.RqType = 3;

		Player.SendMessage(cgMessage);
	}

	void SendRqBoxAward()
	{
		CGAllianceFuben cgMessage = new CGAllianceFuben();
		cgMessage.RqType = 1;

		Player.SendMessage(cgMessage);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ALLIANCEFUBEN_BOX);
	}

	void SendGetTopAward()
	{
		CGAllianceFuben cgMessage = new CGAllianceFuben();
		cgMessage.RqType = 4;

		Player.SendMessage(cgMessage);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ACTIVITY_AWARD);//领取后再次获取数据
	}

	bool IsPreAwardOverTime()
	{
		uint curTime = Player.GetCurServerTime();
		// The award is still claimable when the server time equals m_uOverTime and expires only
		// once the time is past it.
		return curTime > mAwardPlayerInfo.m_uOverTime;
	}

	void TriggerCreatObj()
	{
		// Once every step is done, nothing is spawned and the end screen is shown instead.
		if (GetStep() >= GetMaxMonsterCount())
		{
			UIMgr.GetInstence().ShowUI(PathConfig.TimeStageEndUI);
			return;
		}
		if (mPlayerAllianceFubenArchive.muMonsterHp > 0)
		{
			// While HP remains, the monster is spawned from the cached pool ID.
			EventMgr.FireEvent(EventEnum.OnEndlessMarchMonster_Create, "AllianceFuben", (int)mPlayerAllianceFubenArchive.muMonsterPoolID, 0, 0);
		}
		else
		{
			// At HP 0 the step's box is spawned, using the box path and deploy ID from the step's
			// table row.
			AllianceFubenField field = Table<AllianceFubenField>.GetField((int)GetStep());
			EventMgr.FireEvent(EventEnum.OnEndlessMarchBox_Create, GetStep(), field.mstrBoxPath, field.miBoxDeployID);
		}
	}

	/// <summary>
	/// Holds the server's battle result. PopRecvBuffer reads the four fields in a fixed order that
	/// must match the message layout.
	/// </summary>
	public class BattleAward
	{
		public byte mbyWin;
		public uint muHp;
		public uint muAllianceMoney;
        public uint muCurMonsterHp;
		public BattleAward()
		{
		}

		/// <summary>
		/// Copies into the given object; OnRecvBattleAward uses this to keep its own instance.
		/// </summary>
		public void CopyTo(BattleAward aData)
		{
			aData.mbyWin = mbyWin;
			aData.muHp = muHp;
			aData.muAllianceMoney = muAllianceMoney;
			aData.muCurMonsterHp = muCurMonsterHp;
		}

		public void Clear()
		{
			mbyWin = 0;
			muHp = 0;
			muAllianceMoney = 0;
            muCurMonsterHp = 0;
		}

		public void PopRecvBuffer(Session s)
		{
			s.PopRecvBuffer(out mbyWin);
			s.PopRecvBuffer(out muHp);
			s.PopRecvBuffer(out muAllianceMoney);
            s.PopRecvBuffer(out muCurMonsterHp);
		}
	}
}
