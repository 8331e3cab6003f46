/*
 * Tracks the player's dungeon (fuben) session and progress in static fields and in the save slots
 * of Player.FubenData. OnPlayerMapChange starts each map: it resets the per-map state through
 * ClearData, counts an entry for limited dungeon types and picks the background music. During the
 * map, OnLoadMapOk, OnAddFubenObj, OnDelFubenObj and OnFubenResvFubenResult track the monsters and
 * the result. Map IDs are sorted into dungeon types by numeric range, and dungeon IDs resolve to
 * stage rows through indexes that RegisterFubenCfgFubenMap must fill first. Stars, award flags,
 * wipe counts and limit counters are packed into byte bit fields, and day or week changes reset
 * them lazily whenever they are read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// All state is static and the constructor does nothing, so any instance carries no data of its
/// own.
/// </summary>
public class FubenMgr
{
    public FubenMgr()
    {
    }

    /// <summary>
    /// Current map ID from the last OnPlayerMapChange; -1 at start and after Clear. IsPlayerInFuben
    /// treats both -1 and 0 as not in a dungeon.
    /// </summary>
    private static int mMapID = -1;
    /// <summary>
    /// Previous map, recorded on each real map change. CheckForOpenUI reads it once and then sets
    /// it back to -1.
    /// </summary>
    private static int miOldMapID = -1;
    /// <summary>
    /// Ensures OnLoadMapOk sends CSNotifyEnterMapOK at most once per map. ClearData re-arms it on
    /// every map change.
    /// </summary>
    private static bool mbHasSendEnterOkMsg = false;

    /// <summary>
    /// Copy of the last result received on the current map. It is null until a result arrives and
    /// is dropped on each map change, which is how IsFubenEnd tells whether the run has ended.
    /// </summary>
    private static FubenResult mResult = null;
    /// <summary>
    /// Result payload from a battle. Both currency arrays are created with moneycount entries, and
    /// CopyTo and Clear walk exactly that many.
    /// </summary>
    public class FubenResult
    {
        public const int moneycount = 3;

        public enum RetCodeType
        {
            Fail = 0,
            Win = 1,
        }

        /// <summary>
        /// OnFubenResvFubenResult treats a value of 1 as a win, which matches RetCodeType.Win.
        /// </summary>
        public byte mbyResult;
        public byte mbyBattleTime;
        public int miExp;
        public byte mbyStar;
        public byte mbyActiveSkillNum;
        public byte mbyTroopLost;
        public byte[] marrMoneyType = new byte[moneycount];
        public int[] marrMoneyNum = new int[moneycount];
        public ushort mSysFubenCurrencyRate;

        /// <summary>
        /// Copies the arrays element by element, so the target keeps its own arrays and no storage
        /// is shared. The target's arrays must hold at least moneycount entries.
        /// </summary>
        public void CopyTo(FubenResult aiData)
        {
            aiData.mbyResult = this.mbyResult;
            aiData.mbyBattleTime = this.mbyBattleTime;
            aiData.miExp = this.miExp;
            aiData.mbyStar = this.mbyStar;
            aiData.mbyTroopLost = this.mbyTroopLost;
            aiData.mbyActiveSkillNum = this.mbyActiveSkillNum;

            for (int i = 0; i < moneycount; ++i )
            {
                aiData.marrMoneyNum[i] = this.marrMoneyNum[i];
                aiData.marrMoneyType[i] = this.marrMoneyType[i];
            }
            aiData.mSysFubenCurrencyRate = mSysFubenCurrencyRate;
        }

        /// <summary>
        /// Zeroes every field but keeps both arrays allocated, so the instance can be filled again.
        /// </summary>
        public void Clear()
        {
            this.mbyResult = 0;
            this.mbyBattleTime = 0;
            this.miExp = 0;
            this.mbyStar = 0;
            this.mbyTroopLost = 0;
            this.mbyActiveSkillNum = 0;

            for (int i = 0; i < moneycount; ++i)
            {
                marrMoneyNum[i] = 0;
                marrMoneyType[i] = 0;
            }
            mSysFubenCurrencyRate = 0;
        }
    }

    /// <summary>
    /// Set by OnStartBattle when exactly one live monster remains at the start of a battle.
    /// </summary>
    private static bool mbBattleBoss = false;
    /// <summary>
    /// Set to true on each real map change; outside code reads and resets it through AutoFlag.
    /// </summary>
    private static bool mbAutoFlag = false;
    private static bool mbAutoExec = false;

    /// <summary>
    /// Cleared on map change and set in OnLoadMapOk from IsFubenFirstBattleEx; IsFubenFirstBattle
    /// only reports it in the Navigate state.
    /// </summary>
    private static bool mbFirstbattleFlag = false;
    /// <summary>
    /// Raised by CalcNextSoryFubenMapID when the newest story map moves. CheckForOpenUI uses it to
    /// open the story stage UI with -1, and CheckForOpenUI and Clear both lower it.
    /// </summary>
    private static bool mbTriggeStoryMapGo = false;

    #region FubenConfig索引管理
    /// <summary>
    /// Dungeon ID to its stage config rows, kept in registration order. Star totals, award flags
    /// and floor numbers all depend on this order, and the first row stands for the whole dungeon.
    /// </summary>
    private static Dictionary<int, List<FubenConfigField>> mFubenCfgFubenMap = new Dictionary<int, List<FubenConfigField>>();
    /// <summary>
    /// Dungeon type, taken from the row's map ID range, to the distinct dungeon IDs of that type in
    /// the order each was first registered.
    /// </summary>
    private static Dictionary<int, List<int>> mFubenIDSetFubenTypeMap = new Dictionary<int, List<int>>(); 
    /// <summary>
    /// Must run once for every config row before any lookup by dungeon ID. Rows are appended
    /// without a duplicate check, so registering a row twice makes GetFubenStarInfo count its stage
    /// twice. Dungeon IDs in the type index are checked, so each appears there once.
    /// </summary>
    public static void RegisterFubenCfgFubenMap(FubenConfigField aTab)
    {
        if (!mFubenCfgFubenMap.ContainsKey(aTab.miFubenID))
        {
            mFubenCfgFubenMap.Add(aTab.miFubenID, new List<FubenConfigField>());
        }
        mFubenCfgFubenMap[aTab.miFubenID].Add(aTab);

        // The type comes from the row's own map ID, not its dungeon ID. For example, row ID 2005
        // files its dungeon under FB_TOWER.
        int liFubenType = (int)GetFubenTypeByMapID(aTab.ID);
        if (!mFubenIDSetFubenTypeMap.ContainsKey(liFubenType))
        {
            mFubenIDSetFubenTypeMap.Add(liFubenType, new List<int>());
        }
        if (!mFubenIDSetFubenTypeMap[liFubenType].Contains(aTab.miFubenID))
        {
            mFubenIDSetFubenTypeMap[liFubenType].Add(aTab.miFubenID);
        }
    }
    #endregion

    #region PlayerMapChange
    /// <summary>
    /// Per-map state is only reset when the map really changes, but the music check runs on every
    /// call, even for the same map. ClearData runs before OnMapChange fires, so listeners see an
    /// empty live list and no result.
    /// </summary>
    public static void OnPlayerMapChange(int aiMapID)
    {
        if (mMapID != aiMapID)
        {
            miOldMapID = mMapID;
            mMapID = aiMapID;
            ClearData();

            mbFirstbattleFlag = false;

            EventMgr.FireEvent(EventEnum.OnMapChange);
            mbAutoFlag = true;
            // Runs after mMapID is updated, so an entry to a boss, trial or seal map is counted
            // when the player arrives, not when the result comes in.
            CheckOnStartLimitFuben(aiMapID);
        }

        // Music only changes in the Navigate state: the dungeon track is played with true and the
        // navigation track with false.
        if (IsPlayerInFuben() && GameState.Current.GetName() == "Navigate")
        {
            PlayBackSound.Stop();
            PlayBackSound.Play(PlayBackSound.BackSoundType.Fuben, true);
        }
        else if (GameState.Current.GetName() == "Navigate")
        {
            PlayBackSound.Stop();
            PlayBackSound.Play(PlayBackSound.BackSoundType.Navigate, false);
        }
    }

    public static bool AutoFlag
    {
        get
        {
            return mbAutoFlag;
        }
        set
        {
            mbAutoFlag = value;
        }
    }
        
    #endregion

    #region  ClearData
    /// <summary>
    /// Returns to the no-map state. It leaves miOldMapID, mbAutoFlag and mbFirstbattleFlag
    /// unchanged, so a pending CheckForOpenUI can still act after it.
    /// </summary>
    public static void Clear()
    {
        mMapID = -1;
        ClearData();
        mbTriggeStoryMapGo = false;
    }
    #endregion

    #region AutoExec
    /// <summary>
    /// Fires the change event on every call, even when the value is the same.
    /// </summary>
    public static void SetAutoExec(bool abValue)
    {
        mbAutoExec = abValue;
        EventMgr.FireEvent(EventEnum.OnFubenAutoExecStateChg);
    }

    public static bool IsAutoExec()
    {
        return mbAutoExec;
    }

    /// <summary>
    /// Pays out a dungeon's star-full award. The currencies listed in StageEnterField are credited
    /// locally and shown in the mission-complete UI and the tip before the server request is sent.
    /// The award flag is then set on the dungeon's first registered stage, which is the slot
    /// GetFubenStarInfo reads.
    /// </summary>
    public static void SendGetAwardMsg(int aiFubenID)
    {
        StageEnterField _tmpTable = Table<StageEnterField>.GetField(aiFubenID);

        //finish ui
        MissionCompleteUI.Clear();
        CostAndGetTipDataList c = new CostAndGetTipDataList();
        c.Clear();
        // Walks marrMoneyType, so marrMoney must be at least as long. Entries with a negative type
        // or an amount of zero or less are skipped.
        for (int i = 0; i < _tmpTable.marrMoneyType.Length; ++i)
        {
            if (_tmpTable.marrMoneyType[i] >= 0 && _tmpTable.marrMoney[i] > 0)
            {
                Player.PlayerBase.AddCurrency((CurrencyType)_tmpTable.marrMoneyType[i], (uint)_tmpTable.marrMoney[i]);
                MissionCompleteUI.SetMoney((CurrencyType)_tmpTable.marrMoneyType[i], (uint)_tmpTable.marrMoney[i]);
                c.AddMoney((CurrencyType)_tmpTable.marrMoneyType[i], (uint)_tmpTable.marrMoney[i]);
            }
        }

        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_FubenStar, c);


        Player.SendMessage(new CSFubenRqOperate { OpType = (byte)CSFubenRqOperate.FubenOpType.eGetAward, FubenID = aiFubenID });
        SetFubenStarFullAwardFlag(aiFubenID, true);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_FUBEN_STARFULL_AWARD);

        UIMgr.GetInstence().ShowUI(PathConfig.QuestcompleteUI);
    }


    #endregion

    #region 怪物的管理


    /// <summary>
    /// Monster pool IDs (MonsterPoolField keys) of the monsters alive in the current dungeon, in
    /// the order they were added. Only ClearData creates it, so it stays null until the first map
    /// change or Clear.
    /// </summary>
    private static List<ushort> mLiveObjs;
    /// <summary>
    /// Returns the deploy ID of the earliest added live monster, or -1 when none are alive.
    /// </summary>
    public static int GetNextAttackMonster()
    {
        if (mLiveObjs.Count <= 0) return -1;

        int id = mLiveObjs[0];
        MonsterPoolField mmf = Table<MonsterPoolField>.GetField(id);
        return mmf.miDeployID;
    }

    /// <summary>
    /// Checks only the stage's minimum player level. The tip is shown only when aiShowTip is set,
    /// and the dungeon ID must have a StageEnterField row.
    /// </summary>
    public static bool CheckCanEnterFuben(int aiFubenID, bool aiShowTip)
    {
        StageEnterField _tmpTable = Table<StageEnterField>.GetField(aiFubenID);

        if (_tmpTable.miLimitPlayerLv > Player.PlayerBase.muLevel)
        {
            if (aiShowTip)
            {
                CommonTip.PushMsg(STRDIC_TYPE.LevelLowNotOpen, _tmpTable.miLimitPlayerLv);
            }
            return false;
        }

        return true;
    }

    //检查转换地点，以及transfer的条件
    public static bool CheckCanEnterFuben(int aiFubenID, int aiStageID, int aiTransferID)
    {
        // Checks run in this order: the stage is open, the player's level fits the destination
        // map's min and max, then for boss, trial and seal dungeons the day and week limits. An
        // IsOpen failure returns without a tip. Every later failure pushes one.
        if (!IsOpen(aiFubenID, aiStageID))
        {
            return false;
        }

        MapTransferField mapfield = Table<MapTransferField>.GetField(aiTransferID);
        MapConfigField mapConfigField = Table<MapConfigField>.GetField(mapfield.DstMapID);
        if (mapConfigField.MinLevel > Player.PlayerBase.muLevel)
        {
            CommonTip.PushMsg(STRDIC_TYPE.PlayerLvNoEnough, mapConfigField.MinLevel);
            return false;
        }

        if (mapConfigField.MaxLevel < Player.PlayerBase.muLevel)
        {
            CommonTip.PushMsg(STRDIC_TYPE.PlayerLvOverMaxLimit, mapConfigField.MaxLevel);
            return false;
        }

        // An unknown dungeon and stage pair gives -1, which maps to FB_UNKNOW and skips the limit
        // check.
        int liMapID = GetMapIDByFubenIDAndStageID(aiFubenID, aiStageID);
        FubenType fubenType = GetFubenTypeByMapID(liMapID);
        if (fubenType == FubenType.FB_BOSS || fubenType == FubenType.FB_TRIAL || fubenType == FubenType.FB_SEAL)
        {
            int daycount = 0, weekcount = 0;
            // This only reads the limits. The call after it can also roll over the stored counters
            // for a new day or week.
            GetLimitCountByFubenID(aiFubenID, out daycount, out weekcount);
            int curdaycount = 0, curweekcount = 0;
            GetCurCountInfoByFubenID(aiFubenID, aiStageID, out curdaycount, out curweekcount);
            // A count that has reached its limit refuses entry. For example, a limit of 3 with 3
            // entries today fails, and 2 of 3 passes.
            if (curdaycount >= daycount)
            {
                CommonTip.PushMsg(STRDIC_TYPE.EnterMap_Err_DayTime);
                return false;
            }
            if (curweekcount >= weekcount)
            {
                CommonTip.PushMsg(STRDIC_TYPE.EnterMap_Err_WeekTime);
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// A lazy iterator over the live list. If the list changes before enumeration ends, for example
    /// through OnDelFubenObj, List&lt;T&gt; throws InvalidOperationException on the next step.
    /// </summary>
    public static IEnumerable GetLiveMonsterPool()
    {

        foreach (var entry in mLiveObjs)
            yield return entry;
    }

    public static int GetLiveMonsterCount()
    {

        return mLiveObjs.Count;
    }

    /// <summary>
    /// Counts the positive pool slots in the current map's config, one monster per pool. It reads
    /// Player.MapID rather than mMapID.
    /// </summary>
    public static int GetMonsterCount()
    {
        int count = 0;

        FubenConfigField field = Table<FubenConfigField>.GetField((int)Player.MapID);

        for (int i = 0; i < field.marrPools.Length; ++i)
        {
            if (field.marrPools[i] > 0)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Derived count: for example, 4 configured pools with 1 still alive gives 3 dead.
    /// </summary>
    public static int GetDieMonsterCount()
    {
        return GetMonsterCount() - GetLiveMonsterCount();
    }

    /// <summary>
    /// The argument is a deploy ID, but the list holds pool IDs, so each pool is looked up until
    /// one matches. Only the first match is removed and reported.
    /// </summary>
    public static void OnDelFubenObj(ushort aiDeployID)
    {
        if (IsPlayerInFuben())
        {
            foreach (ushort sh in mLiveObjs)
            {
                MonsterPoolField mpf = Table<MonsterPoolField>.GetField(sh);
                if (mpf.miDeployID == aiDeployID)
                {
                    mLiveObjs.Remove(sh);
                    EventArgEx args = new EventArgEx();
                    args.Add(aiDeployID);
                    EventMgr.FireEvent(EventEnum.OnDelFubenMonster, args);
                    // Stopping right after Remove is required, because continuing the foreach over
                    // a changed List<T> would throw.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Only records monsters while in a dungeon map. The same pool ID can be added more than once.
    /// </summary>
    public static void OnAddFubenObj(ushort aiMonsterPoolID)
    {
        ushort id = aiMonsterPoolID;
        if (IsPlayerInFuben())
        {
            mLiveObjs.Add(id);
            EventArgEx args = new EventArgEx();
            args.Add(id);
            EventMgr.FireEvent(EventEnum.OnCreateFubenMonster, args);
        }
    }


    #endregion

    /// <summary>
    /// A VIP player's daily limit comes from the VIP row for boss, trial or seal dungeons and is 0
    /// for any other type. The weekly limit always comes from the stage row. Without VIP, both
    /// limits come from the stage row. For example, VIP 2 in a boss dungeon gets
    /// VipInfoField[2].mBossFuBenCount per day.
    /// </summary>
    public static void GetLimitCountByFubenID(int aiFubenID, out int daycount, out int weekcount)
    {
        FubenType fubentype = GetFubenTypeByFubenID(aiFubenID);
        StageEnterField _stageEnterField = Table<StageEnterField>.GetField(aiFubenID);
        int vip = Player.GetVIPLevel();
        if (vip > 0)
        {
            VipInfoField vipInfoField = Table<VipInfoField>.GetField(vip);
            if (fubentype == FubenType.FB_BOSS)
            {
                daycount = vipInfoField.mBossFuBenCount;
            }
            else if (fubentype == FubenType.FB_TRIAL)
            {
                daycount = vipInfoField.miTrialFubenCount;
            }
            else if (fubentype == FubenType.FB_SEAL)
            {
                daycount = vipInfoField.miSealFubenCount;
            }
            else
            {
                daycount = 0;
            }
            weekcount = _stageEnterField.miWeekCount;
        }
        else
        {
            daycount = _stageEnterField.miDayCount;
            weekcount = _stageEnterField.miWeekCount;
        }
    }

    /// <summary>
    /// Returns the day and week entry counts from the dungeon's limit slot and resets them first if
    /// the stored week or day is stale. This getter writes to Player.FubenData. Sunday, which
    /// DateTime reports as 0, becomes 7, so stored days run from 1 to 7.
    /// </summary>
    public static void GetCurCountInfoByFubenID(int aiFubenID, int aiStageID, out int daycount, out int weekcount)
    {
        int servertime = (int)Player.GetCurServerTime();
        int weekday = (int)GameTool.GetWeekCount((uint)servertime);
        DateTime dateTime = GameTool.ConvertTime((uint)servertime, Player.GetCurServerTimeZone());
        int dyaofweek = (int)dateTime.DayOfWeek;
        if (dyaofweek == 0)
        {
           dyaofweek = 7;
        }

        StageEnterField _stageEnterField = Table<StageEnterField>.GetField(aiFubenID);
        int saveDataIdx = _stageEnterField.miSaveDataIdx;
        int savedyaofweek = Player.FubenData.mLimitData[saveDataIdx].muWeek;
        int saveweekday = Player.FubenData.mLimitData[saveDataIdx].mbyDay;
        bool bhaschanged = false;
        // A new week number clears both counts and stores the current week and day.
        if (savedyaofweek != weekday) //如果存储的周跟现在不一样，重置
        {
            Player.FubenData.mLimitData[saveDataIdx].muWeek = (ushort)weekday;
            Player.FubenData.mLimitData[saveDataIdx].mbyDay = (byte)dyaofweek;
            Player.FubenData.mLimitData[saveDataIdx].mbyDayCount = 0;
            Player.FubenData.mLimitData[saveDataIdx].mbyWeekCount = 0;
            bhaschanged = true;
        }
        else if (saveweekday != dyaofweek)//如果这周，但是跟今天不同，每日重置
        {
            Player.FubenData.mLimitData[saveDataIdx].mbyDay = (byte)dyaofweek;
            Player.FubenData.mLimitData[saveDataIdx].mbyDayCount = 0;
            bhaschanged = true;
        }

        daycount = Player.FubenData.mLimitData[saveDataIdx].mbyDayCount;
        weekcount = Player.FubenData.mLimitData[saveDataIdx].mbyWeekCount;

        int aiMapID = GetMapIDByFubenIDAndStageID(aiFubenID, aiStageID);
        // After any rollover, the map's in-battle flag is cleared so an unfinished run is not
        // subtracted below.
        if (bhaschanged)
        {
            SetBattleFlag(aiMapID, false);
        }
        // While the in-battle flag is set, the run already counted by CheckOnStartLimitFuben is
        // left out. For example, a stored day count of 2 is reported as 1.
        if (IsBattleFlag(aiMapID))
        {
            daycount = daycount - 1;
            weekcount = weekcount - 1;
        }
    }

    /// <summary>
    /// The in-battle flag is bit 7 (0x80) of mbyData in the map's save slot, and the low seven bits
    /// are kept. The map ID must have a FubenConfigField row.
    /// </summary>
    public static void SetBattleFlag(int aiMapID, bool lb)
    {
        FubenConfigField _tmpTable = Table<FubenConfigField>.GetField(aiMapID);

        if (lb)
        {
            Player.FubenData.mData[_tmpTable.miSaveIdx].mbyData |= 0x80;
        }
        else
        {
            Player.FubenData.mData[_tmpTable.miSaveIdx].mbyData &= 0x7f;
        }
    }

    public static bool IsBattleFlag(int aiMapID)
    {
        FubenConfigField _tmpTable = Table<FubenConfigField>.GetField(aiMapID);
        return (Player.FubenData.mData[_tmpTable.miSaveIdx].mbyData & 0x80) > 0;
    }

    /// <summary>
    /// Clearing the flag after a win makes the counted entry stick: GetCurCountInfoByFubenID stops
    /// subtracting it.
    /// </summary>
    public static void CheckOnEndLimitFuben(int aiMapID)
    {
        FubenType fubentype = GetFubenTypeByMapID(aiMapID);
        if (fubentype == FubenType.FB_BOSS || fubentype == FubenType.FB_TRIAL || fubentype == FubenType.FB_SEAL)
        {
            SetBattleFlag(aiMapID, false);
        }
        
    }

    /// <summary>
    /// Counts one entry when a boss, trial or seal map is entered. It stores the reported counts
    /// plus one and sets the in-battle flag. While the flag is set, re-entering adds nothing, and
    /// the subtraction in GetCurCountInfoByFubenID keeps the reported value steady. For example,
    /// day count 0 is stored as 1 but still reported as 0 until the flag clears.
    /// </summary>
    public static void CheckOnStartLimitFuben(int aiMapID)
    {
        FubenType fubentype = GetFubenTypeByMapID(aiMapID);
        if (fubentype == FubenType.FB_BOSS || fubentype == FubenType.FB_TRIAL || fubentype == FubenType.FB_SEAL)
        {
            FubenConfigField _transferField = Table<FubenConfigField>.GetField(aiMapID);
            int liDayCount = 0, liWeekCount = 0;
            GetCurCountInfoByFubenID(_transferField.miFubenID, _transferField.miFubenStageID, out liDayCount, out liWeekCount);
            StageEnterField _enterField = Table<StageEnterField>.GetField(_transferField.miFubenID);

            if (!IsBattleFlag(aiMapID))
            {
                Player.FubenData.mLimitData[_enterField.miSaveDataIdx].mbyDayCount = (byte)(liDayCount + 1);
                Player.FubenData.mLimitData[_enterField.miSaveDataIdx].mbyWeekCount = (byte)(liWeekCount + 1);
                SetBattleFlag(aiMapID, true);

                // A fresh seal run starts with no pending death and a die count of zero, so
                // revival cost starts over.
                if (fubentype == FubenType.FB_SEAL)
                {
                    Player.FubenData.miDieFlag = 0;
                    Player.FubenData.miDieCount = 0;
                }
            }
        }
    }

    /// <summary>
    /// Marks a pending seal death and raises the die count, which stops at 255.
    /// </summary>
    public static void DealSealFail()
    {
        FubenType fubentype = GetFubenTypeByMapID(Player.MapID);
        if (fubentype == FubenType.FB_SEAL)
        {
            Player.FubenData.miDieFlag = 1;
            if (Player.FubenData.miDieCount < 255)
            {
                Player.FubenData.miDieCount++;
            }
        }
    }

    /// <summary>
    /// Returns false when no death is pending. Otherwise it opens the seal failure UI with the cost
    /// for the current die count, stores the exit callback and returns true.
    /// </summary>
    public static bool CheckDieFlag(UIEventListener.VoidDelegate aCallBack)
    {
        if (Player.FubenData.miDieFlag == 0)
        {
            return false;
        }
        UIMgr.GetInstence().ShowUI(PathConfig.SealFailUI, GetDieCost(Player.FubenData.miDieCount));
        SealFailUI.mCallBackExit = aCallBack;
        return true;
    }

    /// <summary>
    /// The configured unit cost times the die count, multiplied as long before the cast back to
    /// int. For example, a unit of 20 and 3 deaths gives 60; 0 deaths costs 0.
    /// </summary>
    public static int GetDieCost(int aiDieCount)
    {
        return (int)((long)GameConfigField.GetValue(GameConfigKeys.SealFubenBuyDieCountMoney) * aiDieCount);
    }

    /// <summary>
    /// Spends tokens through the currency proxy, which calls CallBackBuyDie.
    /// </summary>
    public static void BuyDieCount()
    {
        int liCost = GetDieCost(Player.FubenData.miDieCount);
        CommonCurrencyCmd cmd = new CommonCurrencyCmd();
        cmd.SetType(CurrencyLogicType.CULOGIC_SEAL_FUBEN_BUYDIE);
        cmd.SetArgs(CallBackBuyDie, null);
        cmd.AddCost(CurrencyType.TOKEN, (uint)liCost);

        CurrencyExProxy.UseCurrency(cmd);
    }

    /// <summary>
    /// Clears only the pending flag and keeps the die count, so each later revival costs one more
    /// unit.
    /// </summary>
    public static void CallBackBuyDie(CommonCurrencyCmd aCmd)
    {
        Player.FubenData.miDieFlag = 0;
        Player.SendMessage(new CSFubenRqOperate { OpType = (byte)CSFubenRqOperate.FubenOpType.eBuyDieCount });
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ACTIVITY_AWARD);
    }

    /// <summary>
    /// Uses Player.MapID, so it must run while that still names the seal map being left.
    /// </summary>
    public static void ClearSealDataOnExitFuben()
    {
        SetBattleFlag(Player.MapID, false);
        Player.FubenData.miDieFlag = 0;
        Player.FubenData.miDieCount = 0;
    }

    #region Send & OnRecv

    /// <summary>
    /// For map 3500 only, the game state switches to Home before anything else. The stars are saved
    /// before OnRecvFubenResult fires, and progress on a win is advanced after it.
    /// </summary>
    public static void OnFubenResvFubenResult(FubenResult aData)
    {
        if (mMapID == 3500)
        {
            SettingMgr.SetGameState("Home");
        }
        // A new instance is made for each result, so an object returned earlier by GetFubenResult
        // keeps its old values.
        mResult = new FubenResult();
        aData.CopyTo(mResult);

        //记录星级
        SetStarByFubenMapID(mMapID, aData.mbyStar);

        EventMgr.FireEvent(EventEnum.OnRecvFubenResult);

        // Story and tower progress only advance when the cleared map is the newest one. Replays of
        // older maps leave it where it is.
        if (mResult.mbyResult == 1)
        {
            FubenType fubentype = GetFubenTypeByMapID(mMapID);
            if (fubentype == FubenType.FB_STORY)
            {
                if (GetNewestStoryFubenMapID() == mMapID)
                {
                    CalcNextSoryFubenMapID(mMapID);
                }
                VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_StoryFuben);
            }
            else if (fubentype == FubenType.FB_TOWER)
            {
                if (GetNewestTowerFubenMapID() == mMapID)
                {
                    CalcNextTowerFubenMapID(mMapID);
                }
                VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_TowerFuben);
                
            }
            CheckOnEndLimitFuben(mMapID);
        }
    }

    /// <summary>
    /// Sends the map-ready notice once per map. The guard is set even outside a dungeon, so a later
    /// call for the same map sends nothing. The first-battle check runs after the notice is sent.
    /// </summary>
    public static void OnLoadMapOk()
    {
        if (!mbHasSendEnterOkMsg)
        {
            mbHasSendEnterOkMsg = true;
            if (IsPlayerInFuben())
            {
                CSNotifyEnterMapOK nowmapok = new CSNotifyEnterMapOK();
                Player.SendMessage(nowmapok);
                mbFirstbattleFlag = IsFubenFirstBattleEx();
            }
        }
    }
    #endregion

    #region Navigate --> fuben   

    /// <summary>
    /// True only for story, tower or boss maps that have no saved stars. A map without a config row
    /// reports 0 stars and so counts as first.
    /// </summary>
    public static bool IsFirstEnterMap(int aiMapID)
    {
        FubenType fubenType = GetFubenTypeByMapID(aiMapID);
        if (fubenType != FubenType.FB_STORY && fubenType != FubenType.FB_TOWER && fubenType != FubenType.FB_BOSS)
        {
            return false;
        }
        if (GetStarByFubenMapID(aiMapID) > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reports the flag computed at map load, but only in the Navigate state.
    /// </summary>
    public static bool IsFubenFirstBattle()
    {
        if (GameState.Current.GetName() != "Navigate")
        {
            return false;
        }

        return mbFirstbattleFlag;
    }

    /// <summary>
    /// True for a story map with no stars whose dungeon ID matches the first row of the config
    /// table.
    /// </summary>
    private static bool IsFubenFirstBattleEx()
    {
        int liMapID = Player.MapID;

        FubenType fubenType = GetFubenTypeByMapID(liMapID);
        if (fubenType != FubenType.FB_STORY)
        {
            return false;
        }

        FubenConfigField _tmpTable = Table<FubenConfigField>.GetField(liMapID);
        // The loop only ever looks at the first table row: it returns false on a mismatch and
        // breaks otherwise. With an empty table this check passes.
        foreach (FubenConfigField _nextTable in Table<FubenConfigField>.GetElemAt())
        {
            if (_nextTable.miFubenID != _tmpTable.miFubenID)
            {
                return false;
            }
            break;
        }
        if (GetStarByFubenMapID(liMapID) > 0)
        {
            return false;
        }

        return true;
    }

    #endregion

    #region auto show ui
    
    /// <summary>
    /// After leaving a dungeon map, opens the stage list UI that fits the previous map's type and
    /// returns true if it did. Exceptions are logged and give false.
    /// </summary>
    public static bool CheckForOpenUI(UIMgr.LoadOkCallBack callback)
    {
        //如果当前有航行，但是用户修改了地图，则直接返回 航行优先
        if (SpaceFlight.mnNavigationID > 0 && Player.TargetID != SpaceFlight.mnNavigationID)
        {
            mbTriggeStoryMapGo = false;
            return false;
        }
        try
        {
            if (miOldMapID != -1)
            {
                int liOldMapID = miOldMapID;

                //清理数据
                miOldMapID = -1;

                //如果是主线
                FubenType fubentype = GetFubenTypeByMapID(liOldMapID);
                // Story has three cases in order: if the flight destination is a story map, open
                // at that destination; if new story progress is pending, open with -1; otherwise
                // open at the previous dungeon.
                if (fubentype == FubenType.FB_STORY)
                {
                    int fubenid, stageid;
                    GetFubenIDAndStageIDByMapID(liOldMapID, out fubenid, out stageid);
                    if (GetFubenTypeByMapID(SpaceFlight.mnMapID) == FubenType.FB_STORY)
                    {
                        UIMgr.GetInstence().ShowUI(PathConfig.StoryStageUI, SpaceFlight.mnFBNum, callback, SpaceFlight.mnMapID);
                    }
                    else if (mbTriggeStoryMapGo)
                    {
                        UIMgr.GetInstence().ShowUI(PathConfig.StoryStageUI, new object[] { -1, callback });
                        mbTriggeStoryMapGo = false;
                    }
                    else
                    {
                        UIMgr.GetInstence().ShowUI(PathConfig.StoryStageUI, fubenid, callback);
                    }
                    SpaceFlight.ClearSailingEndOpenFBUI();
                    return true;
                }
                else if (fubentype == FubenType.FB_TOWER)
                {
                    // Tower opens only when the current map is not itself a tower map. Otherwise
                    // the method falls through and returns false.
                    if (GetFubenTypeByMapID(Player.MapID) != FubenType.FB_TOWER)
                    {
                        UIMgr.GetInstence().ShowUI(PathConfig.TowerStageUI, 0, callback);
                        SpaceFlight.ClearSailingEndOpenFBUI();
                        return true;
                    }
                }
                else if (fubentype == FubenType.FB_TRIAL)
                {
                    UIMgr.GetInstence().ShowUI(PathConfig.TrialStageUI, 0, callback);
                    SpaceFlight.ClearSailingEndOpenFBUI();
                    return true;
                }
                else if (fubentype == FubenType.FB_SEAL)
                {
                    UIMgr.GetInstence().ShowUI(PathConfig.SealStageUI, 0, callback);
                    SpaceFlight.ClearSailingEndOpenFBUI();
                    return true;
                }
                else
                {
                     // For an endless-march map, EndlessStageUI opens, but the method still
                     // reaches the final return false.
                     if (Singleton<EndlessMarchMgr>.Instance().IsEndlessMap(liOldMapID))
                        {
                            UIMgr.GetInstence().ShowUI(PathConfig.EndlessStageUI, callback);
                            SpaceFlight.ClearSailingEndOpenFBUI();
                        }
                    
                }

            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return false;
    }
    #endregion

    /// <summary>
    /// Only a positive, known map whose config DeployType is 1 counts as a dungeon.
    /// </summary>
    public static bool IsPlayerInFuben()
    {
        if (mMapID == -1 || mMapID == 0)
        {
            return false;
        }

        return IsFubenMap(mMapID);
    }

    /// <summary>
    /// For example, 3 pools with 2 monsters killed leaves 1 live monster, so this becomes a boss
    /// battle.
    /// </summary>
    public static void OnStartBattle()
    {
        mbBattleBoss = GetLiveMonsterCount() == 1;
    }

    public static bool IsBattleWithBoss()
    {
        return mbBattleBoss;
    }

    /// <summary>
    /// True only in the Navigate state on a seal or trial map, judged by Player.MapID.
    /// </summary>
    public static bool IsBattleInSealOrTrail()
    {
        if (GameState.Current.GetName() == "Navigate")
        {
            FubenType fubenType = GetFubenTypeByMapID(Player.MapID);
            bool lb = fubenType == FubenType.FB_SEAL || fubenType == FubenType.FB_TRIAL;
            return lb;
        }
        return false;
    }

    /// <summary>
    /// The map ID must have a MapConfigField row.
    /// </summary>
    public static bool IsFubenMap(int aiMapID)
    {
        int liDeployType = Table<MapConfigField>.GetField(aiMapID).DeployType;
        if (liDeployType == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True once a result has arrived on the current map. A map change makes it false again.
    /// </summary>
    public static bool IsFubenEnd()
    {
        if (mResult == null)
        {
            return false;
        }
        return true;
    }

    public static FubenResult GetFubenResult()
    {
        return mResult;
    }

    /// <summary>
    /// Elite dungeon IDs lie in 1000 to 1999. The matching normal dungeon is the ID minus 1000,
    /// which IsOpen relies on.
    /// </summary>
    public static bool IsEliteFuben(int aiFubenID)
    {
        if (aiFubenID >= 1000 && aiFubenID < 2000)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// An elite dungeon opens once its normal counterpart has every star. For example, 1005 needs
    /// dungeon 5 to reach 3 stars on each registered stage. A counterpart with no registered stages
    /// gives 0 &gt;= 0 and opens.
    /// </summary>
    public static bool IsOpen(int aiFubenID)
    {
        if (IsEliteFuben(aiFubenID))
        {
            int prefubenid = aiFubenID - 1000;
            int allstarnum = 0, curstarnum = 0;
            bool hasagFlags = false;
            GetFubenStarInfo(prefubenid, out curstarnum, out allstarnum, out hasagFlags);

            return curstarnum >= allstarnum;
        }

        FubenType fubenType = GetFubenTypeByFubenID(aiFubenID);
        // A story dungeon is open up to and including the dungeon of the newest story map.
        if (fubenType == FubenType.FB_STORY)
        {
            int mapid = GetNewestStoryFubenMapID();
            int maxfubenid, maxstageid;
            GetFubenIDAndStageIDByMapID(mapid, out maxfubenid, out maxstageid);

            //特别注意，打了一的播二，显示的话要能打二才行
            if (maxfubenid < aiFubenID)
            {
                return false;
            }
        }
        else if (fubenType == FubenType.FB_TOWER)
        {
            int mapid = GetNewestTowerFubenMapID();
            int maxfubenid, maxstageid;
            GetFubenIDAndStageIDByMapID(mapid, out maxfubenid, out maxstageid);
            if (maxfubenid != aiFubenID)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// A linear scan over the whole config table that returns the first match, or -1 if there is
    /// none.
    /// </summary>
    public static int GetMapIDByFubenIDAndStageID(int aiFubenID, int aiStageID)
    {
        foreach (FubenConfigField fcf in Table<FubenConfigField>.GetElemAt())
        {
            if (fcf.miFubenID == aiFubenID && fcf.miFubenStageID == aiStageID)
            {
                return fcf.ID;
            }
        }
        return -1;
    }

    /// <summary>
    /// A map without a config row gives 0 stars and does not throw.
    /// </summary>
    public static int GetStarByFubenMapID(int aiMapID)
    {
        FubenConfigField fubenconfg = Table<FubenConfigField>.GetField(aiMapID);
        if (fubenconfg == null)
        {
            return 0;
        }
        int idx = fubenconfg.miSaveIdx;
        return GetStar(idx);
    }

    /// <summary>
    /// Unlike the getter, this needs a config row. The player event carries the star value passed
    /// in, even when SetStar keeps a higher saved value.
    /// </summary>
    public static void SetStarByFubenMapID(int aiMapID, byte abyStar)
    {
        FubenConfigField fubenconfg = Table<FubenConfigField>.GetField(aiMapID);
        int idx = fubenconfg.miSaveIdx;
        SetStar(idx, abyStar);
        Player.PlayerEvent(PLAYER_EVENT.EVENT_FB_STAR, (int)aiMapID, (int)abyStar, 1);
    }

    /// <summary>
    /// Adds up the stars of every registered stage, with 3 possible per stage. The award flag is
    /// read from the first registered stage only. For example, stages with 3, 3, 2 and 0 stars give
    /// 8 of 12. An unregistered dungeon gives 0, 0 and false.
    /// </summary>
    public static void GetFubenStarInfo(int aiFubenID, out int aiCurStarNum, out int aiAllStarNum, out bool aiHadGetAwardFlag)
    {
        aiCurStarNum = aiAllStarNum = 0;
        aiHadGetAwardFlag = false;
        bool firstflag = false;


        List<FubenConfigField> cfgfield = GetFubenCfgByFubenID(aiFubenID);
        foreach (FubenConfigField fcf in cfgfield)
        {
            if (!firstflag)
            {
                firstflag = true;
                aiHadGetAwardFlag = GetAwardFlag(fcf.miSaveIdx);
            }
            aiCurStarNum += GetStar(fcf.miSaveIdx);
            aiAllStarNum += 3;
        }
    }

    /// <summary>
    /// Every list from the index holds rows of this dungeon ID, so the flag lands on the first
    /// registered stage, the same slot GetFubenStarInfo reads.
    /// </summary>
    public static void SetFubenStarFullAwardFlag(int aiFubenID, bool abFlag)
    {
        List<FubenConfigField> cfgfield = GetFubenCfgByFubenID(aiFubenID);
        foreach (FubenConfigField fcf in cfgfield)
        {
            if (fcf.miFubenID == aiFubenID)
            {
                SetAwardFlag(fcf.miSaveIdx, abFlag);
                break;
            }
        }
    }

    /// <summary>
    /// Stage-level openness: the dungeon must be open, then the stage must be reachable.
    /// </summary>
    public static bool IsOpen(int aiFubenID, int aiStageID)
    {
        if (IsEliteFuben(aiFubenID))
        {
            bool isopen = IsOpen(aiFubenID);
            if (!isopen)
            {
                return false;
            }

            // For elite dungeons, the first registered stage is always open. Any later registered
            // stage needs the elite dungeon to have at least one star in total, because the sum
            // covers the whole dungeon, not just earlier stages. A stage that is not registered
            // gives false.
            List<FubenConfigField> cfgfield = GetFubenCfgByFubenID(aiFubenID);
            foreach (FubenConfigField fcf in cfgfield)
            {
                if (aiStageID == fcf.miFubenStageID)
                {
                    return true;
                }
                int allstarnum = 0, curstarnum = 0;
                bool hasagFlags = false;
                GetFubenStarInfo(fcf.miFubenID, out curstarnum, out allstarnum, out hasagFlags);
                if (curstarnum <= 0)
                {
                    return false;
                }
            }
            return false;
        }

        FubenType fubenType = GetFubenTypeByFubenID(aiFubenID);
        // Example for story: if the newest map is dungeon 3 stage 2, then (2, any) and (3, 2) are
        // open, while (3, 3) and (4, 1) are not.
        if (fubenType == FubenType.FB_STORY)
        {
            int mapid = GetNewestStoryFubenMapID();
            int maxfubenid, maxstageid;
            GetFubenIDAndStageIDByMapID(mapid, out maxfubenid, out maxstageid);

            //特别注意，打了一的播二，显示的话要能打二才行
            if (aiFubenID < maxfubenid)
            {
                return true;
            }
            
            if (aiFubenID == maxfubenid && aiStageID <= maxstageid)
            {
                return true;
            }

            return false;
        }
        else if (fubenType == FubenType.FB_TOWER)
        {
            int mapid = GetNewestTowerFubenMapID();
            int maxfubenid, maxstageid;
            GetFubenIDAndStageIDByMapID(mapid, out maxfubenid, out maxstageid);
            if (maxfubenid == aiFubenID && aiStageID == maxstageid)
            {
                return true;
            }
            return false;
        }

        return true;
    }

    /// <summary>
    /// Resets tower progress once, if the daily reset allowance is not used up; otherwise it does
    /// nothing. The day key is Year*10000 + (Month-1)*100 + Day, so the 15th of March adds 215 to
    /// the year part. A new key sets the used count back to 0 before the check.
    /// </summary>
    public static void ResetTowerFuben()
    {
        DateTime oDateTime = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());
        uint liFlag = (uint)(oDateTime.Year * 10000 + (oDateTime.Month - 1) * 100 + oDateTime.Day);
        if (liFlag != Player.FubenData.miTowerRefreshTime)
        {
            Player.FubenData.miTowerRefreshTime = liFlag;
            Player.FubenData.miTowerRefreshCount = 0;
        }
        if (Player.FubenData.miTowerRefreshCount < GetTowerResetMaxCount())
        {
            Player.FubenData.miTowerRefreshCount++;
            Player.SendMessage(new CSFubenRqOperate { OpType = (byte)CSFubenRqOperate.FubenOpType.eResetTower });
            // Passing 0 makes the walk restart at the first tower map.
            CalcNextTowerFubenMapID(0);
            EventMgr.FireEvent(EventEnum.OnTowerResetCountChg);
        }
    }

    /// <summary>
    /// The VIP row decides for VIP players and the config value for everyone else.
    /// </summary>
    public static int GetTowerResetMaxCount()
    {
        int liVip = Player.GetVIPLevel();
        if (liVip > 0)
        {
            return Table<VipInfoField>.GetField(liVip).miTowerResetCount;
        }
        return (int)GameConfigField.GetValue(GameConfigKeys.TowerResetCount);
    }

    /// <summary>
    /// Applies the same day-key rollover as ResetTowerFuben before returning the used count, so
    /// this read can write save data.
    /// </summary>
    public static int GetTowerCurResetCount()
    {
        DateTime oDateTime = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());
        uint liFlag = (uint)(oDateTime.Year * 10000 + (oDateTime.Month - 1) * 100 + oDateTime.Day);
        if (liFlag != Player.FubenData.miTowerRefreshTime)
        {
            Player.FubenData.miTowerRefreshTime = liFlag;
            Player.FubenData.miTowerRefreshCount = 0;
        }
        return Player.FubenData.miTowerRefreshCount;
    }

    /// <summary>
    /// Clears the map's in-battle flag locally before asking the server to reset the step.
    /// </summary>
    public static void ResetTrailStep(int aiMapID)
    {
        SetBattleFlag(aiMapID, false);
        Player.SendMessage(new CSFubenRqOperate { OpType = (byte)CSFubenRqOperate.FubenOpType.eResetFubenStep, FubenMapID = aiMapID });
    }

    /// <summary>
    /// The type comes from the map ID range alone: 1000s story, 2000s tower, 3000s boss, 4000s
    /// trial, 5000s seal. Anything else, including 0 and -1, is FB_UNKNOW.
    /// </summary>
    public static FubenType GetFubenTypeByMapID(int aiMapID)
    {
        if (aiMapID >= 1000 && aiMapID < 2000)
        {
            return FubenType.FB_STORY;
        }
        else if (aiMapID >= 2000 && aiMapID < 3000)
        {
            return FubenType.FB_TOWER;
        }
        else if (aiMapID >= 3000 && aiMapID < 4000)
        {
            return FubenType.FB_BOSS;
        }
        else if (aiMapID >= 4000 && aiMapID < 5000)
        {
            return FubenType.FB_TRIAL;
        }
        else if (aiMapID >= 5000 && aiMapID < 6000)
        {
            return FubenType.FB_SEAL;
        }
        return FubenType.FB_UNKNOW;
    }

    public static int GetNewestTowerFubenMapID()
    {
        // A stored 0 means not computed yet. The calculation stores its result, so later calls
        // read it directly.
        int liMapID = Player.FubenData.miTowerMapId;
        if (liMapID == 0) //为0则计算
        {
            liMapID = CalcNextTowerFubenMapID(0);
        }
        return liMapID;
    }

    public static int GetNewestStoryFubenMapID()
    {
        int liMapID = Player.FubenData.miFubenMapId;
        if (liMapID == 0) //为0则计算
        {
            liMapID = CalcNextSoryFubenMapID(0);
        }
        return liMapID;
    }

    public static void GetFubenIDAndStageIDByMapID(int aiMapID, out int aiFubenID, out int aiStageID)
    {
        // A map without a config row gives dungeon 0 and stage 0.
        FubenConfigField _tmpTable = Table<FubenConfigField>.GetField(aiMapID);
        if (_tmpTable == null)
        {
            aiFubenID = 0;
            aiStageID = 0;
        }
        else
        {
            aiFubenID = _tmpTable.miFubenID;
            aiStageID = _tmpTable.miFubenStageID;
        }
    }

    /// <summary>
    /// Uses the map ID of the dungeon's first registered stage. An unregistered dungeon gives
    /// FB_UNKNOW.
    /// </summary>
    public static FubenType GetFubenTypeByFubenID(int aiFubenID)
    {
        List<FubenConfigField> cfgfield = GetFubenCfgByFubenID(aiFubenID);
        foreach (FubenConfigField fcf in cfgfield)
        {
            if (fcf.miFubenID == aiFubenID)
            {
                return GetFubenTypeByMapID(fcf.ID);
            }
        }
        return FubenType.FB_UNKNOW;
    }

    public static int GetBaseExpByMapID(int aiMapID)
    {
        FubenWipeDelegate _delegate = new FubenWipeDelegate();
        return _delegate.GenerateExpInfo(aiMapID);
    }

    #region 副本扫荡
    /// <summary>
    /// Checks run in this order: 3 stars, level and VIP, cooldown (with the offer to clear it), daily count,
    /// item 600, then stamina. Stamina and one item 600 are deducted only when every earlier check passes.
    /// </summary>
    public static void StartWipeFuben(int aiMapID)
    {
        int liStar = GetStarByFubenMapID(aiMapID);
        if (liStar < 3)
        {
            CommonTip.PushMsg(STRDIC_TYPE.FubenWipeNeedStar);
            return;
        }

        int liOpenLv = (int)GameConfigField.GetValue(GameConfigKeys.eFubenWipeOpenLv);
        uint liOpenVipLv = GameConfigField.GetValue(GameConfigKeys.FubenWipeOpenNeedVip);
        // If the player's level is too low, the method stops whatever the VIP level is. The VIP
        // level only picks which tip is shown.
        if (Player.PlayerBase.muLevel < liOpenLv)
        {
            if (liOpenVipLv > Player.GetVIPLevel())
            {
                CommonTip.PushMsg(STRDIC_TYPE.FubenWipeStartLvAndVipTip, liOpenLv, liOpenVipLv);
            }
            else
            {
                CommonTip.PushMsg(STRDIC_TYPE.FubenWipeStartLvTip, liOpenLv);
            }

            return;
        }
        else
        {
            // At or above the level, the VIP requirement still applies whenever it is above 0.
            uint liPlayVipLv = (uint)Player.GetVIPLevel();
            if (liOpenVipLv > 0 && liPlayVipLv < liOpenVipLv)
            {
                CommonTip.PushMsg(string.Format(StrDicField.GetStr(STRDIC_TYPE.FubenWipeStartVipTip), liOpenVipLv));
                return;
            }
        }

        FubenConfigField _tmpTable = Table<FubenConfigField>.GetField(aiMapID);
        // The getter zeroes an expired cooldown as a side effect. A cooldown still running pushes
        // a tip and then starts the paid clear through ClearFubenWipeCoolTime.
        if (GetFubenWipeCoolTime(_tmpTable.miSaveIdx) > 0)
        {
            CommonTip.PushMsg(STRDIC_TYPE.FubenWipeIsInCoolTime);
            ClearFubenWipeCoolTime(aiMapID);
            return;
        }

        // The count getter applies the daily rollover first, so the first wipe of a new day sees
        // 0.
        if (GetFubenWipeCount(_tmpTable.miSaveIdx) >= GetFubenWipeMaxCount(aiMapID))
        {
            CommonTip.PushMsg(STRDIC_TYPE.FubenWipeNoCount);
            return;
        }

        if (ItemOperate.GetItemNumByItemId(600) <= 0)
        {
            CommonTip.PushMsg(STRDIC_TYPE.FubenWipeItemNotEnough);
            return;
        }

        int liNeedPhysical = GetFubenNeedPhysical(aiMapID);
        if (PhysicalInterface.GetPhy() >= liNeedPhysical)
        {
            // One server timestamp is used for the stamina deduction, the cooldown and the server
            // message.
            uint auTime = Player.GetCurServerTime();
            PhysicalInterface.ReducePhyAtTime(liNeedPhysical, auTime);
            ItemOperate.ModifyItemNum(600, 1);
            StartWipe(auTime, aiMapID);
        }
        else
        {
            // Without enough stamina, the wipe never runs. The stamina purchase opens if buys
            // remain; otherwise a VIP screen opens below max VIP, or a tip is shown at max VIP.
            if (PhysicalInterface.BuyPhysicalLeftCount > 0 && liNeedPhysical > PhysicalInterface.GetPhy())
            {
                BattlePhCurrencyCmd cmd = new BattlePhCurrencyCmd();
                cmd.mDeployID = 0;
                cmd.mPassType = BattlePhCurrencyCmd.PassType.Alive;
                cmd.mbNormalShow = true;
                CurrencyCostPhysical cost = new CurrencyCostPhysical();
                cost.Count = 1;
                cmd.mUseMoney.Add(cost);
                CurrencyExProxy.UseCurrency(cmd);
                return;
            }
            int vipMaxLv = VipInfoField.GetMaxVipLv();
            if (Player.GetVIPLevel() < vipMaxLv)
            {
                UIMgr.GetInstence().ShowUI(PathConfig.VIPTSUIPath);
            }
            else
            {
                string str = StrDicField.GetStr(STRDIC_TYPE.PhysicalBuyTimeNotEnough);
                CommonTip.PushMsg(str);
            }
            return;
        }

    }

    /// <summary>
    /// Generates the rewards, updates the save data, grants the drops locally, then reports to the
    /// server and shows the sweep UI. The wipe count goes up and the cooldown starts before any
    /// reward is granted.
    /// </summary>
    private static void StartWipe(uint aiTime, int aiMapID)
    {
        FubenWipeDelegate _fubenWipe = new FubenWipeDelegate();
        WipeInfo _info = _fubenWipe.GenerateWipeInfo(aiMapID);

        FubenConfigField _tmpTable = Table<FubenConfigField>.GetField(aiMapID);

        bool mufubenTower = false;
        if (GetFubenTypeByMapID(aiMapID) == FubenType.FB_TOWER)
        {
            mufubenTower = true;
        }

        CheckFubenWipeDay(_tmpTable.miSaveIdx);
        SetFubenWipeCount(_tmpTable.miSaveIdx, GetFubenWipeCount(_tmpTable.miSaveIdx) + 1);
        // The cooldown ends at the wipe time plus GetFubenWipeMaxCoolTime, which returns minutes
        // already scaled by SECOND_IN_MINUTE.
        SetFubenWipeCoolTime(_tmpTable.miSaveIdx, (uint)(GetFubenWipeMaxCoolTime() + aiTime));

        bool bIsOutCapacity = false;
        CostAndGetTipDataList getList = new CostAndGetTipDataList();
        getList.Clear();
        foreach (var entry in _info.mDropItems)
        {
            // An equipment drop that cannot be added, shown by a null archive, is skipped. Each
            // item drop is checked on its own with CanAddItem. The bag-full tip appears at most
            // once per wipe.
            if (entry.dropType == (byte)DROP_TYPE.DROP_EQUIP)
            {
                EquipArchive ea = ItemOperate.AddNewEquip((uint)entry.itemID);
                if (null == ea)
                {
                    if (!bIsOutCapacity)
                    {
                        CommonTip.PushMsg(STRDIC_TYPE.PackFullSendMail);
                    }
                    bIsOutCapacity = true;
                    continue;
                }
                _info.mEquipGuid.Add(ea.mEquipGUID.Value);
                getList.AddEquip((int)entry.itemID, 1);
            }
            else if (entry.dropType == (byte)DROP_TYPE.DROP_ITEM)
            {
                List<ItemArchive> lstItemArc = new List<ItemArchive>();
                ItemArchive oIA = new ItemArchive();
                oIA.mItemId = (uint)entry.itemID;
                oIA.mItemNum = (uint)entry.num;
                lstItemArc.Add(oIA);
                if (!ItemOperate.CanAddItem(lstItemArc))
                {
                    if (!bIsOutCapacity)
                    {
                        CommonTip.PushMsg(STRDIC_TYPE.PackFullSendMail);
                    }
                    bIsOutCapacity = true;
                }
                else
                {
                    ItemOperate.AddNewItem((uint)entry.itemID, (uint)entry.num);
                    getList.AddItem((int)entry.itemID, (uint)entry.num);
                }
            }
        }

        foreach (var entry in _info.mMoneys)
        {
            // Money entries with a negative key or value are left out.
            if (entry.Value >= 0 && entry.Key >= 0)
            {
                Player.PlayerBase.AddCurrency((CurrencyType)entry.Key, (uint)entry.Value);
                getList.AddMoney((CurrencyType)entry.Key, (uint)entry.Value);
            }
        }

        if (_info.mCommandExp > 0)
        {
            Player.AddCommanderExp((uint)_info.mCommandExp);
            getList.AddMoney(CurrencyType.CMDEXP, (uint)_info.mCommandExp);
        }
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_FubenWipe, getList);

        // The server message goes out after the local grants and before the sweep UI opens.
        SendFubenWipeMsg(aiMapID, aiTime);

        UIMgr.GetInstence().ShowUI(PathConfig.StageSweepUI, _info, _tmpTable.mstrStageName, mufubenTower);

        if (_info.mExp > 0)
        {
            Player.AddExp(_info.mExp);
        }
        FubenType fubenPlayType = GetFubenTypeByMapID(aiMapID);

        if (fubenPlayType == FubenType.FB_STORY)
        {
            VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_StoryFuben);
        }
        else if (fubenPlayType == FubenType.FB_TOWER)
        {
            VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_TowerFuben);
            // A tower wipe moves the newest tower map on past the wiped map.
            CalcNextTowerFubenMapID(aiMapID);
            EventMgr.FireEvent(EventEnum.OnTowerResetCountChg);
        }

        EventMgr.FireEvent(EventEnum.OnFubenWipeDataChg);


        Player.PlayerEvent(PLAYER_EVENT.EVENT_FB, aiMapID, 1, 1);
        Player.PlayerEvent(PLAYER_EVENT.EVENT_FB_COUNT, (int)PLAYER_EVENT.EVENT_FB_COUNT, 1, 1);
        foreach (uint monsterid in _info.mMonsters)
        {
            Player.PlayerEvent(PLAYER_EVENT.EVENT_KILLMONSTER, (int)KILLMONSTER_COUNT_TYPE.ALL, (int)monsterid, 1);
        }

        // The per-type count event fires only for story, tower and boss. The other types return
        // here.
        int eventtype = 0;
        if (fubenPlayType == FubenType.FB_STORY)
        {
            eventtype = (int)PLAYER_EVENT.EVENT_FB_STORY_COUNT;
        }
        else if (fubenPlayType == FubenType.FB_TOWER)
        {
            eventtype = (int)PLAYER_EVENT.EVENT_FB_TOWER_COUNT;
        }
        else if (fubenPlayType == FubenType.FB_BOSS)
        {
            eventtype = (int)PLAYER_EVENT.EVENT_FB_BOSS_COUNT;
        }
        else
        {
            return;
        }
        Player.PlayerEvent((PLAYER_EVENT)eventtype, eventtype, 1, 1);
    }

    /// <summary>
    /// Does nothing once the cooldown has passed. Otherwise the remaining seconds are charged as
    /// TIME currency. For example, a cooldown ending at T+300 at time T costs 300. If the current
    /// time equals the end time, the charge is 0.
    /// </summary>
    public static void ClearFubenWipeCoolTime(int aiMapID)
    {
        uint auTime = GetFubenWipeCoolTimeByMapID(aiMapID);
        uint auCurTime = Player.GetCurServerTime();
        if (auCurTime > auTime)
        {
            return;
        }
        uint auTimeCount = auTime - auCurTime;

        CommonCurrencyCmd cmd = new CommonCurrencyCmd();
        cmd.SetType(CurrencyLogicType.CULOGIC_FUBEN_WIPE_CLEARCOOL);
        cmd.SetArgs(ClearFubenWipeCoolCallBack, aiMapID);
        cmd.AddCost(CurrencyType.TIME, auTimeCount);

        CurrencyExProxy.UseCurrency(cmd);
    }

    /// <summary>
    /// The cooldown is cleared only if the command's time is not after the stored end. Once the
    /// cooldown has expired, the getter has already reset it to 0, so a later time leaves it alone.
    /// </summary>
    private static void ClearFubenWipeCoolCallBack(CurrencyCommand arg)
    {
        CommonCurrencyCmd cmd = (CommonCurrencyCmd)arg;
        uint auTime = cmd.CalcTime;
        int aiMapID = cmd.GetArg<int>(0);

        uint liCurCoolTime = GetFubenWipeCoolTimeByMapID(aiMapID);
        if (auTime > liCurCoolTime)
        {
            return;
        }
        else
        {
            FubenConfigField _tmpTable = Table<FubenConfigField>.GetField(aiMapID);
            SetFubenWipeCoolTime(_tmpTable.miSaveIdx, 0);

            SendClearFubenWipeCoolMsg(aiMapID, auTime);
            EventMgr.FireEvent(EventEnum.OnFubenWipeDataChg);
        }
    }

    public static uint GetFubenWipeCoolTimeByMapID(int aiMapID)
    {
        FubenConfigField _tmpTable = Table<FubenConfigField>.GetField(aiMapID);
        return GetFubenWipeCoolTime(_tmpTable.miSaveIdx);
    }

    public static int GetFubenWipeCountByMapID(int aiMapID)
    {
        FubenConfigField _tmpTable = Table<FubenConfigField>.GetField(aiMapID);
        return GetFubenWipeCount(_tmpTable.miSaveIdx);
    }

    /// <summary>
    /// The cost grows with each reset: the unit cost times (resets done today + 1). For example, a
    /// unit of 50 with 2 resets done costs 150. The maximum reset count is not checked here.
    /// </summary>
    public static void ResetFubenWipe(int aiMapID)
    {
        FubenConfigField _tmpTable = Table<FubenConfigField>.GetField(aiMapID);
        int liResetCount = GetFubenWipeResetCount(_tmpTable.miSaveIdx);
        int liNewResetCount = liResetCount + 1;
        int liCost = (int)GameConfigField.GetValue(GameConfigKeys.ResetFubenWipeCost) * liNewResetCount;

        CommonCurrencyCmd cmd = new CommonCurrencyCmd();
        cmd.SetType(CurrencyLogicType.CULOGIC_FUBENWIPE_RESET);
        cmd.SetArgs(ResetFubenWipeCallback, aiMapID);
        cmd.AddCost(CurrencyType.TOKEN, (uint)liCost);

        CurrencyExProxy.UseCurrency(cmd);
    }

    public static void ResetFubenWipeCallback(CommonCurrencyCmd aCmd)
    {
        // The map ID arrives as argument 0 of the currency command, as set in ResetFubenWipe.
        int aiMapID = aCmd.GetArg<int>(0);
        FubenConfigField _tmpTable = Table<FubenConfigField>.GetField(aiMapID);

        int liResetCount = GetFubenWipeResetCount(_tmpTable.miSaveIdx);
        int liNewResetCount = liResetCount + 1;

        // Both fields live in one byte: the wipe count is cleared and the reset count goes up by
        // one in its 4-bit field.
        SetFubenWipeCount(_tmpTable.miSaveIdx, 0);
        SetFubenWipeResetCount(_tmpTable.miSaveIdx, liNewResetCount);

        uint auTime = Player.GetCurServerTime();
        SendFubenWipeResetMsg(aiMapID, auTime);
        EventMgr.FireEvent(EventEnum.OnFubenWipeDataChg);
    }

    /// <summary>
    /// Counts the positive pool slots and keeps the last one. It finds the first MonsterPoolField
    /// row with that pool ID and multiplies its deploy's stamina cost by the pool count. For
    /// example, 3 pools with a cost of 6 gives 18. If no row matches, the result is 0.
    /// </summary>
    public static int GetFubenNeedPhysical(int aiMapID)
    {
        FubenConfigField FubenConfigField = Table<FubenConfigField>.GetField(aiMapID);
        int liCount = 0;
        int liMaxPoolId = 0; // 最大怪物池
        for (int i = 0; i < FubenConfigField.marrPools.Length; ++i)
        {
            if (FubenConfigField.marrPools[i] > 0) 
            {
                liCount++;
                liMaxPoolId = FubenConfigField.marrPools[i];
            }
        }

        int liTotalNeed = 0;// 需要的总体力
        foreach (MonsterPoolField monsterPoolField in Table<MonsterPoolField>.GetElemAt())
        {
            if (monsterPoolField.miPoolID == liMaxPoolId)
            {
                int liDeployID = monsterPoolField.miDeployID;
                BattleCostField battleCostField = Table<BattleCostField>.GetField(liDeployID);
                liTotalNeed = (int)((long)battleCostField.CostPhysics * liCount);
                break;
            }
        }

        return liTotalNeed;
    }

    public static int GetStar(int idx)
    {
        // Stars use the low seven bits of mbyStar. Bit 7 holds the star-full award flag.
        return Player.FubenData.mData[idx].mbyStar & 0x7F; // & 0111 1111
    }

    /// <summary>
    /// Never lowers stars; an equal value is written again. The award bit is kept.
    /// </summary>
    public static void SetStar(int idx, byte abyStar)
    {
        if (GetStar(idx) > abyStar)
        {
            return;
        }
        Player.FubenData.mData[idx].mbyStar &= 0x80; //& 1000 0000
        Player.FubenData.mData[idx].mbyStar |= (byte)(abyStar & 0x7F); //0111 1111 
    }

    /// <summary>
    /// Tower maps use their own configured wipe limit; every other type shares one value.
    /// </summary>
    public static int GetFubenWipeMaxCount(int aiMapID)
    {
        FubenType fubentype = GetFubenTypeByMapID(aiMapID);
        if (fubentype == FubenType.FB_TOWER)
        {
            return (int)GameConfigField.GetValue(GameConfigKeys.TowerFubenWipeCount);
        }
        return (int)GameConfigField.GetValue(GameConfigKeys.eFubenWipeCount);
    }

    /// <summary>
    /// Without VIP the result is 0. With VIP, tower maps and other maps read different VIP columns.
    /// </summary>
    public static int GetFubenWipeMaxResetCount(int aiMapID)
    {
        int liMaxResetCount = 0;
        int liLastVipLv = Player.GetVIPLevel();
        if (liLastVipLv > 0)
        {
            FubenType fubentype = GetFubenTypeByMapID(aiMapID);
            if (fubentype == FubenType.FB_TOWER)
            {
                return Table<VipInfoField>.GetField(liLastVipLv).miTowerWipeResetCount;
            }
            return Table<VipInfoField>.GetField(liLastVipLv).miWipeResetCount;
        }
        return liMaxResetCount;
    }

    /// <summary>
    /// Returns seconds: the configured minutes times GameConst.SECOND_IN_MINUTE, taken from the VIP
    /// row for VIP players.
    /// </summary>
    public static int GetFubenWipeMaxCoolTime()
    {
        int liLastVipLv = Player.GetVIPLevel();
        if (liLastVipLv > 0)
        {
            return Table<VipInfoField>.GetField(liLastVipLv).miWipeOutCoolTime * GameConst.SECOND_IN_MINUTE;
        }
        return (int)GameConfigField.GetValue(GameConfigKeys.eFubenWipeCoolTime) * GameConst.SECOND_IN_MINUTE;
    }

    #endregion


    /// <summary>
    /// Returns the stored index list itself, not a copy, so changing it changes the index. An
    /// unknown type gets a new empty list.
    /// </summary>
    public static List<int> GetFubenIDSetByFubenType(FubenType aType)
    {
        if (mFubenIDSetFubenTypeMap.ContainsKey((int)aType))
        {
            return mFubenIDSetFubenTypeMap[(int)aType];
        }
        return new List<int>();                
    }

    /// <summary>
    /// Always builds a new list that keeps only the IDs whose elite status matches abElite, in
    /// index order.
    /// </summary>
    public static List<int> GetFubenIDSetByFubenType(FubenType aType, bool abElite)
    {
        if (mFubenIDSetFubenTypeMap.ContainsKey((int)aType))
        {
            List<int> oSet = mFubenIDSetFubenTypeMap[(int)aType];
            List<int> oRet = new List<int>();
            for (int i = 0; i < oSet.Count; ++i)
            {
                if (IsEliteFuben(oSet[i]) == abElite)
                {
                    oRet.Add(oSet[i]);
                }
            }
            return oRet;
        }
        return new List<int>();
    }

    /// <summary>
    /// Gives a dungeon's stage range as 1-based floor numbers across all dungeons of its type, in
    /// registration order. For example, with A (5 stages) then B (4 stages), B gives 6 to 9. An ID
    /// not found ends with the totals after the last dungeon. An empty set gives 1 to 0.
    /// </summary>
    public static void GetFloorByFubenID(int aiFubenID, out int aiBegin, out int aiEnd)
    {
        aiBegin = aiEnd = 0;
        FubenType oType = GetFubenTypeByFubenID(aiFubenID);
        List<int> oRetSet = GetFubenIDSetByFubenType(oType);
        foreach (int iFubenID in oRetSet)
        {
            aiBegin = aiEnd;
            aiEnd += GetFubenCfgByFubenID(iFubenID).Count;
            if (iFubenID == aiFubenID)
            {
                break;
            }
        }
        aiBegin++;
        if (aiEnd == aiBegin)
        {
            aiEnd = aiBegin;
        }
    }

    #region 通讯处理


    //MapID表示地图ID
    private static void SendFubenWipeMsg(int aiMapID, uint auSendTime)
    {
        // Each wipe-related send pairs the server request with a CRCOperator logic message.
        Player.SendMessage(new CSFubenRqOperate { OpType = (byte)CSFubenRqOperate.FubenOpType.eWipeFuben, FubenMapID = aiMapID, SendTime = auSendTime });
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_FUBENWIPE_START);
    }

    //MapID表示地图ID
    private static void SendClearFubenWipeCoolMsg(int aiMapID, uint auSendTime)
    {
        Player.SendMessage(new CSFubenRqOperate { OpType = (byte)CSFubenRqOperate.FubenOpType.eClearWipeCool, FubenMapID = aiMapID , SendTime = auSendTime });
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_FUBENWIPE_CLEARCOOL);
    }

    //MapID表示地图ID
    private static void SendFubenWipeResetMsg(int aiMapID, uint auSendTime)
    {
        Player.SendMessage(new CSFubenRqOperate { OpType = (byte)CSFubenRqOperate.FubenOpType.eResetWipeCount, FubenMapID = aiMapID , SendTime = auSendTime });
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_FUBENWIPERESET);
    }


    #endregion

    #region 数据处理
    private static void ClearData()
    {
        // Starts a new live-monster list for the map, re-arms the enter-OK notice and drops the
        // previous result.
        mLiveObjs = new List<ushort>();
        mbHasSendEnterOkMsg = false;
        mResult = null;
    }

    /// <summary>
    /// The wipe count is the low nibble of mbyWipeCount (0 to 15), so 16 wraps to 0. The reset
    /// count in the high nibble is kept. For example, 0x23 with a count of 5 becomes 0x25.
    /// </summary>
    private static void SetFubenWipeCount(int idx, int liCount)
    {
        CheckFubenWipeDay(idx);
        byte liRes = Player.FubenData.mData[idx].mbyWipeCount;
        liRes &= 0xF0;
        liRes |= (byte)(liCount & 0x0F);
        Player.FubenData.mData[idx].mbyWipeCount = liRes;
    }

    private static int GetFubenWipeCount(int idx)
    {
        CheckFubenWipeDay(idx);
        return Player.FubenData.mData[idx].mbyWipeCount & 0x0F;
    }

    /// <summary>
    /// The reset count is the high nibble, so only 0 to 15 fit. For example, a count of 3 becomes
    /// 0x30 combined with the existing low nibble.
    /// </summary>
    private static void SetFubenWipeResetCount(int idx, int liCount)
    {
        CheckFubenWipeDay(idx);
        byte liRes = Player.FubenData.mData[idx].mbyWipeCount;
        liRes &= 0x0F;
        liRes |= (byte)((liCount << 4) & 0xF0);
        Player.FubenData.mData[idx].mbyWipeCount = liRes;
    }

    public static int GetFubenWipeResetCount(int idx)
    {
        CheckFubenWipeDay(idx);
        byte liRes = Player.FubenData.mData[idx].mbyWipeCount;
        liRes >>= 4;
        return liRes & 0x0F;
    }

    private static void SetFubenWipeCoolTime(int idx, uint auTime)
    {
        Player.FubenData.mData[idx].muWipeCoolTime = auTime;
    }

    /// <summary>
    /// Lazily zeroes a cooldown that has passed, so this returns either 0 or a future end time. At
    /// exactly the end time, the value is kept.
    /// </summary>
    private static uint GetFubenWipeCoolTime(int idx)
    {
        uint auTime = Player.GetCurServerTime();
        if (auTime > Player.FubenData.mData[idx].muWipeCoolTime)
        {
            SetFubenWipeCoolTime(idx, 0);
        }
        return Player.FubenData.mData[idx].muWipeCoolTime;
    }

    /// <summary>
    /// A new day number clears the whole byte, so the wipe count and the reset count both restart.
    /// </summary>
    private static void CheckFubenWipeDay(int idx)
    {
        int liCurCount = GameTool.GetDayCount(Player.GetCurServerTime());
        if (liCurCount != Player.FubenData.mData[idx].muWipeDay)
        {
            Player.FubenData.mData[idx].mbyWipeCount = 0;
            Player.FubenData.mData[idx].muWipeDay = (ushort)liCurCount;
        }
    }

    public static bool GetAwardFlag(int idx)
    {
        // Bit 7 of mbyStar, which is shared with the star count in the low bits.
        return (Player.FubenData.mData[idx].mbyStar & 0x80) > 0;
    }

    public static void SetAwardFlag(int idx, bool abFlag)
    {
        int liFlag = 0;
        if (abFlag)
        {
            liFlag = 0x80;
        }

        // Only bit 7 changes, so the saved stars are kept.
        Player.FubenData.mData[idx].mbyStar &= 0x7F;
        Player.FubenData.mData[idx].mbyStar |= (byte)liFlag;
    }

    /// <summary>
    /// An unregistered ID gets a new empty list, which is never stored in the index.
    /// </summary>
    public static List<FubenConfigField> GetFubenCfgByFubenID(int aiFubenID)
    {
        if (mFubenCfgFubenMap.ContainsKey(aiFubenID))
        {
            return mFubenCfgFubenMap[aiFubenID];
        }
        return new List<FubenConfigField>();
    }

    /// <summary>
    /// Finds the next normal story map after aiMapID by walking the config table in order. Elite
    /// maps leave the stored value as it is. The walk skips rows until story rows begin, stops at
    /// the first non-story row after them and ignores elite rows. If no later row exists, aiMapID
    /// itself is kept. For example, after 1003 with rows 1001 to 1005 the result is 1004.
    /// </summary>
    private static int CalcNextSoryFubenMapID(int aiMapID)
    {
        int liFubenID = -1;
        if (aiMapID != 0)
        {
            FubenConfigField fcf = Table<FubenConfigField>.GetField(aiMapID);
            if (IsEliteFuben(fcf.miFubenID))
            {
                return Player.FubenData.miFubenMapId;
            }
            liFubenID = fcf.miFubenID;
        }

        int liMaxMapID = aiMapID;
        bool bhasmainfuben = false;
        foreach (FubenConfigField _tmpTable in Table<FubenConfigField>.GetElemAt())
        {
            if (GetFubenTypeByMapID(_tmpTable.ID) != FubenType.FB_STORY)
            {
                if (bhasmainfuben)
                {
                    break;
                }
                else
                {
                    continue;
                }     
            }

            if (IsEliteFuben(_tmpTable.miFubenID))
            {
                continue;
            }

            if (!bhasmainfuben)
            {
                bhasmainfuben = true;
            }

            if (_tmpTable.ID > aiMapID)
            {
                liMaxMapID = _tmpTable.ID;
                // Moving into a different dungeon than the one just cleared raises the
                // next-dungeon blink tip.
                if (liFubenID != -1 && liFubenID != _tmpTable.miFubenID)
                {
                    BlinkTipCollect.ToggleFubenNext = true;
                }

                break;
            }
        }

        // When the newest map changes, story progress is flagged for CheckForOpenUI. The flag is
        // lowered again only if the previously stored map belongs to the dungeon of the table's
        // first row, because the inner loop checks just that first row.
        if (Player.FubenData.miFubenMapId != liMaxMapID)
        {
            mbTriggeStoryMapGo = true;
            if (Table<FubenConfigField>.IsHaveField(Player.FubenData.miFubenMapId))
            {
                FubenConfigField _fubenField = Table<FubenConfigField>.GetField((int)Player.FubenData.miFubenMapId);
                foreach (FubenConfigField _tmpTable in Table<FubenConfigField>.GetElemAt())
                {
                    if (_fubenField.miFubenID == _tmpTable.miFubenID)
                    {
                        mbTriggeStoryMapGo = false;
                    }
                    break;
                }
            }
        }
        Player.FubenData.miFubenMapId = (short)liMaxMapID;
        return liMaxMapID;
    }

    /// <summary>
    /// Same walk as the story version, restricted to tower rows. When no later tower map exists, it
    /// wraps to the first one, and 0 always yields the first tower map. If the table has no tower
    /// rows, 0 is stored.
    /// </summary>
    private static int CalcNextTowerFubenMapID(int aiMapID)
    {
        if (aiMapID != 0)
        {
            FubenConfigField fcf = Table<FubenConfigField>.GetField(aiMapID);
            if (IsEliteFuben(fcf.miFubenID))
            {
                return Player.FubenData.miTowerMapId;
            }
        }

        int liMaxMapID = aiMapID;
        int liFirstMapID = 0;
        bool btowerfuben = false;
        foreach (FubenConfigField _tmpTable in Table<FubenConfigField>.GetElemAt())
        {
            if (GetFubenTypeByMapID(_tmpTable.ID) != FubenType.FB_TOWER)
            {
                if (btowerfuben)
                {
                    break;
                }
                else
                {
                    continue;
                }
            }

            if (IsEliteFuben(_tmpTable.miFubenID))
            {
                continue;
            }

            if (!btowerfuben)
            {
                btowerfuben = true;
            }
            if (liFirstMapID == 0)
            {
                liFirstMapID = _tmpTable.ID;
            }
            if (_tmpTable.ID > aiMapID)
            {
                liMaxMapID = _tmpTable.ID;
                break;
            }
        }

        if (liMaxMapID == aiMapID)
        {
            liMaxMapID = liFirstMapID;
        }

        Player.FubenData.miTowerMapId = (short)liMaxMapID;
        return liMaxMapID;
    }
    #endregion
}
