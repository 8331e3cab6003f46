/*
 * Client-side ship production for a building: starting a build, timing it, gathering, speeding up,
 * cancelling with a refund, upgrading a ship's level and choosing the team ship. Most actions
 * change the local BuildingProduceArchive or ShipArchive first and then send a CGRqBuildingProduce
 * with a ctrl type and server time to Player.GameSession. Build timing lives in mShipData.mTime,
 * mBalanceTime and mFinishTime, all in server-time seconds. GatherShip calls BalanceShip before it
 * tests for completion. Upgrading has two steps: UpGradeShip checks requirements and asks
 * CurrencyExProxy to spend the cost, and OnUpgreade applies the new level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShipFactoryOperator : MonoBehaviour
{
	/// <summary>
	/// Starts a ship build on the building guid. It marks the produce archive as ShipMake, records
	/// the make type and start time, and sets mFinishTime. It then notifies the UI, the server, the
	/// task logic and BuildStateChange listeners. It returns silently if either archive is missing.
	/// </summary>
	public static void OnProduce(GUID guid, uint nType)
	{
		BuildingArchive bd = BuildInterface.GetBuildArchive(guid);
		if (null == bd) return;
		BuildingProduceArchive pd = ProduceInterface.GetProduceArchive(guid, true);
		if (null == pd) return;
		pd.SetCtrlType(BuildFunCtrlEnum.ShipMake);
		pd.mBuildGuid = (ulong)guid.Value;
		pd.mShipData.mMakeType = nType;
		uint time = Player.GetCurServerTime();
		pd.mShipData.mTime = time;
		// mBalanceTime starts equal to the start time, so the first BalanceShip measures elapsed
		// time from the start of the build.
		pd.mShipData.mBalanceTime = time;
		// This must run after the lines above, because CalFinishTime reads back the ctrl type,
		// mMakeType and mTime just written, and it returns 0 while the ctrl type is not ShipMake.
		UInt32 result = CalFinishTime(guid);
		pd.mFinishTime = result;
		HomeUIBase.Update(HomeUIType.ERROR);
		SendMsgMakeShip(guid, nType, time);

		// 任务――造船信号
		CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HOME_MAKE_SHIP);
		// 点击音效
		PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.smake_Ship;
		PlayNormalSound.sui_AudioSource.audio.Play();
        EventMgr.FireEvent(EventEnum.BuildStateChange);
	}

	/// <summary>
	/// The finish time is the start time plus the table build time, reduced by the building's gain
	/// percent and rounded up. Example: mMakeNeedTime 600 with gain 25 gives ceil(600 × 0.75) =
	/// 450, so the finish is mTime + 450. It returns 0 for a zero guid, missing archives, a build
	/// that is not a ship, or a make type of UInt32.MaxValue.
	/// </summary>
	protected static UInt32 CalFinishTime(GUID guid)
	{
		if (0 == guid.Value) return 0;
		BuildingArchive bd = BuildInterface.GetBuildArchive(guid);
		if (null == bd) return 0;
		BuildingProduceArchive pd = ProduceInterface.GetProduceArchive(guid, false);
		if (null == pd) return 0;
		if (pd.GetCtrlType() != BuildFunCtrlEnum.ShipMake) return 0;
		if (pd.mShipData.mMakeType == UInt32.MaxValue) return 0;

		UInt32 shipType = pd.mShipData.mMakeType;
		LeadShipField typeData = Table<LeadShipField>.GetField(shipType);
		Int16 gain = bd.m_nBuildProduceGain;
		float gru = ((100F - gain) / 100F);
		float fShouldSecond = typeData.mMakeNeedTime * 1.0F * gru;
		UInt32 actSec = (UInt32)Math.Ceiling(fShouldSecond);
		UInt32 result = pd.mShipData.mTime + actSec;
		return result;
	}

	/// <summary>
	/// The time left at the last balance is scaled back up by the old gain, the time elapsed since
	/// mBalanceTime is subtracted, and the rest is scaled down by the current gain. Example: finish
	/// − balance = 450 with old gain 25 gives ceil(450 × 100/75) = 600; after 100 s this is 500;
	/// with current gain 50 it becomes 250, so mFinishTime = nCurTime + 250. It returns false only
	/// when there is no ship build to balance.
	/// </summary>
	public static bool BalanceShip(GUID guid, Int16 aiOldProduceTimeGain, UInt32 nCurTime)
	{
		if (0 == guid.Value) return false;
		BuildingArchive bd = BuildInterface.GetBuildArchive(guid);
		if (null == bd) return false;
		BuildingProduceArchive pd = ProduceInterface.GetProduceArchive(guid, false);
		if (null == pd) return false;

		if (pd.GetCtrlType() != BuildFunCtrlEnum.ShipMake) return false;
		if (pd.mShipData.mMakeType == UInt32.MaxValue) return false;

		UInt32 shipType = pd.mShipData.mMakeType;
		LeadShipField typeData = Table<LeadShipField>.GetField(shipType);
		if (null == typeData) return false;

		// A balance point already past the finish leaves both times untouched but still counts as
		// success.
		if (pd.mShipData.mBalanceTime > pd.mFinishTime) return true;
		UInt32 RemainTime = pd.mFinishTime - pd.mShipData.mBalanceTime;

		Int32 PreRemainTime = (Int32)RemainTime;
		if (aiOldProduceTimeGain > 0)
			PreRemainTime = (Int32)Math.Ceiling(1F * RemainTime * (100F / (100 - aiOldProduceTimeGain)));

		Int32 PassTime = (Int32)(nCurTime - pd.mShipData.mBalanceTime);
		PreRemainTime -= PassTime;

		// The build has run out, so the times stay as they are and the caller compares nCurTime
		// with mFinishTime.
		if (PreRemainTime < 0)
			return true;

		UInt32 NewRemainTime = (UInt32)Math.Ceiling(1.0F * PreRemainTime * (100 - bd.m_nBuildProduceGain) / 100);

		pd.mFinishTime = (UInt32)(nCurTime + NewRemainTime);
		pd.mShipData.mBalanceTime = (UInt32)nCurTime;

		return true;
	}

	/// <summary>
	/// Returns the seconds from nCurTime to mFinishTime for a ship build, or 0 when the build is
	/// finished, absent or not ship-making.
	/// </summary>
	public static UInt64 GetGainRemainTime(GUID guid, UInt32 nCurTime)
	{
		if (0 == guid.Value) return 0;
		BuildingProduceArchive pd = ProduceInterface.GetProduceArchive(guid, false);
		if (null == pd) return 0;

		if (pd.GetCtrlType() != BuildFunCtrlEnum.ShipMake) return 0;

		if (pd.mFinishTime >= nCurTime) return pd.mFinishTime - nCurTime;


		return 0;

	}

	/// <summary>
	/// Rebalances with the building's current gain as the old gain. Only if nCurServerTime has then
	/// reached mFinishTime does it play the animation, tell the server, add the ship, clear the
	/// produce data and reset the ctrl type.
	/// </summary>
	public static void GatherShip(GUID guid, UInt32 nCurServerTime)
	{
		BuildingArchive bd = BuildInterface.GetBuildArchive(guid);
		if (null == bd) return;
		BuildingProduceArchive pd = ProduceInterface.GetProduceArchive(guid, false);
		if (null == pd) return;

		if (pd.GetCtrlType() != BuildFunCtrlEnum.ShipMake) return;

		if (!BalanceShip(guid, bd.m_nBuildProduceGain, nCurServerTime)) return;

		if (nCurServerTime >= pd.mFinishTime)
		{
			Home.mHomeScirpt.UpDateBuildAnim(null, (UInt64)guid.Value, 1);
			SendMsgGatherShip(guid, nCurServerTime);
			// AddNewShip reads mMakeType here, before pd.Clear() below wipes it.
			ShipOperate.AddNewShip(pd.mShipData.mMakeType);
			pd.Clear();
			pd.SetCtrlType(BuildFunCtrlEnum.UnKnow);
            // The gather sound plays only when the building's model is present in Home.BuildMap.
            if (Home.BuildMap.ContainsKey(bd.m_uBuildGUID))
            {
                AudioSource sp = Home.BuildMap[bd.m_uBuildGUID].GetComponent<BuildModelList>().audio;

                sp.clip = PlayNormalSound.sbuilding_GainShip;

                sp.Play();
            }

			// 任务――收取战舰信号
			CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HOME_GATHER_SHIP);
		}
	}

	private static void SendMsgGatherShip(GUID buildGUID, UInt32 nCurServerTime)
	{
		CGRqBuildingProduce data = new CGRqBuildingProduce();
		data.CtrlType = (Byte)BuildFunCtrlEnum.GatherShip;
		data.GUID = (ulong)buildGUID.Value;
		data.ServerTime = nCurServerTime;
		Player.SendMessage(data, Player.GameSession);
	}

	public static void SendMsgMakeShip(GUID buildGUID, UInt32 nMakeType, UInt32 nCurServerTime)
	{
		CGRqBuildingProduce data = new CGRqBuildingProduce();
		data.CtrlType = (Byte)BuildFunCtrlEnum.ShipMake;
		data.GUID = (ulong)buildGUID.Value;
		data.ServerTime = nCurServerTime;
		data.ShipMake.mType = nMakeType;
		Player.SendMessage(data, Player.GameSession);

	}

	/// <summary>
	/// Returns false when there is no ship build, or when uTime equals mFinishTime (the unsigned
	/// difference is then 0). Otherwise it finishes the build at once through OnSpeedUpMakeOk and
	/// returns true.
	/// </summary>
	public static bool SpeepUpMake(GUID guid, UInt32 uTime)
	{
		BuildingProduceArchive pd = ProduceInterface.GetProduceArchive(guid, false);
		if (null == pd) return false;

		if (pd.GetCtrlType() != BuildFunCtrlEnum.ShipMake) return false;

		UInt32 uRemainTime = pd.mFinishTime - uTime;
		if (uRemainTime <= 0)
		{
			return false;
		}


		OnSpeedUpMakeOk(guid, uTime);
		return true;
	}

	/// <summary>
	/// Finishes the current build at once. mShipData.mMakeType is read before pd.Clear() wipes
	/// the produce data, and that type is passed to AddNewShip.
	/// </summary>
	public static void OnSpeedUpMakeOk(GUID guid, UInt32 uTime)
	{
		BuildingProduceArchive pd = ProduceInterface.GetProduceArchive(guid, false);
		if (null == pd) return;

		if (pd.GetCtrlType() != BuildFunCtrlEnum.ShipMake) return;
		HomeUIBase.Update(HomeUIType.ERROR);

		Home.mHomeScirpt.UpDateBuildAnim(null, (UInt64)guid.Value, 1);

		UInt32 makeType = pd.mShipData.mMakeType;
		pd.Clear();

		SendSpeedUpMake(guid, uTime);

		ShipOperate.AddNewShip(makeType);

		// 任务――急速制造电子战舰信号
		CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HOME_SPEEDUP_SHIP);
	}

	private static void SendSpeedUpMake(GUID buildGUID, UInt32 uTime)
	{
		CGRqBuildingProduce data = new CGRqBuildingProduce();
		data.CtrlType = (Byte)BuildFunCtrlEnum.SpeedUpShipMake;
		data.ServerTime = uTime;
		data.GUID = (ulong)buildGUID.Value;
		Player.SendMessage(data, Player.GameSession);

		// 点击音效
		PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.smakeship_Speed;
		PlayNormalSound.sui_AudioSource.audio.Play();
	}

	/// <summary>
	/// Checks the upgrade requirements and, if they are met, asks CurrencyExProxy to spend the
	/// current level's mUpgradeNeedMoney; entries with a count of 0 or less are left out. The ship
	/// itself is not changed here.
	/// </summary>
	public static void UpGradeShip(GUID buildGUID,GUID shipGUID)
	{
		ShipArchive arShip = ShipInterface.GetShipArchive(shipGUID);
		if (arShip == null)
			return;
		LeadShipField tabShipType = Table<LeadShipField>.GetField(arShip.muShipType);
		if (tabShipType == null)
			return;
		// The last two decimal digits of the ship type are its level, so type 10307 is level 7.
		UInt32 nLevel = arShip.muShipType % 100;
		int nMaxLevel = tabShipType.mMaxLv;
		if (nLevel >= nMaxLevel)
			return;

		// Stage-level rows need up to five items. Slots with ID −1 or a count of 0 or less are
		// skipped, and any shortage shows the ItemLack tip and stops.
		if (tabShipType.mIsStageLv == 1)
		{
			for (int i = 0; i < 5; i++)
			{
				if (tabShipType.mStageLvItemID[i] == -1 || tabShipType.mStageLvItemCount[i] <= 0)
					continue;
				int cnt = ItemOperate.GetItemNumByItemId((uint)tabShipType.mStageLvItemID[i]);
				if (tabShipType.mStageLvItemCount[i] > cnt)
				{
					string strTip = Table<StrDicField>.GetField((int)STRDIC_TYPE.ItemLack).mStrContent;
					CommonTip.PushMsg(strTip);
					return;
				}
			}
		}
		else
		{
			// Other rows need a building of type 1 at mUpgradeBuildLv or above; if there is none,
			// it returns without a tip.
			int iHighestLevelOfTemple = HomeData.GetBuildHighestLvByType(1);
			if (tabShipType.mUpgradeBuildLv > iHighestLevelOfTemple)
				return;
		}

		ShipUpgradeCurrencyCmd cmd = new ShipUpgradeCurrencyCmd();
		cmd.mShipGUID = shipGUID;
		cmd.mBuildGUID = buildGUID;
		foreach (OperNeedRes need in tabShipType.mUpgradeNeedMoney)
		{
			if (need.mCount <= 0) continue;
			cmd.AddCost((CurrencyType)need.mType, need.mCount);
		}
		CurrencyExProxy.UseCurrency(cmd);

	}

	/// <summary>
	/// Applies an upgrade locally: it repeats the checks of UpGradeShip without tips, consumes
	/// stage items, moves the ship to the next level's row, rerolls its bonus stats, refreshes the
	/// factory UI and sends the upgrade message.
	/// </summary>
	public static void OnUpgreade(GUID buildGUID, GUID shipGUID)
	{
		ShipArchive arShip = ShipInterface.GetShipArchive(shipGUID);
		if (arShip == null)
			return;
		LeadShipField tabShipType = Table<LeadShipField>.GetField(arShip.muShipType);
		if (tabShipType == null)
			return;
		UInt32 nLevel = arShip.muShipType % 100;
		int nMaxLevel = tabShipType.mMaxLv;
		if (nLevel >= nMaxLevel)
			return;

		bool bOpenStageLevel = false;
		if (tabShipType.mIsStageLv == 1)
		{
			bOpenStageLevel = true;
			for (int i = 0; i < 5; i++)
			{
				if (tabShipType.mStageLvItemID[i] == -1 || tabShipType.mStageLvItemCount[i] <= 0)
					continue;
				int cnt = ItemOperate.GetItemNumByItemId((uint)tabShipType.mStageLvItemID[i]);
				if (tabShipType.mStageLvItemCount[i] > cnt)
				{
					return;
				}
			}
			// Items are removed only after the loop above found every count sufficient, so a
			// shortage removes nothing.
			for (int i = 0; i < 5; i++)
			{
				if (tabShipType.mStageLvItemID[i] == -1 || tabShipType.mStageLvItemCount[i] <= 0)
					continue;
				ItemOperate.ModifyItemNum((UInt32)tabShipType.mStageLvItemID[i], (UInt32)tabShipType.mStageLvItemCount[i], false);
			}
		}

		nLevel++;
		// Keeps the family and replaces the level, so 10307 becomes 10300 + 8 = 10308.
		UInt32 shiptype = arShip.muShipType / 100 * 100 + nLevel;
		tabShipType = Table<LeadShipField>.GetField(shiptype);
		if (tabShipType == null)
			return;

		int prevshiptype = (int)arShip.muShipType;
		arShip.muShipType = shiptype;

		// This server time seeds the random stat rolls below and is also sent as the time of the
		// upgrade message.
		UInt32 seedTime = Player.GetCurServerTime();
		GenRand rd = new GenRand();
		rd.SRand(seedTime);
		arShip.muShoot = (UInt32)rd.GetRand(0, tabShipType.mFloatHit);
		arShip.muMiss = (UInt32)rd.GetRand(0, tabShipType.mFloatMiss);
		arShip.muAttack = (UInt32)rd.GetRand(0, tabShipType.mFloatAttack);
		arShip.muDefence = (UInt32)rd.GetRand(0, tabShipType.mFloatDefence);
		arShip.muShield = (UInt32)rd.GetRand(0, tabShipType.mFloatHp);
		arShip.muSpeed = (UInt32)rd.GetRand(0, tabShipType.mFloatSpeed);

        HomeUIBase.Update(HomeUIType.ERROR);
        UIMgr.GetInstence().ShowUI(PathConfig.SuccesUI);
		// 升级音效
		PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.smagic_Levelup;
		PlayNormalSound.sui_AudioSource.audio.Play();

        ShipFactoryMain main = UIMgr.GetInstence().GetUIObject(PathConfig.ShipFactoryUI).GetComponent<ShipFactoryMain>();
        main.Show();
        main.UpdateShip(arShip.muShipType, bOpenStageLevel);
		SendMsgUpGradeShip(buildGUID, shipGUID, seedTime);

		if (bOpenStageLevel)
		{
			// prevshiptype / 100 is integer division and gives the ship family, such as 103 for
			// 10307; the level values come from the new row.
			Player.PlayerEvent(PLAYER_EVENT.EVENT_SHIP_STAGELV, Mathf.FloorToInt(prevshiptype / 100), tabShipType.mCurStageLv, 1);
		}
		else
		{
			Player.PlayerEvent(PLAYER_EVENT.EVENT_SHIP_LEVELUP, Mathf.FloorToInt(prevshiptype / 100), tabShipType.mShipLevel, 1);
		}

		// 任务――升级战舰信号
		CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HOME_UPGRADE_SHIP);

       // 新手指南
        GuidanceManager.TouchGuidanceOnShipLv(tabShipType.ID);
        //通知任务刷新
        EventMgr.FireEvent(EventEnum.OnMainShipLevelUp);
        if (GameState.Current.GetName() == "Navigate")
        {
            EventMgr.FireEvent(EventEnum.MainShipChange);
        }
	}

	private static void SendMsgUpGradeShip(GUID buildGUID, GUID shipGUID, UInt32 nCurTime)
	{
		CGRqBuildingProduce data = new CGRqBuildingProduce();
		data.CtrlType = (Byte)BuildFunCtrlEnum.ShipUpgrade;
		data.GUID = (ulong)buildGUID.Value;
		data.ServerTime = nCurTime;
		data.ShipUpgrade.mUpgradeGUID = shipGUID.Value;
		Player.SendMessage(data, Player.GameSession);
	}

	/// <summary>
	/// Sends the change message only after the ship is found among Player.Ships and set as the team
	/// ship.
	/// </summary>
	public static void ChangeShip(GUID buildGUID, GUID shipGUID)
	{
		if (false == ChangeShip(shipGUID))
			return;

		SendMsgChangeShip(buildGUID, shipGUID);
	}

	private static void SendMsgChangeShip(GUID buildGUID, GUID shipGUID)
	{
		CGRqBuildingProduce data = new CGRqBuildingProduce();
		data.CtrlType = (Byte)BuildFunCtrlEnum.ShipChange;
		data.GUID = (ulong)buildGUID.Value;
		data.ServerTime = Player.GetCurServerTime();
		data.ShipChange.mChangeGUID = shipGUID.Value;
		Player.SendMessage(data, Player.GameSession);
	}

	/// <summary>
	/// Cancels a ship build with a full refund of the make cost, whatever time has passed, then
	/// clears the archive and tells the server.
	/// </summary>
	public static void CancelMake(GUID guid)
	{
		BuildingProduceArchive ar = ProduceInterface.GetProduceArchive(guid, false);
		if (null == ar) return;

		if (ar.GetCtrlType() != BuildFunCtrlEnum.ShipMake) return;

		Dictionary<uint, uint> currency = new Dictionary<uint, uint>();
		LeadShipField FieldShipMake = Table<LeadShipField>.GetField(ar.mShipData.mMakeType);
		// Costs of the same currency type are summed, so entries (type 1, 100) and (type 1, 50)
		// refund 150.
		foreach (OperNeedRes res in FieldShipMake.mMakeNeedMoney)
		{
			if (res.mCount <= 0) continue;
			if (currency.ContainsKey(res.mType))
			{
				currency[res.mType] += res.mCount;
			}
			else
			{
				currency.Add(res.mType, res.mCount);
			}
		}

		CostAndGetTipDataList data = new CostAndGetTipDataList();
		data.Clear();
		foreach (KeyValuePair<uint, uint> item in currency)
		{
			uint count = item.Value;
			Player.PlayerBase.AddCurrency((CurrencyType)item.Key, count);
			data.AddMoney((CurrencyType)item.Key, count);
		}
		CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_CannelShipMake, data);

		HomeUIBase.Update(HomeUIType.ERROR);
		ar.Clear();
		SendMsgCancelShipMake(guid);
	}

	private static void SendMsgCancelShipMake(GUID buildGUID)
	{
		CGRqBuildingProduce data = new CGRqBuildingProduce();
		data.CtrlType = (Byte)BuildFunCtrlEnum.CancelShipMake;
		data.GUID = (ulong)buildGUID.Value;
		data.ServerTime = Player.GetCurServerTime();
		Player.SendMessage(data, Player.GameSession);
	}

	/// <summary>
	/// Searches Player.Ships by GUID, so only a ship the player owns becomes the team ship.
	/// </summary>
	static private bool ChangeShip(GUID shipGUID)
	{
		bool bFind = false;
		foreach (ShipArchive arShip in Player.Ships)
		{
			if (shipGUID == arShip.muShipGUID)
			{
				bFind = true;
				break;
			}
		}
		if (false == bFind)
			return false;

		PlayerBaseInfoInterface.SetTeamShip(shipGUID);

		return true;
	}
}
