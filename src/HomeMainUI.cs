/*
 * Drives the main home-base screen. It fills labels for the player's name, level, currencies and
 * build queue from Player.PlayerBase, wires click handlers that open other screens, and keeps
 * badges and blinking hints in step with game events. Events that matter even while the screen is
 * hidden are registered in Awake and removed in OnDestroy, while money and building-state changes
 * are handled only between OnEnable and OnDisable. Init and CanBuildingShow form the shared
 * refresh path, reached from Start, RefreshUI and several event handlers. Three static flags
 * survive across instances; they record which zero-valued resources are flagged and drive the
 * money button's blink.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 在主基地的主界面类
/// </summary>
public class HomeMainUI : HomeUIBase
{
    // 特效
    private UIEffectIO[] UIEffectIOs;
    /// <summary>
    /// Both effect arrays are filled in Start from this object's children, and OnIn and SetOutState
    /// loop over them, so those two methods rely on Start having run.
    /// </summary>
    private UIEffectMenu[] UIEffectMenus;

	// 头像
	public UISprite mRoleSprite;

	// 玩家昵称
	public UILabel mNameLabel;

	// 玩家等级
	public UILabel mLevelLabel;

	// 金钱数量
	public UILabel mMoneyLabel;

	// 矿石数量
	public UILabel mOreLabel;

	// 高级矿石数量
	public UILabel mSenOreLable;

    // 勋章数量
    public UILabel mTokenLable;

	public UILabel mPhysicalLab;

    public UILabel mBuildQueueLab;

	// 任务icon
	public GameObject mObjMission;

	// 任务精灵
	public UISprite mMissionSprite;

	// 任务动画
	public TweenAlpha mMissionTween;

    public GameObject StrongerBtn;

    /// <summary>
    /// Pulse on the stronger button, taken from StrongerBtn in Start; every use checks it for null
    /// because the button may carry no TweenAlpha.
    /// </summary>
    private TweenAlpha StrongerTween;

	public TweenScale mTweenRotMoney;

	public TweenScale mTweenRotOre;

    public TweenScale mTweenRotSen;

    public TweenScale mTweenRotToken;

    public UIScrollViewFastTouch scrollView;

	// 拥有资源起始放大系数
	// 拥有资源最大放大系数
	public Vector3 mFromScale = new Vector3(29, 27, 1);
	/// <summary>
	/// Endpoints of the currency pop animation: TweenScale plays a tween from mFromScale to
	/// mToScale, and ToFromScale plays it back the other way.
	/// </summary>
	public Vector3 mToScale = new Vector3(50, 50, 1);

	// 时间
	public UILabel timeLabel;

    public GameObject moneyShopBtn;

    public UISprite mCanBuildingSp;
    public UILabel mCanBuildingLa;

	public GameObject mResourceInfoBar;
	public GameObject mRoleBtn;
    public GameObject mRechargeBtn;
    public UILabel mRechargeLable;

    public string RechargeBtnNormal;
    public string RechargeBtnPressed;

    public UISprite mMissionLitSp;
    public UILabel mMissionLitLa;

    public OpenButtonAnimController mTriBtn;

    public UISprite mVIPSprite;
    /// <summary>
    /// Indexed directly by the player's VIP level in OnUpdateRecharge, so it needs one sprite name
    /// for each level, starting at level 0.
    /// </summary>
    public List<string> mVipSpriteName = new List<string>();

	/// <summary>
	/// Makes Start play the opening effects only once; Start clears it after the first run.
	/// </summary>
	private bool mbUIEff = true;

    public GameObject WonderfulAward;

    public SimpleBlinkBtn mMoneyBlink;

    public GameObject TokenBtn;

    // 指挥官模块开放等级
    public int CommanderUseLevel = 4;

    // 打擂模块开放等级
    public int ArenaUseLevel = 10;

    // 建筑列表开放等级
    public int BuildListAdder = 4002;

    // 立即帮助帮颗按钮
    // 由玩家等级达到某值开启
    public GameObject helpobj;


    /// <summary>
    /// Static, so the state survives the screen being rebuilt. Each flag is 1 while a zero-valued
    /// resource is flagged, and UpdeteMoneyBtnBlink turns the money button's blink on if any flag
    /// is 1. ResetStaticDataEx clears all three.
    /// </summary>
    public static byte mClickResBtnMoney = 0;
    public static byte mClickResBtnOre = 0;
    public static byte mClickResBtnSenOre = 0;

    /// <summary>
    /// 开始
    /// </summary>
	private void Start ()
    {
        // Collected first because SetOutState and OnIn below loop over these arrays.
        UIEffectIOs = GetComponentsInChildren<UIEffectIO>();
        UIEffectMenus = GetComponentsInChildren<UIEffectMenu>();

		// 初始化
		Init();
		if (mbUIEff)
		{
			// Puts menus in their closed state and effects in their start pose before OnIn plays
			// them in.
			SetOutState();
			OnIn();
			mbUIEff = false;
		}

        UIEventListener.Get(mObjMission).onClick = OnClickMissionBtn;
        UIEventListener.Get(moneyShopBtn).onClick = OnClickMoneyShopBtn;
        UIEventListener.Get(TokenBtn).onClick = OnClickMoneyShopBtn;
		UIEventListener.Get(mResourceInfoBar).onClick = OnClickResInfoBar;
		UIEventListener.Get(mRoleBtn).onClick = OnClickRole;
        UIEventListener.Get(mRechargeBtn).onClick = OnClickRecharge;
        UIEventListener.Get(StrongerBtn).onClick = OnClickStrongerBtn;
        UIEventListener.Get(WonderfulAward).onClick = WonderfulAwardOnClick;

        UIEventListener.Get(mVIPSprite.gameObject).onClick = OnClickVipSprite;

        // Uses += so any handler already attached to this button is kept; the other buttons have
        // their handler replaced.
        UIEventListener.Get(mTriBtn.gameObject).onClick += OnClickTriBtn;
        UIEventListener.Get(helpobj).onClick = OnHelpBtn;

		// Refreshes the clock label immediately and then every 5 seconds.
		InvokeRepeating("CalcCurrentTime", 0,5);

		// Replaces the inspector value with the mission object's own TweenAlpha, which
		// UpDateMissionBtnUI then toggles.
		mMissionTween = mObjMission.GetComponent<TweenAlpha>();
		StrongerTween = StrongerBtn.GetComponent<TweenAlpha>();
		UpDateMissionBtnUI(MissionData.HaveMission);
		UpDateMissionBtnCollider(null);
		// Looks up the head icon row by the player's head ID and sets the small portrait from it.
		HeadIconField head = Table<HeadIconField>.GetField(Player.PlayerBase.mHeadID);
		UIResHelper.SetSpriteImg(mRoleSprite, head.mstrSmallImgSet, head.mstrSmallImg);

		gameObject.AddComponent<PanelLoader>();

        CanBuildingShow();
        OnUpdateRecharge(null);
        OnUpdateMissionUICount(null);
        CheckSign();

        uint talentLevel = GameConfigField.GetValue(GameConfigKeys.TalentUseLevel);
        // The talent hint needs unspent points and a level strictly above the configured
        // TalentUseLevel; at exactly that level no hint is set.
        if (Player.PlayerBase.mTalentPoint > 0 && Player.PlayerBase.muLevel > talentLevel)
        {
            BlinkTipCollect.bToggleTalent = true;
        }

        CommanderOpeater.CheckCurCmdBlink();

        if (ShipInterface.CheckIsLevelUp(Player.MainShipGuid)
            || ShipInterface.CheckIsUpGrade(Player.MainShipTabID))
        {
            BlinkTipCollect.ShipLvup = true;
        }

        if (TechCenterDelegate.GetCanUpTechCount() > 0)
        {
            BlinkTipCollect.ToggleTroop = true;
        }

        // Shows the help button again if it was showing when this screen was last built;
        // OnHelpTipsShow rechecks the guidance and level limits.
        if (Player.IsShowHelpTips)
        {
            OnHelpTipsShow(null);
        }
	}

    /// <summary>
    /// 主Ui注册相关事件
    /// </summary>
    private void Awake()
    {
        // These handlers stay registered for the object's whole life, even while the screen is
        // hidden, and each one is paired with a removal in OnDestroy.
        EventMgr.RegisterEvent(EventEnum.OnExpChg, OnExpChg);
        EventMgr.RegisterEvent(EventEnum.OnLevelUp, PlayerLevelUp);
        EventMgr.RegisterEvent(EventEnum.OnMissionBtn, OnMissionBtn);
        EventMgr.RegisterEvent(EventEnum.OnMissionBtnColl, UpDateMissionBtnCollider);
        EventMgr.RegisterEvent(EventEnum.OnUpdateRecharge, OnUpdateRecharge);
        EventMgr.RegisterEvent(EventEnum.OnUpdateMissionUICount, OnUpdateMissionUICount);
        EventMgr.RegisterEvent(EventEnum.OnBattleEnd, OnBattleEnd);
        EventMgr.RegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
        EventMgr.RegisterEvent(EventEnum.ChangeNameSucess, ChangeNameSucess);
        EventMgr.RegisterEvent(EventEnum.OnHelpTips, OnHelpTipsShow);

    }

    /// <summary>
    /// 销毁
    /// </summary>
    private void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnExpChg, OnExpChg);
        EventMgr.UnRegisterEvent(EventEnum.OnLevelUp, PlayerLevelUp);
        EventMgr.UnRegisterEvent(EventEnum.OnMissionBtn, OnMissionBtn);
        EventMgr.UnRegisterEvent(EventEnum.OnMissionBtnColl, UpDateMissionBtnCollider);
        EventMgr.UnRegisterEvent(EventEnum.OnUpdateRecharge, OnUpdateRecharge);
        EventMgr.UnRegisterEvent(EventEnum.OnUpdateMissionUICount, OnUpdateMissionUICount);
        EventMgr.UnRegisterEvent(EventEnum.OnBattleEnd, OnBattleEnd);
        EventMgr.UnRegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
        EventMgr.UnRegisterEvent(EventEnum.ChangeNameSucess, ChangeNameSucess);
        EventMgr.UnRegisterEvent(EventEnum.OnHelpTips, OnHelpTipsShow);
    }

	private void OnEnable()
    {
        CanBuildingShow();
        // Money and building-state changes are handled only while the screen is active.
        // SetActive(true) calls RefreshUI, which covers any changes missed while hidden.
        EventMgr.RegisterEvent(EventEnum.OnMoneyChange, OnMoneyChange);
        EventMgr.RegisterEvent(EventEnum.OnBuildStateChg, OnBuildStateChg);
    }

	private void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnMoneyChange, OnMoneyChange);
        EventMgr.UnRegisterEvent(EventEnum.OnBuildStateChg, OnBuildStateChg);
    }

    private void OnBuildStateChg(EventArgEx arg)
    {
        RefreshUI();
    }

    #region private function
    /// <summary>
    /// 行星间时间计算
    /// </summary>
    private void CalcCurrentTime()
    {
        // Converts server time into the server's time zone. The hour is not padded but the minute
        // is, so 9 hours 5 minutes shows as TIME 9:05.
        DateTime now = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());
        timeLabel.text = "TIME " + now.Hour.ToString() + ":" + now.Minute.ToString("D2");
    }

	public void OnExpChg(EventArgEx arg)
    {
        Init();
	}

	public void PlayerLevelUp(EventArgEx arg)
    {
        CanBuildingShow();
		// During a battle the congratulation screen is not shown; the level-up is recorded in
		// Player.Leveluped instead.
		if (!BattlePlayer.IsBattleing)
		{
			UIMgr.GetInstence().ShowUI(PathConfig.GratulationLvUpUI);
            GuidanceManager.TouchGuidancePlayerLv();
		}
		else
		{
			Player.Leveluped = true;
		}

        // Starts the stronger button's pulse when the stronger table has a row for the new level.
        if (Table<StrongerField>.IsHaveField(Player.PlayerBase.muLevel) && StrongerTween != null)
        {
            StrongerTween.enabled = true;
        }

        ItemOperate.CheckIsCanUseEquip(false);
        ItemOperate.CheckIsCanUseItem(false);
	}

	public void OnMissionBtn(EventArgEx arg)
    {
		// Argument 0 is a bool: true starts the mission button's fade animation and false stops
		// it.
		bool bUpdate = arg.Get<bool>(0);
		UpDateMissionBtnUI(bUpdate);
    }

	private void UpDateMissionBtnUI(bool bUpdate)
    {
		if (mMissionTween != null)
        {
			mMissionTween.enabled = bUpdate;
            // Disabling the tween leaves the panel at whatever alpha it had reached, so the alpha
            // is forced back to fully opaque.
            if (!bUpdate)
            {
                mObjMission.GetComponent<UIPanel>().alpha = 1;
            }
		}
    }

	private void UpDateMissionBtnCollider(EventArgEx arg)
    {
		bool bShowButton = false;
		float nUIAlph = 0;
		// Without an InfoCenter building, the mission button's collider is off and its sprite's
		// red channel is set to 0. With one, the collider is on and red is set to 1. Green, blue
		// and alpha keep their values.
		if (HomeData.GetBuildByType(BuildType.InfoCenter) == null)
		{
			bShowButton = false;
			nUIAlph = 0;
		}
		else
		{
			bShowButton = true;
			nUIAlph = 1;
		}
		BoxCollider objCollider = mObjMission.GetComponent<BoxCollider>();
		objCollider.enabled = bShowButton;
		mMissionSprite.color = new Color(nUIAlph, mMissionSprite.color.g,
			   mMissionSprite.color.b, mMissionSprite.color.a);
    }

   
    #endregion

    #region HomeMainUI虚函数
    /// <summary>
    /// 界面打开特效执行
    /// </summary>
    public void OnIn()
    {
		foreach (UIEffectIO effectIO in UIEffectIOs)
		{
			effectIO.Begin(false);
		}
    }

    /// <summary>
    /// 设置界面外获得焦点或操作
    /// </summary>
    public void SetOutState()
    {
        foreach (UIEffectMenu menu in UIEffectMenus)
        {
            menu.SetCloseState();
        }

        foreach (UIEffectIO io in UIEffectIOs)
        {
            io.Set(false);
        }
    }

    /// <summary>
    /// 子类需要重写的方法
    /// </summary>
    public override HomeUIType GetUIType()
    {
        // The main screen registers under HomeUIType.ERROR, which is the key ChangeStateShowHomeUI
        // looks up to bring this screen back.
        return HomeUIType.ERROR;
    }

    /// <summary>
    /// 子类需要重写的方法
    /// </summary>
    /// <param name="active"></param>
    public override void SetActive(bool active)
    {
        // Activating the object runs OnEnable first; RefreshUI then rebuilds the labels and the
        // can-build badge.
        gameObject.SetActive(active);
        if (active)
        {
            RefreshUI();
        }
    }

    /// <summary>
    /// 子类需要重写的方法
    /// </summary>
    public override bool Active()
    {
       return  gameObject.activeSelf;
    }

    /// <summary>
    /// 子类需要重写的方法
    /// </summary>
    public override void RefreshUI()
    {
        Init();
        CanBuildingShow();
    }
    #endregion

    #region private function

    /// <summary>
    /// Init
    /// </summary>
    private void Init()
    {
		// The stored nickname is shown only when m_bResetName is 1; any other value shows the
		// default name from the string table.
		if (Player.PlayerBase.m_bResetName == 1)
		{
			mNameLabel.text = Player.PlayerBase.mszName;
		}
		else
		{
			mNameLabel.text = StrDicField.GetStr(STRDIC_TYPE.PlayerdefaultName);
		}

        mLevelLabel.text = Player.PlayerBase.muLevel + string.Empty;
        mMoneyLabel.text = Player.PlayerBase.muMoney + string.Empty;
        mOreLabel.text = Player.PlayerBase.muOre + string.Empty;
        mSenOreLable.text = Player.PlayerBase.muSeniorOre + string.Empty;
        mTokenLable.text = Player.PlayerBase.muToken + string.Empty;
        // Shows the queue label text, then HomeData.GetBuildingCount() and
        // Player.PlayerBase.GetBuildQueueCount() joined by a slash, such as 1/2.
        mBuildQueueLab.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuildQueue).mStrContent + " " + HomeData.GetBuildingCount() + "/" + Player.PlayerBase.GetBuildQueueCount();

        // Each resource at zero raises its static flag on every refresh; flags are cleared only by
        // OnClickResInfoBar or OnCurrencyChange.
        if (Player.PlayerBase.muMoney == 0)
        {
            mClickResBtnMoney = 1;
        }
        if (Player.PlayerBase.muOre == 0)
        {
            mClickResBtnOre = 1;
        }
        if (Player.PlayerBase.muSeniorOre == 0)
        {
            mClickResBtnSenOre = 1;
        }
        UpdeteMoneyBtnBlink();
    }

	/// <summary>
	/// Picks the tween and the name of its finish callback for the given currency; any other
	/// currency returns before a tween is touched.
	/// </summary>
	public void TweenScale(CurrencyType curType)
    {
	    TweenScale tweenScale = null;
	    string callBackFunName = string.Empty;
	    switch (curType)
	    {
			case CurrencyType.MONEY:
                {
                    tweenScale = mTweenRotMoney;
				    callBackFunName = "AnimationEndMoney";
                }
			    break;
		    case CurrencyType.ORE:
                {
                    tweenScale = mTweenRotOre;
				    callBackFunName = "AnimationEndOre";
                }
			    break;
            case CurrencyType.SENIORORE:
                {
                    tweenScale = mTweenRotSen;
				    callBackFunName = "AnimationEndSen";
                }
                break;
            case CurrencyType.TOKEN:
                {
                    tweenScale = mTweenRotToken;
				    callBackFunName = "AnimationEndToken";
                }
                break;
            default:
                return;
            }

        tweenScale.from = mFromScale;
        tweenScale.to = mToScale;
		// When the tween finishes, it calls the named method on this object; each AnimationEnd
		// method then calls ToFromScale to shrink the label back.
		tweenScale.eventReceiver = gameObject;
		tweenScale.callWhenFinished = callBackFunName;
        tweenScale.enabled = true;
        tweenScale.Reset();
        tweenScale.Play(true);
    }


	private void AnimationEndMoney()
    {
		ToFromScale(CurrencyType.MONEY);
    }

	private void AnimationEndOre()
    {
		ToFromScale(CurrencyType.ORE);
    }

    private void AnimationEndSen()
    {
        ToFromScale(CurrencyType.SENIORORE);
    }

    private void AnimationEndToken()
    {
        ToFromScale(CurrencyType.TOKEN);
    }

    private void ToFromScale(CurrencyType curType)
    {
        TweenScale tweenScale = null;
        switch (curType)
        {
			case CurrencyType.MONEY:
                {
                    tweenScale = mTweenRotMoney;
                }
                break;
            case CurrencyType.ORE:
                {
                    tweenScale = mTweenRotOre;
                }
                break;
            case CurrencyType.SENIORORE:
                {
                    tweenScale = mTweenRotSen;
                }
                break;
            case CurrencyType.TOKEN:
                {
                    tweenScale = mTweenRotToken;
                }
                break;
            default:
                return;
        }

        // Plays from mToScale back to mFromScale and clears the receiver and callback name, so the
        // pop ends here instead of repeating.
        tweenScale.from = mToScale;
        tweenScale.to = mFromScale;
		tweenScale.eventReceiver = null;
		tweenScale.callWhenFinished = string.Empty;
        tweenScale.enabled = true;
        tweenScale.Reset();
        tweenScale.Play(true);
    }

	void OnClickMissionBtn(GameObject obj)
	{
		MissionUI.OpenUI(true);
	}

    void OnClickMoneyShopBtn(GameObject go)
    {
        Singleton<TimeShopMgr>.Ins.TryShopMoneyShopUI();
    }

	void OnClickResInfoBar(GameObject go)
	{
		UIMgr.GetInstence().ShowUI(PathConfig.Moneytips);
        // Opening the resource info clears the flag of each resource still at zero, then refreshes
        // the blink.
        if (Player.PlayerBase.muMoney == 0)
        {
            mClickResBtnMoney = 0;
        }
        if (Player.PlayerBase.muOre == 0)
        {
            mClickResBtnOre = 0;
        }
        if (Player.PlayerBase.muSeniorOre == 0)
        {
            mClickResBtnSenOre = 0;
        }
        UpdeteMoneyBtnBlink();
	}

	/// <summary>
	/// Cans the building show.
	/// </summary>
	private void CanBuildingShow()
    {
		bool bShow = false;
		// The badge and its count are shown only when the count is above zero; the label text is
		// set even while hidden.
		int nCanBuildingCount = HomeData.GetBuildingMaxCount();
        if (nCanBuildingCount > 0)
        {
            bShow = true;
        }
		mCanBuildingSp.gameObject.SetActive(bShow);
		mCanBuildingLa.gameObject.SetActive(bShow);
		mCanBuildingLa.text = nCanBuildingCount.ToString();
    }
    #endregion

	#region 玩家属性点击回调
    /// <summary>
    /// 玩家属性回调函数
    /// </summary>
    /// <param name="obj">按钮GameObject</param>
	void OnClickRole(GameObject obj)
	{
		UIMgr.GetInstence().ShowUI(PathConfig.InviteNumPath);
	}

    void OnClickRecharge(GameObject obj)
    {
        Singleton<TopUpMgr>.Ins.RequestOpenState();
    }

    private void OnUpdateRecharge(EventArgEx arg)
    {
        int nVipLevel = Player.GetVIPLevel();

        mVIPSprite.spriteName = mVipSpriteName[nVipLevel];
        int nLevelID = Player.PlayerBase.GetPlayerParam(GameMD.MD_RECHARGE_TABID.mIndex, GameMD.MD_RECHARGE_TABID.mStart, GameMD.MD_RECHARGE_TABID.mLen);

        int nTotalToken = 0;
        int nCurToken = Player.GetRechargeTokenCount();
        CheckSign();

        // Once the player has any recharge tokens, the recharge button's hover, pressed and
        // disabled states all use the pressed sprite.
        if (nCurToken > 0)
        {
            UIImageButton imageButton = mRechargeBtn.GetComponent<UIImageButton>();
            imageButton.normalSprite = RechargeBtnNormal;
            imageButton.hoverSprite = RechargeBtnPressed;
            imageButton.pressedSprite = RechargeBtnPressed;
            imageButton.disabledSprite = RechargeBtnPressed;
            imageButton.UpdateImage();
        }

        // A recharge table ID of 0, or a current row whose mNextID is -1, ends the method here.
        if (nLevelID == 0)
        {
            return;
        }

        RechargeField curField = Table<RechargeField>.GetField(nLevelID);
        if (curField.mNextID == -1)
        {
            return;
        }

        // Sums mnCount over the rows in table order, up to and including the row whose mIndex
        // equals the next ID. With counts 10, 50 and 100 and the next ID on the second row, the
        // total is 60.
        foreach (RechargeField field in Table<RechargeField>.GetElemAt())
        {
            nTotalToken += field.mnCount;
            if (field.mIndex == curField.mNextID)
            {
                break;
            }
        }

        if (nCurToken >= nTotalToken)
        {
            return;
        }

        // 成长基金购买界面显示优先于充值界面显示
        if (CheckFundShow())
        {
            return;
        }

        if (Singleton<TopUpMgr>.Ins.CheckMonthsCard(2))
        {
            return;
        }
    }

    private bool CheckFundShow()
    {
        // Returns true for the first fund row whose required level is reached and whose per-row
        // mark is not 1, but only while the player's fund flag is nonzero. With the flag at 0,
        // every row is skipped and the result is false.
        foreach (GrowUpFundField field in Table<GrowUpFundField>.GetElemAt())
        {
            if (field.muNeedLv > Player.PlayerBase.muLevel)
            {
                continue;
            }
            if (Player.PlayerBase.GetPlayerParam(GameMD.MD_GROWUPFUND_FLAG) == 0)
            {
                continue;
            }
            if (Player.GetGrowUpFundMD(field.mIndex) != 1)
            {
                return true;
            }
        }
        return false;
    }
	#endregion

	#region 金钱数值变化
	private void OnMoneyChange(EventArgEx arg)
    {
		RefreshUI();
    }
	#endregion

    private void OnUpdateMissionUICount(EventArgEx arg)
    {
        // Adds up the four mission lists fetched with argument 1, caps the badge at 20 and hides
        // it at zero. For example, 12, 5, 3 and 4 give 24, and the badge shows 20.
        List<ushort> expList = MissionData.GetMissionList(MISSION_TYPE.MISSION_MAINLINE, 1);
        List<ushort> loopList = MissionData.GetMissionList(MISSION_TYPE.MISSION_LOOP_DAY, 1);
        List<ushort> monthList = MissionData.GetMissionList(MISSION_TYPE.MISSION_LOOP_MONTH, 1);
        List<ushort> normalList = MissionData.GetMissionList(MISSION_TYPE.MISSION_LOOP_WEEK, 1);
        int nTotalCount = expList.Count + loopList.Count + monthList.Count + normalList.Count;
        bool bShowLightLab = true;
        if (nTotalCount > 20)
        {
            nTotalCount = 20;
        }
        else if (nTotalCount <= 0)
        {
            bShowLightLab = false;
        }
        mMissionLitSp.gameObject.SetActive(bShowLightLab);
        mMissionLitLa.gameObject.SetActive(bShowLightLab);
        mMissionLitLa.text = nTotalCount.ToString();

        // The same show state is handed to the open button before TryShine is called on it.
        mTriBtn.ToggleFlag = bShowLightLab;

        mTriBtn.TryShine();
    }

    void OnClickStrongerBtn(GameObject go)
    {
        if (StrongerTween != null)
        {
            // Stops the pulse and restores full opacity, since the disabled tween would otherwise
            // leave the panel part-faded.
            StrongerTween.enabled = false;
            StrongerBtn.GetComponent<UIPanel>().alpha = 1;
        }

		UIMgr.GetInstence().ShowUI(PathConfig.StrongerUIPath);
        OnClickHelpTips();
		PlatformUtil.TrackEventWithLabel("Stronger", "Count");
    }


    void OnBattleEnd(EventArgEx arg)
    {
        // Only a lost battle restarts the stronger pulse, and only when a stronger row exists for
        // the player's level.
        if(!BattleManager.BattleWin && StrongerTween != null && Table<StrongerField>.IsHaveField(Player.PlayerBase.muLevel))
        {
            StrongerTween.enabled = true;
        }
    }

    void OnClickVipSprite(GameObject go)
    {
        Singleton<TopUpMgr>.Ins.RequestOpenState(true);
    }

    void OnClickBuildList(GameObject go)
    {

    }

    // 精彩活动
    void WonderfulAwardOnClick(GameObject go)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.PresentUI);
        // Clicking stops the award button's fade and leaves it fully opaque.
        WonderfulAward.GetComponent<TweenAlpha>().enabled = false;
        WonderfulAward.GetComponent<UIPanel>().alpha = 1;
    }

	void CheckSign()
	{
		MDInfo info = GameMD.MD_SIGNIN_DATE;
		int day = GameTool.GetDayCount(Player.GetCurServerTime());
		int signDay = Player.PlayerBase.GetPlayerParam(info.mIndex, info.mStart, info.mLen);
		int nRecharge = Player.PlayerBase.GetPlayerParam(GameMD.MD_VIP_REWARD);
		if (signDay >= day && nRecharge == 0)
		{
			return;
		}
	}

    void OnCurrencyChange(EventArgEx arg)
    {
        // Updates only the currency labels, not the name, level or build queue that Init also
        // sets.
        mMoneyLabel.text = Player.PlayerBase.muMoney + string.Empty;
        mOreLabel.text = Player.PlayerBase.muOre + string.Empty;
        mSenOreLable.text = Player.PlayerBase.muSeniorOre + string.Empty;
        mTokenLable.text = Player.PlayerBase.muToken + string.Empty;

        // A resource that is no longer zero drops its flag.
        if (Player.PlayerBase.muMoney != 0)
        {
            mClickResBtnMoney = 0;
        }
        if (Player.PlayerBase.muOre != 0)
        {
            mClickResBtnOre = 0;
        }
        if (Player.PlayerBase.muSeniorOre != 0)
        {
            mClickResBtnSenOre = 0;
        }
        UpdeteMoneyBtnBlink();
    }

    void OnHelpBtn(GameObject go)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.HelpUI);
    }

    void UpdeteMoneyBtnBlink()
    {
        // The blink stays on while any of the three flags is 1.
        if (mClickResBtnMoney == 1 || mClickResBtnOre == 1 || mClickResBtnSenOre == 1)
        {
            mMoneyBlink.toggle = true;
        }
        else
        {
            mMoneyBlink.toggle = false;
        }
    }

    public static void ResetStaticDataEx()
    {
        mClickResBtnMoney = 0;
        mClickResBtnOre = 0;
        mClickResBtnSenOre = 0;
    }

    void ChangeNameSucess(EventArgEx arg)
    {
        mNameLabel.text = Player.PlayerBase.mszName + string.Empty;
    }

    void OnHelpTipsShow(EventArgEx arg)
    {
        // The help button appears only once guidance has reached the configured ID and while the
        // player is below the configured maximum level. The shown state is saved in
        // Player.IsShowHelpTips so Start can show it again.
        if (Player.PlayerBase.mGuidanceID < GameConfigField.GetValue(GameConfigKeys.ShowTipNeedGuidanceID))
            return;

        if (Player.PlayerBase.muLevel >= GameConfigField.GetValue(GameConfigKeys.ShowHelpMaxLevel))
            return;

        helpobj.SetActive(true);
        Player.IsShowHelpTips = true;
    }

    void OnClickHelpTips()
    {
        // Hides the help button and clears the saved state; both the open button and the stronger
        // button call this.
        helpobj.SetActive(false);
        Player.IsShowHelpTips = false;
    }

    void OnClickTriBtn(GameObject go)
    {
        OnClickHelpTips();
    }
}
