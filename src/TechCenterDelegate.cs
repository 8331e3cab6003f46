/*
 * Runs the client side of the tech center: opening and levelling technologies, multi-level quick
 * upgrades, cancelling, confirming and speeding up running research, and the tech-center blink
 * hint. Each paid action takes two steps. A Deal method checks that the building is idle and that
 * items suffice, then packs the cost, a callback and its arguments into a CommonCurrencyCmd for
 * CurrencyExProxy.UseCurrency. The matching callback updates the local archives and sends the
 * server message. Running research is kept in the building's produce archive, where mFinishTime is
 * a duration counted from the mulSecond stamp, so every write of mFinishTime is followed by
 * InitTechCenterTime. Level rows are keyed as tech ID times 100 plus level, and CheckTechAutolvUp
 * moves a tech past rows marked for automatic levelling.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class TechCenterDelegate
{
    /// <summary>
    /// Building GUID, building level and tech ID stored by SetData and returned by ReadData;
    /// nothing else in this class reads them.
    /// </summary>
    static ulong mBuildGuid;
    static int mBuildLv;
    static int mTechID;

	/// <summary>
	/// Server time at which the current research duration in mFinishTime started counting.
	/// GetTechCenterProduceRemainTime subtracts the time elapsed since this stamp.
	/// </summary>
	private static ulong mulSecond = 0;    
	
	/// <summary>
	/// 打开科技建造界面临时记录下来的信息
	/// </summary>
	public static void SetData(ulong buildguid,int buildlv,int techid)
	{
		mBuildGuid = buildguid;
		mBuildLv = buildlv;
		mTechID = techid;
	}
	
	/// <summary>
	/// Returns the three values last stored by SetData; they stay zero until SetData has run.
	/// </summary>
	public static void ReadData(out ulong buildguid,out int buildlv, out int techid)
	{
		buildguid = mBuildGuid;
		buildlv = mBuildLv;
		techid = mTechID;
	}
	
    /// <summary>
    /// Stamps the research start time before the blink check, so remaining-time queries made after
    /// login measure from when the player data arrived.
    /// </summary>
    public static void OnRecvPlayerData()
    {
        InitTechCenterTime();
        
        CheckBlinkToggle();
    }

    /// <summary>
    /// Pushes the "tech can level up" tip only for a commander-center building that has gone past
    /// level 1, then rechecks the blink hint.
    /// </summary>
    public static void OnBuildChg_CheckLvUp(int buildtype, int lv)
    {
        //  如果时初始化建造或者不是指挥中心，不处理
        if (lv == 1)
        {
            return;
        }

        if (buildtype != (int)BuildType.Commond)
        {
            return;;
        }

        CommonTip.PushMsg(STRDIC_TYPE.TECH_TIP_CAN_LVUP);

        CheckBlinkToggle();
    }    

    /// <summary>
    /// Rechecks the blink hint only when the received item is material 1 or 2, with a positive
    /// amount, of a shown tech that needs research time. The loop stops at the first match.
    /// </summary>
    public static void OnRecvItem(uint itemid)
    {
        bool blink = false;
        foreach (var tab in Table<TechOpenUpField>.GetElemAt())
        {
            if (!tab.mbShow)
            {
                continue;
            }

            // 不需要建造时间的就是各种默认有的科技
            if (tab.NeedTime <= 0)
            {
                continue;
            }
            if (tab.ItemType1 == itemid && tab.ItemNum1 > 0)
            {
                blink = true;
                break;
            }
            if (tab.ItemType2 == itemid && tab.ItemNum2 > 0)
            {
                blink = true;
                break;
            }
        }

        if (blink)
        {
            CheckBlinkToggle();
        }
    }

    /// <summary>
    /// Only turns the tech-center blink on; it never clears it. Turning it off has to happen
    /// elsewhere.
    /// </summary>
    public static void CheckBlinkToggle()
    {
        if (GetCanUpTechCount() > 0)
        {
            BlinkTipCollect.ToggleTechCenter = true;
        }
    }

    /// <summary>
    /// Counts shown techs that need research time (NeedTime &gt; 0) and that IsCanLvUpOrOpen
    /// accepts right now. It checks level, building and item conditions, but not currency.
    /// </summary>
    public static int GetCanUpTechCount()
    {
        List<TechOpenUpField> lst = new List<TechOpenUpField>();
        foreach (var tab in Table<TechOpenUpField>.GetElemAt())
        {
            if (!tab.mbShow)
            {
                continue;
            }
            if (tab.NeedTime <= 0)
            {
                continue;
            }

            lst.Add(tab);
        }

        int count = 0;
        for (int i = 0; i < lst.Count; i++ )
        {
            if (IsCanLvUpOrOpen(lst[i]))
            {
                ++count;
            }
        }

        return count;
    }

    /// <summary>
    /// Handles a building change. It first runs the level-up tip check, then auto-opens every tech
    /// that has no archive yet and a negative NeedTime once its building requirements are met.
    /// After that it reapplies automatic levelling for the commander center, checks engine-tech
    /// openings and fires OnBuildChang.
    /// </summary>
    public static void OnBuildChg_CheckTech(int buildtype, int lv)
    {
        OnBuildChg_CheckLvUp(buildtype, lv);

        // Caches the highest level of each building type during this call, so each type is looked
        // up only once. The commander center is entered up front because every row needs it.
        Dictionary<int, int> dicbuildlv = new Dictionary<int, int>();
        int highestIndxLv = HomeData.GetBuildHighestLvByType((int)BuildType.Commond);

        dicbuildlv.Add((int)BuildType.Commond, highestIndxLv);

        //  检测所有可开启的科技，如果满足开启条件自动开启
        foreach (var tab in Table<TechOpenUpField>.GetElemAt())
        {
            int techid = tab.TechID;
            TechnologyArchive arch = HomeData.GetTechnologyArchive(techid);
            // Only techs not yet owned whose NeedTime is negative open for free. A tech that needs
            // research time (NeedTime of zero or more) goes through DealTechOpen instead.
            if (arch != null || tab.NeedTime >= 0)
            {
                continue;
            }

            // 指挥中心不满足条件
            if (highestIndxLv < tab.BuildLv)
            {
                continue;
            }
            // 配套科技不满足条件
            if (tab.BuildTypeEx >= 0)
            {
                int exbuildlv = 0;
                if (!dicbuildlv.ContainsKey(tab.BuildTypeEx))
                {
                    exbuildlv = HomeData.GetBuildHighestLvByType((int)tab.BuildTypeEx);
                    dicbuildlv.Add(tab.BuildTypeEx, exbuildlv);
                }

                exbuildlv = dicbuildlv[tab.BuildTypeEx];
                if (exbuildlv < tab.BuildLvEx)
                {
                    continue;
                }
            }

            // 检测自动到1是否能自动升级
            TechnologyArchive archive = HomeData.GetTechnologyArchive(techid, true);
            archive.muTechnologyLevel = (uint)CheckTechAutolvUp(highestIndxLv, techid, 1);
            Player.PlayerEvent(PLAYER_EVENT.EVENT_TECH_LVUP, techid, (int)archive.muTechnologyLevel, 1);
            OnTecChange(techid, 1);
        }

        // Runs after the auto-open loop, so techs that were just opened also get the automatic
        // levelling for the new commander level.
        CheckAutoOnBuildLvChg(buildtype, lv);

        //  检测是否开启新的行星引擎科技
        MagicAddLogic.CheckMagicAddTechOpen_Build();

        EventMgr.FireEvent(EventEnum.OnBuildChang);
    }

    /// <summary>
    /// 快速升级科技
    /// </summary>
    public static void DealTechQuickUp(ulong ulBuildGuid, int iTechID, int iNum)
    {
        // 检测建筑是否繁忙
		if (HomeData.IsBuildBusy(ulBuildGuid, Player.GetCurServerTime()) == true)
		{
			CommonTip.PushMsg(STRDIC_TYPE.TechCenterBusy);
			return;
		}

        // The cost covers the first iNum rows from GetTechCanLevelUpTabs, leaving out auto-level
        // rows. The same call is made again in the callback, so both see the same rows only if
        // inventory and levels have not changed in between.
        ComplexItemListStruct costInfo = GetTechQuickLevelUpCost(iTechID, iNum);

        //使用货币的逻辑处理
        CommonCurrencyCmd acmd = new CommonCurrencyCmd();
        acmd.SetType(CurrencyLogicType.CULOGIC_TECH_QUCKUP);
        // The callback reads these arguments back by index 0, 1, 2, so their order here must match
        // GetArg in DealTechQuickUpCallBack.
        acmd.SetArgs(DealTechQuickUpCallBack, ulBuildGuid, iTechID, iNum);

        List<ComplexItemListStruct.ComplexItem> lstItem = costInfo.GetList();
        foreach (ComplexItemListStruct.ComplexItem item in lstItem)
        {
            // If any item in the cost is short, the method returns before UseCurrency. Items never
            // go into the currency command; only money entries are added as costs.
            if (item.meType == ComplexItemListStruct.ComplexType.eItem && item.miValue > 0 && item.miType > 0
                && ItemOperate.GetItemNumByItemId((uint)item.miType) < item.miValue)
            {
                return;
            }
            if (item.meType == ComplexItemListStruct.ComplexType.eMoney && item.miValue > 0)
            {
                acmd.AddCost((CurrencyType)item.miType, (uint)item.miValue);
            }
        }

        CurrencyExProxy.UseCurrency(acmd);
    }

    /// <summary>
    /// 科技 快速升级的 需要 道具的 处理
    /// </summary>
    public static void DealTechQuickUpCallBack(CommonCurrencyCmd aCmd)
    {
        // Arguments come back in the order SetArgs stored them in DealTechQuickUp: building GUID,
        // tech ID, number of levels.
        ulong ulBuildGuid = aCmd.GetArg<ulong>(0);
        int iTechID = aCmd.GetArg<int>(1);
        int iNum = aCmd.GetArg<int>(2);

        ComplexItemListStruct costInfo = GetTechQuickLevelUpCost(iTechID, iNum);

        List<ComplexItemListStruct.ComplexItem> lstItem = costInfo.GetList();
        foreach (ComplexItemListStruct.ComplexItem item in lstItem)
        {
            if (item.meType == ComplexItemListStruct.ComplexType.eItem && item.miValue > 0 && item.miType > 0)
            {
                // Each required item's count is passed to ItemOperate.ModifyItemNum; money was
                // already handled by the currency command.
                ItemOperate.ModifyItemNum((uint)item.miType, (uint)item.miValue);
            }
        }

        TechnologyArchive archive = HomeData.GetTechnologyArchive(iTechID);
        int indxBuild = HomeData.GetBuildHighestLvByType((int)BuildType.Commond);

        // 科技快速升级
        archive.muTechnologyLevel = (uint)CheckTechAutolvUp(indxBuild, iTechID, (int)archive.muTechnologyLevel + iNum);
        Player.PlayerEvent(PLAYER_EVENT.EVENT_TECH_LVUP, iTechID, (int)archive.muTechnologyLevel, 1);
        // The troop row is looked up as the tech's TroopsID times 100 plus the new level; a
        // missing row is only logged.
        ChildShipField childShip = GetTroopsByTech((int)archive.muTechnologyId, (int)archive.muTechnologyLevel);

        if (childShip == null)
        {
            Debug.LogError("TechAndProduceDelegate.DealTechQuickUpCallBack ChildShipField not found iTechID = " + (int)archive.muTechnologyId + " lv = " + (int)archive.muTechnologyLevel);
        }

        // The tip is shown only when the troop row for the new level exists.
        if (childShip != null)
        {
            CommonTip.PushMsg(STRDIC_TYPE.TECH_TIP_LVUPOK, childShip.mName, archive.muTechnologyLevel);
        }
        
        //刷新界面
        EventMgr.FireEvent(EventEnum.OnTechChg);
        
        // 发送服务器升级到指定等级
        SendTechQuickUpMsg(ulBuildGuid, iTechID, iNum);

        PlatformUtil.TrackEventWithLabel("TechQuickLvup", "LvUP");
    }

    /// <summary>
    /// Opening a tech charges up to three currencies from its open row. Items are not checked here:
    /// they are taken in DealTechOpenCallBack, and cancelling gives them back.
    /// </summary>
    public static void DealTechOpen(ulong ulBuildGuid, int iTechID)
    {
        // 检测建筑是否繁忙
		if (HomeData.IsBuildBusy(ulBuildGuid, Player.GetCurServerTime()) == true)
		{
			CommonTip.PushMsg(STRDIC_TYPE.TechCenterBusy);
			return;
		}
        
        TechOpenUpField tabField = Table<TechOpenUpField>.GetField(iTechID);

        //使用货币的逻辑处理
        CommonCurrencyCmd acmd = new CommonCurrencyCmd();
        acmd.SetType(CurrencyLogicType.CULOGIC_TECHOPEN);
        acmd.SetArgs(DealTechOpenCallBack, ulBuildGuid, iTechID);
        if (tabField.Money1 > 0) acmd.AddCost(CurrencyType.MONEY, (uint)tabField.Money1);
        if (tabField.Money2 > 0) acmd.AddCost(CurrencyType.ORE, (uint)tabField.Money2);
        if (tabField.Money3 > 0) acmd.AddCost(CurrencyType.SENIORORE, (uint)tabField.Money3);
        
        CurrencyExProxy.UseCurrency(acmd);
    }

    public static void DealTechOpenCallBack(CommonCurrencyCmd aCmd)
    {
        ulong ulBuildGuid = aCmd.GetArg<ulong>(0);
        int iTechID = aCmd.GetArg<int>(1);
         
        // 只有中心指挥部才能这个科技研发
        BuildingProduceArchive buildProduce = HomeData.GetBuildProduce(ulBuildGuid, true);

        buildProduce.SetCtrlType(BuildFunCtrlEnum.TechOpen);
        buildProduce.mCommonData.mDataType = (uint)iTechID;
        buildProduce.mCommonData.mData = 1;

        // 读取表格中升级的时间
        TechOpenUpField tabField = Table<TechOpenUpField>.GetField(iTechID);

        BuildingArchive arch = HomeData.GetBuildByGUID(ulBuildGuid);
        // Research time is NeedTime reduced by the building's produce gain percent and rounded up.
        // For example, NeedTime 600 with gain 20 gives ceil(600 * 80 / 100) = 480 seconds.
        buildProduce.mFinishTime = (uint)(Mathf.CeilToInt(tabField.NeedTime * (100 - arch.m_nBuildProduceGain) / 100.0f));

        // The send time is taken before InitTechCenterTime resets the local stamp.
        uint uTime = Player.GetCurServerTime();

        // Restarts the elapsed-time stamp so the new mFinishTime counts from now.
        InitTechCenterTime();
        if (tabField.ItemType1 > 0 && tabField.ItemNum1 > 0)
        {
            ItemOperate.ModifyItemNum((uint)tabField.ItemType1, (uint)tabField.ItemNum1);
        }
        if (tabField.ItemType2 > 0 && tabField.ItemNum2 > 0)
        {
            ItemOperate.ModifyItemNum((uint)tabField.ItemType2, (uint)tabField.ItemNum2);
        }
        SendTechOpenMsg(ulBuildGuid, iTechID, uTime);

        // The building's working effect is updated only when the Home scene is active;
        // BuildStateChange is fired either way.
        if (GameState.Current.GetName() == "Home")
        {
            Home.mHomeScirpt.UpDateBuileEffect(ulBuildGuid, Home.BuildEff.WORKING);
        }
        EventMgr.FireEvent(EventEnum.BuildStateChange);
        // 播放音效
        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.stech_Levelup;
        PlayNormalSound.sui_AudioSource.audio.Play();
        EventMgr.FireEvent(EventEnum.OnTechChg);
    }

    /// <summary>
    /// Levelling up reads the row for the tech's current level, so row techID*100+level holds the
    /// cost and time of the step to the next level. Only the item is checked here; currencies are
    /// checked by the currency command.
    /// </summary>
    public static void DealTechLvUp(ulong ulBuildGuid, int iTechID)
    {
		// 检测建筑是否繁忙
        if (HomeData.IsBuildBusy(ulBuildGuid, Player.GetCurServerTime()) == true)
		{
			CommonTip.PushMsg(STRDIC_TYPE.TechCenterBusy);
			return;
		}
        TechnologyArchive Tech = HomeData.GetTechnologyArchive(iTechID);

		if (Tech == null)
		{
			Debug.LogError("TechAndProduceDelegate.DealTechLvUp iTechID not found iTechID = " + iTechID + " TechCurRecvCount = " + Player.Technologys.Count);
			return;
		}

        // 读取表格中升级的时间
		TechLevelUpField tabField = Table<TechLevelUpField>.GetField(iTechID*100+(int)Tech.muTechnologyLevel);
		// 先判断道具是否足够
		if (tabField.miNeedItemID > 0 && tabField.miNeedItemCount > 0)
		{
			int itemCount = ItemOperate.GetItemNumByItemId((uint)tabField.miNeedItemID);
			if (tabField.miNeedItemCount > itemCount)
			{
				return;
			}
		}
        //使用货币的逻辑处理

        CommonCurrencyCmd acmd = new CommonCurrencyCmd();
        acmd.SetType(CurrencyLogicType.CULOGIC_TECHLVUP);
        acmd.SetArgs(DealTechLvUpCallback, ulBuildGuid, iTechID);
        if (tabField.Money1 > 0) acmd.AddCost(CurrencyType.MONEY, (uint)tabField.Money1);
        if (tabField.Money2 > 0) acmd.AddCost(CurrencyType.ORE, (uint)tabField.Money2);
        if (tabField.Money3 > 0) acmd.AddCost(CurrencyType.SENIORORE, (uint)tabField.Money3);

        CurrencyExProxy.UseCurrency(acmd);
    }

    public static void DealTechLvUpCallback(CommonCurrencyCmd aCmd)
    {
        ulong ulBuildGuid = aCmd.GetArg<ulong>(0);
        int iTechID = aCmd.GetArg<int>(1);

        BuildingProduceArchive buildProduce = HomeData.GetBuildProduce(ulBuildGuid, true);

        buildProduce.SetCtrlType(BuildFunCtrlEnum.TechLvUp);

        TechnologyArchive Tech = HomeData.GetTechnologyArchive(iTechID);

        if (Tech == null)
        {
            Debug.LogError("TechAndProduceDelegate.DealTechLvUp iTechID not found iTechID = " + iTechID + " TechCurRecvCount = " + Player.Technologys.Count);
            return;
        }

        // 设置升级科技的ID 和 等级
        buildProduce.mCommonData.mDataType = (uint)iTechID;
        // mData holds the target level, one above the current level. The archive's level changes
        // only when TechCenterProduceComplete runs, so cancelling can still find the paid row from
        // the unchanged level.
        buildProduce.mCommonData.mData = Tech.muTechnologyLevel + 1;
        // 读取表格中升级的时间
        TechLevelUpField tabField = Table<TechLevelUpField>.GetField(iTechID * 100 + (int)Tech.muTechnologyLevel);
        buildProduce.mFinishTime = (uint)tabField.NeedTime;

        if (tabField.miNeedItemID > 0 && tabField.miNeedItemCount > 0)
        {
            ItemOperate.ModifyItemNum((uint)tabField.miNeedItemID, (uint)tabField.miNeedItemCount);
        }

        BuildingArchive arch = HomeData.GetBuildByGUID(ulBuildGuid);
        // This assignment replaces the raw NeedTime written above with the time reduced by the
        // building's gain, the same rounded-up formula used for opening.
        buildProduce.mFinishTime = (uint)(Mathf.CeilToInt(tabField.NeedTime * (100 - arch.m_nBuildProduceGain) / 100.0f));

        uint uTime = Player.GetCurServerTime();

        InitTechCenterTime();
        SendTechLvUpMsg(ulBuildGuid, iTechID, uTime);

        if (GameState.Current.GetName() == "Home")
        {
            Home.mHomeScirpt.UpDateBuileEffect(ulBuildGuid, Home.BuildEff.WORKING);
        }
        // 播放音效
        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.stech_Levelup;
        PlayNormalSound.sui_AudioSource.audio.Play();
        //如果正在升级，刷新之
        EventMgr.FireEvent(EventEnum.OnTechChg);
        
    }

	/// <summary>
	/// Completion is applied locally first. The confirm message goes out only if
	/// TechCenterProduceComplete succeeds, that is, the building had a valid level-up or open
	/// running.
	/// </summary>
	public static void DealTechCenterConfirm(ulong ulBuildGuid)
    {
		if (TechCenterProduceComplete(ulBuildGuid) == false)
		{
			return;
		}
		// 发送消息给服务器 完成立即升级
		SendTechCenterConfirmMsg(ulBuildGuid);
    }

    /// <summary>
    /// Works the same way as confirm but sends the given time with the speed-up message. The return
    /// value tells the caller whether anything was completed.
    /// </summary>
    public static bool DealTechCenterSpeedUp(ulong ulBuildGuid, uint uTime)
    {
		if (TechCenterProduceComplete(ulBuildGuid) == false)
		{
			return false;
		}
		// 发送消息给服务器 完成立即升级
		SendTechCenterSpeedUpMsg(ulBuildGuid, uTime);

		return true;
    }

	/// <summary>
	/// 检测指定ID的科技是否在队列中
	/// </summary>
	public static bool IsTechUping(ulong ulBuildGuid, int aiTechId)
	{
        BuildingProduceArchive build = HomeData.GetBuildProduce(ulBuildGuid, false);
		if (build != null && build.GetCtrlType() == BuildFunCtrlEnum.TechLvUp)
		{
			int techid = (int)build.mCommonData.mDataType;
			if (aiTechId == techid)
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// The matching check for a running open (TechOpen) of the given tech.
    /// </summary>
    public static bool IsTechOping(ulong ulBuildGuid, int aiTechId)
    {
        BuildingProduceArchive build = HomeData.GetBuildProduce(ulBuildGuid, false);
        if (build != null && build.GetCtrlType() == BuildFunCtrlEnum.TechOpen)
        {
            int techid = (int)build.mCommonData.mDataType;
            if (aiTechId == techid)
            {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Refunds what the running job cost, taken from the same rows its Deal method used: the
	/// current-level row for a level-up, the open row for an open. It then clears the control type,
	/// notifies the server and refreshes the building effect.
	/// </summary>
	public static void DealTechCenterCancel(ulong ulBuildGuid)
	{
        BuildingProduceArchive build = HomeData.GetBuildProduce(ulBuildGuid, false);
        if (build == null)
        {
            Debug.LogError("TechAndProduceDelegate.DealTechCenterCancel ulBuildGuid not found ulBuildGuid = " + ulBuildGuid);
            return;
        }

		if (build.GetCtrlType() == BuildFunCtrlEnum.TechLvUp)
		{
			// 读取要升级的科技ID
			int liTechId = (int)build.mCommonData.mDataType;
			TechnologyArchive tech = HomeData.GetTechnologyArchive(liTechId);
			if (tech == null)
			{
				Debug.LogError("TechAndProduceDelegate.DealTechCenterCancel liTechID not found liTechID = " + liTechId + " TechCurRecvCount = " + Player.Technologys.Count);
				return;
			}

			// The tech level has not advanced yet, so this is the row whose cost was paid in
			// DealTechLvUp.
			TechLevelUpField field = Table<TechLevelUpField>.GetField(liTechId * 100 + (int)tech.muTechnologyLevel);

			List<ItemArchive> itemArch = new List<ItemArchive>();

			if (field.miNeedItemID > 0 && field.miNeedItemCount > 0)
			{
				ItemArchive item = new ItemArchive();
				item.mItemId = (uint)field.miNeedItemID;
				item.mItemNum = (uint)field.miNeedItemCount;
				itemArch.Add(item);
			}

			// 检测增加之后是否满仓
			if (ItemOperate.CanAddItem(itemArch) == false)
			{
				CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.BagFull).mStrContent);
				return;
			}

            CostAndGetTipDataList AddInfos = new CostAndGetTipDataList();
            AddInfos.Clear();

            if (field.Money1 > 0)
            {
                Player.PlayerBase.AddCurrency(CurrencyType.MONEY, (uint)field.Money1);
            }
            if (field.Money2 > 0)
            {
                Player.PlayerBase.AddCurrency(CurrencyType.ORE, (uint)field.Money2);
            }
            if (field.Money3 > 0)
            {
                Player.PlayerBase.AddCurrency(CurrencyType.SENIORORE, (uint)field.Money3);
            }
            // All three currencies are listed in the tip data, even those that are zero, while
            // AddCurrency above runs only for positive amounts.
            AddInfos.AddMoney(CurrencyType.MONEY, (uint)field.Money1);
            AddInfos.AddMoney(CurrencyType.ORE, (uint)field.Money2);
            AddInfos.AddMoney(CurrencyType.SENIORORE, (uint)field.Money3);
			// 道具加到NO
            foreach (ItemArchive itemAr in itemArch)
            {
                ItemOperate.AddItem(itemAr);
                AddInfos.AddItem((int)itemAr.mItemId, itemAr.mItemNum);
            }
            CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_CannelTechLvUp, AddInfos);
		}
        else if (build.GetCtrlType() == BuildFunCtrlEnum.TechOpen)
        {
            // 读取要升级的科技ID
            int liTechId = (int)build.mCommonData.mDataType;
            TechOpenUpField field = Table<TechOpenUpField>.GetField(liTechId);

            List<ItemArchive> itemArch = new List<ItemArchive>();

            if (field.ItemType1 > 0 && field.ItemNum1 > 0)
            {
                ItemArchive item = new ItemArchive();
                item.mItemId = (uint)field.ItemType1;
                item.mItemNum = (uint)field.ItemNum1;
                itemArch.Add(item);
            }
            if (field.ItemType2 > 0 && field.ItemNum2 > 0)
            {
                ItemArchive item = new ItemArchive();
                item.mItemId = (uint)field.ItemType2;
                item.mItemNum = (uint)field.ItemNum2;
                itemArch.Add(item);
            }

            // 检测增加之后是否满仓
            if (ItemOperate.CanAddItem(itemArch) == false)
            {
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.BagFull).mStrContent);
                return;
            }
            CostAndGetTipDataList AddInfos = new CostAndGetTipDataList();
            AddInfos.Clear();
            if (field.Money1 > 0)
            {
                Player.PlayerBase.AddCurrency(CurrencyType.MONEY, (uint)field.Money1);
            }
            if (field.Money2 > 0)
            {
                Player.PlayerBase.AddCurrency(CurrencyType.ORE, (uint)field.Money2);
            }
            if (field.Money3 > 0)
            {
                Player.PlayerBase.AddCurrency(CurrencyType.SENIORORE, (uint)field.Money3);
            }
            AddInfos.AddMoney(CurrencyType.MONEY, (uint)field.Money1);
            AddInfos.AddMoney(CurrencyType.ORE, (uint)field.Money2);
            AddInfos.AddMoney(CurrencyType.SENIORORE, (uint)field.Money3);
            // 道具加到NO
            foreach (ItemArchive itemAr in itemArch)
            {
                ItemOperate.AddItem(itemAr);
                AddInfos.AddItem((int)itemAr.mItemId, itemAr.mItemNum);
            }
            CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_CannelTechOpen, AddInfos);
        }
        // The steps from here on run after either branch, and also when the control type is
        // neither a level-up nor an open.
        EventMgr.FireEvent(EventEnum.OnMoneyChange);

        build.SetCtrlType(BuildFunCtrlEnum.UnKnow);

		SendTechCenterCancelMsg(ulBuildGuid);

        EventArgEx eventArg = new EventArgEx();
        eventArg.Add(ulBuildGuid);
        EventMgr.FireEvent(EventEnum.OnBuildEff, eventArg);
	}
	
	/// <summary>
	/// Remaining seconds are mFinishTime minus the time elapsed since mulSecond, and never less
	/// than 0. Example: mFinishTime 480 stamped 100 seconds ago gives 380. The result is 0 when the
	/// building function is not busy.
	/// </summary>
	public static ulong GetTechCenterProduceRemainTime(ulong ulBuildGuid, uint uTime)
	{
		if (HomeData.IsBuildFunBusy(ulBuildGuid, uTime) == true)
		{
			ulong ulNowTime = Player.GetCurServerTime();
			// Uses the current server time, not the uTime passed in; uTime only drives the busy
			// check.
			ulong offset = ulNowTime - mulSecond;


            BuildingProduceArchive arch = HomeData.GetBuildProduce(ulBuildGuid, false);
            long left = arch.mFinishTime - (long)offset;
            if (left < 0)
            {
                return 0;
            }
            return (ulong)left;
		}
		return 0;
	}
    /// <summary>
    /// Same calculation as the GUID overload, for callers that already hold the building archive.
    /// </summary>
    public static ulong GetTechCenterProduceRemainTime(BuildingArchive build, uint uTime)
    {
        if (HomeData.IsBuildFunBusy(build, uTime) == true)
        {
            ulong ulNowTime = Player.GetCurServerTime();
            ulong offset = ulNowTime - mulSecond;


            BuildingProduceArchive arch = HomeData.GetBuildProduce(build.m_uBuildGUID, false);
            long left = arch.mFinishTime - (long)offset;
            if (left < 0)
            {
                return 0;
            }
            return (ulong)left;
        }
        return 0;
    }
    /// <summary>
    /// When the building's produce gain changes, the remaining time is converted back to the base
    /// time using the old gain, then reduced with the new gain. Example: 240 seconds left with old
    /// gain 20 gives ceil(100*240/80) = 300 base seconds. A new gain of 40 then gives
    /// ceil(300*60/100) = 180.
    /// </summary>
    public static void TechCenterGainChg(ulong auBuildGuid, short aiOldResGain, short aiOldBuildTimeGain, short aiOldProduceTimeGain)
    {
        uint uTime = Player.GetCurServerTime();
        int iLeftTime = (int)GetTechCenterProduceRemainTime(auBuildGuid, uTime);
        if (iLeftTime > 0)
        {
            BuildingArchive arch = HomeData.GetBuildByGUID(auBuildGuid);
            int oldTime = Mathf.CeilToInt(100 * iLeftTime * 1.0f / (100 - aiOldProduceTimeGain));
            int newTime = Mathf.CeilToInt(oldTime * (100 - arch.m_nBuildProduceGain) / 100.0f);
            BuildingProduceArchive buildProduce = HomeData.GetBuildProduce(auBuildGuid, false);
            // The new remaining time becomes the whole duration and the stamp is reset, so the
            // time already elapsed is not subtracted twice.
            buildProduce.mFinishTime = (uint)newTime;
            InitTechCenterTime();
        }
    }

    /// <summary>
    /// Collects the consecutive level rows from the current level upward that quick-upgrade can
    /// cover. It stops at a missing row, at a row with NeedTime of -1 or less, or at a row needing
    /// more commander level than is present.
    /// </summary>
    public static List<TechLevelUpField> GetTechCanLevelUpTabs(int liTechId)
    {
        List<TechLevelUpField> levelUpList = new List<TechLevelUpField>();
        // This lookup passes true as a second argument, unlike the other commander-level lookups
        // in this class.
        int indxLv = HomeData.GetBuildHighestLvByType((int)BuildType.Commond, true);
        int curLv = 0;
        TechnologyArchive tech = HomeData.GetTechnologyArchive(liTechId);
        if (tech != null)
        {
            curLv = (int)tech.muTechnologyLevel;
        }

        int indx = 0;
        int totalCount = 0;
        int firstItemCount = 0;
        while (true)
        {
            // 读取要升级的科技ID
            TechLevelUpField field = Table<TechLevelUpField>.GetField(liTechId * 100 + curLv+indx);
            if (field == null)
            {
                break;
            }
            // 不需要研发的话
            if (field.NeedTime <= -1)
            {
                break;
            }
            // 指挥中心等级不满足
            if (field.BuildLv > indxLv)
            {
                break;
            }
            // The item need is added up across rows, but the stock compared against is the count
            // of the first row's item only. The first row is always added, even when stock cannot
            // cover it. Example: stock 10 with needs 4, 4, 4 takes two rows, since the third
            // brings the total to 12.
            totalCount += field.miNeedItemCount;
            if (totalCount > firstItemCount && levelUpList.Count > 0)
            {
                break;
            }
            if (levelUpList.Count == 0)
            {
                firstItemCount = ItemOperate.GetItemNumByItemId((uint)field.miNeedItemID);
            }
            levelUpList.Add(field);
            ++indx;
        }

        return levelUpList;
    }

    /// <summary>
    /// Returns null when LvUpNum is zero or less, or larger than the number of coverable rows.
    /// Otherwise it adds up the items, currencies and the token price of each row's research time
    /// over the first LvUpNum rows.
    /// </summary>
    public static ComplexItemListStruct GetTechQuickLevelUpCost(int liTechId, int LvUpNum)
    {
        ComplexItemListStruct ret = new ComplexItemListStruct();
        List<TechLevelUpField> canLvUpTabs = GetTechCanLevelUpTabs(liTechId);
        if (LvUpNum > canLvUpTabs.Count || LvUpNum <= 0)
        {
            return null;
        }
        for (int i = 0; i < LvUpNum; i++)
        {
            // Auto-level rows cost nothing, because the tech reaches them automatically.
            if (canLvUpTabs[i].mbAutoLvUp)
            {
                continue;
            }
            ret.AddItem(canLvUpTabs[i].miNeedItemID, canLvUpTabs[i].miNeedItemCount);
            ret.AddMoney((int)CurrencyType.MONEY, canLvUpTabs[i].Money1);
            ret.AddMoney((int)CurrencyType.ORE, canLvUpTabs[i].Money2);
            ret.AddMoney((int)CurrencyType.SENIORORE, canLvUpTabs[i].Money3);
            // Each row's NeedTime is turned into a TOKEN amount through
            // CurrencyExProxy.GetCurrencyExCount, so quick upgrade also pays for the skipped
            // research time.
            ret.AddMoney((int)CurrencyType.TOKEN, CurrencyExProxy.GetCurrencyExCount((uint)CurrencyType.TIME, (uint)canLvUpTabs[i].NeedTime));
        }
        return ret;
    }
	
    private static void SendTechLvUpMsg(ulong ulBuildGuid, int iTechID, uint aiCalcTime)
    {
		// CtrlType 1 is sent for a level-up, together with the tech ID and the time taken in the
		// callback.
		Player.SendMessage(new CGRqBuildingProduce() { GUID = ulBuildGuid, CtrlType = 1, CommonData = { TechID = iTechID}, ServerTime = aiCalcTime });

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_TECH_LVUP_CONFIRM);
    }

    private static void SendTechOpenMsg(ulong ulBuildGuid, int iTechID, uint aiCalcTime)
    {
        // CtrlType 2 is sent for an open; the message is otherwise the same as the level-up one.
        Player.SendMessage(new CGRqBuildingProduce() { GUID = ulBuildGuid, CtrlType = 2, CommonData = { TechID = iTechID }, ServerTime = aiCalcTime });

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_TECH_OPEN_CONFIRM);
    }

    private static void SendTechQuickUpMsg(ulong ulBuildGuid, int iTechID, int iNum)
    {
        Player.SendMessage(new CGTechQuikLvUp() { BuildGuid = ulBuildGuid, TechId = iTechID, LvNum = iNum });
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_TECH_QUICKUP);
    }

    private static void SendTechCenterConfirmMsg(ulong ulBuildGuid)
    {
        // CtrlType 5 is the confirm request and carries the current server time.
        Player.SendMessage(new CGRqBuildingProduce() { GUID = ulBuildGuid, CtrlType = 5, ServerTime = Player.GetCurServerTime() });
    }

    private static void SendTechCenterCancelMsg(ulong ulBuildGuid)
    {
        // CtrlType 6 is the cancel request.
        Player.SendMessage(new CGRqBuildingProduce() { GUID = ulBuildGuid, CtrlType = 6, ServerTime = Player.GetCurServerTime() });
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_TECH_CANCELPRODUCE);
    }

    private static void SendTechCenterSpeedUpMsg(ulong ulBuildGuid, uint uTime)
    {
		// CtrlType 14 is the speed-up request; it carries the time given by the caller instead of
		// the current server time.
		Player.SendMessage(new CGRqBuildingProduce() { GUID = ulBuildGuid, CtrlType = 14, ServerTime = uTime });

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_TECH_SPEEDUP);
    }
	
	private static void InitTechCenterTime()
	{
		// Every write to a produce archive's mFinishTime in this class must be followed by this
		// call, because remaining time is measured from this stamp.
		mulSecond = Player.GetCurServerTime();
	}

	/// <summary>
	/// Finds the troop row for a tech level: the tech's TroopsID times 100 plus the level. For
	/// example, TroopsID 7 at level 4 gives key 704.
	/// </summary>
	public static ChildShipField GetTroopsByTech(int aiTechID, int aiLv)
	{
		TechTroopsMapField fld = Table<TechTroopsMapField>.GetField(aiTechID);
		int index = fld.TroopsID * 100 + aiLv;
		ChildShipField childShip = Table<ChildShipField>.GetField(index);
		return childShip;
	}

	/// <summary>
	/// Applies a finished job locally: the tech's level, the level-up event and the tip. It returns
	/// false without change when the building, the tech archive or a valid control type is missing.
	/// </summary>
	private static bool TechCenterProduceComplete(ulong ulBuildGuid)
	{
        BuildingProduceArchive build = HomeData.GetBuildProduce(ulBuildGuid, false);
		if (build == null)
		{
			Debug.LogError("TechAndProduceDelegate.TechCenterProduceComplete ulBuildGuid not found ulBuildGuid = " + ulBuildGuid);
			return false;
		}
        //  科技升级
		if (build.GetCtrlType() == BuildFunCtrlEnum.TechLvUp)
		{
			int iTechID = (int)build.mCommonData.mDataType;
			TechnologyArchive tech = HomeData.GetTechnologyArchive(iTechID);
			if (tech == null)
			{
				Debug.LogError("TechAndProduceDelegate.TechCenterProduceComplete1 iTechID not found iTechID = " + iTechID + " TechCurRecvCount = " + Player.Technologys.Count);
				return false;
			}

            // The control type is cleared before the level is applied. After this the building no
            // longer reports the job as a level-up.
            build.SetCtrlType(BuildFunCtrlEnum.UnKnow);
            int indxBuild = HomeData.GetBuildHighestLvByType((int)BuildType.Commond);
            // The target level stored in mData is pushed further through any auto-level rows up to
            // the highest commander level.
            tech.muTechnologyLevel = (uint)CheckTechAutolvUp(indxBuild, iTechID, (int)build.mCommonData.mData);

            Player.PlayerEvent(PLAYER_EVENT.EVENT_TECH_LVUP, iTechID, (int)tech.muTechnologyLevel, 1);
			ChildShipField childShip = GetTroopsByTech((int)tech.muTechnologyId, (int)tech.muTechnologyLevel);

            if (childShip == null)
            {
                Debug.LogError("TechAndProduceDelegate.TechCenterProduceComplete1 ChildShipField not found iTechID = " + (int)tech.muTechnologyId + " lv = " + (int)tech.muTechnologyLevel);
            }

            // As in the quick-up path, the tip is shown only when the troop row exists.
            if (childShip != null)
            {
                CommonTip.PushMsg(STRDIC_TYPE.TECH_TIP_LVUPOK, childShip.mName, tech.muTechnologyLevel);
            }
		}
		//  科技开启
		else if (build.GetCtrlType() == BuildFunCtrlEnum.TechOpen)
		{
			int iTechID = (int)build.mCommonData.mDataType;
			// Passes true because an opening tech has no archive until it completes.
			TechnologyArchive tech = HomeData.GetTechnologyArchive(iTechID, true);
			if (tech == null)
			{
                Debug.LogError("TechAndProduceDelegate.TechCenterProduceComplete2 iTechID not found iTechID = " + iTechID + " TechCurRecvCount = " + Player.Technologys.Count);
				return false;
			}
            build.SetCtrlType(BuildFunCtrlEnum.UnKnow);
            int indxBuild = HomeData.GetBuildHighestLvByType((int)BuildType.Commond);
            tech.muTechnologyLevel = (uint)CheckTechAutolvUp(indxBuild, iTechID, (int)build.mCommonData.mData);

            Player.PlayerEvent(PLAYER_EVENT.EVENT_TECH_LVUP, iTechID, (int)tech.muTechnologyLevel, 1);
            // Level 1 is passed regardless of the final level, so the open records its
            // building-type marker even when auto-levelling lifted it higher.
            OnTecChange(iTechID, 1);

			ChildShipField childShip = GetTroopsByTech((int)tech.muTechnologyId, (int)tech.muTechnologyLevel);
            if (childShip == null)
            {
                Debug.LogError("TechAndProduceDelegate.TechCenterProduceComplete2 ChildShipField not found iTechID = " + (int)tech.muTechnologyId + " lv = " + (int)tech.muTechnologyLevel);
            }
			if (childShip != null)
			{
				CommonTip.PushMsg(STRDIC_TYPE.TECH_TIP_CAN_PRODUCE, childShip.mName);
			}

			//  成就事件
			Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_SHIP, 0, 0);
		}
		else
		{
			Debug.LogError("TechAndProduceDelegate.DealTechCenterConfirm3 CtrlType invalid CtrlType = " + (ushort)build.GetCtrlType());
			return false;
		}
		return true;
	}
    /// <summary>
    /// The rule for whether a tech shows as actionable. An owned tech is checked against its
    /// current-level row: the row must not be the last, must not be automatic, must be within the
    /// commander level and must have enough items. An unowned tech is checked against its open
    /// row's building levels and two materials. Currency is never checked here.
    /// </summary>
    static bool IsCanLvUpOrOpen(TechOpenUpField aTab)
    {
        int liTechId = aTab.TechID;

        int curTechLv = 0;
        if (Player.Technologys.ContainsKey(liTechId))
        {
            curTechLv = (int)Player.Technologys[liTechId].muTechnologyLevel;
        }
        int indxLv = HomeData.GetBuildHighestLvByType((int)BuildType.Commond);

        // 条件 需要等级是否满足
        if (curTechLv > 0)
        {
            TechLevelUpField field = Table<TechLevelUpField>.GetField(liTechId * 100 + curTechLv);
            if (field.NeedTime <= -1)
            {
                return false;
            }
            if (field.mbAutoLvUp)
            {
                return false;
            }
            // 等级是否满足
            if (field.BuildLv > indxLv)
            {
                return false;
            }
            // 材料是否满足
            int itemid = field.miNeedItemID;
            if (itemid > 0)
            {
                int itemCount = ItemOperate.GetItemNumByItemId((uint)itemid);
                // 材料不足
                if (field.miNeedItemCount > itemCount)
                {
                    return false;
                }
            }
        }
        else
        {
            // 条件 需要等级是否满足
            if (aTab.BuildLv > indxLv)
            {
                return false;
            }
            // Unlike OnBuildChg_CheckTech, the second building is checked only when BuildLvEx is
            // positive.
            if (aTab.BuildTypeEx >= 0 && aTab.BuildLvEx > 0)
            {
                int buildlv = HomeData.GetBuildHighestLvByType((int)aTab.BuildTypeEx);
                if (aTab.BuildLvEx > buildlv)
                {
                    return false;
                }
            }
            // 需要材料1
            if (aTab.ItemType1 > 0 && aTab.ItemNum1 > 0)
            {
                // 材料不足
                int itemCount = ItemOperate.GetItemNumByItemId((uint)aTab.ItemType1);
                if (aTab.ItemNum1 > itemCount)
                {
                    return false;
                }
            }
            // 需要材料2
            if (aTab.ItemType2 > 0 && aTab.ItemNum2 > 0)
            {
                // 材料不足
                int itemCount = ItemOperate.GetItemNumByItemId((uint)aTab.ItemType2);
                if (aTab.ItemNum2 > itemCount)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Starts at ailv and walks up while each level's row is automatic, never past aiTechBuildLv.
    /// It returns the first level whose row is not automatic, has NeedTime of -1, or equals the
    /// cap. If ailv is already above the cap, or the tech is not shown, ailv comes back unchanged.
    /// Example: ailv 2, cap 4, rows 2 to 4 all automatic gives 4.
    /// </summary>
    static int CheckTechAutolvUp(int aiTechBuildLv, int aiTechId, int ailv)
    {
        TechOpenUpField tab = Table<TechOpenUpField>.GetField(aiTechId);
        if (!tab.mbShow)
        {
            return ailv;
        }

        int minlv = ailv;
        int ret = minlv;
        for (; minlv <= aiTechBuildLv; minlv++)
        {
            int index = aiTechId * 100 + minlv;
            TechLevelUpField field = Table<TechLevelUpField>.GetField(index);
            ret = minlv;
            // Only exactly -1 marks the end here, while other checks in this class treat any value
            // of -1 or less as the end.
            if (field.NeedTime == -1)
            {
                // 研发到头了
                break;
            }
            if (!field.mbAutoLvUp)
            {
                break;
            }
        }

        return ret;
    }
    /// <summary>
    /// For a commander-center change, every owned tech listed in the open table is pushed through
    /// its auto-level rows, capped at the building level passed in, and each one fires a level-up
    /// event even if its level did not change.
    /// </summary>
    static void CheckAutoOnBuildLvChg(int aiBuildType, int ailv)
    {
        if (aiBuildType != (int)BuildType.Commond)
        {
            return;;
        }

        foreach (var field in Table<TechOpenUpField>.GetElemAt())
        {
            if (Player.Technologys.ContainsKey(field.TechID))
            {
                int lv = (int)Player.Technologys[field.TechID].muTechnologyLevel;
                Player.Technologys[field.TechID].muTechnologyLevel = (uint)CheckTechAutolvUp(ailv, field.TechID, lv);
                Player.PlayerEvent(PLAYER_EVENT.EVENT_TECH_LVUP, field.TechID, (int)Player.Technologys[field.TechID].muTechnologyLevel, 1);
            }
        }
    }

    /// <summary>
    /// Acts only when a tech reaches level 1. It records the tech ID under the player marker that
    /// matches its extra building type: one of four troop factories, or a default marker for any
    /// other type, including none.
    /// </summary>
    static void OnTecChange(int nOrgTecType, int nCurLv)
    {
        if (nCurLv != 1)
        {
            return;;
        }
        TechOpenUpField tTechUp = Table<TechOpenUpField>.GetField(nOrgTecType);
        BuildType curChangedTech = (BuildType)tTechUp.BuildTypeEx;

        switch (curChangedTech)
        {
            case BuildType.TroopFactory: Player.PlayerBase.SetPlayerMD(GameMD.MD_TROOP_TEC_LEVELUP_0, nOrgTecType); break;
            case BuildType.TroopFactory1: Player.PlayerBase.SetPlayerMD(GameMD.MD_TROOP_TEC_LEVELUP_1, nOrgTecType); break;
            case BuildType.TroopFactory2: Player.PlayerBase.SetPlayerMD(GameMD.MD_TROOP_TEC_LEVELUP_2, nOrgTecType); break;
            case BuildType.TroopFactory3: Player.PlayerBase.SetPlayerMD(GameMD.MD_TROOP_TEC_LEVELUP_3, nOrgTecType); break;
            default: Player.PlayerBase.SetPlayerMD(GameMD.MD_TROOP_TEC_LEVELUP_NORELAY, nOrgTecType); break;
        }
    }
}
