/*
 * Multi-tab reward window covering daily energy, holiday activities, recharge, growth fund and
 * level-up awards; tab buttons and panels are indexed by eTabType. OnEnable takes the tab from UI
 * argument 0, shows it and adds a PanelLoader whose callback clears NeedPanelLoader; tab clicks
 * are ignored until then. The energy claim stores the last claim time and today's claim count in
 * player MD values, with a cooldown and a daily maximum from GameConfigField, and Update rechecks
 * them once a second while the button is disabled. UpdateBtnState uses Invoke to turn the claim
 * button on or off at the start and end times of ActivityOpenField row ActivityAwardID.
 */
using System;
using UnityEngine;

public class WonderfulAwardUI : MonoBehaviour
{
    /// <summary>
    /// ActivityOpenField中对应美眉特供活动
    /// </summary>
    public static int ActivityAwardID = 2;

    public GameObject CloseBtn;
    public GameObject CloseBtn1;
    public GameObject CloseBtn2;
    public GameObject CloseBtn3;
    public GameObject GetAwardBtn;

    public UILabel label;
    public UILabel uiEnertyLabel;
    public UILabel numberLb;

    public GameObject[] objTabBtn;
    public UILabel[] labelTabNum;
    public GameObject[] objTabSprite;

    public GameObject[] objPanel;
    public LvUpAwardUI lvUpAwardUI;
    public WonderfulAwardUI_GrowUpFund fundUI;

    public UILabel uiEnergyTimeShow;

    public eTabType mCurTabType = eTabType.eLvUpAward;

    /// <summary>
    /// Holiday activity IDs 5 through 11, filled in Awake.
    /// </summary>
    private int[] mHolidayActivityIds;
    /// <summary>
    /// Read from UI argument 1; when true, the input listener is neither held nor recovered.
    /// </summary>
    private bool mbLowLayer = false;
    private bool mNeedPanelLoader = false;
    public bool NeedPanelLoader
    {
        get { return mNeedPanelLoader; }
        set { mNeedPanelLoader = value; }
    }

    #region Mono function

    void Awake()
    {
        //初始化节日活动的ID参数
        int firstHolidayActivityId = 5;
        int secondHolidayActivityId = 11;

        // 11 - 5 + 1 = 7 slots: index 0 holds 5 and index 6 holds 11.
        mHolidayActivityIds = new int[secondHolidayActivityId - firstHolidayActivityId + 1];
        for (int id = firstHolidayActivityId; id <= secondHolidayActivityId; id++)
        {
            mHolidayActivityIds[id - firstHolidayActivityId] = id;
        }

        // objPanel[1] is the eHoliday panel, since eHoliday is 1.
        GameObject addInfoPanel = objPanel[1];
        WonderfulAwardUI_Holiday wui_holi = addInfoPanel.GetComponent<WonderfulAwardUI_Holiday>();
        wui_holi.SetHolidayIds(mHolidayActivityIds);//给div1panel设置节日活动ID

        // Registered in Awake and removed in OnDestroy, so these handlers also receive events
        // while the window is hidden.
        EventMgr.RegisterEvent(EventEnum.UpdateWonderfulAward, RefreshTabBtnState);
        EventMgr.RegisterEvent(EventEnum.OnUpdateRecharge, UpdateGrowUpFundSprite);
        EventMgr.RegisterEvent(EventEnum.OnExpChg, UpdateLvUpAwardSprite);
        EventMgr.RegisterEvent(EventEnum.OnLvUpAwardSucc, UpdateLvUpAwardSprite);
    }

    /// <summary>
    /// Checks in order: pending level awards, the energy activity being enabled, then the growth
    /// fund, then VIP holiday activity; if none applies, the current tab is kept.
    /// </summary>
    private void InitDefaultTabType()
    {
        if (LvUpAwardMgr.Instance.GetAwardCount() > 0)
        {
            mCurTabType = eTabType.eLvUpAward;
        }
        else
        {
            uint nCurrentTime = Player.GetCurServerTime();
            if (ActivityMgr.CheckActivityEnable(WonderfulAwardUI.ActivityAwardID, nCurrentTime))
            {
                mCurTabType = eTabType.ePhysical;
            }
            else
            {
                if (Player.CheckGrowUpFund() > 0)
                {
                    mCurTabType = eTabType.eGrowUpFund;
                }
                else if (PlayerInterface.ActivityVIP(mHolidayActivityIds))
                {
                    mCurTabType = eTabType.eRecharge;
                }
            }
        }
    }

    void Start()
    {
        UIEventListener.Get(this.CloseBtn).onClick = CloseOnClick;
        UIEventListener.Get(this.CloseBtn1).onClick = CloseOnClick;
        UIEventListener.Get(this.CloseBtn2).onClick = CloseOnClick;
        UIEventListener.Get(this.CloseBtn3).onClick = CloseOnClick;
        UIEventListener.Get(this.GetAwardBtn).onClick = GetAwardOnClick;

        uint uCurTime = Player.GetCurServerTime();
        UpdateBtnState(uCurTime);
        UpdateEneryShow(uCurTime);
    }

    public void OnEnable()
    {
        //外界默认Tab类型
        int uiEntryTabType = UIMgr.GetInstence().GetUIArg<int>(PathConfig.WonderfulAwardUI, 0);
        // Values that match no case keep the previous mCurTabType, which is eLvUpAward on first
        // open.
        switch ((PresentType)uiEntryTabType)
        {
            case PresentType.LevelRun:
                mCurTabType = eTabType.eLvUpAward;
                break;
            case PresentType.Energy:
                mCurTabType = eTabType.ePhysical;
                break;
            case PresentType.Vip:
                mCurTabType = eTabType.eRecharge;
                break;
        }
        //0不加可操作层，1加
        mbLowLayer = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.WonderfulAwardUI, 1);

        //这两部分内容要在打开界面后手动刷新，因为分页和开启时间都是写死的，后台无法控制
        label.text = StrDicField.GetStr(STRDIC_TYPE.WonderfulAwardStr);
        ActivityOpenField activityOpenField = Table<ActivityOpenField>.GetField(ActivityAwardID);//找物理信息
        // Shows the first configured currency amount with a leading "+".
        numberLb.text = "+" + activityOpenField.mCurrencyNums[0];

        RefreshContent(mCurTabType);

        // A PanelLoader is added only if none is present; NeedPanelLoader stays true until
        // OnPanelDone runs.
        if (base.GetComponent<PanelLoader>() == null)
        {
            mNeedPanelLoader = true;
            base.gameObject.AddComponent<PanelLoader>().onCallback = OnPanelDone;
        }

        if (mCurTabType == eTabType.ePhysical)
        {
            uint uCurTime = Player.GetCurServerTime();
            UpdateEneryShow(uCurTime);
        }

        if (!mbLowLayer)
        {
            GameInputEx.HoldListener();
        }
    }

    private void OnDisable()
    {
        if (!mbLowLayer)
        {
            GameInputEx.RecoverListener();
        }
    }

    /// <summary>
    /// Time.time of the last energy refresh, used to throttle Update.
    /// </summary>
    private float mfUpdateTime = 1.0f;
    void Update()
    {
        if (mCurTabType == eTabType.ePhysical)
        {
            float fCurTime = Time.time;
            // Refreshes at most once per second.
            if ((fCurTime - mfUpdateTime) < 1.0f)
                return;

            UIImageButton btn = GetAwardBtn.GetComponent<UIImageButton>();
            // While the button is enabled, nothing is recounted; refreshing continues only while
            // it is disabled, so it can flip back once the cooldown ends.
            if (btn.isEnabled)
                return;

            uint uCurTime = Player.GetCurServerTime();
            UpdateEneryShow(uCurTime);
            mfUpdateTime = fCurTime;
        }
    }

    private void OnPanelDone()
    {
        mNeedPanelLoader = false;
        //刷新“等级奖励”页UI位置
        if (mCurTabType == eTabType.eLvUpAward)
        {
            lvUpAwardUI.SetPos();
        }
    }
    #endregion

    #region System function
    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.UpdateWonderfulAward, RefreshTabBtnState);
        EventMgr.UnRegisterEvent(EventEnum.OnUpdateRecharge, UpdateGrowUpFundSprite);
        EventMgr.UnRegisterEvent(EventEnum.OnExpChg, UpdateLvUpAwardSprite);
        EventMgr.UnRegisterEvent(EventEnum.OnLvUpAwardSucc, UpdateLvUpAwardSprite);

        // Also cancels any pending ActiveBtn or DisableBtn scheduled by UpdateBtnState.
        CancelInvoke();
    }
    #endregion

    #region 事件响应事件
    /// <summary>
    /// Tab按钮点击事件
    /// </summary>
    /// <param name="obj"></param>
    void OnClkTab(GameObject obj)
    {
        if (NeedPanelLoader)
            return;

        for (int i = 0; i < objTabBtn.Length; i++)
        {
            // The button index is cast to eTabType, so objTabBtn must follow the enum order.
            bool isClk = (objTabBtn[i] == obj);
            if (isClk)
            {
                RefreshContent((eTabType)i);
                break;
            }
        }

        if (GetComponent<PanelLoader>() == null)
        {
            mNeedPanelLoader = true;
            gameObject.AddComponent<PanelLoader>().onCallback = OnPanelDone;
        }
    }
    
    /// <summary>
    /// 刷新Tab标签中的节日活动按钮状态
    /// </summary>
    void RefreshTabBtnState(EventArgEx arg)
    {
        bool tabHolidayIsOpen = false;//界面中节日的tab是否开启
        int tabHolidayActivityCanGetNum = 0;
        uint nCurrentTime = Player.GetCurServerTime();
        // The holiday tab is shown if any holiday ID is in its open time.
        foreach (int activityId in mHolidayActivityIds)
        {
            if (ActivityMgr.IsInOpenTime(activityId, nCurrentTime))
            {
                tabHolidayIsOpen = true;
                if (ActivityMgr.ActivityCheckTimeSeg(activityId, nCurrentTime))
                {
                    tabHolidayActivityCanGetNum++;
                }
            }
        }
        objTabBtn[(int)eTabType.eHoliday].SetActive(tabHolidayIsOpen);
    }

    /// <summary>
    /// 刷新Tab标签界面显示
    /// </summary>
    /// <param name="aType"></param>
    void RefreshContent(eTabType aType)
    {
        mCurTabType = aType;
        // Loops up to eMaxTab, which is 5, so objTabBtn and objPanel need at least 5 entries; the
        // selected tab's button is disabled to mark it as current.
        for (int i = 0; i < (int)eTabType.eMaxTab; i++)
        {
            objTabBtn[i].GetComponent<UIImageButton>().Enable(i != (int)aType);
            objPanel[i].SetActive(i == (int)aType);
        }
    }

    void CloseOnClick(GameObject go)
    {
        //若发生双倍返利之后立即关闭界面
        EventMgr.FireEvent(EventEnum.OnPresentUpdate);
        UIMgr.GetInstence().HideUI(PathConfig.WonderfulAwardUI);
    }

    void GetAwardOnClick(GameObject go)
    {
        // The claim is applied locally at once: the server message is sent, the claim time is
        // recorded, the daily count is incremented and the energy is added without waiting for a
        // reply.
        uint uCurTime = Player.GetCurServerTime();
        CGDayEnergy msg = new CGDayEnergy();
        msg.ClientTime = uCurTime;
        Player.SendMessage(msg);
        Player.PlayerBase.SetPlayerMD(GameMD.MD_DAY_ENERGY_TIME, uCurTime);
        int nDayEnergyDayCount = Player.PlayerBase.GetPlayerMD(GameMD.MD_DAY_ENERGY_DAYCOUNT);
        Player.PlayerBase.SetPlayerMD(GameMD.MD_DAY_ENERGY_DAYCOUNT, nDayEnergyDayCount + 1);

        uint uPower = GameConfigField.GetValue(GameConfigKeys.DayEnergyNumber);
        Player.PlayerBase.AddCurrency(CurrencyType.PHYSICAL, uPower);
        //添加日志
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_DAY_ENERGY);

        CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.WonderfulAwardDone));
        // Refreshes so the button reflects the new count and cooldown.
        UpdateEneryShow(uCurTime);
    }

    /// <summary>
    /// 更新体力显示
    /// </summary>
    /// <param name="nCurTime"></param>
    void UpdateEneryShow(uint nCurTime)
    {
        // The stored time is read as an int and cast back to uint to get its day count.
        int nLastGetTime = Player.PlayerBase.GetPlayerMD(GameMD.MD_DAY_ENERGY_TIME);
        int nLastDayCount = GameTool.GetDayCount((uint)nLastGetTime);
        int nCurDayCount = GameTool.GetDayCount(nCurTime);
        int nGetCount = Player.PlayerBase.GetPlayerMD(GameMD.MD_DAY_ENERGY_DAYCOUNT);
        uint uMaxCount = GameConfigField.GetValue(GameConfigKeys.DayEnergyTimes);
        // On a new day the stored count is reset to 0 and the claim becomes available.
        if (nCurDayCount > nLastDayCount)
        {
            Player.PlayerBase.SetPlayerMD(GameMD.MD_DAY_ENERGY_DAYCOUNT, 0);
            uiEnertyLabel.text = StrDicField.GetStr(STRDIC_TYPE.DayEnergyCanGet);
            ActiveBtn();
        }
        else if (nCurDayCount == nLastDayCount)
        {
            // Once the daily maximum is reached, no cooldown is shown.
            if (nGetCount >= uMaxCount)
            {
                DisableBtn();
                uiEnertyLabel.text = StrDicField.GetStr(STRDIC_TYPE.DayEnergyFresh);
                return;
            }
            // DayEnergyCD is in minutes. For a CD of 30, uCD is 1800; a claim at time 1000 becomes
            // available when the current time is greater than 2800.
            uint uCD = GameConfigField.GetValue(GameConfigKeys.DayEnergyCD) * 60;
            if ((nLastGetTime + uCD) < nCurTime)
            {
                uiEnertyLabel.text = StrDicField.GetStr(STRDIC_TYPE.DayEnergyCanGet);
                ActiveBtn();
            }
            else
            {
                DisableBtn();
                int nNextGetTime = nLastGetTime + (int)uCD;
                int nNextDayCount = GameTool.GetDayCount((uint)nNextGetTime);
                // If the cooldown ends on a later day, the day-refresh text is shown instead of a
                // countdown.
                if (nNextDayCount != nCurDayCount)
                {
                    uiEnertyLabel.text = StrDicField.GetStr(STRDIC_TYPE.DayEnergyFresh);
                }
                else
                {
                    int nRemain = nNextGetTime - (int)nCurTime;
                    if (nRemain < 0)
                        nRemain = 0;
                    uiEnertyLabel.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.DayEnergyCD), GameTool.GetStrTimeBySecond(nRemain));
                }
            }
        }
        else
        {
            // Reached when the current day count is lower than the stored one, which leaves the
            // button disabled.
            uiEnertyLabel.text = StrDicField.GetStr(STRDIC_TYPE.DayEnergyFresh);
            DisableBtn();
        }
        uiEnergyTimeShow.text = "(" + nGetCount + "/" + uMaxCount + ")";
    }

    void UpdateBtnState(uint curTime)
    {
        // Inside the activity window the button is enabled and DisableBtn is scheduled for the
        // end; outside it, ActiveBtn is scheduled for the next start.
        if (ActivityMgr.CheckActivityEnable(WonderfulAwardUI.ActivityAwardID, curTime))
        {
            ActiveBtn();
            // CancelInvoke clears every pending Invoke on this component, so earlier schedules do
            // not double up.
            CancelInvoke();
            float leftHideTime = 0;
            leftHideTime = GetHideTime();
            if (leftHideTime > 0)
            {
                Invoke("DisableBtn", leftHideTime);
            }
        }
        else
        {
            DisableBtn();
            CancelInvoke();
            float leftShowTime = 0;
            leftShowTime = GetShowTime();
            // GetShowTime returns 1 when no later start exists today, so the > 1 test skips
            // scheduling in that case.
            if (leftShowTime > 1)
            {
                Invoke("ActiveBtn", leftShowTime);
            }
        }

        UpdateGrowUpFundSprite(null);
        UpdateLvUpAwardSprite(null);
    }

    void ActiveBtn()
    {
        UIImageButton btn = GetAwardBtn.GetComponent<UIImageButton>();
        btn.enabled = true;
        GetAwardBtn.collider.enabled = true;
        GameTool.SetImgGray(btn.target, false);
    }

    void DisableBtn()
    {
        UIImageButton btn = GetAwardBtn.GetComponent<UIImageButton>();
        GetAwardBtn.collider.enabled = false;
        btn.enabled = false;
        GameTool.SetImgGray(btn.target, true);
    }

    void UpdateGrowUpFundSprite(EventArgEx arg)
    {
    }

    void UpdateLvUpAwardSprite(EventArgEx arg)
    {
    }

    /// <summary>
    /// 获取美眉特供相关的，距离上架活动还有多长时间
    /// </summary>
    /// <returns></returns>
    int GetShowTime()
    {
        int nRemain = 0;

        uint nCurTime = Player.GetCurServerTime();
        System.DateTime curTime = GameTool.ConvertTime(nCurTime, Player.GetCurServerTimeZone());
        // Seconds since midnight in the server time zone; for example, 08:30:15 gives 30615.
        int uCurSpanSec = (int)(curTime.Hour * 3600 + curTime.Minute * 60 + curTime.Second);

        ActivityOpenField field = Table<ActivityOpenField>.GetField(ActivityAwardID);
        for (int i = 0; i < field.marrStartTime.Length; i++)
        {
            // Start times are minutes of the day. 720 becomes 43200 seconds, so at 30615 the
            // remainder is 12585 and the method returns 12586.
            int uStartTimeSec = (int)field.marrStartTime[i] * 60;
            if (uCurSpanSec < uStartTimeSec)
            {
                nRemain = uStartTimeSec - uCurSpanSec;
                break;
            }
        }

        // The +1 fires just after the start; with no later start the result is 1.
        return nRemain + 1;
    }

    /// <summary>
    /// 获取美眉特供相关的，距离下架活动还有多长时间
    /// </summary>
    /// <returns></returns>
    int GetHideTime()
    {
        int nRemain = 0;

        uint nCurTime = Player.GetCurServerTime();
        System.DateTime curTime = GameTool.ConvertTime(nCurTime, Player.GetCurServerTimeZone());
        int uCurSpanSec = (int)(curTime.Hour * 3600 + curTime.Minute * 60 + curTime.Second);

        ActivityOpenField field = Table<ActivityOpenField>.GetField(ActivityAwardID);
        for (int i = 0; i < field.marrEndTime.Length; i++)
        {
            // End times are also minutes of the day, converted to seconds.
            int uEndTimeSec = (int)field.marrEndTime[i] * 60;
            if (uCurSpanSec < uEndTimeSec)
            {
                nRemain = uEndTimeSec - uCurSpanSec;
                break;
            }
        }

        // The -1 fires one second before the end; with no later end the result is -1, which
        // UpdateBtnState does not schedule.
        return nRemain - 1;
    }
    #endregion

    /// <summary>
    /// 开服活动页中各Tab类型枚举值
    /// </summary>
    public enum eTabType
    {
        /// <summary>
        /// These values index objTabBtn and objPanel, and eMaxTab is the tab count.
        /// </summary>
        ePhysical = 0,  // 每日体力
        eHoliday,       // 节日活动
        eRecharge,      // 媒体推广
        eGrowUpFund,    // 成长基金
        eLvUpAward,     // 等级奖励
        eMaxTab
    }
}
