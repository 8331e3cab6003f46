/*
 * Keeps client state for the PVP dungeon and its defend mode. Almost every defend call builds a
 * new PvpDefendDelegate and forwards to it. In-dungeon queries first check the player's map
 * against the configured defend map, and otherwise return 0, null, false or true. The manager
 * itself stores copied rank records from the server, the next deploy ID, and the last battle's
 * opponent and time. Time helpers turn the configured daily calc time, given in minutes, into
 * countdowns and ranking-day numbers, which the entry UI and the award claim compare.
 */
using System.Collections.Generic;

/// <summary>
/// PVP副本管理
/// </summary>
public class PvpFubenMgr : Singleton<PvpFubenMgr>
{
    #region 基础接口
    /// <summary>
    /// Also resets the close-tip start value, so the reset chat message is not sent on the first
    /// Update after clearing.
    /// </summary>
    public void Clear()
    {
        mPvpFubenDefendRank = null;
        mCurPvpFubenDefendRank = null;
        miCloseTipTime = 0x0FFFFFFF;
    }

    public bool CheckCanEnter(PVP_FUBEN_WANFA_TYPE lType)
    {
        if (lType == PVP_FUBEN_WANFA_TYPE.ePvpFuben_WanFa_Defend)
        {
            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            return lNewData.CheckCanEnter();
        }
        // Only the defend mode is handled; any other type cannot be entered.
        return false;
    }

    public void OnRecvInfo(PVP_FUBEN_WANFA_TYPE lType)
    {
        if (lType == PVP_FUBEN_WANFA_TYPE.ePvpFuben_WanFa_Defend)
        {
            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            lNewData.OnRecvInfo();
        }
    }

    /// <summary>
    /// Holds the countdown seen on the previous eligible frame; the large start value keeps the
    /// first comparison from firing.
    /// </summary>
    int miCloseTipTime = 0x0FFFFFFF;
    public void Update()
    {
        if (GameState.Current == null)
            return;

        string strState = GameState.Current.GetName();
        if (strState == "Home" ||
            strState == "Navigate" ||
            strState == "Mining")
        {
            int iLeftTime = GetPvpDefendCloseTime();
            // The countdown only grows when it wraps past the daily calc time, so a rise means a
            // reset happened. The value is stored only in these states, so a wrap that happened in
            // another state also fires on return.
            if (miCloseTipTime < iLeftTime)
            {
                ChatMgr.AddClientToChannel(ChatChannelType.eSYSTEM, StrDicField.GetStr(STRDIC_TYPE.PvpDefendReset1));
            }
            miCloseTipTime = iLeftTime;
        }
    }
    #endregion

    #region 守卫玩法

    #region 界面接口

    public PvpFubenDefendRankInfo GetPvpDefendRankInfo()
    {
        return mPvpFubenDefendRank;
    }

    public PvpFubenDefendRankInfo GetPvpDefendCurRankInfo()
    {
        return mCurPvpFubenDefendRank;
    }

    public void RqPvpDefendRankInfo()
    {
        CGPvpFuben sg = new CGPvpFuben();
        sg.RqType = 6;
        Player.SendMessage(sg);
    }

    /// <summary>
    /// The claim goes through only for an existing record that belongs to the player and is still
    /// unclaimed. These guards return silently, without firing the update event.
    /// </summary>
    public void GetRankAward()
    {
        if (mPvpFubenDefendRank == null)
        {
            return;
        }
        if (mPvpFubenDefendRank.muGuid != Player.PlayerBase.muGUID)
        {
            return;
        }
        if (mPvpFubenDefendRank.IsGetAward())
        {
            return;
        }

        uint auTime = Player.GetCurServerTime();
        int iDay = GetPvpDefendRankCalcDayCount(auTime);
        // The record must come from the ranking day just before now; otherwise the award has
        // expired, a tip is shown and fresh rank data is requested.
        if (iDay != (mPvpFubenDefendRank.GetDayTime() + 1))
        {
            CommonTip.PushMsg(STRDIC_TYPE.PvpDefendRankAwardOverTime);
            RqPvpDefendRankInfo();
        }
        else 
        {
            int iAwardItemType = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendAwardItemType);
            int iAwardItemNum = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendAwardItemNum);
            int iAwardMoneyType = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendAwardMoneyType);
            int iAwardMoneyNum = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendAwardMoneyNum);

            CostAndGetTipDataList lList = new CostAndGetTipDataList();
            lList.Clear();
            PublicReward.AddBegin();
            // The item and currency awards are each granted only when configured with a positive
            // count; currency type 0 is allowed, while item ID 0 is not.
            if (iAwardItemType > 0 && iAwardItemNum > 0)
            {
                if (ItemOperate.CanAddItem((uint)iAwardItemType, (uint)iAwardItemNum) == false)
                {
                    CommonTip.PushMsg(STRDIC_TYPE.PvpDefendBagFull);
                    // A full bag aborts before any grant and before the update event, although
                    // AddBegin has already cleared the reward list.
                    return;
                }

                ItemArchive lItemArchive = new ItemArchive();
                lItemArchive.mItemId = (uint)iAwardItemType;
                lItemArchive.mItemNum = (uint)iAwardItemNum;
                ItemOperate.AddItem(lItemArchive);

                PublicReward.AddItem(TopUpAwardType.eItem, iAwardItemType, iAwardItemNum);
                lList.AddItem((int)lItemArchive.mItemId, lItemArchive.mItemNum);
            }
            if (iAwardMoneyType >= 0 && iAwardMoneyNum > 0)
            {
                Player.PlayerBase.AddCurrency((CurrencyType)iAwardMoneyType, (uint)iAwardMoneyNum);
                lList.AddMoney((CurrencyType)iAwardMoneyType, (uint)iAwardMoneyNum);
                PublicReward.AddItem(TopUpAwardType.eMoney, iAwardMoneyType, iAwardMoneyNum);
            }
            PublicReward.AddEnd();
            PublicReward.Show();

            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            lNewData.SendRqHighestAward(auTime);
            // The record is marked as claimed locally at once, so the update event fired below
            // redraws the claim button as disabled.
            mPvpFubenDefendRank.SetGetAward(true);
            CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_PvpDefendFubenTop, lList);
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sany_Reward;
            PlayNormalSound.sui_AudioSource.audio.Play();
            Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_TIME_FB_RANK, 0, 0);
        }

        EventMgr.FireEvent(EventEnum.UpatePvpDefendRankInfo);
        Singleton<ActivityUI_AwardsLogic>.Instance().CheckTimeFubenData();
    }

    /// <summary>
    /// Returns the absolute server time of the next calc moment. With calc 1320 minutes (79200 s)
    /// and the clock at 23:00 (82800 s into the day), it adds 86400 - 82800 + 79200 = 82800 s.
    /// Exactly at the calc time, it returns the next day's moment.
    /// </summary>
    public uint GetPvpDefendRankOverTime()
    {
        uint auConfigTime = GameConfigField.GetValue(GameConfigKeys.PVPDefendCalcTime) * 60;
        uint auTime = Player.GetCurServerTime();
        System.DateTime lTime = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());
        uint auDayTime = (uint)lTime.Hour * 60 * 60 + (uint)lTime.Minute * 60 + (uint)lTime.Second;
        if (auDayTime >= auConfigTime)
        {
            return (auTime + 24 * 60 * 60 - auDayTime + auConfigTime);
        }
        else
        {
            return (auTime + auConfigTime - auDayTime);
        }
    }

    public int GetPvpDefendRankCalcDayCount(uint auTime)
    {
        uint auTimeNow = auTime;
        uint auConfigTime = GameConfigField.GetValue(GameConfigKeys.PVPDefendCalcTime);
        // Shifting forward by one day minus the calc time moves the day boundary to the calc time:
        // with calc 1320 the shift is 7200 s, so 22:00 lands on midnight before GetDayCount.
        auTimeNow += (24 * 60 * 60 - auConfigTime * 60);
        int iDay = GameTool.GetDayCount(auTimeNow);
        return iDay;
    }

    #endregion

    public void OnRecvPvpDefendRankInfo(PvpFubenDefendRankInfo lInfo, PvpFubenDefendRankInfo lCurInfo)
    {
        // The received records are copied into fresh objects through CopyTo; both arguments are
        // dereferenced, so neither may be null.
        mPvpFubenDefendRank = new PvpFubenDefendRankInfo();
        lInfo.CopyTo(mPvpFubenDefendRank);

        mCurPvpFubenDefendRank = new PvpFubenDefendRankInfo();
        lCurInfo.CopyTo(mCurPvpFubenDefendRank);

        EventMgr.FireEvent(EventEnum.UpatePvpDefendRankInfo);
        Singleton<ActivityUI_AwardsLogic>.Instance().CheckTimeFubenData();
    }

    /// <summary>
    /// 场景加载完毕
    /// </summary>
    public void OnLoadMapOk()
    {
        if (IsInPvpFubenDefend() == true)
        {
            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            lNewData.OnLoadMapOk();
        }
    }

    /// <summary>
    /// 进入副本
    /// </summary>
    public void EnterPvpFuben(PVP_FUBEN_WANFA_TYPE lType)
    {
        if (lType == PVP_FUBEN_WANFA_TYPE.ePvpFuben_WanFa_Defend)
        {
            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            lNewData.EnterMap();
        }
    }

    /// <summary>
    /// 是否在副本中
    /// </summary>
    public bool IsInPvpFubenDefend()
    {
        int iMapID = (int)GameConfigField.GetValue(GameConfigKeys.PvpFubenDefendMapID);
        return (Player.MapID == iMapID);
    }

    /// <summary>
    /// 退出副本
    /// </summary>
    public void RqExit()
    {
        if (IsInPvpFubenDefend() == true)
        {
            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            lNewData.RqExit();
        }
    }

    /// <summary>
    /// 副本信息
    /// </summary>

    int miNextDeployID = 0;
    public void SetNextDeploy(int aiDeploy)
    {
        miNextDeployID = aiDeploy;
        EventMgr.FireEvent(EventEnum.OnEndlessMarchBox_NextDeployChg);
    }
    public int GetNextDeploy()
    {
        return miNextDeployID;
    }

    public int GetLiveMonsterCount()
    {
        if (IsInPvpFubenDefend() == true)
        {
            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            return lNewData.GetLiveMonsterCount();
        }
        return 0;
    }
    public int GetDieMonsterCount()
    {
        if (IsInPvpFubenDefend() == true)
        {
            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            return lNewData.GetDieMonsterCount();
        }
        return 0;
    }
    /// <summary>
    /// Returns null outside the defend map, so callers must check the result before use.
    /// </summary>
    public PvpFubenArchive GetPvpArchive()
    {
        if (IsInPvpFubenDefend() == true)
        {
            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            return lNewData.GetPvpFubenArchive();
        }
        return null;
    }

    int muBattleCostTime = 0;
    string mstrBattlePlayerName = string.Empty;
    uint muBattlePlayerBattleValue = 0;
    public string GetBattleName()
    {
        return mstrBattlePlayerName;
    }
    public uint GetBattleValue()
    {
        return muBattlePlayerBattleValue;
    }

    public void RqGetAward()
    {
        if (IsInPvpFubenDefend() == true)
        {
            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            lNewData.RqGetAward();
        }
    }

    public void OnPvpFubenBattleEnd(bool win, bool[] flag, int aiCostTime)
    {
        if (IsInPvpFubenDefend() == true)
        {
            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            lNewData.OnPvpFubenBattleEnd(win, flag, aiCostTime);
            // Integer division by 1000 keeps whole units, so 2500 becomes 2; GetBattleTime
            // multiplies it back by 1000.
            muBattleCostTime = aiCostTime / 1000;
            mstrBattlePlayerName = lNewData.GetPvpFubenArchive().mArena.mszName;
            muBattlePlayerBattleValue = lNewData.GetPvpFubenArchive().mArena.mBattleValue;
        }

        // The kill-monster achievement fires on any win, whether inside the defend map or not.
        if (win)
        {
            Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_TIME_FB_KILL_MONSTER, 1, 0);
        }
    }

    public int GetLeftTime()
    {
        if (IsInPvpFubenDefend() == true)
        {
            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            return lNewData.GetLeftTime();
        }
        return 0;
    }

    public List<int> GetAward()
    {
        if (IsInPvpFubenDefend() == true)
        {
            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            return lNewData.GetAward();
        }
        return null;
    }

    /// <summary>
    /// Inside the dungeon, returns the left time, plus the last battle's stored time when asked,
    /// scaled by 1000: a left time of 60 and a stored time of 5 give 65000. Outside the dungeon,
    /// the base time passes through unchanged.
    /// </summary>
    public uint GetBattleTime(uint auBaseTime, bool abAddBattleTime)
    {
        if (IsInPvpFubenDefend() == true)
        {
            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            int iLeftTime = lNewData.GetLeftTime();
            if (abAddBattleTime == true)
            {
                iLeftTime += muBattleCostTime;
            }
            iLeftTime = iLeftTime * 1000;
            return (uint)iLeftTime;
        }
        return auBaseTime;
    }

    public int GetPvpDefendShowEnterCount()
    {
        PvpDefendDelegate lNewData = new PvpDefendDelegate();
        return lNewData.GetShowEnterCount();
    }

    public int GetCurPvpDefendCloseTime()
    {
        if (IsPvpDefendOverTime() == true)
        {
            return 0;
        }
        return GetPvpDefendCloseTime();
    }

    /// <summary>
    /// Returns the seconds until the next daily calc time in the server time zone. With calc 1320
    /// minutes, 21:00 gives 79200 - 75600 = 3600, and 23:00 gives 79200 + 86400 - 82800 = 82800.
    /// Exactly at the calc time it returns 0, unlike GetPvpDefendRankOverTime.
    /// </summary>
    public int GetPvpDefendCloseTime()
    {
        uint auConfigTime = GameConfigField.GetValue(GameConfigKeys.PVPDefendCalcTime) * 60;
        System.DateTime lTime = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());
        uint auDayTime = (uint)lTime.Hour * 60 * 60 + (uint)lTime.Minute * 60 + (uint)lTime.Second;
        int iTime = 0;
        if (auDayTime <= auConfigTime)
        {
            iTime = (int)(auConfigTime - auDayTime);
        }
        else
        {
            iTime = (int)auConfigTime + (24 * 60 * 60 - (int)auDayTime);
        }
        if (iTime < 0)
        {
            iTime = 0;
        }
        return iTime;
    }

    /// <summary>
    /// Compares the delegate's day count with the ranking day of the current server time and
    /// returns true when they differ, which makes GetCurPvpDefendCloseTime return 0.
    /// </summary>
    public bool IsPvpDefendOverTime()
    {
        PvpDefendDelegate lNewData = new PvpDefendDelegate();
        int iDay = lNewData.GetDayCount();
        int iCalDay = GetPvpDefendRankCalcDayCount(Player.GetCurServerTime());
        return !(iDay == iCalDay);
    }

    public bool BuyTime()
    {
        if (IsInPvpFubenDefend() == true)
        {
            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            return lNewData.BuyTime();
        }
        // Outside the dungeon, buying time reports success without doing anything.
        return true;
    }

    public int GetLeftBuyTimeCount()
    {
        if (IsInPvpFubenDefend() == true)
        {
            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            return lNewData.GetLeftBuyCount();
        }
        return 0;
    }

    public int GetAllCostTime()
    {
        if (IsInPvpFubenDefend() == true)
        {
            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            return lNewData.GetAllCostTime();
        }
        return 0;
    }

    public void PvpDefendCannel()
    {
        PvpDefendDelegate lNewData = new PvpDefendDelegate();
        lNewData.Cannel();
    }

    public bool IsFubenEnd()
    {
        if (IsInPvpFubenDefend() == true)
        {
            PvpDefendDelegate lNewData = new PvpDefendDelegate();
            return lNewData.IsFubenEnd();
        }
        return false;
    }

    /// <summary>
    /// The ranking records used for the award claim and for the current-holder row; each server
    /// reply replaces both, and Clear sets both to null.
    /// </summary>
    PvpFubenDefendRankInfo mPvpFubenDefendRank;
    PvpFubenDefendRankInfo mCurPvpFubenDefendRank;
    #endregion
}
