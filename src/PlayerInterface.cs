/*
 * Static helpers over the global Player state for the home screen, star research, rewards and
 * shops. Two static dictionaries map flag indices to deploy IDs. AddNewFlag and AddNewRebornFlag
 * fill them, and InitSearchStar and GetMonsterRebornFlagDeployID read them, so the flags must be
 * registered before the daily research roll can see any star. InitSearchStar seeds the shared
 * GenRand with the server time, works out how many research slots have passed today, adds one
 * research count per slot to a random open star, and then asks the server to sync. AddAwardPool
 * rolls each pool through GetAwardField and uses GetCommanderAward to keep the number of
 * commanders granted in one batch under a cap. The remaining methods read and write player MD
 * fields for shops and daily counters, and combine several reward checks into one reminder flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerInterface
{
    /// <summary>
    /// Maps a first-flag index to the deploy ID that registered it. Only the first registration of
    /// an index is kept. InitSearchStar only looks at indices 0 to 127 that appear here.
    /// </summary>
    public static Dictionary<int, int> mFirstFlagDic = new Dictionary<int, int>();

    /// <summary>
    /// Maps a monster-reborn flag index to its deploy ID, filled the same way as mFirstFlagDic.
    /// Lookups of an index that is not present return -1.
    /// </summary>
    public static Dictionary<int, int> mMosterRebornFlagDic = new Dictionary<int, int>();

    /// <summary>
    /// Reseeded with the current server time on every InitSearchStar call, so the stars drawn in
    /// one call depend only on that time.
    /// </summary>
    private static GenRand mRand = new GenRand();

    /// <summary>
    /// Casts the raw number straight to CurrencyType and returns the stored count for it.
    /// </summary>
    public static uint GetCurrency(uint nType)
    {
        PlayerBaseArchive mPlayer = Player.PlayerBase;
        return mPlayer.GetCurrencyCount((CurrencyType)nType);
    }

    /// <summary>
    /// Reports home when there is no voyage (a SailEndTime of 0). While the arrival time is still
    /// in the future it reports not home. After arrival the result depends on the target deploy: no
    /// target counts as home, a missing table row is logged and counts as not home, and otherwise
    /// only a HOME-type deploy counts.
    /// </summary>
    public static bool IsPlayerHome()
    {
       uint nArriveTime = Player.SailEndTime;
        if (nArriveTime == 0)
        {
            return true;
        }
        else if (nArriveTime > Player.GetCurServerTime())
        {
            return false;
        }
        else
        {
            int nStarID = Player.TargetID;
            if (nStarID <= 0)
            {
                return true;
            }
            MapDeployField tab = Table<MapDeployField>.GetField(nStarID);
            if (tab == null)
            {
                Debug.LogError("PlayerInterface::IsPlayerHome Get StarError");
                return false;
            }
            if (tab.DeployType != (int)DEPLOY_TYPE.HOME)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Negative keys are ignored. If the key is already present, the existing deploy ID is kept and
    /// the new one is dropped.
    /// </summary>
    public static void AddNewFlag(int firstFlagKey,int deployId)
    {
        if (firstFlagKey<0)
        {
            return;
        }
        if (!mFirstFlagDic.ContainsKey(firstFlagKey))
        {
            mFirstFlagDic.Add(firstFlagKey, deployId);
        }
      
    }

    public static Dictionary<int, int> FirstFlags
    {
        get { return PlayerInterface.mFirstFlagDic; }
    }

    /// <summary>
    /// Takes the deploy row's first-flag index and marks that bit open in the player's star
    /// research record. Whatever index the row holds is passed on as-is.
    /// </summary>
    public static void SetStarOpen(uint nDeployID)
    {
        MapDeployField tab = Table<MapDeployField>.GetField(nDeployID);
        int idx = tab.mFirstFlag;
        PlayerBaseArchive mPlayer = Player.PlayerBase;
        mPlayer.mStarResearch.SetFlagOpen(idx);
    }

    /// <summary>
    /// IsFlagOpen is checked against the deploy row's first-flag bit.
    /// </summary>
    public static bool IsStarOpen(uint starID)
    {
        bool res = false;
        MapDeployField tab = Table<MapDeployField>.GetField(starID);

        // Config Error
        if (tab.mFirstFlag < 0)
        {
            // A deploy without a first flag counts as always open, so it never blocks anything.
            return true;
        }

        res = Player.PlayerBase.mStarResearch.IsFlagOpen(tab.mFirstFlag);
        return res;
    }
 
    /// <summary>
    /// A deploy counts as a research star only when its table type is STAR.
    /// </summary>
    public static bool IsStarResearch(uint deployID)
    {
        MapDeployField filed = Table<MapDeployField>.GetField(deployID);
        if (filed.DeployType == (int)DEPLOY_TYPE.STAR)
            return true;
        return false;
    }

    /// <summary>
    /// Research counts are kept per deploy ID, and an absent entry means zero.
    /// </summary>
    public static int GetStarResearchCount(uint deployID)
    {
        Dictionary<uint, int> tmpDic = Player.PlayerBase.mStarResearch.mResearchTimes;
        if (tmpDic.ContainsKey(deployID))
            return tmpDic[deployID];
        return 0;
    }

    /// <summary>
    /// Entries that fall to zero or below are removed, so "absent" and "zero" stay the same thing
    /// for GetStarResearchCount. An ID that is not present is left alone.
    /// </summary>
    public static void SubStarResearchCount(uint deployID)
    {
        Dictionary<uint, int> tmpDic = Player.PlayerBase.mStarResearch.mResearchTimes;
        if (tmpDic.ContainsKey(deployID))
        {
            tmpDic[deployID]--;
            if (tmpDic[deployID] <= 0)
                tmpDic.Remove(deployID);
        }
    }

    /// <summary>
    /// Drops the whole count for the deploy at once, unlike SubStarResearchCount, which removes
    /// one.
    /// </summary>
    public static void ClearStarResearchCount(uint deployID)
    {
        Dictionary<uint, int> tmpDic = Player.PlayerBase.mStarResearch.mResearchTimes;
        if (tmpDic.ContainsKey(deployID))
        {
            tmpDic.Remove(deployID);
        }
    }

    /// <summary>
    /// Uses the same rules as AddNewFlag: negative keys are ignored and the first registration
    /// wins.
    /// </summary>
    public static void AddNewRebornFlag(int flagKey, int deployId)
    {
        if (flagKey < 0)
        {
            return;
        }
        if (!mMosterRebornFlagDic.ContainsKey(flagKey))
        {
            mMosterRebornFlagDic.Add(flagKey, deployId);
        }
    }

    public static int GetMonsterRebornFlagDeployID(int flagKey)
    {
        if (mMosterRebornFlagDic.ContainsKey(flagKey))
        {
            return mMosterRebornFlagDic[flagKey];
        }
        return -1;
    }

    /// <summary>
    /// Reads the reborn-flag index straight from the deploy row, which is the reverse of
    /// GetMonsterRebornFlagDeployID.
    /// </summary>
    public static int GetMonsterRebornFlagIndex(uint deployID)
    {
        MapDeployField filed = Table<MapDeployField>.GetField(deployID);
        return filed.mMonsterRebornFlag;
    }

    /// <summary>
    /// Brings the daily star research rolls up to date. A day is split into slots of gans minutes,
    /// starting at freshTime minutes after midnight in the server's time zone. Each slot that has
    /// passed since the last stored slot index adds one research count to a randomly chosen open
    /// star. A new day after the refresh minute resets the record first.
    /// </summary>
    public static void InitSearchStar()
    {
        uint curTime = Player.GetCurServerTime();

        DateTime today = GameTool.ConvertTime(curTime, Player.GetCurServerTimeZone());
        uint curMinuteInDay = (uint)(today.TimeOfDay.Hours * 60 + today.TimeOfDay.Minutes);
        uint freshTime = StarResearchCfg.GetEvtFreshTime();
        uint gans = StarResearchCfg.GetEvtGaps();
        bool bFresh = false;

        int todayIndex = Player.PlayerBase.mStarResearch.GetTodayIndex();
        int curDay = GameTool.GetDayCount(curTime);
        int researchDay = Player.PlayerBase.mStarResearch.GetResearchDay();

        // Seeding with the server time means that a second call in the same second repeats the
        // same draws.
        mRand.SRand(curTime);

        // A stored research day that is later than today is logged, and the method exits without
        // changing anything.
        if (researchDay > curDay)
        {
            Debug.LogError("InitSearchStar Err uResearchDay=" + researchDay + ", uCurDay=" + curDay);
            return;
        }
        if (curDay > researchDay)
        {
            if (curMinuteInDay < freshTime)
            {
                // The new day has not reached its refresh minute yet, so the time is counted as
                // the tail of the previous research day. For example, 02:00 is 120 minutes,
                // shifted to 1560. With freshTime 300 and gans 120, that gives (1560-300)/120 =
                // slot 10.
                curMinuteInDay += 1440;
            }
            else
            {
                // Past the refresh minute on a new day, the old records are cleared, the slot
                // count restarts from 0 and the stored day moves to today. All of this happens
                // before any slots are rolled.
                bFresh = true;
                todayIndex = 0;
                // Reset Clear 
                Player.PlayerBase.mStarResearch.ReFreshRecord();
                Player.PlayerBase.mStarResearch.SetResearchDay(curDay);
            }
        }

        // On the same day before the refresh minute, no slot has elapsed yet.
        if (curMinuteInDay < freshTime)
        {
            return;
        }
        // This is the number of whole slots since the refresh minute. For example, at 09:10 (550)
        // with freshTime 300 and gans 120, (550-300)/120 = 2.
        uint curIndex = (curMinuteInDay - freshTime) / gans;
        // On a fresh day it rolls for any slot index, including zero. Otherwise it rolls only when
        // new slots have passed since the stored index.
        if ((bFresh && curIndex >= 0) || curIndex > todayIndex)
        {
            // Collects the deploy IDs of every flag that is both set in the player's bitmask and
            // registered in FirstFlags. These are the candidate stars for the draws.
            List<uint> tmpList = new List<uint>();
            for (int i = 0; i < 128; ++i)
            {
                if (!Player.PlayerBase.mStarResearch.mFirstFlag.IsSetBit(i))
                {
                    continue;
                }
                if (!FirstFlags.ContainsKey(i))
                {
                    continue;
                }
                if (Player.PlayerBase.mStarResearch.mFirstFlag.IsSetBit(i))
                {
                    uint deployID = (uint)FirstFlags[i];
                    tmpList.Add(deployID);
                }
            }

            // With no open star it returns before the slot index is stored, so the same slots are
            // counted again on the next call.
            if (tmpList.Count <= 0)
            {
                return;
            }

            // The new index is stored first, but the loop below still uses the local todayIndex
            // read before the update.
            Player.PlayerBase.mStarResearch.SetTodayIndex((int)curIndex);           
            
            if (tmpList.Count > 0)
            {
                // One draw per passed slot. For example, a stored index of 1 and a curIndex of 3
                // give two draws, and the same star can be picked more than once.
                for (int i = todayIndex; i < curIndex; ++i)
                {
                    int rand = mRand.GetRand(0, tmpList.Count - 1);
                    uint starID = tmpList[rand];               
                    Player.PlayerBase.mStarResearch.AddTimes(starID);
                }                
            }

            // Tells the server which client time the rolls were based on, using the init operation
            // type.
            CGStarResearch msg = new CGStarResearch();
            msg.ClientTime = curTime;
            msg.OpType = msg.mTypeReqInit;
            Player.SendMessage(msg, Player.GameSession);
        }
    }

    /// <summary>
    /// Draws from RandomPro with random type 0 between 0 and 100.
    /// </summary>
    public static int GetStarRsRandom()
    {
        int res = RandomPro.GetRand(0u, 0, 100);
        return res;
    }

    /// <summary>
    /// The ID is reduced modulo 100 before matching, so an ID of 203 is looked up as 3. MAX_HP is
    /// shown with the Shield text entry. An ID that matches none of the listed attributes returns
    /// an empty string.
    /// </summary>
    public static string GetAttrNameByID(BasePropertyType eID)
    {
        int nID = (int)eID;
        eID = (BasePropertyType)(nID % 100);
        if (eID == BasePropertyType.ePROYERTY_ATTACK )
        {
            return Table<StrDicField>.GetField((int)STRDIC_TYPE.Attack).mStrContent;
        }
        if (eID == BasePropertyType.ePROYERTY_DEFENCE )
        {
            return Table<StrDicField>.GetField((int)STRDIC_TYPE.Defence).mStrContent;
        }
        if (eID == BasePropertyType.ePROYERTY_HIT )
        {
            return Table<StrDicField>.GetField((int)STRDIC_TYPE.Hit).mStrContent;
        }
        if (eID == BasePropertyType.ePROYERTY_MISS )
        {
            return Table<StrDicField>.GetField((int)STRDIC_TYPE.Miss).mStrContent;
        }
        if (eID == BasePropertyType.ePROYERTY_MAX_HP )
        {
            return Table<StrDicField>.GetField((int)STRDIC_TYPE.Shield).mStrContent;
        }
        if (eID == BasePropertyType.ePROYERTY_CRITICAL )
        {
            return Table<StrDicField>.GetField((int)STRDIC_TYPE.Critical).mStrContent;
        }
        if (eID == BasePropertyType.ePROYERTY_SPEED )
        {
            return Table<StrDicField>.GetField((int)STRDIC_TYPE.Speed).mStrContent;
        }
        if (eID == BasePropertyType.ePROYERTY_CRITDAMAGE)
        {
            return Table<StrDicField>.GetField((int)STRDIC_TYPE.CritDamage).mStrContent;
        }
        if (eID == BasePropertyType.ePROYERTY_VAMPIRE)
        {
            return Table<StrDicField>.GetField((int)STRDIC_TYPE.Vampire).mStrContent;
        }
        return string.Empty;
    }

   
    /// <summary>
    /// Uses the same modulo-100 reduction as GetAttrNameByID. Each listed attribute has a fixed RGB
    /// color, and anything else gets pale yellow (1, 1, 0.5).
    /// </summary>
    public static Color GetAttrColorByID(BasePropertyType eID)
    {
        int nID = (int)eID;
        eID = (BasePropertyType)(nID % 100);
        if (eID == BasePropertyType.ePROYERTY_ATTACK)
        {
            // 攻击 red
            return new Color(1f, 0.5f, 0.5f);
        }
        if (eID == BasePropertyType.ePROYERTY_DEFENCE)
        {
            //防御 blue
            return new Color(0.3f, 0.5f, 1.0f);
        }
        if (eID == BasePropertyType.ePROYERTY_HIT)
        {
            // 命中
            return new Color(1f, 0.8f, 0f);
        }
        if (eID == BasePropertyType.ePROYERTY_MISS)
        {
            // 闪避 浅蓝
            return new Color(0f, 1f, 1f);
        }
        if (eID == BasePropertyType.ePROYERTY_MAX_HP)
        {
            // 生命 绿
            return new Color(0f, 1f, 0.2f);
        }
        if (eID == BasePropertyType.ePROYERTY_CRITICAL)
        {
            //紫
            return new Color(1f, 0f, 1f);
        }
        if (eID == BasePropertyType.ePROYERTY_SPEED)
        {
            return new Color(0.8f, 1f, 0.1f);
        }
        if (eID == BasePropertyType.ePROYERTY_CRITDAMAGE)
        {
            return new Color(0.7f, 0.2f, 1f);
        }
        if (eID == BasePropertyType.ePROYERTY_VAMPIRE)
        {
            return new Color(1f, 0.4f, 0f);
        }
        return new Color(1f, 1f, 0.5f);
    }


    /// <summary>
    /// Reads the team layout saved in Unity PlayerPrefs for the current commander GUID. Each slot's
    /// key is "BattleTroops" followed by the slot number and then the GUID, so slot 2 for GUID 77
    /// reads "BattleTroops277". Keys that are missing read as 0, because that is the
    /// PlayerPrefs.GetInt default. Negative saved positions become uint.MaxValue to mark an empty
    /// slot.
    /// </summary>
    public static void GetTeamDataFormFile(out int iMainPos, out uint[] list)
    {
        long uGUID = Player.CurCommanderGUID;
        iMainPos = PlayerPrefs.GetInt("MainShipPos" + uGUID.ToString());
        list = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM];
        for (int jj = 0; jj < list.Length; jj++)
        {
            int uTeamPos = PlayerPrefs.GetInt("BattleTroops" + jj + uGUID.ToString());
            if (uTeamPos >= 0)
            {
                list[jj] = (uint)uTeamPos;
            }
            else list[jj] = uint.MaxValue;
        }        
    }
  
    /// <summary>
    /// Rolls one award from each pool in the list and grants it to the player: money straight away,
    /// equipment and items either to the temporary bag or to the inventory with a tip entry.
    /// Commander items become commanders until nMaxCmderNum is reached. After that the method tries
    /// to swap them for a low-grade equipment or non-commander item rolled from the pools. The
    /// result list has one entry for each pool whose roll produced an award.
    /// </summary>
    public static AddAwardResultList AddAwardPool(List<uint> awardPoolList, int nMaxCmderNum, uint uRandType, CostAndGetTipDataList aTipList, bool bCheckBag = false)
    {
        // 用来避免一个奖池里的拔头筹的人性化处理
        AddAwardResultList awardResultList = new AddAwardResultList();

        uint cmderNum = 0;
        int loopStartIndex = 0;

        int nSwapIndx = 0;
        
        int iPoolLen = awardPoolList.Count;
        if(iPoolLen > 1)
        {
            // The swap partner is drawn starting from index 1 and exchanged with entry 0. This
            // reorders the caller's list in place.
            nSwapIndx = RandomPro.GetRand(uRandType, 1, iPoolLen - 1);
            uint aswdPoolId = awardPoolList[0];
            awardPoolList[0] = awardPoolList[nSwapIndx];
            awardPoolList[nSwapIndx] = aswdPoolId;
        }

        foreach (uint nAwardPoolID in awardPoolList)
        {
            uint uAwardPoolID = nAwardPoolID;
            AwardInfoField awardInfoList = GetAwardField(uAwardPoolID, uRandType);
            // A failed roll is logged and skipped, so that pool adds no entry to the result list.
            if (awardInfoList == null)
            {
                Debug.LogError("AddAwardPool Get Award From Pool Error, Pool=" + uAwardPoolID);
                continue;
            }

            AddAwardResult aRes = new AddAwardResult();
            aRes.mbCommander = false;
            aRes.mAwdField = awardInfoList;

            // Money is granted right away and never counts toward the commander cap.
            if (awardInfoList.miAwardType == (int)AwardInfoField.AwardType.eMoney) // 资源
            {
                Player.PlayerBase.AddCurrency((CurrencyType)awardInfoList.miType, (uint)awardInfoList.miNum);
                aTipList.AddMoney((CurrencyType)awardInfoList.miType, (uint)awardInfoList.miNum);                
            }
            else if (awardInfoList.miAwardType == 1)// 装备
            {
                // With bCheckBag set, equipment goes to the temporary bag and no tip is added.
                if (bCheckBag)
                {
                    ItemOperate.AddEquipToTempBag((UInt32)awardInfoList.miType);
                }
                else
                {
                    EquipArchive archVes = ItemOperate.AddNewEquip((uint)awardInfoList.miType);
                    if (archVes!=null)
                    {
                        aTipList.AddEquip(awardInfoList.miType);
                    }                   
                }                
            }
            else if (awardInfoList.miAwardType == 2)// 道具
            {
                // 看一下这个道具是不是指挥官碎片
                uint uItemCmderConfigID = uint.MaxValue;
                bool bCmdSussess = false;
                ItemField tabField = Table<ItemField>.GetField(awardInfoList.miType);
                // Items that are not commander items skip straight to the ordinary grant below.
                if (tabField.mRelyType != ItemRelyType.RelyCommander) { }
                else
                {  // 是指挥官碎片
                    // This is the commander config ID the item is tied to, taken from the item's
                    // mRelyID.
                    uItemCmderConfigID = GetCommanderAward(awardInfoList);
                    bool bFindCmdCfdNum = false;
                    // 判定能不能出这个指挥官
                    if (cmderNum >= nMaxCmderNum)
                    {
                        // 去池子中搜索非指挥官碎片的奖励
                        for (int i = loopStartIndex; i < awardPoolList.Count; ++i)
                        {
                            uint uAwardPoolIDSearch = awardPoolList[i];
                            // Each candidate is a fresh roll of that pool, not the award it gave
                            // earlier. Money rolls are never used as a substitute.
                            AwardInfoField awardInfoSearch = GetAwardField(uAwardPoolIDSearch, uRandType);
                            if (awardInfoSearch == null) continue;
                            if (awardInfoSearch.miAwardType == (int)AwardInfoField.AwardType.eMoney) // 资源
                            {
                            }
                            else if (awardInfoSearch.miAwardType == 1)// 装备
                            {
                                EquipField mEquipField = Table<EquipField>.GetField(awardInfoSearch.miType);
                                // Only equipment below Orange quality is accepted as a substitute.
                                if (mEquipField.mColorType >= EquipColorLevel.Orange) { }
                                else
                                {
                                    aRes.mAwdField = awardInfoSearch;
                                    // The search resumes after the pool it just used, so later
                                    // substitutions in the same batch move further along the list.
                                    loopStartIndex = i + 1;
                                    bFindCmdCfdNum = true;
                                    break;
                                }
                            }
                            else if (awardInfoSearch.miAwardType == 2)// 道具
                            {
                                uItemCmderConfigID = GetCommanderAward(awardInfoSearch);
                                // Both sentinels returned by GetCommanderAward mean the rolled
                                // item is not tied to a commander, so it can replace the capped
                                // one.
                                if (uItemCmderConfigID == 0 || uItemCmderConfigID == uint.MaxValue)
                                {
                                    bFindCmdCfdNum = true;
                                    loopStartIndex = i + 1;
                                    aRes.mAwdField = awardInfoSearch;
                                    break;
                                }
                            }
                        }
                        // 取前面的
                        if (!bFindCmdCfdNum)
                        {
                            // The wrap-around scan covers indices 0 through loopStartIndex,
                            // inclusive.
                            for (int i = 0; i <= loopStartIndex && i < awardPoolList.Count; ++i)
                            {
                                uint uAwardPoolIDSearch = awardPoolList[i];
                                AwardInfoField awardInfoSearch = GetAwardField(uAwardPoolIDSearch, uRandType);
                                if (awardInfoSearch == null) continue;
                                if (awardInfoSearch.miAwardType == (int)AwardInfoField.AwardType.eMoney)
                                {
                                }
                                else if (awardInfoSearch.miAwardType == 1)
                                {
                                    EquipField mEquipField = Table<EquipField>.GetField(awardInfoSearch.miType);
                                    if (mEquipField.mColorType >= EquipColorLevel.Orange) { }
                                    else
                                    {
                                        bFindCmdCfdNum = true;
                                        aRes.mAwdField = awardInfoSearch;
                                        loopStartIndex = i + 1;
                                        break;
                                    }
                                }
                                else if (awardInfoSearch.miAwardType == 2)
                                {
                                    uItemCmderConfigID = GetCommanderAward(awardInfoSearch);
                                    if (uItemCmderConfigID == 0 || uItemCmderConfigID == uint.MaxValue)
                                    {
                                        bFindCmdCfdNum = true;
                                        loopStartIndex = i + 1;
                                        aRes.mAwdField = awardInfoSearch;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // This runs only under the cap.
                    if (!bFindCmdCfdNum && cmderNum < nMaxCmderNum && uItemCmderConfigID != 0 && uItemCmderConfigID != uint.MaxValue)
                    {
                        // 加指挥官 现在遵行第一次获得指挥官开服判断
                        MDInfo mdFirstGetCmd = GameMD.MD_FIRST_GET_COMMANDER;
                        // 第一次获得指挥官
                        int nReplaceIfGetCmd = Player.PlayerBase.GetPlayerParam(mdFirstGetCmd.mIndex, mdFirstGetCmd.mStart, mdFirstGetCmd.mLen);
                        CommanderArchive cmdArchive = null;
                        // While the first-commander MD field is 0, the new commander replaces slot
                        // 0 instead of being added. The field is then set to 1 so that later
                        // grants add commanders normally.
                        if (nReplaceIfGetCmd == 0)
                        {
                            // 替换指挥官
                            cmdArchive = CommanderOpeater.ReplaceCommander(0, uItemCmderConfigID);
                            if (cmdArchive != null)
                            {
                                aTipList.AddItem(awardInfoList.miType,(uint)awardInfoList.miNum);
                                Player.PlayerBase.SetPlayerParam(mdFirstGetCmd.mIndex, mdFirstGetCmd.mStart, mdFirstGetCmd.mLen, 1);
                            }
                        }
                        else
                        {
                            cmdArchive = CommanderOpeater.AddNewCommander(uItemCmderConfigID);
                            if (cmdArchive != null)
                            {
                                aTipList.AddItem(awardInfoList.miType, (uint)awardInfoList.miNum);
                            }
                        }
                        // A successful grant marks the result as a commander and counts it toward
                        // the cap. It also stops the item itself from being added again below.
                        if (cmdArchive != null)
                        {
                            aRes.mbCommander = true;
                            aRes.mCmdArchive = cmdArchive;
                            cmderNum++;
                            bCmdSussess = true;
                        }
                    }
                }
                // This uses aRes.mAwdField, which may be the substitute. If no substitute was
                // found, or the commander grant failed, the original commander item is granted as
                // a plain item.
                if (!bCmdSussess)
                {
                    if(aRes.mAwdField.miAwardType == 1)
                    {
                        if (bCheckBag)
                        {
                            ItemOperate.AddEquipToTempBag((UInt32)aRes.mAwdField.miType);
                        }
                        else
                        {
                            EquipArchive archVes = ItemOperate.AddNewEquip((uint)aRes.mAwdField.miType);
                            if (archVes!=null)
                            {
                                aTipList.AddEquip(aRes.mAwdField.miType);
                            }                            
                        }
                        
                    }
                    else if (aRes.mAwdField.miAwardType == 2)
                    {                        
                        if (bCheckBag)
                        {
                            ItemOperate.AddItemToTempBag((UInt32)aRes.mAwdField.miType, (UInt32)aRes.mAwdField.miNum);
                        }
                        else
                        {
                            if (ItemOperate.AddNewItem((UInt32)aRes.mAwdField.miType, (UInt32)aRes.mAwdField.miNum)) 
                            {
                                aTipList.AddItem(aRes.mAwdField.miType, (uint)aRes.mAwdField.miNum);
                            }
                        }
                        ItemField cmderConfig = Table<ItemField>.GetField(aRes.mAwdField.miType);
                        // A commander item granted as a plain item still counts toward the cap.
                        if (cmderConfig.mRelyType == ItemRelyType.RelyCommander)
                        {
                            cmderNum++;
                        }
                    }                    
                }
            }            
            // The entry is added even when the inventory refused the award, so callers cannot tell
            // from the list alone whether the grant succeeded.
            awardResultList.Add(aRes);            
        }
        return awardResultList;
    }

    /// <summary>
    /// Turns a pool ID into one award row. An AwardPool-type pool first picks a nested pool by a
    /// weighted roll. The final pool must be Static, which uses its first award ID, or Random,
    /// which uses a weighted roll. Only one level of nesting is allowed, and any other pool type
    /// leaves the award ID at 0 and returns null.
    /// </summary>
    public static AwardInfoField GetAwardField(uint nAwardPoolID, uint uRandType)
    {
        // For a uint this catches only 0, together with the uint.MaxValue sentinel.
        if (nAwardPoolID <= 0 || nAwardPoolID == uint.MaxValue)
        {
            Debug.LogError("GetAwardField Error, nAwardPoolID is InValid.");
            return null;
        }
        AwardPoolField tabFieldPolicy = Table<AwardPoolField>.GetField(nAwardPoolID);        

        // 对奖池特殊处理
        int nTotalRand = 0;
        int nRandomNum = 0;
        if (tabFieldPolicy.mAwardPoolType == AwardPoolType.AwardPool)
        {
            nTotalRand = tabFieldPolicy.GetAllRandom();
            // The roll runs from 0 up to the pool's total weight, and GetAwardID maps the rolled
            // number to an entry.
            nRandomNum = RandomPro.GetRand(uRandType, 0, nTotalRand);
            nAwardPoolID = (uint)tabFieldPolicy.GetAwardID(nRandomNum);
            tabFieldPolicy = Table<AwardPoolField>.GetField(nAwardPoolID);            
        }

        int nAwardID = 0;
        if (tabFieldPolicy.mAwardPoolType == AwardPoolType.AwardPool)
        {
            Debug.LogError("GetAwardField Error, Must Be One AwardPool Nested.");
            return null;
        }
        else if (tabFieldPolicy.mAwardPoolType == AwardPoolType.AwardStatic)
        {
            nAwardID = tabFieldPolicy.mAwardIDs[0].mAwardID;
        }
        else if(tabFieldPolicy.mAwardPoolType == AwardPoolType.AwardRandom)
        {
            nTotalRand = tabFieldPolicy.GetAllRandom();
            nRandomNum = RandomPro.GetRand(uRandType, 0, nTotalRand);
            nAwardID = tabFieldPolicy.GetAwardID(nRandomNum);
        }

        // The pool, total weight and rolled number are logged together so the bad config row can
        // be found.
        if (nAwardID <= 0)
        {
            Debug.LogError("GetAwardField AwardID Error, Pool=" + nAwardPoolID + " nAllRand=" + nTotalRand + " nRandomNum" + nRandomNum);
            return null;
        }

        AwardInfoField tabFieldAward = Table<AwardInfoField>.GetField(nAwardID);

        return tabFieldAward;
    }

    // 看一级物品是否是指挥官物品 返回指挥官ID
    public static uint GetCommanderAward(AwardInfoField awd)
    {
        // uint.MaxValue is returned as "not a commander" both for awards that are not items and
        // for items not tied to a commander.
        uint nCmdCfgID = uint.MaxValue;
        if (awd.miAwardType != 2)
        {
            return nCmdCfgID;
        }
        ItemField cmderConfig = Table<ItemField>.GetField(awd.miType);
        if (cmderConfig.mRelyType != ItemRelyType.RelyCommander)
        {
            return nCmdCfgID;
        }
        nCmdCfgID = (uint)cmderConfig.mRelyID;
        return nCmdCfgID;
    }

    /// <summary>
    /// Adds the count onto the stored daily total, so a negative argument lowers it.
    /// </summary>
    public static void AddDayRobItemUseCount(int uRobCount)
    {
        int mValue = Player.PlayerBase.GetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT);
        mValue = mValue + uRobCount;
        Player.PlayerBase.SetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT, mValue);
    }

    /// <summary>
    /// Only the Endless and CommanderExp shops keep a refresh time. Any other type reads as 0, and
    /// SetShopLastFreshTime ignores it.
    /// </summary>
    public static uint GetShopLastFreshTime(ShopType etype)
    {
        uint res = 0;
        switch (etype)
        {
            case ShopType.Endless:
                res = (uint)Player.PlayerBase.GetPlayerMD(GameMD.MD_ENDLESS_SHOP_FRESH_TIME);
                break;
            case ShopType.CommanderExp:
                res = (uint)Player.PlayerBase.GetPlayerMD(GameMD.MD_CMDEXP_SHOP_FRESH_TIME);
                break;
        }
        return res;
    }

    public static void SetShopLastFreshTime(ShopType etype, uint nLastFreshTime)
    {
        switch (etype)
        {
            case ShopType.Endless:
                Player.PlayerBase.SetPlayerMD(GameMD.MD_ENDLESS_SHOP_FRESH_TIME, nLastFreshTime);
                break;
            case ShopType.CommanderExp:
                Player.PlayerBase.SetPlayerMD(GameMD.MD_CMDEXP_SHOP_FRESH_TIME, nLastFreshTime);
                break;
        }
    }

    /// <summary>
    /// Clears the whole buy-flag MD value for the shop, resetting every item's bought mark at once.
    /// </summary>
    public static void ClearShopBuyMD(ShopType etype)
    {
        switch (etype)
        {
            case ShopType.Endless:
                Player.PlayerBase.SetPlayerMD(GameMD.MD_ENDLESS_SHOP_BUY_FLAG, 0);
                break;
            case ShopType.CommanderExp:
                Player.PlayerBase.SetPlayerMD(GameMD.MD_CMDEXP_SHOP_BUY_FLAG, 0);
                break;
        }
    }

    /// <summary>
    /// Sets a one-wide field at position index inside the shop's buy-flag MD to 1. GetShopBuyMD
    /// reads the same field.
    /// </summary>
    public static void SetShopBuyMD(ShopType etype, int index)
    {
        switch (etype)
        {
            case ShopType.Endless:
                Player.PlayerBase.SetPlayerParam(GameMD.MD_ENDLESS_SHOP_BUY_FLAG.mIndex,index,1,1);
                break;
            case ShopType.CommanderExp:
                Player.PlayerBase.SetPlayerParam(GameMD.MD_CMDEXP_SHOP_BUY_FLAG.mIndex, index, 1, 1);
                break;
        }
    }

    public static int GetShopBuyMD(ShopType etype, int nIndex)
    {
        int nRes = 0;
        switch (etype)
        {
            case ShopType.Endless:
                nRes = Player.PlayerBase.GetPlayerParam(GameMD.MD_ENDLESS_SHOP_BUY_FLAG.mIndex, nIndex, 1);
                break;
            case ShopType.CommanderExp:
                nRes = Player.PlayerBase.GetPlayerParam(GameMD.MD_CMDEXP_SHOP_BUY_FLAG.mIndex, nIndex, 1);
                break;
        }
        return nRes;
    }

    /// <summary>
    /// With no IDs given, the default list is the seven IDs 5 to 11. The result is true when the
    /// VIP daily award can be claimed, or when any listed activity is both in its open period and
    /// inside its time segment at the current server time.
    /// </summary>
    public static bool ActivityVIP(int[] mHolidayActivityIds)
    {
        if (mHolidayActivityIds == null || mHolidayActivityIds.Length <= 0)
        {
            int mStart = 5;
            int mEnd = 11;
            mHolidayActivityIds = new int[mEnd - mStart + 1];
            for (int i = mStart; i <= mEnd; ++i)
            {
                mHolidayActivityIds[i - mStart] = i;
            }
        }
         
        bool bRewardReminder = VipDayAwardLogic.Instance().IsCanGetAward();

        int nCount = 0;
        uint nCurTime = Player.GetCurServerTime();
        foreach (int id in mHolidayActivityIds)
        {
            if (ActivityMgr.IsInOpenTime(id, nCurTime)
                && ActivityMgr.ActivityCheckTimeSeg(id, nCurTime))
                ++nCount;
        }

        return bRewardReminder || nCount > 0;    
    }

    /// <summary>
    /// 判断签到奖励是否需要提示
    /// </summary>
    public static bool HaveLoginSign()
    {
        // Any difference between the stored sign-in day and today's day count triggers the
        // reminder, including a stored day that is ahead of today.
        int iLastSignInDate = Player.PlayerBase.GetPlayerParam(GameMD.MD_SIGNIN_DATE);
        int signInCounts = GameTool.GetDayCount(Player.GetCurServerTime());
        if (iLastSignInDate != signInCounts)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 判断升级奖励是否需要提示
    /// </summary>
    public static bool HaveLevelupAward()
    {
        int count = LvUpAwardMgr.Instance.GetAwardCount();
        return count > 0;
    }

    /// <summary>
    /// 判断新服奖励是否需要
    /// </summary>
    /// <returns></returns>
    public static bool HaveNewServerAward()
    {
        return NewServerAwardLogic.Instance().GetAwardNumByType(NewServerAwardLogic.AwardState.eCanGet) > 0;
    }

    /// <summary>
    /// 判断体力奖励
    /// </summary>
    public static bool HaveEnergyAward()
    {
        // The MD field holds the time of the last energy claim. A new day means the reward is
        // available. Later in the same day it needs fewer than the allowed claims and the cooldown
        // to have passed. For example, a cooldown of 30 minutes is 1800 seconds, so it becomes
        // available once the current time is past the last claim plus 1800.
        uint curTime = Player.GetCurServerTime();
        int dayTime = Player.PlayerBase.GetPlayerMD(GameMD.MD_DAY_ENERGY_TIME);
        int curCountDay = GameTool.GetDayCount((uint)dayTime);
        int countDay = GameTool.GetDayCount(curTime);
        if (countDay > curCountDay)
        {
            return true;
        }
        else if (countDay == curCountDay)
        {
            int count = Player.PlayerBase.GetPlayerMD(GameMD.MD_DAY_ENERGY_DAYCOUNT);
            uint max = GameConfigField.GetValue(GameConfigKeys.DayEnergyTimes);
            if (count >= max)
            {
                return false;
            }
            //从领取那一刻开始计算领取时间
            uint cd = GameConfigField.GetValue(GameConfigKeys.DayEnergyCD) * 60;
            return dayTime + cd < curTime;
        }
        else return false;
    }

    /// <summary>
    /// 判断当前是否有vip奖励
    /// </summary>
    /// <returns></returns>
    public static bool HaveVipAward()
    {
        return ActivityVIP(null);
    }

    /// <summary>
    /// Checks each reward source in a fixed order and returns at the first true result, so the
    /// later checks only run when the earlier ones find nothing.
    /// </summary>
    public static bool HaveAnlyAward()
    {
        //1,登陆签到
        bool hasAward = HaveLoginSign();
        if (hasAward) return hasAward;
        //2,升级
        hasAward = HaveLevelupAward();
        if (hasAward) return hasAward;
        //3,新服奖励
        hasAward = HaveNewServerAward();
        if (hasAward) return hasAward;
        //4,体力奖励
        hasAward = HaveEnergyAward();
        if (hasAward) return hasAward;
        //5,vip登陆奖励
        hasAward = HaveVipAward();
        if (hasAward) return hasAward;
        return false;
    }
}
