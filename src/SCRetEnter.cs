/*
 * Decodes the server's reply to the enter-game request and installs the returned character state
 * into the client's global game state. The first byte is a result code. Only a success code is
 * followed by a long body: base player fields, recruit slots, home refresh events, talents,
 * achievements, handbooks, ships, buildings, building production, instance records and PvP
 * records, read in one fixed sequence. On failure, ProcessMessage shows a tip or the version
 * screen and re-enables the login button. On success it copies everything onto Player and related
 * managers, seeds the random generator, stores the character name in preferences and sends a batch
 * of follow-up data requests.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


public class SCRetEnter : Message
{

    // Succ,Auth failed or Error
    public enum RetType
    {
        RET_INVALID = 0,
        RET_OK = 1,		        // 角色登录、创建成功
        RET_ERROR = 2,          // 创建失败
        RET_AUTH_FAILED = 3,    // 认证失败
        RET_VERSION_ERROR = 4,  // 版本不符
    }

    /// <summary>
    /// Result code read first. Only RetType.RET_OK makes FromBuffer read the rest of the body.
    /// </summary>
    byte mType;
    byte mSessionNum;

    uint mServerTime;
    sbyte mServerTimeZone;

    uint muServerOpenTime;
    int muServerActOpen;

    PlayerBaseArchive mPlayerBaseArchive = new PlayerBaseArchive();
    FubenArchive mFubenArchive = new FubenArchive();
    List<CommanderArchive> mCommanderRecruit = new List<CommanderArchive>();
    List<ShipArchive> mShipArchive = new List<ShipArchive>();
    List<BuildingArchive> mBuildingArchive = new List<BuildingArchive>();
    /// <summary>
    /// Read in the middle of the stream but applied only in ProcessMessage, after the new
    /// PlayerBase has been installed.
    /// </summary>
    byte uBuildQueueCount;
    List<BuildingProduceArchive> mBuildingProduceArchive = new List<BuildingProduceArchive>();
    FriendPhysicalGiveArchive mFriendPhysicalGiveData = new FriendPhysicalGiveArchive();
    HomeRefresh mRefresh = new HomeRefresh();
    List<PvpFubenArchive> mPvpFubenArchiveList = new List<PvpFubenArchive>();
    AchievementArchive mAchievements = new AchievementArchive();

    public SCRetEnter()
		: base((ushort)MsgDef.RetEnter)
	{
	}

    public override Message CreateMessage()
    {
        return new SCRetEnter();
    }

    /// <summary>
    /// Each read consumes the stream in sequence. The order and every fixed loop count below must
    /// match what the server writes, because one extra or missing read shifts every later field.
    /// </summary>
    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mType);

        // For any other result, every field keeps its default value; ProcessMessage checks mType
        // before it uses any of them.
        if (mType == (byte)RetType.RET_OK)
        {
            s.PopRecvBuffer(out mSessionNum);

            s.PopRecvBuffer(out mServerTime);
            s.PopRecvBuffer(out mServerTimeZone);
            s.PopRecvBuffer(out muServerOpenTime);
            s.PopRecvBuffer(out muServerActOpen);

            s.PopRecvBuffer(out mPlayerBaseArchive.muGameSessionID);
            s.PopRecvBuffer(out mPlayerBaseArchive.muGUID);
            s.PopRecvBuffer(out mPlayerBaseArchive.muWorldId);
            s.PopRecvBuffer(out mPlayerBaseArchive.mszName);
            s.PopRecvBuffer(out mPlayerBaseArchive.mszInfoTips);
            s.PopRecvBuffer(out mPlayerBaseArchive.mHeadID);
            s.PopRecvBuffer(out mPlayerBaseArchive.muLevel);
            s.PopRecvBuffer(out mPlayerBaseArchive.muExp);
            s.PopRecvBuffer(out mPlayerBaseArchive.muPhysical);
            s.PopRecvBuffer(out mPlayerBaseArchive.muPhysicalMax);
            s.PopRecvBuffer(out mPlayerBaseArchive.TeamData.mMainShipIndex);
            // The main ship GUID arrives as a long and is stored through the GUID wrapper's Value.
            long uMainShipGUID = 0;
            s.PopRecvBuffer(out uMainShipGUID);
            mPlayerBaseArchive.TeamData.mMainShipGUID.Value = uMainShipGUID;
            // Reads exactly MAX_PLAYER_FIGHTING_NUM troop slots, whether or not they are filled.
            for (int indx = 0; indx < PlayerTeamData.MAX_PLAYER_FIGHTING_NUM; ++indx)
            {
                s.PopRecvBuffer(out mPlayerBaseArchive.TeamData.Troop[indx]);
            }
            
            s.PopRecvBuffer(out mPlayerBaseArchive.miMapID);
            s.PopRecvBuffer(out mPlayerBaseArchive.mPos.x);
            s.PopRecvBuffer(out mPlayerBaseArchive.mPos.y);
            s.PopRecvBuffer(out mPlayerBaseArchive.mPos.z);
            s.PopRecvBuffer(out mPlayerBaseArchive.muToken);
            s.PopRecvBuffer(out mPlayerBaseArchive.muMoney);
            s.PopRecvBuffer(out mPlayerBaseArchive.muOre);
            s.PopRecvBuffer(out mPlayerBaseArchive.muSeniorOre);
            s.PopRecvBuffer(out mPlayerBaseArchive.muEndlessMoney);
            s.PopRecvBuffer(out mPlayerBaseArchive.mCommanderExp);
            s.PopRecvBuffer(out mPlayerBaseArchive.muFriendMoney);
            s.PopRecvBuffer(out mPlayerBaseArchive.muGamblingMoeny1);
            s.PopRecvBuffer(out mPlayerBaseArchive.muGamblingMoney2);
            // Exactly 11 seeds are read; ProcessMessage later passes this array to
            // RandomPro.SRand.
            for ( uint i = 0; i < 11; ++i )
            {
                s.PopRecvBuffer(out mPlayerBaseArchive.mRandSeeds[i]);
            }
            s.PopRecvBuffer(out mPlayerBaseArchive.mCreateTime);
            // Reads exactly 150 entries into mMD.
            for ( int i = 0; i < 150; ++i )
            {
                s.PopRecvBuffer(out mPlayerBaseArchive.mMD[i]);
            }
            s.PopRecvBuffer(out mPlayerBaseArchive.muGUIDSerial);
            s.PopRecvBuffer(out mPlayerBaseArchive.mArenaScore);
            s.PopRecvBuffer(out mPlayerBaseArchive.mWafer);
            s.PopRecvBuffer(out mPlayerBaseArchive.muAllianceID);
            s.PopRecvBuffer(out mPlayerBaseArchive.muRechargeToken);
            s.PopRecvBuffer(out mPlayerBaseArchive.muRMB);
            for (int i = 0; i < 3; ++i)
            {
                s.PopRecvBuffer(out mPlayerBaseArchive.mTopLv[i]);
            }
            s.PopRecvBuffer(out mPlayerBaseArchive.m_bResetName);
            s.PopRecvBuffer(out mPlayerBaseArchive.mnStoryID);
            s.PopRecvBuffer(out uBuildQueueCount);
            s.PopRecvBuffer(out mPlayerBaseArchive.muStoragePhysicalCount);

            s.PopRecvBuffer(out mPlayerBaseArchive.mSailStartTime);
            s.PopRecvBuffer(out mPlayerBaseArchive.mSailTargetID);
            s.PopRecvBuffer(out mPlayerBaseArchive.muFubenBuffID);

            // Four ints fill sections 0 to 3 of the first-research flag in order, with sectionData
            // reused as scratch for each.
            int sectionData = 0;
            s.PopRecvBuffer(out sectionData);
            mPlayerBaseArchive.mStarResearch.mFirstFlag.InitSection(0, sectionData);
            s.PopRecvBuffer(out sectionData);
            mPlayerBaseArchive.mStarResearch.mFirstFlag.InitSection(1, sectionData);
            s.PopRecvBuffer(out sectionData);
            mPlayerBaseArchive.mStarResearch.mFirstFlag.InitSection(2, sectionData);
            s.PopRecvBuffer(out sectionData);
            mPlayerBaseArchive.mStarResearch.mFirstFlag.InitSection(3, sectionData);

            s.PopRecvBuffer(out mPlayerBaseArchive.mStarResearch.mTodayIndex);
            s.PopRecvBuffer(out mPlayerBaseArchive.mStarResearch.mResearchDay);

            // Exactly 24 key/value pairs are always read so the stream stays aligned, but a pair
            // is kept only when the key is not UInt32.MaxValue and the value is positive. For
            // example, (7, 3) is added, while (7, 0) and (UInt32.MaxValue, 5) are read and
            // dropped.
            for (int i = 0; i < 24; ++i)
            {
                UInt32 key = 0;
                Int32 value = 0;
                s.PopRecvBuffer(out key);
                s.PopRecvBuffer(out value);
                if(key == UInt32.MaxValue || value <= 0)
                {
                    continue;
                }
                mPlayerBaseArchive.mStarResearch.mResearchTimes.Add(key, value);
            }
            
            s.PopRecvBuffer(out mPlayerBaseArchive.mCapture.mCaptureMining);
            s.PopRecvBuffer(out mPlayerBaseArchive.mBuyPhysicalTime);
            s.PopRecvBuffer(out mPlayerBaseArchive.mBuyPhysicalCount);
            s.PopRecvBuffer(out mPlayerBaseArchive.mLastChangePhysicalTime);

            s.PopRecvBuffer(out mPlayerBaseArchive.mRecruitTime);
            s.PopRecvBuffer(out mPlayerBaseArchive.mGuidanceID);
            s.PopRecvBuffer(out mPlayerBaseArchive.mTransmitCount);
            s.PopRecvBuffer(out mPlayerBaseArchive.mTransmitTime);
            s.PopRecvBuffer(out mPlayerBaseArchive.mbyFriendMaxNum);
            
            //招聘舰队
            for (int i = 0; i < 3; ++i)
            {
                // Three recruit slots are always read. World and GUID are not part of the stream,
                // so they are set to 0 here.
                CommanderArchive recruit = new CommanderArchive();
                recruit.muWorld = 0;
                long temp = 0;
                recruit.muCommanderGUID.Value = temp;
                s.PopRecvBuffer(out recruit.muCommanderType);
                s.PopRecvBuffer(out recruit.muLevel);
                s.PopRecvBuffer(out recruit.muExp);
                s.PopRecvBuffer(out recruit.mAttack);
                s.PopRecvBuffer(out recruit.mAttackGrowth);
                s.PopRecvBuffer(out recruit.mDefence);
                s.PopRecvBuffer(out recruit.mDefGrowth);
                s.PopRecvBuffer(out recruit.mShield);
                s.PopRecvBuffer(out recruit.mShieldGrowth);
                s.PopRecvBuffer(out recruit.mCommand);
                s.PopRecvBuffer(out recruit.mCommandGrowth);
                s.PopRecvBuffer(out recruit.mParam);
                //星级
                s.PopRecvBuffer(out recruit.mUpGradeLv);

                //战斗中额外战法属性
                int index = 0;
                // Eight battle attribute pairs, then ten skill triples, are read for every slot,
                // even an empty one.
                for (index = 0; index < 8; ++index)
                {
                    s.PopRecvBuffer(out recruit.mBattleEyeAttr[index].mAttrID);
                    s.PopRecvBuffer(out recruit.mBattleEyeAttr[index].mValue);
                }

                //战法
                for (index = 0; index < 10; ++index)
                {
                    s.PopRecvBuffer(out recruit.mSkillList[index].m_uSkillID);
                    s.PopRecvBuffer(out recruit.mSkillList[index].m_uSkillType);
                    s.PopRecvBuffer(out recruit.mSkillList[index].m_IsActive);

                }
                // Only slots with a positive commander type are kept, and mIndex records the
                // original slot position. If slot 0 is empty and slots 1 and 2 are filled, the
                // list holds two entries with mIndex 1 and 2.
                if (recruit.muCommanderType > 0)
                {
                    recruit.mIndex = i;
                    mCommanderRecruit.Add(recruit);
                }
            }

            // The friend physical-give archive reads its own portion of the stream.
            mFriendPhysicalGiveData.PopRecvBuffer(s);
            
            s.PopRecvBuffer(out mRefresh.muGUID);

            // This event pair is read only to move past it; the values are not stored anywhere.
            ClickEvent unusedEvent = new ClickEvent();
            s.PopRecvBuffer(out unusedEvent.muEventIndex);
            s.PopRecvBuffer(out unusedEvent.muEventByte);
            // The treasure chest and gift box click events follow, each as an index then a byte.
            s.PopRecvBuffer(out mRefresh.mTreChesClickEvent.muEventIndex);
            s.PopRecvBuffer(out mRefresh.mTreChesClickEvent.muEventByte);
            s.PopRecvBuffer(out mRefresh.mGiftBoxClickEvent.muEventIndex);
            s.PopRecvBuffer(out mRefresh.mGiftBoxClickEvent.muEventByte);


            // A single star ID is read into slot 0.
            for (int i = 0; i < 1; i++)
            {
                s.PopRecvBuffer(out mPlayerBaseArchive.mStarID[i]);
            }

            // 天赋点数
             s.PopRecvBuffer(out mPlayerBaseArchive.mTalentPoint);
             // The talent archive reads its own block right after the talent points.
             mPlayerBaseArchive.mTalentArchive.Read(s);

			//军团科技
            for (int i = 0; i < 3; ++i)
            {
                // Reads three alliance experience values, then the achievement archive's own
                // block.
                s.PopRecvBuffer(out mPlayerBaseArchive.m_AlliancePropExp[i]);
            }


            //玩家成就信息
            mAchievements.Read(s);

            //图鉴
            for (int i = 0; i < 100; ++i)
            {
                // Exactly 100 commander handbook entries, then 500 equipment handbook entries, are
                // read.
                s.PopRecvBuffer(out mPlayerBaseArchive.m_CommanderHandBook[i]);
            }
            //图鉴装备
            for (int i = 0; i < 500; ++i)
            {
                s.PopRecvBuffer(out mPlayerBaseArchive.m_EquipHandBook[i]);
            }
            //每日抽签
            mPlayerBaseArchive.m_EverydayLotteryArchive.Read(s);

			//读取舰船数据
            ushort shipNum = 0;
            // The ship count is a ushort, so the list holds at most 65535 ships. Clearing first
            // makes the list hold only the ships from this reply.
            s.PopRecvBuffer(out shipNum);
            mShipArchive.Clear();
            for (int i = 0; i < shipNum; i++)
            {
                ShipArchive temp = new ShipArchive();
                s.PopRecvBuffer(out temp.muWorld);
                // SA is reused as scratch for the ship GUID and then for the five equipment GUIDs,
                // each copied into its wrapper's Value.
                long SA = 0;
                s.PopRecvBuffer(out SA);
                temp.muShipGUID.Value = SA;
                s.PopRecvBuffer(out temp.muShipType);
                s.PopRecvBuffer(out SA);
                temp.mEquipGUID[0].Value = SA;
                s.PopRecvBuffer(out SA);
                temp.mEquipGUID[1].Value = SA;
                s.PopRecvBuffer(out SA);
                temp.mEquipGUID[2].Value = SA;
                s.PopRecvBuffer(out SA);
                temp.mEquipGUID[3].Value = SA;
                s.PopRecvBuffer(out SA);
                temp.mEquipGUID[4].Value = SA;
                s.PopRecvBuffer(out temp.muShoot);
                s.PopRecvBuffer(out temp.muMiss);
                s.PopRecvBuffer(out temp.muAttack);
                s.PopRecvBuffer(out temp.muDefence);
                s.PopRecvBuffer(out temp.muShield);
                s.PopRecvBuffer(out temp.muSpeed);
                // Reads one skill for each slot, up to MAX_SHIPSKILL_COUNT.
                for (int j = 0; j < GameDefine.MAX_SHIPSKILL_COUNT; ++j)
                {
                    s.PopRecvBuffer(out temp.mnSkill[j]);
                }
                mShipArchive.Add(temp);
            }
            
			//读取建筑数据
            ushort buildNum = 0;
            // Buildings come as a ushort count followed by nine fields each.
            s.PopRecvBuffer(out buildNum);
            mBuildingArchive.Clear();
            for (int i = 0; i < buildNum; i++)
            {
                BuildingArchive temp = new BuildingArchive();
                s.PopRecvBuffer(out temp.m_uWorldId);
                s.PopRecvBuffer(out temp.m_uBuildGUID);
                s.PopRecvBuffer(out temp.m_uBuildType);
                s.PopRecvBuffer(out temp.m_nBuildState);
                s.PopRecvBuffer(out temp.m_uFinishTime);
                s.PopRecvBuffer(out temp.m_nBuildPos);
                s.PopRecvBuffer(out temp.m_nBuildResGain);
                s.PopRecvBuffer(out temp.m_nBuildGain);
                s.PopRecvBuffer(out temp.m_nBuildProduceGain);
                mBuildingArchive.Add(temp);
            }
            ushort buildProduceNum = 0;
            // Production entries come as a ushort count; each entry's length depends on its
            // control type.
            s.PopRecvBuffer(out buildProduceNum);
            mBuildingProduceArchive.Clear();
            for (int i = 0; i < buildProduceNum; i++)
            {
                BuildingProduceArchive temp = new BuildingProduceArchive();
                s.PopRecvBuffer(out temp.mBuildGuid);
                ushort type = 0;
                s.PopRecvBuffer(out type);
                // The control type decides what follows the finish time. TechLvUp and TechOpen
                // carry common data, TroopMake carries two lists, ShipMake three fields, GatherRes
                // two fields, and any other type carries nothing. A new type must be handled here,
                // or every later read shifts.
                temp.SetCtrlType((BuildFunCtrlEnum)type);
                s.PopRecvBuffer(out temp.mFinishTime);
                if ((BuildFunCtrlEnum)type == BuildFunCtrlEnum.TechLvUp ||
                    (BuildFunCtrlEnum)type == BuildFunCtrlEnum.TechOpen)
                {
                    s.PopRecvBuffer(out temp.mCommonData.mDataType);
                    s.PopRecvBuffer(out temp.mCommonData.mData);
                }
                else if ((BuildFunCtrlEnum)type == BuildFunCtrlEnum.TroopMake)
                {
                    temp.mTroopData.Clear();
                    s.PopRecvBuffer(out temp.mTroopData.mTime);
                    byte tempNum = 0;
                    // The produce list and the gain list each have a one-byte count, so each holds
                    // at most 255 entries.
                    s.PopRecvBuffer(out tempNum);
                    for (int j = 0; j < tempNum; j++)
                    {
                        MakeProduce makeTemp = new MakeProduce();
                        s.PopRecvBuffer(out makeTemp.mType);
                        s.PopRecvBuffer(out makeTemp.mCount);
                        temp.mTroopData.mProduce.Add(makeTemp);
                    }
                    s.PopRecvBuffer(out tempNum);
                    for (int j = 0; j < tempNum; j++)
                    {
                        MakeProduce makeTemp = new MakeProduce();
                        s.PopRecvBuffer(out makeTemp.mType);
                        s.PopRecvBuffer(out makeTemp.mCount);
                        temp.mTroopData.mGain.Add(makeTemp);
                    }
                }
                else if ((BuildFunCtrlEnum)type == BuildFunCtrlEnum.ShipMake)
                {
                    temp.mShipData.Clear();
                    s.PopRecvBuffer(out temp.mShipData.mTime);
                    s.PopRecvBuffer(out temp.mShipData.mMakeType);
                    s.PopRecvBuffer(out temp.mShipData.mBalanceTime);
                }
                else if ((BuildFunCtrlEnum)type == BuildFunCtrlEnum.GatherRes)
                {
                    s.PopRecvBuffer(out temp.mResFactory.m_nResCount);
                    s.PopRecvBuffer(out temp.mResFactory.m_uAddValue);
                }
                mBuildingProduceArchive.Add(temp);
            }

            // The instance archive is cleared before filling, so the fixed lists below start
            // empty.
            mFubenArchive.Clear();
            s.PopRecvBuffer(out mFubenArchive.miFubenMapId);
            s.PopRecvBuffer(out mFubenArchive.miTowerMapId);
            s.PopRecvBuffer(out mFubenArchive.miTowerRefreshCount);
            s.PopRecvBuffer(out mFubenArchive.miTowerRefreshTime);
            s.PopRecvBuffer(out mFubenArchive.miDieFlag);
            s.PopRecvBuffer(out mFubenArchive.miDieCount);
            // Exactly 300 instance records and then 20 limit records are always read.
            for (int i = 0; i < 300; i++)
            {
                FubenSubData temp = new FubenSubData();
                s.PopRecvBuffer(out temp.mbyData);
                s.PopRecvBuffer(out temp.mbyStar);
                s.PopRecvBuffer(out temp.muWipeCoolTime);
                s.PopRecvBuffer(out temp.mbyWipeCount);
                s.PopRecvBuffer(out temp.muWipeDay);
                mFubenArchive.mData.Add(temp);
            }
            for (int i = 0; i < 20; ++i)
            {
                FubenLimitData temp = new FubenLimitData();
                s.PopRecvBuffer(out temp.muOverTime);
                s.PopRecvBuffer(out temp.muWeek);
                s.PopRecvBuffer(out temp.mbyDay);
                s.PopRecvBuffer(out temp.mbyWeekCount);
                s.PopRecvBuffer(out temp.mbyDayCount);
                mFubenArchive.mLimitData.Add(temp);
            }
            // One PvP entry is read for each type below ePvpFuben_WanFa_Max.
            for (int i = 0; i < (int)PVP_FUBEN_WANFA_TYPE.ePvpFuben_WanFa_Max; ++i)
            {
                // One PvP archive is read for each PvP type, and the list index follows the type
                // order.
                PvpFubenArchive temp = new PvpFubenArchive();
                temp.Clear();
                temp.mArg.PopRecvBuffer(s);
                mPvpFubenArchiveList.Add(temp);
            }
        }
    }

    public override void ProcessMessage(Session s)
    {
        // Failure path: shows the auth-failed tip, the version screen, or a generic tip for any
        // other code, including RET_INVALID and RET_ERROR.
        if (mType != (byte)RetType.RET_OK)
        {
            if (mType == (byte)RetType.RET_AUTH_FAILED)
            {
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.RetEnterAuthFailed).mStrContent);
            }
            else if (mType == (byte)RetType.RET_VERSION_ERROR)  //提示客户端需要更新
            {
                UIMgr.GetInstence().ShowUI(PathConfig.VersionUI);
            }
            else
            {
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.RetEnterUnknown).mStrContent);
            }

			// Re-enables the start button and clears the status label so the player can try again.
			LoginMainUI si = LoginGameState.LoginMainUI.GetComponent<LoginMainUI>();
            si.StartGameBtn.collider.enabled = true;
            si.stateLabel.text = string.Empty;

            return;
        }

        // Success path. From here on, the decoded objects become the client's live state; they are
        // assigned by reference, not copied.
        Player.SessionNum = mSessionNum;

        Player.SetServerTime(mServerTime);

        Player.SetServerTimeZone(mServerTimeZone);
        Player.ServerOpenTime = muServerOpenTime;
        // PlayerBase must be replaced before anything below reads Player.PlayerBase, such as the
        // random seeds, the build queue count, the GUID for error reports and the payment
        // parameter.
        Player.PlayerBase = mPlayerBaseArchive;
        Player.ServerActOpenFlag = muServerActOpen;
        // Seeds the shared random generator from the 11 seeds just received.
        RandomPro.SRand(Player.PlayerBase.mRandSeeds);
        Player.CommanderRecruit = mCommanderRecruit;
        Player.Ships = mShipArchive;
        Player.BuildProduce = mBuildingProduceArchive;
        Player.Buildings = mBuildingArchive;
        Player.FriendPhysicalGiveData = mFriendPhysicalGiveData;
        HomeData.mRefresh = mRefresh;
        Player.FubenData = mFubenArchive;
        Player.Achievements = mAchievements;
		// Applies the queue count that was read separately in FromBuffer.
		Player.PlayerBase.SetBuildQueueCount(uBuildQueueCount); 
		LocalSaveVersionCheck.LateVersionCheck();
        // Stores the URL-escaped character name under a key made from the saved account plus the
        // server index. For example, account "abc" on server 2 uses the key "abc2".
        string szAccount = PlayerPrefs.GetString("Account");
        int serverIndex = PlayerPrefs.GetInt("SelectServer");
        PlayerPrefs.SetString(szAccount + serverIndex.ToString(), WWW.EscapeURL(mPlayerBaseArchive.mszName));

        // Error reports are tagged with the player GUID and use the server clock.
        ErrorReport.DataID = Player.PlayerBase.muGUID;
        ErrorReport.mGetData = Player.GetCurServerTime;

        TechCenterDelegate.OnRecvPlayerData();
        Player.PvpFubenArchiveList = mPvpFubenArchiveList;
        // Runs after Player.BuildProduce is set. For each TroopMake entry, the ulong building GUID
        // is cast to long to make a GUID and passed to TroopFactoryOperator.
        foreach (BuildingProduceArchive buildproduct in Player.BuildProduce)//判断是否有生产军队的军工厂，请求生产队列
        {
            if (buildproduct.GetCtrlType() == BuildFunCtrlEnum.TroopMake)
            {
                ulong buildguid = buildproduct.mBuildGuid;
                GUID guid = new GUID((long)buildguid);
                TroopFactoryOperator.OnRecvPlayerData(guid);
            }
        }
        VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_EnterGame);

        GuidanceManager.mIsEnter=true;

        Player.SailEndTime = Player.CalcEndTimeToTarget();

        // If the payment-order parameter read from PlayerBase is non-zero, a pay-succeeded message
        // of type CG_PAY_REDONE is sent to the server.
        int index = Player.PlayerBase.GetPlayerParam((int)GameMD.MD_PAYMENT_ORDER.mIndex, (int)GameMD.MD_PAYMENT_ORDER.mStart, (int)GameMD.MD_PAYMENT_ORDER.mLen);
        if (index != 0)
        {
            CGPaySucceed SucceedMessage = new CGPaySucceed();
            SucceedMessage.Type = (byte)CGPaySucceed.CGMissionType.CG_PAY_REDONE;
            Player.SendMessage(SucceedMessage);
        }
        // Registers the player GUID as the push alias, together with the tag string from settings.
        PlatformUtil.SetAliasAndTags(mPlayerBaseArchive.muGUID.ToString(), SettingMgr.GetJPushTagString());


        //请求玩家数据
        CSReqPlayerData reqFriend = new CSReqPlayerData();
        // Each data category is requested with its own CSReqPlayerData message carrying a single
        // flag value.
        reqFriend.Flag = (uint)PlayerData.PlayerData_Friend;
        Player.SendMessage(reqFriend);

        //请求战机情报
        CSReqPlayerData reqBattleIntel = new CSReqPlayerData();
        reqBattleIntel.Flag = (uint)PlayerData.PlayerData_BattleIntel;
        Player.SendMessage(reqBattleIntel);

        //请求封平台好友赛季排名信息	
        CSReqPlayerData reqFF = new CSReqPlayerData();
        reqFF.Flag = (uint)PlayerData.PlayerData_PlatSeasonRankFF;
        Player.SendMessage(reqFF);

        //请求好友扫荡
        CSReqPlayerData reqFirendRaid = new CSReqPlayerData();
        reqFirendRaid.Flag = (uint)PlayerData.PlayerData_FriendRaid;
        Player.SendMessage(reqFirendRaid);
        
        //请求时装
        CSReqPlayerData reqCosmetics = new CSReqPlayerData();
        reqCosmetics.Flag = (uint)PlayerData.PlayerData_Cosmetics;
        Player.SendMessage(reqCosmetics);

        //请求jpush
        CSReqPlayerData reqJPush = new CSReqPlayerData();
        reqJPush.Flag = (uint)PlayerData.PlayerData_JPush;
        Player.SendMessage(reqJPush);

        // These three requests use numeric flag values directly instead of PlayerData members.
        CSReqPlayerData reqData16 = new CSReqPlayerData();
        reqData16.Flag = 16;
        Player.SendMessage(reqData16);

        CSReqPlayerData reqData4096 = new CSReqPlayerData();
        reqData4096.Flag = 4096;
        Player.SendMessage(reqData4096);

        CSReqPlayerData reqData256 = new CSReqPlayerData();
        reqData256.Flag = 256;
        Player.SendMessage(reqData256);

        //时空变更请求
        Singleton<TimeShopMgr>.Ins.ReqBase();

        //世界Boss排名请求
        Singleton<ActivityUI_AwardsLogic>.Instance().CheckWorldBossAwardData();
    }
}
