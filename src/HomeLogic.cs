/*
 * Handles the player's actions on home-base buildings on the client: destroying, levelling up,
 * speeding up, cancelling and finishing, plus clicks on flying objects. BuildMsgBaseHandle is the
 * entry point. It checks the BulidField table and the player's state, changes currency locally,
 * updates models, UI, missions and events, then sends a CGHomeMsg to the server and a CRC logic
 * message. Level-ups paid through CurrencyExProxy keep the building GUID in static fields until
 * BuildingClickConvert or CallBackBuildLvUpAndSpeedEx picks the work up again. Refunds on cancel
 * or destroy go through BuildCurrencyReduce, which also fills the gain/cost tip list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// X星球自己家园部分的代码
public class HomeLogic : MonoBehaviour {

	/// <summary>
	/// Written by the CG_LevelUp case of BuildMsgBaseHandle, then read and reset to 0 by
	/// BuildingClickConvert when the CULOGIC_BUILDLEVELUP result arrives.
	/// </summary>
	static ulong uBuildGUID = 0;			//建筑升级时，请求礼券操作中转使用
    /// <summary>
    /// Set by BuildLvUpAndSpeed and read by CallBackBuildLvUpAndSpeedEx, because the callback only
    /// receives the command. A second call before the callback overwrites it.
    /// </summary>
    static ulong mLvUpAndSpeedBuildGuid = 0;

    /// <summary>
    /// Read by GetPos and reset to -1 by BuildingClickConvert. Inside BuildMsgBaseHandle the
    /// parameter of the same name hides this field.
    /// </summary>
    static Int16 nPos = -1;				//建筑位置
    Int16 GetPos() 
	{
        return nPos;
    }


	//玩家对建筑的操作
	public static bool BuildMsgBaseHandle(CGHomeType msgType, ulong GUID, Int16 nPos) 
	{
		// Returns true when the action was applied and reported; CG_Idle, an unknown building or
		// any failed check returns false. Destroy and speed-up send their own message and return
		// inside their case. Cancel, finish and any unlisted type break out to the shared send at
		// the end.
		if (msgType == CGHomeType.CG_Idle)
			return false;
		
        // Server time, used for every busy/finish check below and as the message timestamp.
        uint uCurTime = Player.GetCurServerTime();
        BuildingArchive build = HomeData.GetBuild(GUID, nPos);
		if( null == build )
			return false;

		AudioSource audio = null;
		// The audio source exists only when the building's model is in BuildMap; later playback
		// checks it for null.
		if (Home.BuildMap.ContainsKey(build.m_uBuildGUID))
        	audio = Home.BuildMap[build.m_uBuildGUID].GetComponent<BuildModelList> ().audio;

        CGHomeMsg msgBase = new CGHomeMsg();
        msgBase.Type = (byte)msgType;

        switch (msgType) {
        case CGHomeType.CG_Destroy:		// 拆除建筑
	    	{
				BulidField objBuild = Table<BulidField>.GetField((int)build.m_uBuildType);
	  			// A table value of 0 forbids demolition, so nothing is sent or refunded.
	  			if (objBuild.mCanDestroy == 0)      //不允许拆除/销毁
					return false;

                msgBase.GUID = GUID;
                msgBase.Pos = build.m_nBuildPos;
                msgBase.Time = uCurTime;
                // Destroy sends its message here and returns before the shared send at the end of
                // the method.
                Player.SendMessage(msgBase, Player.GameSession);

				// Refunds must run before Home.ClearBuildData, because DesBuildReturnRes reads the
				// building's state and its produce archive by GUID.
				DesBuildReturnRes(build);
		
				//刷新界面
				HomeUIBase.Update(HomeUIType.ERROR);

				//加动画
				Home.mHomeScirpt.UpDateBuileEffect(build.m_uBuildGUID, Home.BuildEff.DESTROY);

				//拆除的时候，删除一些建筑TIPS
				if (BuildFinishUI_List.mBuildFinishUI != null)
					BuildFinishUI_List.mBuildFinishUI.DelBuildNameTips(build.m_uBuildGUID);

				Home.ClearBuildData(GUID);

				// Missions are removed by the table's building type, not by the level-specific row
				// ID.
				MissionData.RemMissionByBuild((BuildType)objBuild.mType);

				CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_DES_BUILD);
                PlatformUtil.TrackEventWithLabel("BuildingDestroy", build.m_uBuildType.ToString());
                return true;
            }

        case CGHomeType.CG_LevelUp:		//建筑升级
	    	{
				BulidField ordField = HomeTabLogic.GetBuildTab( (int)build.m_uBuildType );
				// A negative next index marks the highest level, so there is nothing to upgrade
				// to.
				if (ordField.mNextIndex < 0)      
					return false;

				BulidField tarField = Table<BulidField>.GetField(ordField.mNextIndex);
				// The player's level must reach the requirement stored on the target level's row.
				if (Player.PlayerBase.muLevel < tarField.mPlayerLevel) 
					return false;

                #region  没限制的情况下直接可以升级
                // Without a free build queue, the combined upgrade-and-speed path takes over. It
                // returns false because the work continues in CallBackBuildLvUpAndSpeedEx.
                if (!HomeData.IsHaveBuildQueue()) {
                    BuildLvUpAndSpeed(build);
                    return false;
                }
                #endregion

                // Kept for BuildingClickConvert, which calls OnUpGrade with this GUID when the
                // currency result comes back.
                uBuildGUID = GUID;
                nPos = build.m_nBuildPos;

                // Money, ore and senior-ore costs come from the target level's row; no token cost
                // is added on this path.
                BuildingLvUpCurrencyCmd cmd = new BuildingLvUpCurrencyCmd();
                cmd.mTabID = tarField.mNextIndex;
                cmd.mBuildGUID = GUID;
                cmd.AddCostMoney((uint)tarField.mNeedMoney);
                cmd.AddCostOre((uint)tarField.mNeedOre);
                cmd.AddCostSeniorOre((uint)tarField.mNeedSeniorOre);
                // Returns true with nothing sent yet; DealBuildUpGrade sends the CG_LevelUp
                // message once the currency step hands back to BuildingClickConvert.
                CurrencyExProxy.UseCurrency(cmd);
                return true;
            }

        case CGHomeType.CG_Speed:	//加速或立即完成建筑
	    	{
				//使用GOM加速或者立即完成建筑
                CostAndGetTipDataList costAndGetList = new CostAndGetTipDataList();
				costAndGetList.Clear();

                //建筑剩余升级时间(不排除当前建筑的升级时间，当前建筑的升级时间是无条件可以设置为加速到0或者立即完成)
                uint costTime = (uint)HomeData.GetRaminBuildBusyTime(GUID, uCurTime, true);

                int vipLevel = Player.GetVIPLevel();
                VipInfoField vipInfo = Table<VipInfoField>.GetField(vipLevel);

                // For the building's own construction or upgrade, the VIP build rate scales the
                // time. Example: 600 s at rate 80 gives ceil(600*80/100) = 480 s.
                if (HomeData.IsBuildSelfBusy(build.m_uBuildGUID, uCurTime))
                {
                    costTime = (uint) Mathf.CeilToInt(costTime * vipInfo.miBuildSpeedCostRate * 1f / 100f);
                }
                else
                {
                    // When the building is not busy with itself, only the four troop factory types
                    // get the VIP troop-factory rate. For other types the time is left unscaled.
                    BulidField objBuild = Table<BulidField>.GetField(build.m_uBuildType);
                    if (objBuild.mType == (int) BuildType.TroopFactory ||
                        objBuild.mType == (int)BuildType.TroopFactory1 ||
                        objBuild.mType == (int)BuildType.TroopFactory2 ||
                        objBuild.mType == (int)BuildType.TroopFactory3)
                    {
                        costTime = (uint)Mathf.CeilToInt(costTime * vipInfo.miTroopFactorySpeedCostRate * 1f / 100f);
                    }
                }

                // A zero time is accepted only for troop factories during troop guidance. Every
                // other case shows the NotSpeed tip and stops.
                if (costTime <= 0u)    //假如是这种情况的childBuild不需要钻石
                {
                    BulidField objBuild = Table<BulidField>.GetField(build.m_uBuildType);
                    BuildType type = (BuildType)objBuild.mType;

                    if (type == BuildType.TroopFactory || type == BuildType.TroopFactory1 ||
                        type == BuildType.TroopFactory2 || type == BuildType.TroopFactory3)
                    {
                        if (!GuidanceManager.IsInTroopGuidance())
                        {
                            string strError2 = Table<StrDicField>.GetField((int)STRDIC_TYPE.NotSpeed).mStrContent;
                            CommonTip.PushMsg(strError2);
                            return false;
                        }
                    }
                    else
                    {
                        string strError2 = Table<StrDicField>.GetField((int)STRDIC_TYPE.NotSpeed).mStrContent;
                        CommonTip.PushMsg(strError2);
                        return false;
                    }
                }

				//需要的钻石数量
				int nNeedTokenCount = CurrencyExProxy.GetCurrencyExCount((int)CurrencyType.TIME, (uint)costTime);

				// The token price is converted from the scaled seconds by CurrencyExProxy. When
				// tokens are short, the shop UI opens with the needed amount.
				if (Player.PlayerBase.muToken < nNeedTokenCount) 
				{
					string strError = Table<StrDicField>.GetField((int)STRDIC_TYPE.TokenShortage).mStrContent;
					CommonTip.PushMsg(strError);
                    UIMgr.GetInstence().ShowUI(PathConfig.MoneyShopTSUI, nNeedTokenCount);
					return false;
				}

                //建筑自身正在"生产制造"中
                if (HomeData.IsBuildFunBusy(GUID, uCurTime))  
				{
                    //更新钻石数量
					Player.PlayerBase.ReduceCurrency(CurrencyType.TOKEN, (uint)nNeedTokenCount);
					// Tokens are deducted before the production speed-up is tried, so the failure
					// branch below must add them back.
					costAndGetList.AddMoney(CurrencyType.TOKEN, (uint)nNeedTokenCount);

					//使用钻石完成建筑生产
                    if (HomeData.SpeedUpBuildProduce(GUID, uCurTime))
					{
						// DeTonken records the tokens spent, set only when the speed-up succeeded.
						HomeData.DeTonken = (uint)nNeedTokenCount;

                        HomeUIBase.Update(HomeUIType.ERROR);

						VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_UseSpeed);

                        CostAndGetTipLogic.PushCostMoneyTip(CurrencyLogicType.CULOGIC_MASSIVE_SPEED_UP, costAndGetList);
					}
					else
					{
						// SpeedUpBuildProduce failed: the tokens deducted above are returned.
						Player.PlayerBase.AddCurrency(CurrencyType.TOKEN, (uint)nNeedTokenCount);
					}
                    // The production speed-up returns false in both outcomes, and no CG message or
                    // CRC message is sent from this method.
                    return false;
                }
				else
				{
                    //消耗自己的钻石
                    Player.PlayerBase.ReduceCurrency(CurrencyType.TOKEN, (uint)nNeedTokenCount);
                    // For the building's own build or upgrade, the tokens are always spent, and
                    // the completion is done by DealBuildSpeed.
                    HomeData.DeTonken = (uint)nNeedTokenCount;
                   
                    costAndGetList.AddMoney(CurrencyType.TOKEN, (uint)nNeedTokenCount);
                    CostAndGetTipLogic.PushCostMoneyTip(CurrencyLogicType.CULOGIC_MASSIVE_SPEED_UP, costAndGetList);
                    
                    // DealBuildSpeed finishes the building locally and sends its own CG_Speed
                    // message, so this case returns before the shared send.
                    DealBuildSpeed(build.m_uBuildGUID, uCurTime);
					CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HOME_BUILD);

					return true;
				}
            }

        case CGHomeType.CG_CancelLevelUp:	//取消建筑升级
	    	{
				// If the building is producing, only that production is cancelled; the build or
				// upgrade timer is left alone.
				if (HomeData.IsBuildFunBusy(GUID, uCurTime)) 
				{
					HomeData.CanelBuildProduce(GUID);
					Home.mHomeScirpt.UpDateBuileEffect(GUID, Home.BuildEff.WORKING);
					return false;
				}

				// A timer that has already run out has nothing to cancel.
				if (build.m_uFinishTime <= uCurTime) 
				{
					return false;
				}

				// Refunds happen before m_nBuildState changes, because HanlBuildGetCurr picks the
				// refunded row from the current state.
				HanlBuildGetCurr(build, true);
					
				build.m_uFinishTime = 0;
				// State 2 is new construction: cancelling removes the building entirely and sends
				// the cancel message here.
				if (build.m_nBuildState == 2) 
				{
					msgBase.GUID = GUID;
					msgBase.Pos = build.m_nBuildPos;
					msgBase.Time = uCurTime;
					Player.SendMessage(msgBase, Player.GameSession);

					Home.ClearBuildData(GUID);
					HomeUIBase.Update(HomeUIType.ERROR);

					return true;
				}
				
				//如果是升级状态取消
				build.m_nBuildState = 0;
				// For a cancelled upgrade, the state returns to 0 and the building keeps its
				// current level. Resource accrual resumes, and the break leads to the shared send.
				BuildFinishUI_List.ClearBuildUpUI(GUID);
				
                Home.mHomeScirpt.SetBuildBuildingModel(build, false);

				HomeData.BeginResAdd(GUID, uCurTime);
				HomeUIBase.Update(HomeUIType.ERROR);
                break;
            }
        //建筑或升级完成
        case CGHomeType.CG_BuildFinish:
        // Build and level-up completion share one path; only the level-up branch advances the
        // building's table row.
        case CGHomeType.CG_LevelUpFinish: {

                //动画
                Home.mHomeScirpt.UpDateBuileEffect(build.m_uBuildGUID, Home.BuildEff.FINISH);
                BuildFinishUI_List.ClearBuildUpUI(GUID);
            	BulidField buildTab = HomeTabLogic.GetBuildTab( (int)build.m_uBuildType );

            	if (msgType == CGHomeType.CG_LevelUpFinish) {

                    // A next index of -1 means no higher row, so the type is left unchanged.
                    if (buildTab.mNextIndex != -1) {
                        int typeBefore = (int)build.m_uBuildType;
                        // The building type holds the table row ID, so advancing to mNextIndex is
                        // what raises the level.
                        build.m_uBuildType = (uint)buildTab.mNextIndex;
                        

                        //成长目标请求
                        MissionData.BuildLv(typeBefore, buildTab.mNextIndex);
						BuildLvUpTips(build);
                    }

                    // The row is read again after the advance so the event reports the new level.
                    BulidField tabData = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);

                    Player.PlayerEvent(PLAYER_EVENT.EVENT_BUILDLV, tabData.mType, tabData.mLevel, 1);
                    Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_BUILDLV, 0, 0);
                }
            	else {
                    // For a fresh build, the event reports level 1 and passes the row ID as the
                    // last argument.
                    Player.PlayerEvent(PLAYER_EVENT.EVENT_BUILDINT, buildTab.mType, 1, (int)build.m_uBuildType);
                    Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_BUILDINT, 0, 0);
                }

                HomeData.BeginResAdd(GUID, uCurTime);

                // Clearing the finish time and the state marks the building idle again.
                build.m_uFinishTime = 0;
                build.m_nBuildState = 0;

				// The tech check uses the row after any advance.
				BulidField buildFieldEx = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
				//检测如果TABLE表内有该BUILD_TYPE
				TechCenterDelegate.OnBuildChg_CheckTech(buildFieldEx.mType, buildFieldEx.mLevel);

				//刷新界面
				HomeUIBase.Update(HomeUIType.ERROR);

                //更新模型
                Home.mHomeScirpt.SetBuildLevelModel(build);
                // The construction model is switched off after the level model has been set.
                Home.mHomeScirpt.SetBuildBuildingModel(build, false);

				StoryManager.BuildLevelStory(build.m_uBuildType);

                if (audio != null) {
                    // normal play current;
                    audio.clip = PlayNormalSound.sbuilding_LevelupDone;
                    audio.Play();
                }
						
                // 如果是指挥官，检查光点符
                if (buildTab.mType == (int) BuildType.Commond) {
                    // Only the command building triggers the blink check on its completion.
                    CommanderOpeater.CheckCurCmdBlink();
                }

                //军队部队升级触发闪烁
                if(buildTab.mType == (int)BuildType.ShipFactory)
                {
                    // A ship factory completion raises the ship blink flag when the main ship can
                    // level up or upgrade.
                    if (ShipInterface.CheckIsLevelUp(Player.MainShipGuid) ||
                        ShipInterface.CheckIsUpGrade(Player.MainShipTabID))
                    {
                        BlinkTipCollect.ShipLvup = true;
                    }
                }

                //兵工厂升级触发闪烁
                if (buildTab.mType == (int)BuildType.TroopFactory)
                {
	                // A troop factory completion raises the troop blink flag when at least one
	                // tech can be upgraded.
	                if (TechCenterDelegate.GetCanUpTechCount() > 0)
		                BlinkTipCollect.ToggleTroop = true;
                }

	            //建筑新手引导触发                           
                GuidanceManager.TouchGuidanceOnBuild((int)build.m_uBuildType);
                break;
            }
        }

	
		// Shared send for cancel, finish and unlisted types. msgBase.Type still holds the original
		// msgType.
		msgBase.GUID = GUID;
		msgBase.Pos = build.m_nBuildPos;
		msgBase.Time = uCurTime;
		Player.SendMessage(msgBase, Player.GameSession);

		CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HOME_BUILD);
		return true;
	}

    /// <summary>
    /// 获取 建筑 升级 加速 的 物品列表
    /// </summary>
    private static ComplexItemListStruct GetBuildLvUpAndSpeedCost(BuildingArchive aBuild, uint uSvrTime, out uint aRemainTime)
    {
        // Zeroed first, so a null return leaves the remaining time at 0.
        aRemainTime = 0;
        var mItemList = new ComplexItemListStruct();
        mItemList.Clear();

        var mBuildField = HomeTabLogic.GetBuildTab((int)aBuild.m_uBuildType);
        // Costs are read from the next level's row, including its token cost.
        var mBuildFieldNext = Table<BulidField>.GetField(mBuildField.mNextIndex);
        //升级消耗的物品
        mItemList.AddMoney((int)CurrencyType.TOKEN, mBuildFieldNext.mNeedToken);
        mItemList.AddMoney((int)CurrencyType.MONEY, mBuildFieldNext.mNeedMoney);
        mItemList.AddMoney((int)CurrencyType.ORE, mBuildFieldNext.mNeedOre);
        mItemList.AddMoney((int)CurrencyType.SENIORORE, mBuildFieldNext.mNeedSeniorOre);

        // The time part prices speeding up whichever building finishes soonest, not aBuild. The
        // method returns null when no building is found.
        var aBuildNext = HomeData.GetBuildingRemainLessTimeBuild();
        if (aBuildNext == null)
        {
            return null;
        }

        //加速消耗的时间
        uint costTime = (uint)HomeData.GetRemainBuildSelfBusyTime(aBuildNext, uSvrTime);
        int vipLevel = Player.GetVIPLevel();
        var vipInfo = Table<VipInfoField>.GetField(vipLevel);

        // The same VIP build rate as a direct speed-up: 300 s at rate 50 gives ceil(150) = 150.
        costTime = (uint)Mathf.CeilToInt(costTime * vipInfo.miBuildSpeedCostRate * 1f / 100f);
        aRemainTime = costTime;
        return mItemList;
    }

    // U服物品扣除,建筑升级加速操作
    public static void BuildLvUpAndSpeed(BuildingArchive aBuild)
    {
		// Stored before any check, so the callback can find the building by GUID.
		mLvUpAndSpeedBuildGuid = aBuild.m_uBuildGUID;

        uint uCurTime = Player.GetCurServerTime();

        uint aRemainTime = 0;
        ComplexItemListStruct mList = GetBuildLvUpAndSpeedCost(aBuild, uCurTime, out aRemainTime);
        
        // A null list means no building to speed up, so nothing is charged.
        if (null == mList) {
            return;
        }

        // The scaled seconds are added as a TIME currency entry beside the upgrade costs.
        mList.AddMoney((int)CurrencyType.TIME, (int)aRemainTime);

        CommonCurrencyCmd cmd = new CommonCurrencyCmd();
        cmd.SetType(CurrencyLogicType.CULOGIC_BUILD_LVUPANDSPEEDUP);
        cmd.SetArgs(CallBackBuildLvUpAndSpeedEx, null);
        List<ComplexItemListStruct.ComplexItem> mItemList = mList.GetList();
        foreach (var i in mItemList)
        {
            // Only money entries become costs of the command; other item kinds in the list are
            // skipped.
            if (i.meType != ComplexItemListStruct.ComplexType.eMoney)
                continue;
            cmd.AddCost((CurrencyType)i.miType, (uint)i.miValue);
        }

        CurrencyExProxy.UseCurrency(cmd);
        // The command's server time is recorded on the proxy.
        CurrencyExProxy.mCurrencyMainShowTime = uCurTime;
    }

	private static void CallBackBuildLvUpAndSpeedEx(CommonCurrencyCmd cmd) {
        // The building may have been removed before the callback ran; in that case nothing
        // happens.
        BuildingArchive aBuild = HomeData.GetBuildByGUID(mLvUpAndSpeedBuildGuid);
		if (aBuild == null)
			return;

        // The command's calculated time is used instead of the current clock for both steps.
        uint uCurTime = cmd.CalcTime;

        PlatformUtil.TrackEventWithLabel("BuildLvAndSpeed", "BuildLvAndSpeed");
        // If the queue is still full, the soonest-finishing building is completed first, so the
        // upgrade can take a queue.
        if (!HomeData.IsHaveBuildQueue()) {
            BuildingArchive aBuildNext = HomeData.GetBuildingRemainLessTimeBuild();
            DealBuildSpeed(aBuildNext.m_uBuildGUID, uCurTime);
        }
		DealBuildUpGrade(mLvUpAndSpeedBuildGuid, uCurTime);
		CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_BUILDLVUPANDSPEED);
	}

#region 建筑加速与完成

	//建筑加速
	public static bool DealBuildSpeed(ulong GUID, uint auCurTime)
	{
        BuildingArchive build = HomeData.GetBuildByGUID(GUID);
        // States 1 and 101 move the type to the next row; any other state keeps the current row
        // and only completes.
        if (build.m_nBuildState == 1 || build.m_nBuildState == 101 )
		{
			BulidField tabField = HomeTabLogic.GetBuildTab( (int)build.m_uBuildType );

			if (tabField.mNextIndex != -1) 
			{
				int typeBefore = (int)build.m_uBuildType;
				build.m_uBuildType = (uint)tabField.mNextIndex;
				//成长目标请求
				MissionData.BuildLv(typeBefore, tabField.mNextIndex);

		    	BuildLvUpTips(build);
			}
		}

		//动画
        if (GameState.Current.GetName() == "Home")
		    Home.mHomeScirpt.UpDateBuileEffect(build.m_uBuildGUID, Home.BuildEff.FINISH);

		// The row is read after the possible advance, so level and type reflect the result.
		BulidField tabData = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
		HomeData.BeginResAdd(GUID, auCurTime);

		// Clearing the finish time and the state marks the building idle.
		build.m_uFinishTime = 0;
		build.m_nBuildState = 0;


		// A level above 1 is reported as a level-up; level 1 is reported as a new build.
		if (tabData.mLevel > 1) {
            Player.PlayerEvent(PLAYER_EVENT.EVENT_BUILDLV, tabData.mType, tabData.mLevel, 1);
            Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_BUILDLV, 0, 0);
		}
        else {
            Player.PlayerEvent(PLAYER_EVENT.EVENT_BUILDINT, tabData.mType, 1, tabData.mType);
            Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_BUILDINT, 0, 0);
		}

		// Models, sound, blink flags and guidance update only in the "Home" game state. Vitality,
		// tracking, the tech check and the message below run in any state.
		if (GameState.Current.GetName() == "Home") {
			//更新界面
			AudioSource audio = null;
			if (Home.BuildMap.ContainsKey(build.m_uBuildGUID))
				audio = Home.BuildMap[build.m_uBuildGUID].GetComponent<BuildModelList> ().audio;
			BuildFinishUI_List.ClearBuildUpUI(GUID);
			HomeUIBase.Update(HomeUIType.ERROR);

			//更新模型
			Home.mHomeScirpt.SetBuildLevelModel (build);
			Home.mHomeScirpt.SetBuildBuildingModel(build, false);

			StoryManager.BuildLevelStory(build.m_uBuildType);

			if (audio != null) {
				// normal play current;
				audio.clip = PlayNormalSound.sbuilding_LevelupDone;
				audio.Play();
			}
						
			// 如果是指挥官，检查光点符
			if (tabData.mType == (int)BuildType.Commond) 
			{
				CommanderOpeater.CheckCurCmdBlink ();
			}
            //军队部队升级触发闪烁
            if (tabData.mType == (int)BuildType.ShipFactory)
            {
                if (ShipInterface.CheckIsLevelUp(Player.MainShipGuid) ||
                    ShipInterface.CheckIsUpGrade(Player.MainShipTabID)) {
                    BlinkTipCollect.ShipLvup = true;
                }
            }
			//兵工厂升级触发闪烁
			if (tabData.mType == (int)BuildType.TroopFactory)
			{
				if (TechCenterDelegate.GetCanUpTechCount() > 0)
					BlinkTipCollect.ToggleTroop = true;
			}

			//判断是否完成指定建筑的升级或者创建的新手引导
			GuidanceManager.TouchGuidanceOnBuild((int)build.m_uBuildType);
		}

		// Counts one speed-up use toward vitality.
		VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_UseSpeed);
		PlatformUtil.TrackEventWithLabel("BuildingSpeed", build.m_uBuildType.ToString());

		//检测如果TABLE表内有该BUILD_TYPE
		TechCenterDelegate.OnBuildChg_CheckTech(tabData.mType, tabData.mLevel);
		
		// Always reports a CG_Speed message with the caller's time, including when called from the
		// combined upgrade callback.
		CGHomeMsg msgBase = new CGHomeMsg();			

		msgBase.Type = (byte)CGHomeType.CG_Speed;
		msgBase.GUID = GUID;
		msgBase.Pos = build.m_nBuildPos;
        msgBase.Time = auCurTime;
		Player.SendMessage(msgBase, Player.GameSession);
		return true;
    }
	
	//建筑升级
	public static bool DealBuildUpGrade(ulong GUID, uint auCurTime)
	{
        // Returns false for an unknown building or a building at its highest level; otherwise it
        // starts the upgrade timer and reports it.
        BuildingArchive build = HomeData.GetBuildByGUID(GUID);
		if ( null == build )
			return false;
        
		AudioSource audio = null;
		if (Home.BuildMap.ContainsKey(build.m_uBuildGUID))
			audio = Home.BuildMap[build.m_uBuildGUID].GetComponent<BuildModelList> ().audio;
		BulidField ordField = HomeTabLogic.GetBuildTab( (int)build.m_uBuildType );
		if (ordField.mNextIndex < 0)      
			return false;

        BulidField tarField = Table<BulidField>.GetField(ordField.mNextIndex);
        ulong ulTotalTime = (ulong)tarField.mTime;
        // Build gain is a percentage cut of the row's time. Example: 1000 s with gain 20 gives
        // ceil(1000*80/100) = 800 s, so the finish time is now + 800.
        int nNeedTime = Mathf.CeilToInt((float)ulTotalTime * (100 - build.m_nBuildGain) / 100f);
        build.m_uFinishTime = auCurTime + (uint)nNeedTime;

		Home.RetMsg_LevelUpSuccess(GUID, build.m_nBuildPos);
		// Resource accrual stops at the upgrade start; the finish and cancel paths restart it with
		// BeginResAdd.
		HomeData.StopResAdd(GUID, auCurTime);

		// true switches the building to its under-construction model.
		Home.mHomeScirpt.SetBuildBuildingModel(build, true);

		//刷新界面
		HomeUIBase.Update(HomeUIType.ERROR);
		BuildFinishUI_List.ClearBuildUpUI(GUID);
		PlatformUtil.TrackEventWithLabel("BuildingLevelup", build.m_uBuildType.ToString());
		if (audio != null) {
			audio.clip = PlayNormalSound.sbuilding_Levelup;
			audio.Play();
		}
		CGHomeMsg msgBase = new CGHomeMsg();			

		msgBase.Type = (byte)CGHomeType.CG_LevelUp;
		msgBase.GUID = GUID;
		msgBase.Pos = build.m_nBuildPos;
        msgBase.Time = auCurTime;
		Player.SendMessage(msgBase, Player.GameSession);
	
		// The level-up window closes, and a BuildStateChange event fires for listeners.
		UIMgr.GetInstence().HideUI(PathConfig.BuildLevelUpUI);
        EventMgr.FireEvent(EventEnum.BuildStateChange);
		return true;
	}

	/// <summary>
	/// Adds the current server time to DealBuildUpGrade and sends the CRC message only when the
	/// upgrade started.
	/// </summary>
	public static bool OnUpGrade(ulong GUID)
	{
        uint uCurTime = Player.GetCurServerTime();
		if (!DealBuildUpGrade(GUID, uCurTime))
			return false;
		CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HOME_BUILD);

		return true;
	}

#endregion 

	//返回建筑操作
	public static void BuildingClickConvert(int nParam, CurrencyLogicType Type) {
		// Dispatches a finished currency step by its logic type. Other types are ignored.
		if (Type == CurrencyLogicType.CULOGIC_BUILDING) 
		{
			Home.mHomeScirpt.OnCurrencyUse();
		}
		else if (Type == CurrencyLogicType.CULOGIC_BUILDLEVELUP) 
		{
			UIMgr.GetInstence().HideUI(PathConfig.BuildLevelUpUI);

            // Uses the GUID stored by the CG_LevelUp case, then clears both static values.
            OnUpGrade(uBuildGUID);
			uBuildGUID = 0;
            nPos = -1;
		}
	}

	//返回建筑资源 （升级或者建造时返回）
    public static void HanlBuildGetCurr(BuildingArchive build, bool bAdd) {

        // Gives cancelled build or upgrade costs back (bAdd true) and shows the gain tip.
        if (build == null)
            return;

        BulidField tabField = HomeTabLogic.GetBuildTab( (int)build.m_uBuildType );
        // State 2 refunds the current row. State 1 with a next row refunds that next row, whose
        // costs paid for the pending upgrade.
        if (build.m_nBuildState == 2) {
            //建造 不处理
        } else if (build.m_nBuildState == 1 && tabField.mNextIndex > 0) {
			tabField = HomeTabLogic.GetBuildTab( tabField.mNextIndex );
        }

		CostAndGetTipDataList aList = new CostAndGetTipDataList();
		aList.Clear();

		BuildCurrencyReduce(tabField, bAdd, aList);
		
    	CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_CannelBuildLvUp, aList);
    }

	//建筑费用
    public static void BuildCurrencyReduce(BulidField tab, bool bAdd, CostAndGetTipDataList aTipDataList) {
        // Only positive amounts change the balance, but all four currencies, zeros included, go
        // into the tip list.
        if (bAdd)
        {
            if (tab.mNeedToken > 0) {
                Player.PlayerBase.AddCurrency(CurrencyType.TOKEN, (uint)tab.mNeedToken);
            }

            if (tab.mNeedMoney > 0) {
                Player.PlayerBase.AddCurrency(CurrencyType.MONEY, (uint)tab.mNeedMoney);
            }

            if (tab.mNeedOre > 0) {
                Player.PlayerBase.AddCurrency(CurrencyType.ORE, (uint)tab.mNeedOre);
            }

            if (tab.mNeedSeniorOre > 0) {
                Player.PlayerBase.AddCurrency(CurrencyType.SENIORORE, (uint)tab.mNeedSeniorOre);
            }
        }
        else
        {
            if (tab.mNeedToken > 0) {
                Player.PlayerBase.ReduceCurrency(CurrencyType.TOKEN, (uint)tab.mNeedToken);
            }
			
            if (tab.mNeedMoney > 0) {
                Player.PlayerBase.ReduceCurrency(CurrencyType.MONEY, (uint)tab.mNeedMoney);
            }
			
            if (tab.mNeedOre > 0) {
                Player.PlayerBase.ReduceCurrency(CurrencyType.ORE, (uint)tab.mNeedOre);
            }
			
            if (tab.mNeedSeniorOre > 0) {
                Player.PlayerBase.ReduceCurrency(CurrencyType.SENIORORE, (uint)tab.mNeedSeniorOre);
            }
        }

		aTipDataList.AddMoney(CurrencyType.TOKEN, (uint)tab.mNeedToken);
		aTipDataList.AddMoney(CurrencyType.MONEY, (uint)tab.mNeedMoney);
		aTipDataList.AddMoney(CurrencyType.ORE, (uint)tab.mNeedOre);
		aTipDataList.AddMoney(CurrencyType.SENIORORE, (uint)tab.mNeedSeniorOre);
	}


/*                                  飞行建筑飞行返回                                     */
	public static void ClickEventMsg(int ranIndex, int ranTabID, byte nByetIndex, int Pram)
	{
		// Reports a click on a flying object and applies its reward locally at once.
		FlyBuildField flyTab = Table<FlyBuildField>.GetField(ranTabID);
		uint uCurTime = Player.GetCurServerTime();
		CGHomeMsg msgBase = new CGHomeMsg();	
		// 62 is the raw message type for a player clicking a flying object.
		msgBase.Type = 62;		//客户端飞行物被玩家点击
		msgBase.Pos = 0;
		msgBase.ClickEventType = (byte)flyTab.mType;		
		msgBase.RanIndex = ranIndex;
		msgBase.RanTabID = ranTabID;
		msgBase.ByetIndex = nByetIndex;
		msgBase.Pram = Pram;
        msgBase.Time = uCurTime;

		// HomeType is 0 in the player's own home, 1 in a friend's home and 2 in an alliance
		// member's home, as decided by the HomeDataSource checks.
		if( HomeDataSource.IsInSelfHome() )
		{
			msgBase.HomeType = 0;
		}
		else
		{
			msgBase.FriendGUID = OtherPlayer.PlayerGuid;
			if( HomeDataSource.InFriendAndIsFinish() )
			{
				msgBase.HomeType = 1;
			}
			else if( HomeDataSource.IsAllianceMemberIsFinish() )
			{
				msgBase.HomeType = 2;
			}
			else
			{
				// Outside those three cases, the click is dropped and nothing is sent or granted.
				return;
			}
		}
		Player.SendMessage(msgBase, Player.GameSession);

		//给客户端现实加时间
		uint uTimeNum = (uint)flyTab.mCurrencyCount;
		// Types other than 2 credit the table's currency count before any server reply.
		if (flyTab.mType != 2)
	  	{
			CostAndGetTipDataList aList = new CostAndGetTipDataList();
			aList.Clear();
			aList.AddMoney((CurrencyType)flyTab.mCurrencyType, uTimeNum);
			CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_LongTreChest, aList);

			Player.PlayerBase.AddCurrency((CurrencyType)flyTab.mCurrencyType, uTimeNum);
        }

		// The home UI refreshes only in the player's own home.
		if( msgBase.HomeType == 0 )
			HomeUIBase.Update(HomeUIType.ERROR);

        // Each flying type maps to its own CRC logic message.
        if (flyTab.mType == 0)		//战机警报
        {
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HOME_AIRPLANE);
        }
        else if (flyTab.mType == 1)		//资源补给
        {
             CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HOME_CURR);  
        }
        else if (flyTab.mType == 2)		//宝箱
        {

            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_HOME_BOX);
        }
        PlatformUtil.TrackEventWithLabel("BuildingFly", ranTabID.ToString());
	}

	//不在自己家园无法点击，资源不足
	public static void ClickFlyingBuildFail(int nTabID)
	{
		// An unknown table ID is ignored.
		FlyBuildField flyTab = Table<FlyBuildField>.GetField(nTabID);
		if( flyTab != null )
		{
			// Removes the reward added locally when the server rejects the click; type 2 (chest)
			// added nothing locally.
			if (flyTab.mType != 2)
				Player.PlayerBase.ReduceCurrency( (CurrencyType)flyTab.mCurrencyType, (uint)flyTab.mCurrencyCount );
			HomeUIBase.Update(HomeUIType.ERROR);
		}
	}

	public static void BuildLvUpTips(BuildingArchive build)
	{
		BulidField objBuild = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
		// Exits when the level HomeData reports for this type, given this GUID, already reaches
		// the new level. The tip therefore shows only for a newly highest level.
		int nMaxLevel = HomeData.GetBuildHighestLvByType(objBuild.mType, build.m_uBuildGUID);
		if( nMaxLevel >= objBuild.mLevel )
			return;

		int nValues = 0;
		string tipMsg = string.Empty;
		if (objBuild.mType == (int)BuildType.TurretFactory)		//军事防御单位容量基数
		{
			// Turret factories show the storage capacity from the row with the same ID.
			TroopsStorageField objStoreage = Table<TroopsStorageField>.GetField((int)build.m_uBuildType);
			nValues = objStoreage.mMaxCount;
            tipMsg = Table<StrDicField>.GetField((int)STRDIC_TYPE.AddPromote).mStrContent;
			tipMsg = string.Format(tipMsg, objBuild.mName, nValues);
		}
		else if (objBuild.mType == (int)BuildType.ResFactory || objBuild.mType == (int)BuildType.OreFactory
			      || objBuild.mType == (int)BuildType.SeniorOreFactory)	//资源每小时产量
		{
			BuildingProduceArchive objProduce1 = HomeData.GetProduceByBuildGUID(build.m_uBuildGUID);
			if(objProduce1 == null)
				return;
				
			ResMineField objMine = HomeTabLogic.GetResMineTabByBuild((int)(int)build.m_uBuildType);
			// Hourly output is the cycles per hour times the add value over 100. Example: mTime 30
			// and add value 50 give 120 cycles and 120*50/100 = 60 per hour.
			int nFactory2 = Mathf.FloorToInt (3600 / objMine.mTime);
			int nPerhour = Mathf.FloorToInt (nFactory2 * objProduce1.mResFactory.m_uAddValue / 100);
            tipMsg = Table<StrDicField>.GetField((int)STRDIC_TYPE.AddPromoteRes).mStrContent;
			tipMsg = string.Format(tipMsg, objBuild.mName, nPerhour);
		}
		else if (objBuild.mType == (int)BuildType.TroopFactory)		//解锁战机
		{
			// Troop factories name the first tech whose required building level equals the new
			// level. The loop stops at that match even when no ship row is found.
			foreach(TechOpenUpField techOpenObj in Table<TechOpenUpField>.GetElemAt())
			{
				if( techOpenObj.BuildLvEx == objBuild.mLevel )				//建筑等级匹配的战机
				{
					TechTroopsMapField techMapObj = Table<TechTroopsMapField>.GetField(techOpenObj.TechID);
					uint troopTabID = TroopInterface.GetTabIDByTroopType((uint)techMapObj.TroopsID);
					ChildShipField shipField = Table<ChildShipField>.GetField((int)troopTabID);
					if( shipField != null )
					{
                        tipMsg = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuildLvOpenTroop).mStrContent;
						tipMsg = string.Format(tipMsg, shipField.mName);
					}
					break;
				}
			}
		}

		// An empty message means none of the cases produced a tip.
		if (tipMsg != string.Empty)
			CommonTip.PushMsg(tipMsg);
	}
	#region 销毁建筑的时候计算资源后返回
	//资源部分
	public static void DesBuildReturnRes(BuildingArchive build)
	{
		// Refunds every cost spent on a building being destroyed, adds troop costs for production
		// buildings, and shows one combined tip.
		BulidField objTabFie = Table<BulidField>.GetField((int)build.m_uBuildType);
		CostAndGetTipDataList aList = new CostAndGetTipDataList();
		aList.Clear();
		// States 1 and 100 also refund the next row's cost, which paid for the upgrade in
		// progress.
		if (build.m_nBuildState == 1 || build.m_nBuildState == 100)
		{

			if (objTabFie.mNextIndex > 0)		//如果还有上级建筑
			{
				BulidField OrdObj = HomeTabLogic.GetBuildTab(objTabFie.mNextIndex);
				BuildCurrencyReduce(OrdObj, true, aList);	//返回建造费用
			}
		}

		// Walks down the mUpIndex chain and refunds each level's cost. Starting at a level-3 row
		// refunds levels 3, 2 and 1, and leaves objTabFie on the lowest row.
		while(true)
		{
            BuildCurrencyReduce(objTabFie, true, aList);		//返回建造费用
			if (objTabFie.mUpIndex <= 0)
				break;
			objTabFie = Table<BulidField>.GetField(objTabFie.mUpIndex);
		}
		
		//假如是兵工厂的需要重新计算所有的解锁战机返回的费用
		if( objTabFie.mType == 0 )
		{
			BuildingProduceArchive objProduce = HomeData.GetBuildProduce(build.m_uBuildGUID, false);
			if( objProduce != null && objProduce.mTroopData != null )
			{
				// Each gained and each produced troop entry refunds its per-unit making cost times
				// its count. Entries with no count, or with no ship row, are skipped.
				foreach( var item in objProduce.mTroopData.mGain )
				{
					if(item.mCount <= 0)
						continue;
					int nTabID = (int)TroopInterface.GetTabIDByTroopType(item.mType);
					if( !Table<ChildShipField>.IsHaveField( nTabID ) )
						continue;

					ChildShipField shipField = Table<ChildShipField>.GetField(nTabID);
					foreach( OperNeedRes needRes in shipField.mMakeNeedMoney )
					{
						if(needRes.mCount <= 0)
							continue;
						Player.PlayerBase.AddCurrency( (CurrencyType)needRes.mType, (needRes.mCount * item.mCount) );
						aList.AddMoney((CurrencyType)needRes.mType, (needRes.mCount * item.mCount));
					}
				}
				foreach( var item in objProduce.mTroopData.mProduce )
				{
					if(item.mCount <= 0)
						continue;
					int nTabID = (int)TroopInterface.GetTabIDByTroopType(item.mType);
					if( !Table<ChildShipField>.IsHaveField( nTabID ) )
						continue;

					ChildShipField shipField = Table<ChildShipField>.GetField(nTabID);
					foreach( OperNeedRes needRes in shipField.mMakeNeedMoney )
					{
						if(needRes.mCount <= 0)
							continue;
						Player.PlayerBase.AddCurrency( (CurrencyType)needRes.mType, (needRes.mCount * item.mCount) );
						aList.AddMoney((CurrencyType)needRes.mType, (needRes.mCount * item.mCount));
					}
				}
			}
		}

		// A single destroy tip lists every refunded amount gathered above.
		CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_DestroyBuild, aList);
	}
	#endregion
}
