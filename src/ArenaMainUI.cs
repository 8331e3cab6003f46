/*
 * Drives the arena main screen. On Awake it clones one challenger panel per configured position.
 * On Start it wires every button, sends the opponent-list and rank requests, and starts a
 * once-per-second check for the daily reset. Refreshes reach the open screen through the static
 * mInstance via FlushChallenageInfo and FlushTimes, which redraw the rank, challengers, top-five
 * names, remaining attempts and purchases. Buying attempts runs from OnClickAddNumBtn through an
 * optional confirmation to ProcBuyCount, whose currency command calls back OnExChangeOk to update
 * local counters.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class ArenaMainUI 
    : MonoBehaviour
{
    public UILabel PlayerName;
    public UILabel NumberText;
    public UILabel SelfRanking;          //自身排名

    public GameObject ExitBtn;
    public GameObject TopListBtn;
    public GameObject ReAwardBtn;
    public GameObject ExchangeBtn;
    public GameObject AddNumBtn;

    /// <summary>
    /// Prefab cloned once for each entry of ChallengerPosList in InitChallengeUI.
    /// </summary>
    public GameObject TempLate;
    public List<Vector3> ChallengerPosList = new List<Vector3>();  //显示挑战者的位置
    public GameObject ExplainBtn;

    public UILabel BattleEffect;   //战斗力
    public GameObject UpDatePVPBtn;       //上阵PVP
    public GameObject BattleRecordBtn;    //战斗记录按钮

    public GameObject ReplacingBtn;      //换一批对手
    public int mReplacingCount = 0;    //记录换对手的次数
    /// <summary>
    /// Number of local reshuffles allowed before the next replace click asks the server for a fresh
    /// list instead.
    /// </summary>
    public int mMaxReplacingCount = 5; //最大可换对手次数

    public UILabel BuyCountText;

    public List<UILabel> PlayerNameList = new List<UILabel>();
    public GameObject[] TopFiveBtn;

    /// <summary>
    /// Challenger panels in the same order as ChallengerPosList; a panel's list index is the slot
    /// number passed to ArenaDataUI.FlushInfo.
    /// </summary>
    private List<GameObject> mChallengeUIList = new List<GameObject>();

    /// <summary>
    /// Cleared when a PanelLoader is attached after a redraw and set again by OnCallback; while it
    /// is false, OnClickReplacingBtn ignores clicks.
    /// </summary>
    private bool mIsLoadFinish = true;     //是否加载完成

    public int ExplainID = 0;              //竞技场说明ID           

    /// <summary>
    /// True for the rank request sent from Start and false for the one sent by the reward button;
    /// other code reads it through GetIsMainUIReq.
    /// </summary>
    public bool mIsMainUIReq = true;

    /// <summary>
    /// Set in Awake; the static refresh helpers do nothing while it is null.
    /// </summary>
    public static ArenaMainUI mInstance = null;
    public static ArenaStruct mArenaTargeData = new ArenaStruct();
	/// <summary>
	/// The setter does not replace the held object: it calls CopyTo on the incoming value with
	/// mArenaTargeData as the target.
	/// </summary>
	public static ArenaStruct ArenaTargeData
    {
        set { value.CopyTo(mArenaTargeData); }
        get { return mArenaTargeData; }
    }

    /// <summary>
    /// Creating the panels here, ahead of Start, fills mChallengeUIList before FlushInfo or
    /// OnClickReplacingBtn iterates it.
    /// </summary>
    void Awake()
    {
        mInstance = this;
        InitChallengeUI();
    }

    void Start()
    {
        UIEventListener.Get(ExitBtn).onClick = OnClickExitBtn;
        UIEventListener.Get(TopListBtn).onClick = OnClickTopListBtn;
        UIEventListener.Get(ReAwardBtn).onClick = OnClickReAwardBtn;
        UIEventListener.Get(AddNumBtn).onClick = OnClickAddNumBtn;
        UIEventListener.Get(ExchangeBtn).onClick = OnClickExchangeBtn;
        UIEventListener.Get(ExplainBtn).onClick = OnClickExplainBtn;
        UIEventListener.Get(UpDatePVPBtn).onClick = OnClickUpDatePVPBtn;
        UIEventListener.Get(BattleRecordBtn).onClick = OnClickBattleRecordBtn;
        UIEventListener.Get(ReplacingBtn).onClick = OnClickReplacingBtn;
        // All top-five buttons share one handler, which tells them apart by comparing the clicked
        // object against the TopFiveBtn entries.
        foreach(GameObject obj in TopFiveBtn)
        {
            UIEventListener.Get(obj).onClick = OnClickTopFiveBtn;
        }

        FlushPlayerInfo();

        // Requests the opponent list; the single waiting indicator shown below covers both this
        // request and the rank request.
        CSReqDulePlayerList Msg = new CSReqDulePlayerList();
        Player.SendMessage(Msg);

        mIsMainUIReq = true;

        //发送同步
        CGReqArenaRank req = new CGReqArenaRank();
        Player.SendMessage(req);

        //检查是否已经过了刷新时间，如果过了对竞技场次数进行刷新
        InvokeRepeating("CheckArenaCount", 0, 1);

        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.RequireData), 0, false);
    }

    /// <summary>
    /// HoldListener here pairs with RecoverListener in OnDisable, so the input hold lasts while the
    /// screen is enabled.
    /// </summary>
    void OnEnable()
    {
        GameInputEx.HoldListener();
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();

        // Closing the arena also hides the confirmation dialog and the team-info popup that this
        // screen may have opened.
        UIMgr.GetInstence().HideUI(PathConfig.AgaigVerifyUIDir);
        UIMgr.GetInstence().HideUI(PathConfig.PvpTeamInfoUI);
    }

    void InitChallengeUI()
    {
        // One clone per configured position; an empty ChallengerPosList leaves the screen with no
        // challenger panels.
        foreach(Vector3 pos in ChallengerPosList)
        {
            GameObject obj = NGUITools.AddChild(gameObject, TempLate);

            Transform trans = obj.transform;
            trans.localPosition = new Vector3(pos.x, pos.y, pos.z);

            mChallengeUIList.Add(obj);
        }
    }

    void FlushPlayerInfo()
    {
        PlayerName.text = Player.PlayerBase.mszName;
    }

    /// <summary>
    /// 点击排行榜
    /// </summary>
    void OnClickTopListBtn(GameObject go)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.TopListUIDir);
    }

    /// <summary>
    /// 点击领取竞技场奖励
    /// </summary>
    ///
    void OnClickReAwardBtn(GameObject go)
    {
        // Marks the following rank request as coming from the reward button rather than from
        // Start.
        mIsMainUIReq = false;

        // Stops the highlight tween that FlushRewardBtn switches on and leaves the button fully
        // opaque.
        ReAwardBtn.GetComponent<TweenAlpha>().alpha = 1.0f;
        ReAwardBtn.GetComponent<TweenAlpha>().enabled = false;

        CGReqArenaRank req = new CGReqArenaRank();
        Player.SendMessage(req);

        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.RequireData), 0, false);
    }

    void OnClickExitBtn(GameObject go)
    {
		//点击退出按钮
        UIMgr.GetInstence().HideUI(PathConfig.ArenaUIDir);
    }

    void OnClickAddNumBtn(GameObject go)
    {
        // The purchase limit is the config base plus the VIP row's extra; with a base of 3 and a
        // VIP extra of 2, a sixth purchase is refused once 5 have been made.
        int nVipLevel = Player.GetVIPLevel();
        VipInfoField vipInfo = Table<VipInfoField>.GetField(nVipLevel);

        uint nMaxBuyCount = GameConfigField.GetValue(GameConfigKeys.ArenaMaxBuyCount);
        int nSelfBuyCount = Player.PlayerBase.GetPlayerMD(GameMD.MD_ARENA_MAX_BUY_COUNT);
        if (nSelfBuyCount >= nMaxBuyCount + vipInfo.mArenaMaxBuyCount)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ArenaBuyCountError));
            return;
        }

        uint nCurToken = Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN);
        uint nAddCount = GameConfigField.GetValue(GameConfigKeys.ArenaBuyCountToOnce);
        // Cost is the per-attempt price times the attempts granted per purchase, e.g. 10 × 5 = 50
        // tokens.
        uint nCostToken = GameConfigField.GetValue(GameConfigKeys.ArenaCoutCostBuy) * nAddCount;
        // With too few tokens the confirmation is skipped and ProcBuyCount runs at once with a
        // null GameObject. Otherwise the dialog shows the attempt count and cost and is handed
        // ProcBuyCount as its confirm callback.
        if (nCurToken < nCostToken)
        {
            ProcBuyCount(null);
        }
        else
        {
            string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuyArenaCount).mStrContent;
            str = string.Format(str, nAddCount, nCostToken);
            AgainToVerify.ShowVerifyInfo(str, ProcBuyCount, SettingMgr.PlayFlag.Play_ArenaCount_Buy);
        }
    }

    void ProcBuyCount(GameObject go)
    {
        // Refuses the purchase when the remaining attempts already reach the arena building's
        // daily count.
        if (!CheckArenaNum())
        {
            return;
        }

        // Recomputes the same token cost as OnClickAddNumBtn; OnExChangeOk is given to the command
        // as its completion callback.
        uint nCost = GameConfigField.GetValue(GameConfigKeys.ArenaCoutCostBuy) * GameConfigField.GetValue(GameConfigKeys.ArenaBuyCountToOnce);
        CommonCurrencyCmd cmd = new CommonCurrencyCmd();
        cmd.SetType(CurrencyLogicType.CULOGIC_ARENACOUNT);
        cmd.SetArgs(OnExChangeOk);
        cmd.AddCost(CurrencyType.TOKEN, nCost);
        CurrencyExProxy.UseCurrency(cmd);

        //关闭二次确认界面
        AgainToVerify.CloseVerifyUI();
    }

    /// <summary>
    /// Reuses the team-info popup if it already exists; otherwise it opens the popup with the
    /// challenger slot as its argument.
    /// </summary>
    public void ShowChallengeTip(ushort nID)
    {
        GameObject obj = UIMgr.GetInstence().GetUIObject(PathConfig.PvpTeamInfoUI);
        if (obj != null)
        {
            obj.SetActive(true);
            ChallengeTip tip = obj.GetComponent<ChallengeTip>();
            tip.FlushInfo(nID);
        }
        else
        {
            UIMgr.GetInstence().ShowUI(PathConfig.PvpTeamInfoUI, new object[] { (int)nID });
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Ranks -2 and -1 select fixed texts from the string table. Any other rank is zero-based and
    /// shown plus one, so a stored 0 displays as 1.
    /// </summary>
    public void FlushInfo()
    {
        if (Player.PlayerBase.mRank == -2)
        {
            SelfRanking.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.NoTakePartInArena).mStrContent;
        }
        else if (Player.PlayerBase.mRank == -1)
        {
            SelfRanking.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.Rank5000back).mStrContent;
        }
        else
        {
            SelfRanking.text = (Player.PlayerBase.mRank + 1).ToString();
        }
        //初始化挑战信息
        ushort nPos = 0;
        // Each panel redraws from its slot index 0, 1, 2 … in list order.
        foreach(GameObject obj in mChallengeUIList)
        {
            obj.SetActive(true);
            obj.GetComponent<ArenaDataUI>().FlushInfo(nPos);
            nPos++;
        }

        //初始化顶部五个玩家名字
        int nIndex = 0;
        foreach(UILabel lab in PlayerNameList)
        {
            // The top list holds as many as the server ranks (five at most); a place without a
            // player is hidden.
            TopFiveBtn[nIndex].SetActive(nIndex < ArenaOpeate.TopListFive.Count);
            if (nIndex < ArenaOpeate.TopListFive.Count)
                lab.text = ArenaOpeate.TopListFive[nIndex].mszName;
            nIndex++;
        }

        // Remaining attempts are read from the packed player parameter described by
        // MD_ARENA_COUNT's index, start and length.
        int nCount = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_COUNT.mIndex,
            GameMD.MD_ARENA_COUNT.mStart, GameMD.MD_ARENA_COUNT.mLen);
        NumberText.text = nCount.ToString();

        int nBuyCount = Player.PlayerBase.GetPlayerMD(GameMD.MD_ARENA_MAX_BUY_COUNT);
        int nVipLevel = Player.GetVIPLevel();
        VipInfoField vipInfo = Table<VipInfoField>.GetField(nVipLevel);
        uint nMaxBuyCount = GameConfigField.GetValue(GameConfigKeys.ArenaMaxBuyCount);
        // Remaining purchases = VIP extra + config base − purchases made; e.g. 2 + 3 − 1 shows 4.
        BuyCountText.text = (vipInfo.mArenaMaxBuyCount + nMaxBuyCount - nBuyCount).ToString();

        //刷新战斗力显示
        BattleEffect.text = "" + ArenaOpeate.SelfData.mBattleValue;

        // Attaches a PanelLoader only when none is present, which locks the replace button until
        // OnCallback reports the load as finished.
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            mIsLoadFinish = false;
            PanelLoader loader = gameObject.AddComponent<PanelLoader>();
            loader.onCallback = OnCallback;
        }
    }

    /// <summary>
    /// Redraws only the attempt and purchase counters, with the same arithmetic as the end of
    /// FlushInfo.
    /// </summary>
    public void FlushTimesInfo()
    {
        int nCount = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_COUNT.mIndex,
            GameMD.MD_ARENA_COUNT.mStart, GameMD.MD_ARENA_COUNT.mLen);
        NumberText.text = "" + nCount;

        int nBuyCount = Player.PlayerBase.GetPlayerMD(GameMD.MD_ARENA_MAX_BUY_COUNT);

        int nVipLevel = Player.GetVIPLevel();
        VipInfoField vipInfo = Table<VipInfoField>.GetField(nVipLevel);
        uint nMaxBuyCount = GameConfigField.GetValue(GameConfigKeys.ArenaMaxBuyCount);
        BuyCountText.text = "" + (vipInfo.mArenaMaxBuyCount + nMaxBuyCount - nBuyCount);
    }

    /// <summary>
    /// Static entry point for callers without a reference to the screen; FlushTimes below does the
    /// same for the counters only.
    /// </summary>
    public static void FlushChallenageInfo()
    {
        //没有窗口，不需要刷新
        if (null == mInstance)
        {
            return;
        }

        mInstance.FlushInfo();
    }

    public static void FlushTimes()
    {
        if (null == mInstance)
        {
            return;
        }
        mInstance.FlushTimesInfo();
    }

    /// <summary>
    /// Runs every second from Start. It resets the counters locally once the stored reset day
    /// differs from today and today's flush time has passed.
    /// </summary>
    void CheckArenaCount()
    {
		 //是否超过刷新时间
		int nCurDay = GameTool.GetDayCount(Player.GetCurServerTime());
        int nResetDay = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_RESETDAY.mIndex,
            GameMD.MD_ARENA_RESETDAY.mStart, GameMD.MD_ARENA_RESETDAY.mLen);

        uint nCurTime = Player.GetCurServerTime();
        System.DateTime tempDate = GameTool.ConvertTime(nCurTime, Player.GetCurServerTimeZone());
        // Subtracting the hours, minutes and seconds in the server time zone gives that day's
        // midnight, and the config value is added as seconds. At 14:30:05 that steps back 52205
        // seconds, then adds the flush offset.
        uint nTime = nCurTime - (uint)(tempDate.Hour * 3600) - (uint)(tempDate.Minute * 60) - (uint)tempDate.Second
                   + GameConfigField.GetValue(GameConfigKeys.ArenaFlushTime);
        if (nResetDay != nCurDay && nCurTime >= nTime)
        {
            // Daily attempts come from the arena building table at the highest level of building
            // type 12, and purchases made drop back to zero.
            int nLv = HomeData.GetBuildHighestLvByType(12);
            ArenaBuildField build = Table<ArenaBuildField>.GetField(nLv);
            Player.PlayerBase.SetPlayerMD(GameMD.MD_ARENA_COUNT, build.mNum);
            Player.PlayerBase.SetPlayerMD(GameMD.MD_ARENA_RESETDAY, (uint)nCurDay);
            Player.PlayerBase.SetPlayerMD(GameMD.MD_ARENA_MAX_BUY_COUNT, 0);
            FlushTimesInfo();
        }
    }

    /// <summary>
    /// Completion callback of the buy command: it reports the spend to the server, then updates the
    /// local counters without waiting for a reply.
    /// </summary>
    public void OnExChangeOk(CommonCurrencyCmd cmd)
    {
        CGCurrency Msg = new CGCurrency();
        Msg.LogicType = (byte)cmd.GetLogicType();
        Msg.CurrencyType = 0;
        Msg.CurrencyNum = cmd.GetAllToken();
        Player.SendMessage(Msg);

        int nCount = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_COUNT.mIndex,
            GameMD.MD_ARENA_COUNT.mStart, GameMD.MD_ARENA_COUNT.mLen);

        // Adds the attempts per purchase and caps the total at 60; e.g. 55 + 10 gives 65, which is
        // stored as 60.
        uint nSetNum = (uint)nCount + GameConfigField.GetValue(GameConfigKeys.ArenaBuyCountToOnce);
        if (nSetNum > 60)
        {
            nSetNum = 60;
        }
        Player.PlayerBase.SetPlayerParam(GameMD.MD_ARENA_COUNT.mIndex,
            GameMD.MD_ARENA_COUNT.mStart, GameMD.MD_ARENA_COUNT.mLen, nSetNum);

        int nBuyCount = Player.PlayerBase.GetPlayerMD(GameMD.MD_ARENA_MAX_BUY_COUNT);
        // Counts this purchase toward the limit that OnClickAddNumBtn checks.
        Player.PlayerBase.SetPlayerMD(GameMD.MD_ARENA_MAX_BUY_COUNT, nBuyCount + 1);
        FlushTimes();

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ARENACOUNT);
    }

    //检查竞技场次数是否超出
    public bool CheckArenaNum()
    {
        // Compares remaining attempts with the daily count of the highest-level type-12 building.
        // At or above it, the tip is shown, the confirmation closes and false is returned.
        int nCount = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_COUNT.mIndex,
    GameMD.MD_ARENA_COUNT.mStart, GameMD.MD_ARENA_COUNT.mLen);

        int nLv = HomeData.GetBuildHighestLvByType(12);
        ArenaBuildField build = Table<ArenaBuildField>.GetField(nLv);
        if (nCount >= build.mNum)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MaxBuyArenaCount).mStrContent);

            //关闭二次确认界面
            AgainToVerify.CloseVerifyUI();

            //竞技场已达到最大次数，不能再增加挑战次数
            return false;
        }

        return true;
    }

    void OnClickExchangeBtn(GameObject go)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ArenaExchageEquipUI);
    }

    void OnClickExplainBtn(GameObject go)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ExplainUI, new object[] { ExplainID });
    }

    /// <summary>
    /// Negative ranks leave the button alone; a zero MD_ARENA_REWARD parameter starts the alpha
    /// tween that OnClickReAwardBtn later stops.
    /// </summary>
    public void FlushRewardBtn(int nRank)
    {
        if(nRank < 0)
        {
            return;
        }

        //根据是否有排名记录决定奖励按钮是否开启
        int nReward = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_REWARD.mIndex,
            GameMD.MD_ARENA_REWARD.mStart, GameMD.MD_ARENA_REWARD.mLen);
        if (nReward == 0)
        {
            ReAwardBtn.GetComponent<TweenAlpha>().enabled = true;
        }
    }

    public bool GetIsMainUIReq()
    {
        return mIsMainUIReq;
    }

    public void OnClickUpDatePVPBtn(GameObject go)
    {
        // A negative rank shows a tip and opens nothing.
        if (Player.PlayerBase.mRank < 0)
        {
            CommonTip.PushMsg(STRDIC_TYPE.UpDatePvpNotRank);
            return;
        }

        GameObject obj = UIMgr.GetInstence().GetUIObject(PathConfig.PvpTeamInfoUI);
        if (obj != null)
        {
            obj.SetActive(true);
            ChallengeTip tip = obj.GetComponent<ChallengeTip>();
            tip.FlushSelfData();
        }
        else
        {
            // A popup that isn't loaded yet is opened with 100 as its argument; an existing one is
            // refreshed with FlushSelfData instead.
            UIMgr.GetInstence().ShowUI(PathConfig.PvpTeamInfoUI, new object[] { 100 });
        }
    }

    void OnClickBattleRecordBtn(GameObject go)
    {
        // Arena battle records are read from file only when none are held in memory.
        if (BattleRecordOperator.BtArenaRecord.Count <= 0)
        {
            BattleRecordOperator.ReadArenaBTRFormFile();
        }

        UIMgr.GetInstence().ShowUI(PathConfig.BattleRecordUI,new object[]{0});

        //显示等待窗口
        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.RequireData), 0, false);
    }

    void OnClickReplacingBtn(GameObject go)
    {
        // Clicks are dropped until the PanelLoader from the last redraw calls OnCallback.
        if (false == mIsLoadFinish)
        {
            return;
        }

        // With the default maximum of 5, clicks one to five reshuffle locally. The sixth click
        // resets the counter and asks the server for a new list.
        if (mReplacingCount >= mMaxReplacingCount)
        {
            mReplacingCount = 0;
            //发送获取新的队列
            CSReqDulePlayerList Msg = new CSReqDulePlayerList();
            Player.SendMessage(Msg);

            //显示等待窗口
            WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.RequireData), 0, false);
        }
        else
        {
            mReplacingCount++;
            // Ranks below 10 draw from the merged pool of all tiers; other ranks draw one opponent
            // per tier.
            if (Player.PlayerBase.mRank < 10)
            {
                ArenaOpeate.BuildChallengerListEx();
            }
            else
            {
                ArenaOpeate.BuildChallengerList();
            }
            

            // Same panel redraw and load lock as in FlushInfo.
            ushort nPos = 0;
            foreach (GameObject obj in mChallengeUIList)
            {
                obj.SetActive(true);
                obj.GetComponent<ArenaDataUI>().FlushInfo(nPos);
                nPos++;
            }

            if (gameObject.GetComponent<PanelLoader>() == null)
            {
                mIsLoadFinish = false;
                PanelLoader loader = gameObject.AddComponent<PanelLoader>();
                loader.onCallback = OnCallback;
            }
        }
    }

    public void FlushEffect()
    {
        BattleEffect.text = "" + ArenaOpeate.SelfData.mBattleValue;      
    }

    /// <summary>
    /// Called by the PanelLoader; re-enables the replace button.
    /// </summary>
    public void OnCallback()
    {
        mIsLoadFinish = true;
    }

    //点击顶部五个玩家姓名按钮
    public void OnClickTopFiveBtn(GameObject go)
    {
        // Defaults to 0. Matching a later button can read up to TopFiveBtn[4], so the array needs
        // five entries.
        int nIndex = 0;
        if (go == TopFiveBtn[0])
        {
            nIndex = 0;
        }

        if (go == TopFiveBtn[1])
        {
            nIndex = 1;
        }
        else if (go == TopFiveBtn[2])
        {
            nIndex = 2;
        }
        else if (go == TopFiveBtn[3])
        {
            nIndex = 3;
        }
        else if (go == TopFiveBtn[4])
        {
            nIndex = 4;
        }

        GameObject obj = UIMgr.GetInstence().GetUIObject(PathConfig.PvpTeamInfoUI);
        if (obj != null)
        {
            obj.SetActive(true);
            ChallengeTip tip = obj.GetComponent<ChallengeTip>();
            tip.FlushTopFiveData(nIndex);
        }
        else
        {
			// A new popup receives 105 and the index; an existing one is refreshed with
			// FlushTopFiveData.
			UIMgr.GetInstence().ShowUI(PathConfig.PvpTeamInfoUI, new object[]{105,nIndex});
        }
    }
};
