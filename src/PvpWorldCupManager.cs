/*
 * Holds the client-side PvP world cup state in static fields and runs its flows: group and
 * knockout results, bracket lookups, prize claims, the troop shop and replay setup. Knockout
 * stages are stored in per-stage arrays indexed by (int)state - 2. Those arrays are m_32Enemy and
 * m_nReady on the base data, plus the per-stage records and opponent GUIDs inside each of the
 * sixteen bracket entries. Actions update the local data first, then send a CGPvpWorldCup message
 * or a CRC logic id so the server can match the change. Reset must run before the bracket loops,
 * because they read every slot and expect none to be null.
 */
using System.Collections.Generic;
using UnityEngine;

public class PvpWorldCupManager
{
    /// <summary>
    /// Values of m_uBatFlag; 1 marks an enemy already fought, as WorldCupFnalsUI reads it.
    /// </summary>
    public enum WorldCupBatFlag
    {
        WORLDCUP_BATTLE_COUNT = 1,
    }

    // 基础数据
    private static WorldCupInfo mData = new WorldCupInfo();
    public static WorldCupInfo Data
    {
        get { return mData; }
        set { mData = value; }
    }

    // 其他玩家数据
    private static Dictionary<uint, PvpWorldCupEnemyDataMsg> mEnemyData = new Dictionary<uint,PvpWorldCupEnemyDataMsg>();
    public static Dictionary<uint, PvpWorldCupEnemyDataMsg> EnemyData
    {
        get { return mEnemyData; }
        set { mEnemyData = value; }
    }

    // 32强信息
    private static PvpWorldCup32DataMsg[] m32EnemyList = new PvpWorldCup32DataMsg[16];

    // 播放录像相关数据
    private static PvpWorldCupVideoData mVideoData = new PvpWorldCupVideoData();
    public static PvpWorldCupVideoData VideoData
    {
        get { return mVideoData; }
        set { mVideoData = value; }
    }

    // 32列表数据
    public static PvpWorldCup32DataMsg[] Enemy32List
    {
        get { return m32EnemyList; }
        set { m32EnemyList = value; }
    }


    private static bool mbPlayVideo = false;                                    // 是否播放录像
    public static bool IsPlayerVideo
    {
        get { return mbPlayVideo; }
        set { mbPlayVideo = value; }
    }


    /// <summary>
    /// Attacker GUID for a replay, set by SetPlayVideoInfo from PlayVideo or cleared to 0 by Reset.
    /// </summary>
    private static uint mAttGUID = 0;                                           // 攻击方
    public static uint AttGUID
    {
        get { return mAttGUID; }
        set { mAttGUID = value; }
    }


    private static uint mDefGUID = 0;                                           // 防守方
    public static uint DefGUID
    {
        get { return mDefGUID; }
        set { mDefGUID = value; }
    }


    /// <summary>
    /// Deploy id given to every replay battle packet built by PlayVideo; it is public and can be
    /// changed.
    /// </summary>
    public static uint mBatDeployId = 950;

    // 请求打开世界杯界面
    public static void RqOpenMainUI()
    {
        // The server-side switch is checked before any request, so a closed event only shows a tip
        // and sends nothing.
        if (!ServerActOpen.IsOpen(ServerActOpenType.SERVER_ACTOPEN_WORLCCUP))
        {
            CommonTip.PushMsg(STRDIC_TYPE.WorldCupClose);
            return;
        }

        PvpWorldCupMsg.SendCommMsg(PvpWorldCupMsgType.CG_WORLDCUP_DATA);
        // The wait indicator is shown after the data request goes out; the reply handling that
        // closes it is elsewhere.
        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.PvpWorldCupWaitData));
    }

	public static void OnRecvAwardInfo( PvpWorldCupAwardInfo aInfo )
	{
		// Copies the overall progress flag and the claimed-award bitmask as the server sent them,
		// overwriting any local marks from SetGetedAwardFlag.
		mData.m_uFlag = aInfo.mbyFlag;
		mData.m_byAwardFlag = aInfo.mbyAwardFlag;
		
		// One result per bracket stage slot; aInfo.mbyResults must have at least as many entries
		// as m_32Enemy or this indexing throws.
		for ( int i = 0; i < mData.m_32Enemy.Length; i++ )
		{
			mData.m_32Enemy[i].m_uFlag = aInfo.mbyResults[i];
		}
		
		// Runs last so the awards panel checks against the flags just stored.
		Singleton<ActivityUI_AwardsLogic>.Instance().CheckWorldCupAwardData();
	}
	
	public static void RqAwardInfo()
	{
		PvpWorldCupMsg.SendCommMsg( PvpWorldCupMsgType.CG_WORLDCUP_AWARADINFO );
	}
    

    //获取战队信息
    public static PlayerTeamData GetTeamInfo()
    {
        // Builds the team from the saved PvP battle body, then overwrites the main-ship slot with
        // the current main ship's type. The saved id at that index is replaced, so the main ship
        // always matches the player's current one.
        PlayerTeamData teamData = new PlayerTeamData();
        BG_PvpBattleBody body = Data.m_PvpBattleData.mBodys;
        for (int i = 0; i < body.m_EnemyDataID.Length; ++i)
        {
            teamData.Troop[i] = body.m_EnemyDataID[i];
        }
        teamData.mMainShipIndex = body.m_MainShipIndex;
        ShipArchive mainShipData = Player.GetMainShip(Player.MainShipGuid);
        teamData.Troop[teamData.mMainShipIndex] = mainShipData.muShipType;
        teamData.mMainShipGUID = mainShipData.muShipGUID;
        return teamData;
    }
    /// <summary>
    /// Writes troop ids and the main-ship index back into the shared battle body; the main-ship
    /// GUID is not stored here.
    /// </summary>
    public static void SetPlayerTeamInfo(PlayerTeamData aData)
    {
        BG_PvpBattleBody body = Data.m_PvpBattleData.mBodys;
        for (int i = 0; i < body.m_EnemyDataID.Length; ++i)
        {
            body.m_EnemyDataID[i] = aData.Troop[i];
        }
        body.m_MainShipIndex = aData.mMainShipIndex;
    }

    // 设置世界杯刷新时间
    public static void SetPvpWorldCupBuildTime(uint uTime)
    {
        SetWorldCupShopTime(uTime);
    }

    // 是否可以领取
    public static bool IsCanGetAward(int aiAwardId)
    {
        // Award ids map to bracket stage slots: 0 and 1 read slot 3 (the final), 2 reads slot 2, 3
        // reads slot 1 and 4 reads slot 0. A flag of 1 is a win and 2 is a loss.
        int iIndex = -1;

        // 冠军
        if (aiAwardId == 0)
        {
            iIndex = 3;
            // Champion needs a win in the final slot; the overall m_uFlag range is not checked for
            // ids 0 and 1.
            return mData.m_32Enemy[iIndex].m_uFlag == 1;
        }
        else if (aiAwardId == 1)            // 亚军
        {
            iIndex = 3;
            return mData.m_32Enemy[iIndex].m_uFlag == 2;
        }
        else if (aiAwardId == 2)            // 季军
        {
            // For the lower places, m_uFlag must be in the given range and below 6, and the stage
            // slot must hold a loss. For example, with m_uFlag 4 and slot 2 holding 2, award 2 is
            // claimable; with m_uFlag 6 it is not.
            if (mData.m_uFlag >= 4 && mData.m_uFlag < 6)
            {
                iIndex = 2;
                return mData.m_32Enemy[iIndex].m_uFlag == 2;
            }
        }
        else if (aiAwardId == 3)          // 第四名
        {
            if (mData.m_uFlag >= 3 && mData.m_uFlag < 6)
            {
                iIndex = 1;
                return mData.m_32Enemy[iIndex].m_uFlag == 2;
            }
        }
        else if (aiAwardId == 4)        // 第五-八名
        {
            if (mData.m_uFlag >= 2 && mData.m_uFlag < 6)
            {
                iIndex = 0;
                return mData.m_32Enemy[iIndex].m_uFlag == 2;
            }
        }
        // Award ids outside 0..4, or flags outside their range, fall through to false.
        return false;
    }

    // 是否已经领取过
    public static bool IsGetedAward(int aiAwardId)
    {
        // Each award id is one bit of m_byAwardFlag. For example, id 2 tests mask 4, so a flag of
        // 5 (binary 101) returns true and a flag of 3 returns false.
        return (Data.m_byAwardFlag &  ( 1 << aiAwardId )) > 0;
    }

    // 设置已经领取
    public static void SetGetedAwardFlag(int aiAward)
    {
        // Sets the id's bit without touching the others; for example, flag 1 with award 2 becomes
        // 5. The byte holds ids 0 to 7.
        Data.m_byAwardFlag |= (byte)(1 << aiAward);
    }

    
    /// <summary>
    /// Returns true both when the data has expired and in its last 60 seconds. For example, with an
    /// expiry of 1000, time 950 gives the warning tip and time 1000 gives the expired tip. Only the
    /// expired branch closes the rent and dispose panels.
    /// </summary>
    public static bool IsDataOverTime(bool abShowTip)
    {
        uint uCurTime = Player.GetCurServerTime();
        // The exact-expiry check comes first, so the 60-second window only covers times still
        // before expiry.
        if (uCurTime >= Data.m_uDataOverTime)
        {
            if (abShowTip)
            {
                CommonTip.PushMsg(STRDIC_TYPE.WorldCupDataOverTime);
                UIMgr.GetInstence().HideUI(PathConfig.WorldCupRentUI);
                UIMgr.GetInstence().HideUI(PathConfig.WorldCupDisposeUI);
            }
            return true;
        }
        else if (uCurTime >= Data.m_uDataOverTime - 60)
        {
            if (abShowTip)
            {
                CommonTip.PushMsg(STRDIC_TYPE.WorldCupWillClose);
            }
            return true;
        }
        return false;
    }

    // 获得奖励
    public static void GetAward()
    {
        // Claims at most one prize per call: the first table row, in table order, that is
        // claimable and not yet claimed.
        WorldCupRewardField reward = null;
        // 看都哪个有奖品
        foreach (WorldCupRewardField field in Table<WorldCupRewardField>.GetElemAt())
        {
            if (!IsCanGetAward(field.ID) || IsGetedAward(field.ID))
            {
                continue;
            }
            reward = field;
            break;
        }

        if (reward != null)
        {
            GetAward(reward.ID);
        }
    }

    // 获得奖励
    public static void GetAward(int aiAwardId)
    {
        // Activity 13 is the same event window that GetActivityTime checks. Claims are refused
        // outside it, and also when activity 19's value from GetRecentlyEndTime is below 20.
        if (!ActivityOpenLogic.IsOpen(13))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupRewardTimeOut).mStrContent);
            return;
        }

        if (ActivityOpenLogic.GetRecentlyEndTime(19) < 20)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupRewardTimeOut).mStrContent);
            return;
        }

        // The reward row is used without a null check, so aiAwardId must exist in the reward
        // table.
        WorldCupRewardField reward = Table<WorldCupRewardField>.GetField(aiAwardId);

        List<ItemArchive> awardList = new List<ItemArchive>();
        // Pairs the item type and count arrays by position, and skips entries where either one is
        // zero or negative; mAwardItemNums must be at least as long as mAwardItemTypes.
        for (int i = 0; i < reward.mAwardItemTypes.Length; i++)
        {
            int id = reward.mAwardItemTypes[i];
            int num = reward.mAwardItemNums[i];

            if (id > 0 && num > 0)
            {
                ItemArchive item = new ItemArchive();
                item.mItemId = (uint)id;
                item.mItemNum = (uint)num;

                awardList.Add(item);
            }
        }

        // The bag check covers the whole batch before anything is granted, so a full bag grants
        // nothing and leaves the claim bit unset.
        if (awardList.Count > 0 && !ItemOperate.CanAddItem(awardList))
        {
            CommonTip.PushMsg(STRDIC_TYPE.BagSpaceLess);
            return;
        }

        CostAndGetTipDataList controller = new CostAndGetTipDataList();
        controller.Clear();

        PublicReward.AddBegin();
        foreach (ItemArchive item in awardList)
        {
            // Only items that AddNewItem accepts are added to the reward popup and the cost/get
            // tip.
            if (ItemOperate.AddNewItem(item.mItemId, item.mItemNum))
            {
                PublicReward.AddItem(TopUpAwardType.eItem, (int)item.mItemId, (int)item.mItemNum);
                controller.AddItem((int)item.mItemId, item.mItemNum);
            }
        }

        // Currency is granted when the type is 0 or more and the amount is positive; it goes
        // between AddBegin and AddEnd so it appears in the same popup as the items.
        if (reward.miAwardMoneyType >= 0 && reward.miAwardMoneyNum > 0)
        {
            PublicReward.AddItem(TopUpAwardType.eMoney, reward.miAwardMoneyType, reward.miAwardMoneyNum);
            Player.PlayerBase.AddCurrency((CurrencyType)reward.miAwardMoneyType, (uint)reward.miAwardMoneyNum);
            controller.AddMoney((CurrencyType)reward.miAwardMoneyType, (uint)reward.miAwardMoneyNum);
        }
        PublicReward.AddEnd();

        // The claimed bit is set locally before the server is told, so IsGetedAward is already
        // true while the message is in flight.
        SetGetedAwardFlag(aiAwardId);

        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_eWorldCupAward, controller);

        // 网络通知
        Player.SendMessage(new CGPvpWorldCup() { Type = 14, mGetAward = { mbyAwardId = (byte)aiAwardId } });
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_WORLDCUP_AWARD);

        PublicReward.Show();
        Singleton<ActivityUI_AwardsLogic>.Instance().CheckWorldCupAwardData();
    }

    // 刷新世界杯的商店
    public static void ResetPvpWorldCupShopTime()
    {
        // Once every troop in the table has been bought there is nothing left to draw, so the
        // refresh is refused before any token prompt.
        if (GetBuyTroopCount() >= Table<PvpWorldCupTroopsField>.GetCount())
        {
            CommonTip.PushMsg(STRDIC_TYPE.PvpWorldCupShopEmpty);
            return;
        }

        int iToken = (int)GameConfigField.GetValue(GameConfigKeys.RefreshPvpWorldCupTime);
        string strTip = StrDicField.GetStr(STRDIC_TYPE.PvpWorldCupRefreshTip);
        strTip = string.Format(strTip, iToken);
        // The confirmation leads to CallBackRefreshShop1, which charges the tokens;
        // CallBackRefreshShop2 runs only after the currency command succeeds.
        AgainToVerify.ShowVerifyInfo(strTip, CallBackRefreshShop1, SettingMgr.PlayFlag.Play_WorldCupResetShop);
    }

    // 购买世界杯商店物品
    public static void BuyWorldCupShopItem(int aiTroopId, int aiIndex)
    {
        // The stored shop seed goes with the purchase, so the server can rebuild the same shop
        // list the client drew from.
        uint uTime = GetWorldCupShopTime();

        // The troop is recorded locally before the message is sent; from then on, later shop draws
        // in GetResetShopList leave it out.
        AddBuyTroop(aiTroopId);

        // 购买阵容
        // 发送CG信息
        Player.SendMessage(new CGPvpWorldCup()
        {
            Type = 1,
            mSelectTroop = {
                muTimeSeed = uTime,
                miTroopId = aiTroopId,
                mbyIndex = (byte)aiIndex
            }
        });

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_PVPWORLDCUP_BUYSHIP);
        EventMgr.FireEvent(EventEnum.WorldCupShopBuyItem, aiTroopId);
    }

    // 是否购买过某个阵容
    public static bool IsBuyTroop(int aiTroopID)
    {
        // m_nTroops is a list that ends at the first entry of zero or below; at most 30 slots are
        // scanned.
        for (int i = 0; i < 30; ++i)
        {
            if (Data.m_nTroops[i] <= 0)
            {
                break;
            }
            if (Data.m_nTroops[i] == aiTroopID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts entries up to the first zero-or-negative one, so a gap would hide anything after it.
    /// </summary>
    public static int GetBuyTroopCount()
    {
        int iCount = 0;
        for (int i = 0; i < 30; ++i)
        {
            if (Data.m_nTroops[i] <= 0)
            {
                break;
            }
            ++iCount;
        }
        return iCount;
    }

    // 获得阵容
    public static List<int> GetBuyTroops()
    {
        List<int> list = new List<int>();
        for (int i = 0; i < 30; ++i)
        {
            if (Data.m_nTroops[i] <= 0)
            {
                break;
            }
            list.Add(Data.m_nTroops[i]);
        }
        return list;
    }

    /// <summary>
    /// Returns a copy, so callers can change the list without changing the stored shop; entries of
    /// -1 are empty slots padded by GetResetShopList.
    /// </summary>
    public static List<int> GetPvpWorldShopList()
    {
        List<int> list = new List<int>();
        for (int i = 0; i < Data.m_nShopItems.Length; ++i)
        {
            list.Add(Data.m_nShopItems[i]);
        }
        return list;
    }

    // 清除世界杯信息
    public static void Reset()
    {
        // Clears the shared containers in place, so references held by other code stay valid.
        mData.Clear();
        mEnemyData.Clear();

        PvpWorldCupMsg.Clear();
        
        // Any null bracket slot is filled with a new object here, because later loops read
        // data.m_uGUID on every entry without a null check.
        for (int i = 0; i < m32EnemyList.Length; i++)
        {
            if (m32EnemyList[i] == null)
            {
                m32EnemyList[i] = new PvpWorldCup32DataMsg();
            }
            m32EnemyList[i].Clear();
        }

        SetPlayVideoInfo(false, 0, 0);
    }


    /// <summary>
    /// Group-stage results go to both the m_Enemy row and the mEnemyData record for the current
    /// opponent, using flag 1 for a win and 2 for a loss. In knockout stages the same flags go to
    /// this stage's m_32Enemy slot and to both players' bracket records.
    /// </summary>
    public static void BattleRet(BG_BattleValuate valuate)
    {
        if (PvpWorldCupMsg.mState == WordlCupGameState.WORLDCUP_PRIMARY)
        {
            for (int i = 0; i < mData.m_Enemy.Length; ++i )
            {
                if( mData.m_Enemy[i].m_GUID <= 0 )
                    continue;

                // Matches the opponent by GUID and stops at the first match; rows with a GUID of
                // zero are skipped.
                if (mData.m_Enemy[i].m_GUID != PvpWorldCupMsg.muEnemyGUID)
                    continue;

                if (valuate.mbFriendWin)
                {
                    mData.m_Enemy[i].m_uFlag = 1;       // 胜利
                }
                else
                {
                    mData.m_Enemy[i].m_uFlag = 2;       // 失败
                }
                break;
            }

            if (mEnemyData.ContainsKey(PvpWorldCupMsg.muEnemyGUID))
            {
                if (valuate.mbFriendWin)
                {
                    mEnemyData[PvpWorldCupMsg.muEnemyGUID].m_uBatFlag = 1;
                }
                else
                {
                    mEnemyData[PvpWorldCupMsg.muEnemyGUID].m_uBatFlag = 2;
                }
            }
            

            // The battle's cost time is narrowed to ushort before it is added to the running
            // total.
            mData.m_uBattleTime += (ushort)valuate.mCostTime;                                   // 战斗时间

            // 奖励
            GetGroupReward(valuate.mbFriendWin);
        }
        else
        {
            // The knockout index is (int)state - 2; it must fall inside m_32Enemy.
            int iIndex = (int)PvpWorldCupMsg.mState - 2;
            if (valuate.mbFriendWin)
            {
                mData.m_32Enemy[iIndex].m_uFlag = 1;        // 胜利
            }
            else
            {
                mData.m_32Enemy[iIndex].m_uFlag = 2;        // 失败
            }

            // 自己数据
             PvpWorldCupEnemyDataMsg data = GetWorldCupData(PvpWorldCupMsg.mState, mData.m_32Enemy[iIndex].m_uGroup, Player.PlayerBase.muGUID );
             if (valuate.mbFriendWin)
             {
                 data.m_uBatFlag = 1;       // 胜利
             }
             else
             {
                 data.m_uBatFlag = 2;       // 失败
             }
             // The damage totals are crossed over: mStat[1] is recorded for the local player and
             // mStat[0] for the opponent.
             data.m_uDamage = valuate.mStat[1].m_AllDamage;

             // 对手数据
            PvpWorldCupEnemyDataMsg enenyData = GetWorldCupData(PvpWorldCupMsg.mState, mData.m_32Enemy[iIndex].m_uGroup, PvpWorldCupMsg.muEnemyGUID);
             // The opponent gets the opposite flag to the local player, so the two bracket records
             // always disagree on the result.
             if (valuate.mbFriendWin)
             {
                 enenyData.m_uBatFlag = 2;       // 失败
             }
             else
             {
                 enenyData.m_uBatFlag = 1;       // 胜利
             }
             enenyData.m_uDamage = valuate.mStat[0].m_AllDamage;
        }
    }

    // 设置播放录像信息
    public static void SetPlayVideoInfo(bool bVideo, uint uAttGUID, uint uDefGUID)
    {
        IsPlayerVideo = bVideo;
        AttGUID = uAttGUID;
        DefGUID = uDefGUID;
    }



    // 获得32强数据
    public static void GetFnalsData(WordlCupGameState state, int nGroup, PvpWorldCupEnemyDataMsg rData, PvpWorldCupEnemyDataMsg rDataEx)
    {
        // Both outputs are cleared first, so any pairing that is not found stays as an empty
        // record rather than old data.
        rData.Clear();
        rDataEx.Clear();

        uint uGUID = 0;
        int iState = (int)state - 2;
        foreach (PvpWorldCup32DataMsg data in m32EnemyList)
        {
            if (data.m_uGUID <= 0 )
                continue;

            // Finds the first bracket entry placed in nGroup at this stage, copies its record into
            // rData and reads its opponent's GUID for the same stage.
            if (data.m_PvpWorldCupEnemyDataMsg[iState].m_uGroup != nGroup)
                continue;

            data.m_PvpWorldCupEnemyDataMsg[iState].Copy(rData);
            uGUID = data.m_uEnemyGUID[iState];
            break;
        }

        // 强制在32列表中存在
        if (uGUID <= 0)
        {
            return;
        }

        // The opponent must also be filed under the same group at this stage; otherwise rDataEx
        // stays cleared.
        foreach (PvpWorldCup32DataMsg data in m32EnemyList)
        {
            if (data.m_uGUID != uGUID)
                continue;

            if (data.m_PvpWorldCupEnemyDataMsg[iState].m_uGroup != nGroup)
                continue;

            data.m_PvpWorldCupEnemyDataMsg[iState].Copy(rDataEx);
            break;
        }
    }


    // 设置32强阵容
    public static void Set32PlayerData(WordlCupGameState state, uint uGUID, PvpWorldCupEnemyDataMsg rData)
    {
        int iState = (int)state - 2;

        foreach (PvpWorldCup32DataMsg data in Enemy32List)
        {
            if (data.m_uGUID == 0)
                continue;

            if (data.m_uGUID != uGUID)
                continue;

            // Copy writes the called record into its argument, as it does in GetFnalsData, so here
            // rData overwrites the stored stage record of uGUID.
            rData.Copy(data.m_PvpWorldCupEnemyDataMsg[iState]);
            break;
        }
    }

    // 直接设置自己阵容
    public static void SetSlef32PlayerData(WordlCupGameState state)
    {
        int iState = (int)state - 2;

        foreach (PvpWorldCup32DataMsg data in Enemy32List)
        {
            if (data.m_uGUID == 0)
                continue;

            if (data.m_uGUID != Player.PlayerBase.muGUID)
                continue;

            // Pushes the local player's current battle setup into their own bracket record for
            // this stage; nothing happens if the player has no bracket entry.
            Data.m_PvpBattleData.CopyTo(data.m_PvpWorldCupEnemyDataMsg[iState].m_PvpBattleData);
            break;
        }
    }


    // 获得世界杯玩家数据
    public static PvpWorldCupEnemyDataMsg GetWorldCupData(WordlCupGameState state, int nGroup, uint uEnemyGUID)
    {
        // 小组赛
        if (state == WordlCupGameState.WORLDCUP_PRIMARY)
        {
            // In the group stage the lookup is by GUID alone; a missing GUID returns null.
            if (mEnemyData.ContainsKey(uEnemyGUID))
            {
                return mEnemyData[uEnemyGUID];
            }
        }
        else
        {
            // Knockout records must match both GUID and group at the stage index; the first match
            // is returned as the stored object, not a copy.
            int iIndex = (int)state - 2;
            foreach (PvpWorldCup32DataMsg data in m32EnemyList)
            {
                if (data.m_uGUID <= 0)
                    continue;

                if (data.m_uGUID != uEnemyGUID)
                    continue;

                if (data.m_PvpWorldCupEnemyDataMsg[iIndex].m_uGroup != nGroup)
                    continue;

                return data.m_PvpWorldCupEnemyDataMsg[iIndex];
            }
        }

        return null;
    }


    //--------------------------------------------------------------
    // 获得小组赛奖励
    public static void GetGroupReward(bool bWin)
    {
        if (!bWin)
        {
            return;
        }

        CostAndGetTipDataList controller = new CostAndGetTipDataList();
        controller.Clear();

        Player.PlayerBase.AddCurrency(CurrencyType.SENIORORE, Table<GameConfigField>.GetField((int)GameConfigKeys.WorldCupRewardSenore).mValue);
        Player.PlayerBase.AddCurrency(CurrencyType.ARENASCORE, Table<GameConfigField>.GetField((int)GameConfigKeys.WorldCupRewardJJCPoint).mValue);
        
        controller.AddMoney(CurrencyType.SENIORORE, Table<GameConfigField>.GetField((int)GameConfigKeys.WorldCupRewardSenore).mValue);
        controller.AddMoney(CurrencyType.ARENASCORE, Table<GameConfigField>.GetField((int)GameConfigKeys.WorldCupRewardJJCPoint).mValue);

        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_eWorldCupGrop, controller);

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_WORLDCUP_GROUP);
    }



    // 播放录像
    public static void PlayVideo(BattleLogicType type, PvpWorldCupEnemyDataMsg mVideoData1, PvpWorldCupEnemyDataMsg mVideoData2)
    {
        BattleDataPacket battleData = new BattleDataPacket();
        battleData.m_DeployID = mBatDeployId;
        battleData.m_EnemyData.BattleType = BATTLE_TYPE_CLIENT.PVP;
        battleData.LogicType = type;
        bool isVictory = false;
        bool isAttack = false;
        uint catGUID = 0;
        uint defGUID = 0;
        // A record whose m_uAtt is 2 belongs to the attacker. If the local player is in either
        // record, that record sets the shown power and victory, and, when the local player
        // attacked, the attacker and defender GUIDs.
        if (mVideoData1.m_uPlayerGUID == Player.PlayerBase.muGUID)
        {
            BattleManager.MyPower = (int)mVideoData1.m_uBattleEff;
            if (mVideoData1.m_uBatFlag == 1)
            {
                isVictory = true;
            }
            if (mVideoData1.m_uAtt == 2)
            {
                isAttack = true;
                catGUID = mVideoData1.m_uPlayerGUID;
                defGUID = mVideoData2.m_uPlayerGUID;
            }
        }
        if (mVideoData2.m_uPlayerGUID == Player.PlayerBase.muGUID)
        {
            BattleManager.MyPower = (int)mVideoData2.m_uBattleEff;
            if (mVideoData2.m_uBatFlag == 1)
            {
                isVictory = true;
            }
            if (mVideoData2.m_uAtt == 2)
            {
                isAttack = true;
                catGUID = mVideoData2.m_uPlayerGUID;
                defGUID = mVideoData1.m_uPlayerGUID;
            }
        }
        // The attacker's setup goes into the enemy side of the packet and the other record into
        // the self side. For example, if record 1 has m_uAtt 2 and the local player owns record 2,
        // record 2 plays as self and the local player is shown defending.
        if (mVideoData1.m_uAtt == 2)
        {
            // The GUIDs are only filled here when the local player did not attack, either because
            // they defended or because they are watching someone else's match.
            if (!isAttack)
            {
                catGUID = mVideoData2.m_uPlayerGUID;
                defGUID = mVideoData1.m_uPlayerGUID;
            }
            BattleVideoManager.InitSelfData(battleData.m_SelfData, mVideoData2.m_PvpBattleData);
            BattleVideoManager.InitOtherData(battleData.m_EnemyData, mVideoData1.m_PvpBattleData);
        }
        else if (mVideoData2.m_uAtt == 2)
        {
            if (!isAttack)
            {
                catGUID = mVideoData1.m_uPlayerGUID;
                defGUID = mVideoData2.m_uPlayerGUID;
            }
            BattleVideoManager.InitSelfData(battleData.m_SelfData, mVideoData1.m_PvpBattleData);
            BattleVideoManager.InitOtherData(battleData.m_EnemyData, mVideoData2.m_PvpBattleData);
        }
        // Only full replays record the attacker and defender in the shared video state; other
        // battle types leave the previous values in place.
        if (type == BattleLogicType.BT_REPLAY)
        {
            SetPlayVideoInfo(true, catGUID, defGUID);
        }
        // The battle is seeded from record 1 only, so record 1's m_uRand must be the match seed.
        battleData.mRandSeed = mVideoData1.m_uRand;

        WorldCupVideoBattle videoInfo = new WorldCupVideoBattle();
        videoInfo.mState = PvpWorldCupMsg.mState;
        videoInfo.mType = type;

        BattleVideoManager.PlayBatVideo(battleData, isAttack, isVictory, videoInfo);
    }


    // 设置准备状态
    public static void SetBatReady(WordlCupGameState state, byte uReady)
    {
        // States below index 0 or beyond m_nReady are ignored; for example, WORLDCUP_PRIMARY never
        // writes here if its value is below 2.
        int iState = (int)state - 2;
        if (iState < 0 || iState >= mData.m_nReady.Length)
        {
            return;
        }

        mData.m_nReady[iState] = uReady;
    }


    // 获得准备战斗结果
    public static byte GetBatReady(WordlCupGameState state)
    {
        int iState = (int)state - 2;
        if (iState < 0 || iState >= mData.m_nReady.Length)
        {
            return 0;
        }
        return mData.m_nReady[iState];
    }

    // 战斗胜利
    public static byte GetBatRes(WordlCupGameState state)
    {
        // The bound is taken from m_nReady but the value is read from m_32Enemy, so both arrays
        // need at least the same length. 0 means no result yet, 1 a win and 2 a loss.
        int iState = (int)state - 2;
        if (iState < 0 || iState >= mData.m_nReady.Length)
        {
            return 0;
        }
        return mData.m_32Enemy[iState].m_uFlag;
    }


    // 设置敌人部署情况
    public static void SetEnemyBatReady(WordlCupGameState state, uint uGUID, byte uReady, uint uTime)
    {
        // Only the first bracket entry with this GUID is updated; the stage index is not
        // range-checked.
        foreach (PvpWorldCup32DataMsg data in m32EnemyList)
        {
            if (data.m_uGUID != uGUID)
                continue;

            int iState = (int)state - 2;
            data.m_PvpWorldCupEnemyDataMsg[iState].m_nReady = uReady;
            data.m_PvpWorldCupEnemyDataMsg[iState].m_uBatCountDown = uTime;
            break;
        }
    }

    //----------------是否可以报名-----------------------------
    public static bool IsApply()
    {
        // m_uFlag from 1 to 5 means the player is already in the cup, so they cannot sign up
        // again.
        if (Data.m_uFlag >= 1 && Data.m_uFlag < 6)
        {
            return false;
        }
        return IsInSignUpTime();
    }

    // 报名时间
    public static bool IsInSignUpTime()
    {
        // Sign-up is open exactly when activity 13, the main event window, is closed.
        return !GetActivityTime();
    }



    //获取gamestate
    public static WordlCupGameState GetGameStateByActivity()
    {
        // Activity ids 15 to 18 map to states 2 to 5, which are stage indices 0 to 3. For example,
        // if only activity 16 is open, the state value is 3. The lowest open id wins.
        for (int i = 15; i <= 18; ++i)
        {
            if (ActivityOpenLogic.IsOpen(i))
            {
                return (WordlCupGameState)(i - 13);
            }
        }

        return WordlCupGameState.WORLDCUP_UNKNOWN;
    }


    //获取是否在活动阶段
    public static bool GetActivityTime()
    {
        return ActivityOpenLogic.IsOpen(13);
    }

    // 获得32强数据时间
    public static uint Get32Time()
    {
        // Returns the time of the first filled bracket entry that has one set, or 0 if none do.
        foreach (PvpWorldCup32DataMsg data in m32EnemyList)
        {
            if (data.m_uGUID == 0)
                continue;

            if (data.m_uTime == 0)
                continue;

            return data.m_uTime;
        }
        return 0;
    }


    // 获得战斗奖励ID
    public static int GetAwardIDByBattleRet()
    {
        // 最后一场胜利了
        foreach (PvpWorldCup32DataMsg data in m32EnemyList)
        {
            if (data.m_uGUID != Player.PlayerBase.muGUID)
                continue;

            int iState = (int)WordlCupGameState.WORLDCUP_FINALS - 2;

            // 决赛胜利
            if (data.m_PvpWorldCupEnemyDataMsg[iState].m_uBatFlag == 1)
            {
                return 0;
            }
            else if (data.m_PvpWorldCupEnemyDataMsg[iState].m_uBatFlag == 2)    // 决赛失败
            {
                return 1;
            }   

            iState = (int)WordlCupGameState.WORLDCUP_4 - 2;
            if (data.m_PvpWorldCupEnemyDataMsg[iState].m_uBatFlag == 2)         // 半决赛失败
            {
                return 2;
            }

            iState = (int)WordlCupGameState.WORLDCUP_8 - 2;
            if (data.m_PvpWorldCupEnemyDataMsg[iState].m_uBatFlag == 2)         // 四分之一失败
            {
                return 3;
            }
            


            iState = (int)WordlCupGameState.WORLDCUP_16 - 2;
            if (data.m_PvpWorldCupEnemyDataMsg[iState].m_uBatFlag == 2)         // 16强
            {
                return 4;
            }
        }


        // 决赛
        PvpWorldCupEnemyDataMsg mZero = new PvpWorldCupEnemyDataMsg();
        PvpWorldCupEnemyDataMsg mOne = new PvpWorldCupEnemyDataMsg();
        GetFnalsData(WordlCupGameState.WORLDCUP_FINALS, 1, mZero, mOne);

        // In the final, any flag other than 1 counts as runner-up, including a match that has not
        // been played.
        if (mZero.m_uPlayerGUID == Player.PlayerBase.muGUID )
        {
            if (mZero.m_uBatFlag == 1)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        if (mOne.m_uPlayerGUID == Player.PlayerBase.muGUID)
        {
            if (mOne.m_uBatFlag == 1)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }


        // 4强
        for (int i = 0; i < 2; ++i)
        {
            GetFnalsData(WordlCupGameState.WORLDCUP_4, i + 1, mZero, mOne);

            if (mZero.m_uPlayerGUID == Player.PlayerBase.muGUID  || mOne.m_uPlayerGUID == Player.PlayerBase.muGUID )
            {
                return 2;
            }
        }

        // 8强
        for (int i = 0; i < 4; ++i)
        {
            GetFnalsData(WordlCupGameState.WORLDCUP_8, i + 1, mZero, mOne);

            if (mZero.m_uPlayerGUID == Player.PlayerBase.muGUID || mOne.m_uPlayerGUID == Player.PlayerBase.muGUID)
            {
                return 3;
            }
        }


        // 16强
        for (int i = 0; i < 8; ++i)
        {
            GetFnalsData(WordlCupGameState.WORLDCUP_16, i + 1, mZero, mOne);

            if (mZero.m_uPlayerGUID == Player.PlayerBase.muGUID || mOne.m_uPlayerGUID == Player.PlayerBase.muGUID)
            {
                return 4;
            }
        }
        

        // 无
        return -1;
    }

    // 获得本地排名
    public static ushort GetLocalRank()
    {
        // The rank is stored per account under the GUID followed by a fixed suffix; for example,
        // GUID 12345 uses the key "12345WorldCupRank". A missing key reads as rank 0.
        string key = Player.PlayerBase.muGUID.ToString() + "WorldCupRank";
        if( !PlayerPrefs.HasKey(key) )
        {
            return 0;
        }
        return (ushort)PlayerPrefs.GetInt(key);
    }

    // 保存本地排名
    public static void SaveLocalRank()
    {
        // The rank is saved only while the main event window is open.
        if (!GetActivityTime())
        {
            return;
        }

        string key = Player.PlayerBase.muGUID.ToString() + "WorldCupRank";
        PlayerPrefs.SetInt(key, (int)Data.m_uRank);
    }



    // 航母移动
    public static bool MoveShip()
    {
        WordlCupGameState state = PvpWorldCupManager.GetGameStateByActivity();
        // Ship changes are blocked during a knockout stage once the player has declared ready but
        // the result is still 0.
        if( state >= WordlCupGameState.WORLDCUP_16 && state < WordlCupGameState.WORLDCUP_UNKNOWN
            && PvpWorldCupManager.GetBatReady(state) == 1 && PvpWorldCupManager.GetBatRes(state) == 0 )
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupBatReadyNotSwapShip).mStrContent);
            return false;
        }
        return true;
    }

    // 世界杯基本数据CRC校验
    public static uint GetBaseDataCRC()
    {
        return Data.GetCRC();
    }

    // 显示世界杯部署界面
    public static void ShowDeployUI(WorldCupDisposeUI.ShowType type, WordlCupGameState state, uint uEnemyGUID, int nGroup)
    {
        // Hands the stage, opponent, group and panel type to the battle flow as a WorldCupBattle,
        // instead of opening the panel directly.
        BattleDelegate.BattleStart(new WorldCupBattle(){ mState = state, mEnemyGUID = uEnemyGUID, mType = type, mnGropu = nGroup});
    }


    private static void SetWorldCupShopTime(uint uTime)
    {
        // The shop seed is kept in the player's MD store, so GetResetShopList and
        // BuyWorldCupShopItem read the same value.
        Player.PlayerBase.SetPlayerMD(GameMD.MD_PVPWORLDCUPTROOP_TIME, uTime);
    }

    private static uint GetWorldCupShopTime()
    {
        return (uint)Player.PlayerBase.GetPlayerMD(GameMD.MD_PVPWORLDCUPTROOP_TIME);
    }

    private static void CallBackRefreshShop1(GameObject obj)
    {
        // The confirmation is closed before the token spend starts, whether or not the spend
        // succeeds.
        AgainToVerify.CloseVerifyUI();
        int iToken = (int)GameConfigField.GetValue(GameConfigKeys.RefreshPvpWorldCupTime);
        CommonCurrencyCmd cmd = new CommonCurrencyCmd();
        cmd.SetType(CurrencyLogicType.CULOGIC_REFRESHWORLDCUPSHOP);
        cmd.SetArgs(CallBackRefreshShop2, 0);
        cmd.AddCost(CurrencyType.TOKEN, (uint)iToken);
        CurrencyExProxy.UseCurrency(cmd);
    }

    private static void CallBackRefreshShop2(CommonCurrencyCmd aCmd)
    {
        // 计算当前时间， 设置本地数据
        uint uCurTimeSeed = Player.GetCurServerTime();
        // The new seed must be stored before GetResetShopList runs, because that method reads the
        // seed back from the MD store.
        SetWorldCupShopTime(uCurTimeSeed);

        // CG
        Player.SendMessage(new CGPvpWorldCup()
        {
            Type = 2,
            mRefreshShop = {
                muTimeSeed = uCurTimeSeed
            }
        });

        // 刷新商店
        List<int> uItems = GetResetShopList();
        // Writes the six drawn ids, including -1 padding, over the first six shop slots;
        // m_nShopItems needs at least six entries.
        for (int i = 0; i < uItems.Count; ++i)
        {
            Data.m_nShopItems[i] = uItems[i];
        }

        EventMgr.FireEvent(EventEnum.RefreshWorldCupShop);

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_PVPWORLDCUP_REFRESHSHOP);
    }


    private static List<int> GetResetShopList()
    {
        // The draw is repeatable: the same seed and the same bought-troop list give the same six
        // troops, which the server can check.
        GenRand rand = new GenRand();
        uint uCurTimeSeed = GetWorldCupShopTime();
        rand.SRand( uCurTimeSeed );

        List<int> listShip = new List<int>();
        int iSumRand = 0;
        List<PvpWorldCupTroopsField> listTeam = new List<PvpWorldCupTroopsField>();
        // Troops already bought are left out, and the total weight covers only the rest.
        foreach (PvpWorldCupTroopsField field in Table<PvpWorldCupTroopsField>.GetElemAt())
        {
            if (IsBuyTroop(field.mIndex))
            {
                continue;
            }
            iSumRand += field.mRand;
            listTeam.Add(field);
        }

        // The first random value is thrown away, so the picks use the second through seventh
        // values of the sequence.
        rand.GetRand(0, iSumRand);
        // Each pick is a weighted draw without replacement. For example, with weights 3, 5 and 2
        // (sum 10) and a roll of 6: 6 is over 3, so 3 is taken off the roll; 3 is within 5, so the
        // second troop is picked and the sum drops to 5.
        for (int i = 0; i < 6; ++i)
        {
            int iRand = rand.GetRand(0, iSumRand);
            foreach (PvpWorldCupTroopsField field in listTeam)
            {
                // Troops already picked are skipped without taking their weight off the roll,
                // which matches the reduced iSumRand.
                if (listShip.Contains(field.mIndex))
                {
                    continue;
                }
                if ( iRand <= field.mRand)
                {
                    listShip.Add(field.mIndex);
                    iSumRand -= field.mRand;
                    break;
                }
                iRand -= field.mRand;
            }
        }

        // Pads to exactly six entries with -1 when fewer troops are left than there are shop
        // slots.
        for (int i = listShip.Count; i < 6; ++i)
        {
            listShip.Add(-1);
        }

        return listShip;
    }



    // 添加阵容
    private static void AddBuyTroop(int aiTroopID)
    {
        // Fills the first empty slot; if all 30 slots are taken, the troop is not recorded.
        for (int i = 0; i < 30; ++i)
        {
            if (Data.m_nTroops[i] <= 0)
            {
                Data.m_nTroops[i] = aiTroopID;
                break;
            }
        }
    }
}
