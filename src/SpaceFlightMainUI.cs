/*
 * Drives the main in-space HUD: player name, level, clock, token count, VIP badge, mission badge,
 * instance panel, click shield and blinking hint buttons. Start wires the button clicks and
 * subscribes to EventMgr events. It then runs each refresh handler once with a null argument, so
 * the widgets show current player data before any event arrives. Later events re-run the same
 * handlers, and two timers refresh the clock and the star research count every 60 seconds. The
 * event handlers are removed only by UnLoad.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpaceFlightMainUI : MonoBehaviour
{
    // UI
    public UISprite mRoleSprite;
    public GameObject fubenPanel;
    public GameObject topWidgets;
    public GameObject SettingBtn;
    public GameObject mObjMission;
    public TweenAlpha mMissionTween;
    public UISprite mMissionSprite;
    public NavigateInfoPanel naviInfoPanel;
    public UILabel playerNameLabel;
    public UILabel playerLevel;
    public GameObject clickShield;
    public UILabel timeLabel;
    public GameObject MoneyShopBtn;
    public GameObject mRechargeBtn;
    public UILabel mRechargeLable;
    public string RechargeBtnNormal;
    public string RechargeBtnPressed;
    public UISprite mMissionLitSp;
    public UILabel mMissionLitLa;
    public OpenButtonAnimController mTriBtn;
    public UISprite mVIPSprite;
    /// <summary>
    /// Indexed directly by VIP level, so it needs one sprite name for every level from 0 up to the
    /// highest value Player.GetVIPLevel returns.
    /// </summary>
    public List<string> mVipSpriteName = new List<string>();
    public GameObject StrongerBtn;
    public GameObject InvestigateBtn;
    public UILabel SearchStarCount;
    /// <summary>
    /// Player level at which star research opens. It gates the Investigate button, the periodic
    /// count and the level-up refresh.
    /// </summary>
    public int SearchStarLevel = 20;
    public GameObject mTokenBtnObj;
    public UILabel mTokenLabel;
    public GameObject spaceToHomeBtn;
    public GameObject spaceToHomeBtn2;
    public GameObject mShipBtn;
    public GameObject helpobj;
    // private

    private TweenAlpha StrongerTween;
    public GameObject WonderfulAward;
    public int WonderfulAwardID = 2;

    private UIEffectIO[]   UIEffectIOs;
    private UIEffectMenu[] UIEffectMenus;
    /// <summary>
    /// Limits the intro effect to the first pass through Start.
    /// </summary>
    private bool mbUIEff = true;

    private void Start()
    {
        // Both arrays are filled here and read by SetOutState and OnIn, so those public methods
        // need Start to have run first.
        UIEffectIOs   = GetComponentsInChildren<UIEffectIO>();
        UIEffectMenus = GetComponentsInChildren<UIEffectMenu>();

        if (mbUIEff)
        {
            // The effects are snapped to their out state before OnIn plays them in, so the intro
            // starts from the hidden layout.
            SetOutState();

            OnIn();

            mbUIEff = false;
        }


        RegisterEvents();
        RefreshPlayerLvAndExp();
        SetPlayerName();
        // The instance panel starts hidden. OnStageReady shows it once the current stage is known.
        fubenPanel.SetActive(false);
        UIEventListener.Get(SettingBtn).onClick = OnSetting;
        UIEventListener.Get(mObjMission).onClick = OnClickMissionBtn;
        UIEventListener.Get(mRoleSprite.gameObject).onClick = OnClickRole;
        UIEventListener.Get(MoneyShopBtn).onClick = OnClickMoneyShopBtn;
        UIEventListener.Get(mRechargeBtn).onClick = OnClickRecharge;
        UIEventListener.Get(StrongerBtn).onClick = OnClickStrongerBtn;
        UIEventListener.Get(InvestigateBtn).onClick = OnClickInvestigateBtn;
        UIEventListener.Get(mTokenBtnObj).onClick = OnClickTokenBtn;
        // These two use += and so add OnSpaceToHome alongside any handler already on the listener.
        // The assignments above replace theirs. Both home buttons share one handler.
        UIEventListener.Get(spaceToHomeBtn).onClick += OnSpaceToHome;
        UIEventListener.Get(spaceToHomeBtn2).onClick += OnSpaceToHome;
        UIEventListener.Get(mVIPSprite.gameObject).onClick = OnClickVipSprite;
        UIEventListener.Get(mTriBtn.gameObject).onClick = OnClickTriBtn;

        // Replaces the inspector value with the TweenAlpha found on the mission button itself.
        mMissionTween = mObjMission.GetComponent<TweenAlpha>();
        StrongerTween = StrongerBtn.GetComponent<TweenAlpha>();
        UpDateMissionBtnUI(MissionData.HaveMission);
        UpDateMissionBtnCollider();


        // Looks up the head icon table row by the player's head ID and applies its small image to
        // the role sprite.
        HeadIconField headIconDB = Table<HeadIconField>.GetField((int)Player.PlayerBase.mHeadID);
        UIResHelper.SetSpriteImg(mRoleSprite, headIconDB.mstrSmallImgSet, headIconDB.mstrSmallImg);

        gameObject.AddComponent<PanelLoader>();
        // InvokeRepeating finds the method by its name string, so renaming CalcCurrentTime or
        // CheckSearchStar stops the timer without a compile error. The first call is immediate,
        // then one every 60 seconds.
        InvokeRepeating("CalcCurrentTime", 0.0f, 60.0f);

        // These handlers don't read their argument, so null is enough to seed the widgets.
        OnUpdateRecharge(null);
        OnUpdateMissionUICount(null);
        OnUpdateCurrency(null);
        CheckSign();
        // The talent hint blinks only when points are unspent and the level has reached the
        // configured use level. For example, 3 points at level 12 with a use level of 10 sets the
        // flag.
        uint useLevel = GameConfigField.GetValue(GameConfigKeys.TalentUseLevel);
        if (Player.PlayerBase.mTalentPoint > 0 && Player.PlayerBase.muLevel >= useLevel)
        {
            BlinkTipCollect.bToggleTalent = true;
        }
        // commander
        CommanderOpeater.CheckCurCmdBlink();

        //ship
        if (ShipInterface.CheckIsLevelUp(Player.MainShipGuid) ||
            ShipInterface.CheckIsUpGrade(Player.MainShipTabID))
        {
            BlinkTipCollect.ShipLvup = true;
        }

        //troop
        if (TechCenterDelegate.GetCanUpTechCount() > 0)
        {
            BlinkTipCollect.ToggleTroop = true;
        }
        // Restores the help tip when the shared flag is still set, still subject to the guidance
        // and level checks in OnHelpTipsShow.
        if (Player.IsShowHelpTips)
        {
            OnHelpTipsShow(null);
        }
        //investigate
        InvokeRepeating("CheckSearchStar", 0.0f, 60.0f);
    }

    /// <summary>
    /// Re-enables clicks, then shows the instance panel when FubenMgr, EndlessMarchMgr, PvpFubenMgr
    /// or AllianceFubenMgr reports the player inside its mode.
    /// </summary>
    private void OnStageReady(EventArgEx arg)
    {
        DisableClickShield();

        bool isInFuben = FubenMgr.IsPlayerInFuben();
        bool bInEndless = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();
        bool isInPvpDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();
        bool _isInLegion = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();
        fubenPanel.SetActive(isInFuben || bInEndless || isInPvpDefend || _isInLegion);
    }

    /// <summary>
    /// Each time the HUD becomes active, a finished instance's result dialog is opened.
    /// </summary>
    private void OnEnable()
    {
        RefrshFubenResultDlg( null );
    }
    private void CalcCurrentTime()
    {
        DateTime time = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());
        // The hour is unpadded and the minute has two digits: 9:05 shows "TIME 9:05" and 14:30
        // shows "TIME 14:30", in the server's time zone.
        timeLabel.text = "TIME " + time.Hour + ":" + time.Minute.ToString("D2");
    }

    /// <summary>
    /// Leaving a stage hides the instance panel; OnStageReady decides whether to show it again.
    /// </summary>
    private void OnLeaveStage(EventArgEx arg)
    {
        fubenPanel.SetActive(false);
    }
    private void OnExpChg(EventArgEx arg)
    {
        RefreshPlayerLvAndExp();
    }
    /// <summary>
    /// The click shield blocks input from stage entry or transmit start until the stage is ready or
    /// the transmit ends or fails.
    /// </summary>
    private void OnEnterStage(EventArgEx arg)
    {
        EnableClickShield();
    }

    private void TransmitStart(EventArgEx arg)
    {
        EnableClickShield();
    }

    private void TransmitFailed(EventArgEx arg)
    {
        DisableClickShield();
    }

    private void TransmitSucces(EventArgEx arg)
    {
        DisableClickShield();
    }
    /// <summary>
    /// A disabled collider marks a trip home already under way, so repeated clicks are ignored.
    /// </summary>
    private void OnSpaceToHome(GameObject go)
    {
        if (!go.collider.enabled)
        {
            return;
        }
        // During an endless march the player must confirm first. CallBackExitEndless is passed as
        // the confirm callback, and no state change happens here.
        if (Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch())
        {
            AgainToVerify.ShowVerifyInfo(StrDicField.GetStr(
                STRDIC_TYPE.MarchForceExit),
                CallBackExitEndless, SettingMgr.PlayFlag.Play_None);
            return;
        }
        // For example, with GoHomeLv 10 a level 8 player gets the level tip and stays in space.
        int levelToHome = (int)GameConfigField.GetValue(GameConfigKeys.GoHomeLv);
        if (levelToHome > Player.PlayerBase.muLevel)
        {
            CommonTip.PushMsg(STRDIC_TYPE.GoHomeLevel, levelToHome);
            return;
        }
        // The collider is disabled before the state change so the same click path can't start a
        // second change.
        go.collider.enabled = false;
        GameState.ChangeState("Home");
    }

    private void CallBackExitEndless(GameObject obj)
    {
        // The verify dialog is closed only when a GameObject is passed in.
        if (obj != null)
        {
            AgainToVerify.CloseVerifyUI();
        }
        Singleton<EndlessMarchMgr>.Instance().SetGoHomeFlag(true);

		//退出远征，强制用户结束战斗，重新进入战火会播放战斗范围圈
		Player.PlayerBase.muFubenBuffID = uint.MaxValue;
		
        // This class subscribes its own OnLeaveStage handler, so firing that event also hides the
        // instance panel.
        EventMgr.FireEvent(EventEnum.OnSailPause);
        EventMgr.FireEvent(EventEnum.OnLeaveStage);
    }

    private void OnWonderfulAward(GameObject go)
    {
    }

    /// <summary>
    /// This is the only path that removes the handlers registered in Start, so it must be called
    /// before the object goes away.
    /// </summary>
    public void UnLoad()
    {
        UnRegisterEvents();
    }

    public void ShowTargetLabel(uint dpID)
    {
        naviInfoPanel.ShowTargetUI(dpID);
    }

    public void HideTargetLabel(uint dpID)
    {
        naviInfoPanel.HideTargetUI(dpID);
    }

    /// <summary>
    /// Only the level number is written here.
    /// </summary>
    private void RefreshPlayerLvAndExp()
    {
        playerLevel.text = string.Empty + Player.PlayerBase.muLevel;
    }
    private void SetPlayerName()
    {
        // The stored name is shown only when the flag equals 1; any other value shows the default
        // name from the string table.
        if (Player.PlayerBase.m_bResetName == 1)
        {
            playerNameLabel.text = Player.PlayerBase.mszName;
        }
        else
        {
            playerNameLabel.text = StrDicField.GetStr(STRDIC_TYPE.PlayerdefaultName);
        }
    }

    private void EnableClickShield()
    {
        clickShield.SetActive(true);
    }

    private void DisableClickShield()
    {
        clickShield.SetActive(false);
    }

    private void RegisterEvents()
    {
        // Each registration has a matching call in UnRegisterEvents. Adding one without the other
        // leaves a handler subscribed after UnLoad.
        EventMgr.RegisterEvent(EventEnum.OnExpChg, OnExpChg);
        EventMgr.RegisterEvent(EventEnum.OnStageReady, OnStageReady);
        EventMgr.RegisterEvent(EventEnum.OnLeaveStage, OnLeaveStage);
        EventMgr.RegisterEvent(EventEnum.OnTransmitStart, TransmitStart);
        EventMgr.RegisterEvent(EventEnum.OnTransmitEnd, TransmitSucces);
        EventMgr.RegisterEvent(EventEnum.OnMsg_RetEnterMapFailed, TransmitFailed);

        EventMgr.RegisterEvent(EventEnum.OnMissionBtn, OnMissionBtn);
        // OnBattleEnd has two handlers: one opens the result dialog and the other may restart the
        // Stronger blink.
        EventMgr.RegisterEvent(EventEnum.OnBattleEnd, RefrshFubenResultDlg);
        EventMgr.RegisterEvent(EventEnum.OnLevelUp, PlayerLevelUp);

        EventMgr.RegisterEvent(EventEnum.OnUpdateRecharge, OnUpdateRecharge);
        EventMgr.RegisterEvent(EventEnum.OnUpdateMissionUICount, OnUpdateMissionUICount);
        EventMgr.RegisterEvent( EventEnum.OnBattleEnd, OnBattleEnd );
        EventMgr.RegisterEvent(EventEnum.OnInvestigateOver, OnInvestigateStarOver);
        EventMgr.RegisterEvent(EventEnum.OnMoneyChange, OnUpdateCurrency);
        EventMgr.RegisterEvent(EventEnum.OnEnterStage, OnEnterStage);
        EventMgr.RegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
        EventMgr.RegisterEvent(EventEnum.ChangeNameSucess, ChangeNameSucess);
        EventMgr.RegisterEvent(EventEnum.OnHelpTips, OnHelpTipsShow);
    }

    private void UnRegisterEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnExpChg, OnExpChg);
        EventMgr.UnRegisterEvent(EventEnum.OnStageReady, OnStageReady);
        EventMgr.UnRegisterEvent(EventEnum.OnLeaveStage, OnLeaveStage);
        EventMgr.UnRegisterEvent(EventEnum.OnTransmitStart, TransmitStart);
        EventMgr.UnRegisterEvent(EventEnum.OnTransmitEnd, TransmitSucces);
        EventMgr.UnRegisterEvent(EventEnum.OnMsg_RetEnterMapFailed, TransmitFailed);

        EventMgr.UnRegisterEvent(EventEnum.OnMissionBtn, OnMissionBtn);
        EventMgr.UnRegisterEvent(EventEnum.OnBattleEnd, RefrshFubenResultDlg);
        EventMgr.UnRegisterEvent(EventEnum.OnLevelUp, PlayerLevelUp);

        EventMgr.UnRegisterEvent(EventEnum.OnUpdateRecharge, OnUpdateRecharge);
        EventMgr.UnRegisterEvent(EventEnum.OnUpdateMissionUICount, OnUpdateMissionUICount);
        EventMgr.UnRegisterEvent(EventEnum.OnBattleEnd, OnBattleEnd);
        EventMgr.UnRegisterEvent(EventEnum.OnInvestigateOver, OnInvestigateStarOver);
        EventMgr.UnRegisterEvent(EventEnum.OnMoneyChange, OnUpdateCurrency);
        EventMgr.UnRegisterEvent(EventEnum.OnEnterStage, OnEnterStage);
        EventMgr.UnRegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
        EventMgr.UnRegisterEvent(EventEnum.ChangeNameSucess, ChangeNameSucess);
        EventMgr.UnRegisterEvent(EventEnum.OnHelpTips, OnHelpTipsShow);
    }

    /// <summary>
    /// No popup appears during a battle; Player.Leveluped is set instead.
    /// </summary>
    public void PlayerLevelUp(EventArgEx arg)
    {
        if (!BattlePlayer.IsBattleing)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.GratulationLvUpUI);
            GuidanceManager.TouchGuidancePlayerLv();
        }
        else
        {
            Player.Leveluped = true;
        }
        // The Stronger button blinks only on levels that have a row in the Stronger table.
        if (Table<StrongerField>.IsHaveField(Player.PlayerBase.muLevel))
        {
            StrongerTween.enabled = true;
        }
        // Once the level reaches SearchStarLevel, the research count refreshes immediately instead
        // of waiting for the 60-second timer.
        if (Player.PlayerBase.muLevel >= SearchStarLevel)
        {
            CheckSearchStar();
        }
        ItemOperate.CheckIsCanUseEquip(false);
        ItemOperate.CheckIsCanUseItem(false);
    }

    public void RefrshFubenResultDlg(EventArgEx arg)
    {
        // Acts only while the player is inside an instance that has ended; otherwise nothing
        // happens.
        if (FubenMgr.IsPlayerInFuben() && FubenMgr.IsFubenEnd())
        {
            FubenType type = FubenMgr.GetFubenTypeByMapID(Player.MapID);
            // Trial and seal instances open the endless end UI with argument 1. Every other type
            // opens the standard stage end UI.
            if (type == FubenType.FB_TRIAL || type == FubenType.FB_SEAL)
            {
                UIMgr.GetInstence().ShowUI(PathConfig.EndlessEndUI, 1);
            }
            else
            {
                UIMgr.GetInstence().ShowUI(PathConfig.StageEndUI);
            }
            return;
        }
    }


    private void OnSetting(GameObject go)
    {
    }

    private void OnClickPackageBtn(GameObject go)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.PackageUIDir);
    }

    private void OnClickDisposenBtn(GameObject go)
    {
        if (Player.PlayerBase.muLevel < GameConfigField.GetValue(GameConfigKeys.BattleDisposeOpenLv))
        {
            CommonTip.PushMsg(string.Format(StrDicField.GetStr(STRDIC_TYPE.LevelOpenFunction), GameConfigField.GetValue(GameConfigKeys.BattleDisposeOpenLv)));
            return;
        }
        HomeUIDispose dispose = new HomeUIDispose();
        BattleDelegate.BattleStart(dispose);
    }

    private void OnClickCommanderBtn(GameObject go)
    {
        if (!HomeData.CheckFunOPen(BuildType.Commond))
        {
            return;                                                                         
        }
        UIMgr.GetInstence().ShowUI(PathConfig.CommanderRecruitUI, 1);
        BlinkTipCollect.ToggleCommander = false;
    }

    private void OnClickArenaBtn(GameObject go)
    {
        if (!HomeData.CheckFunOPen(BuildType.Build_Talent))  //示意天赋建筑开没开
        {
            return;
        }
        UIMgr.GetInstence().ShowUI(PathConfig.TalentUIPath);
    }
    void OnClickMissionBtn(GameObject obj)
    {
        MissionUI.OpenUI(true);
    }
    public void OnMissionBtn(EventArgEx arg)
    {
        // The event's first argument is a bool: true starts the mission button fade and false
        // stops it.
        UpDateMissionBtnUI(arg.Get<bool>(0));
    }//主界面上的任务按钮

    void OnClickMoneyShopBtn(GameObject go)
    {
        Singleton<TimeShopMgr>.Ins.TryShopMoneyShopUI();
    }
    void OnClickAllianceBtn(GameObject obj)
    {
        BuildingArchive build = HomeData.GetBuildByType(BuildType.BUILD_ALLIANCE);
        if (build != null)
        {
            AllianceMsg.UpdateAllianceMse(0);
            AllianceMsg.BuildTrends = false;
        }
        else
        {
            string tip = string.Empty;
            BulidField tabBuild = HomeTabLogic.GetBuildTabByType(BuildType.BUILD_ALLIANCE);
            if (Player.PlayerBase.muLevel < tabBuild.mPlayerLevel)
            {
                tip = Table<StrDicField>.GetField((int)STRDIC_TYPE.OpenBuildingAlliance).mStrContent;
                tip = string.Format(tip, tabBuild.mPlayerLevel);
            }
            else
            {
                tip = Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAllianceBuild).mStrContent;
            }
            CommonTip.PushMsg(tip);
        }
    }


    private void UpDateMissionBtnUI(bool bUpdate)
    {
        // Stopping the tween can leave the panel mid-fade, so its alpha is forced back to 1.
        mMissionTween.enabled = bUpdate;
        if (!bUpdate)
        {
            UIPanel objPanel = mObjMission.GetComponent<UIPanel>();
            if (objPanel != null)
            {
                mObjMission.GetComponent<UIPanel>().alpha = 1.0f;
            }
        }
    }

    void UpDateMissionBtnCollider()//是否拥有情报中心控制
    {
        bool bEnable = false;
        float color;

        // Without an info center the button can't be clicked. Its sprite's red channel is zeroed
        // while green, blue and alpha are kept, so white (1,1,1,1) becomes (0,1,1,1).
        if (HomeData.GetBuildByType(BuildType.InfoCenter) == null)
        {
            bEnable = false;
            color = 0.0f;
        }
        else
        {
            bEnable = true;
            color = 1.0f;
        }

        BoxCollider objBox = mObjMission.GetComponent<BoxCollider>();
        objBox.enabled = bEnable;
        mMissionSprite.color = new Color(color, mMissionSprite.color.g, mMissionSprite.color.b, mMissionSprite.color.a);
    }
    private void OnClickRole(GameObject obj)
    {
        // Players below level 2 get no response.
        if (Player.PlayerBase.muLevel < 2) { return; }
        UIMgr.GetInstence().ShowUI(PathConfig.InviteNumPath);
    }
    private void OnClickRecharge(GameObject obj)
    {
        Singleton<TopUpMgr>.Ins.RequestOpenState();
    }
    void OnUpdateRecharge(EventArgEx arg)
    {
        int vipLevel = Player.GetVIPLevel();
        // A VIP level at or above the list's count throws ArgumentOutOfRangeException.
        mVIPSprite.spriteName = mVipSpriteName[vipLevel];
        int rechargeID = Player.PlayerBase.GetPlayerParam(GameMD.MD_RECHARGE_TABID.mIndex, GameMD.MD_RECHARGE_TABID.mStart, GameMD.MD_RECHARGE_TABID.mLen);
        int nRechargeToken = Player.GetRechargeTokenCount();

        CheckSign();
        // Any recharge tokens switch the recharge button's images: the normal state uses
        // RechargeBtnNormal and the hover, pressed and disabled states use RechargeBtnPressed.
        if (nRechargeToken > 0)
        {
            UIImageButton imagebutton = mRechargeBtn.GetComponent<UIImageButton>();
            imagebutton.normalSprite = RechargeBtnNormal;
            imagebutton.hoverSprite = RechargeBtnPressed;
            imagebutton.pressedSprite = RechargeBtnPressed;
            imagebutton.disabledSprite = RechargeBtnPressed;
            imagebutton.UpdateImage();
        }
        if (rechargeID == 0)
        {
            return;
        }
        int totalCont = 0;
        RechargeField recharge = Table<RechargeField>.GetField(rechargeID);
        if (recharge.mNextID == -1)
        {
            return;
        }
        foreach (RechargeField rechargeIn in Table<RechargeField>.GetElemAt())
        {
            totalCont += rechargeIn.mnCount;
            if (rechargeIn.mIndex == recharge.mNextID)
            {
                break;
            }
        }
    }

    void OnUpdateMissionUICount(EventArgEx arg)
    {
        List<ushort> mianlineList = MissionData.GetMissionList(MISSION_TYPE.MISSION_MAINLINE, 1);
        List<ushort> dayLeftList = MissionData.GetMissionList(MISSION_TYPE.MISSION_LOOP_DAY, 1);
        List<ushort> monthLeftList = MissionData.GetMissionList(MISSION_TYPE.MISSION_LOOP_MONTH, 1);
        List<ushort> weekLeftList = MissionData.GetMissionList(MISSION_TYPE.MISSION_LOOP_WEEK, 1);
        // Sums the main-line, daily, monthly and weekly loop mission lists, each queried with
        // argument 1.
        int nCountLeft = mianlineList.Count + dayLeftList.Count + monthLeftList.Count + weekLeftList.Count;
        bool activeLa = true;
        // The count is capped at 20 for display, so 25 missions show "20". Zero hides the badge
        // and clears the tri button's shine flag.
        if (nCountLeft > 20)
        {
            nCountLeft = 20;
        }
        else if (nCountLeft <= 0)
        {
            activeLa = false;
        }

        mMissionLitSp.gameObject.SetActive(activeLa);
        mMissionLitLa.gameObject.SetActive(activeLa);
        mMissionLitLa.text = nCountLeft.ToString();
        mTriBtn.ToggleFlag = activeLa;
        mTriBtn.TryShine();
    }

    void OnUpdateCurrency(EventArgEx arg)
    {
        // Writes the same text as OnCurrencyChange, but runs on OnMoneyChange.
        mTokenLabel.text = Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN).ToString();
    }

    private void OnClickStrongerBtn(GameObject go)
    {
        // Stops the blink and resets alpha so the button isn't left faded. After opening the UI it
        // also dismisses the help tip.
        StrongerTween.enabled = false;
        StrongerBtn.GetComponent<UIPanel>().alpha = 1.0f;
        UIMgr.GetInstence().ShowUI(PathConfig.StrongerUIPath);
        OnHelpTipClick();
    }

    private void OnBattleEnd(EventArgEx arg)
    {
        // A lost battle restarts the Stronger blink when the current level has a Stronger row; a
        // win changes nothing.
        if (!BattleManager.BattleWin && Table<StrongerField>.IsHaveField(Player.PlayerBase.muLevel))
        {
            StrongerTween.enabled = true;
        }
    }

    void OnClickVipSprite(GameObject go)
    {
        Singleton<TopUpMgr>.Ins.RequestOpenState(true);
    }

    private void CheckSign()
    {
        MDInfo mdinfo = GameMD.MD_SIGNIN_DATE;
        int curDayCount = GameTool.GetDayCount(Player.GetCurServerTime());
        int lastSignDay = Player.PlayerBase.GetPlayerParam(mdinfo.mIndex, mdinfo.mStart, mdinfo.mLen);
        int rewardvip = Player.PlayerBase.GetPlayerParam(GameMD.MD_VIP_REWARD);
        if (lastSignDay >= curDayCount && rewardvip == 0)
        {
            return;
        }
    }

    private void OnClickInvestigateBtn(GameObject go)
    {
        // Uses the same gate as CheckSearchStar: a level 15 player with the default of 20 gets the
        // tip.
        if (Player.PlayerBase.muLevel < SearchStarLevel)
        {
            CommonTip.PushMsg(STRDIC_TYPE.LevelLowNotOpen,SearchStarLevel);
            return;
        }
        UIMgr.GetInstence().ShowUI(PathConfig.StarInvestigateListUI);
    }

    void OnClickTokenBtn(GameObject obj)
    {
        Singleton<TimeShopMgr>.Ins.TryShopMoneyShopUI();
    }

    //星球探查
    private void CheckSearchStar()
    {
        // Below SearchStarLevel the label keeps its previous text.
        if (Player.PlayerBase.muLevel < SearchStarLevel)
        {
            return;
        }
        // InitSearchStar runs before the per-star queries below.
        PlayerInterface.InitSearchStar();
        int prefabesTotal = Table<StarReSearchField>.GetCount();
        int starToltal = 0;
        foreach (StarReSearchField item in Table<StarReSearchField>.GetElemAt())
        {
            // A star counts when it is still closed or already has research. With 10 rows, 3
            // closed and 2 researched, the label reads "5/10".
            if (!PlayerInterface.IsStarOpen((uint)item.mStarID) ||
                PlayerInterface.GetStarResearchCount((uint)item.mStarID) > 0)
            {
                starToltal++;
            }
        }
        SearchStarCount.text = string.Empty + starToltal + "/" + prefabesTotal;
    }

    private void OnInvestigateStarOver(EventArgEx arg)
    {
        CheckSearchStar();
    }

    void OnCurrencyChange(EventArgEx arg)
    {
        mTokenLabel.text = Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN).ToString();
    }

    void ChangeNameSucess(EventArgEx arg)
    {
        SetPlayerName();
    }

    void OnClickShipUI(GameObject obj)
    {
        BuildingArchive build = HomeData.GetBuildByType(BuildType.ShipFactory);
        if (build == null)
        {
            BulidField tableData = HomeTabLogic.GetBuildTabByType(BuildType.ShipFactory);
            string tip = string.Empty;
            if (Player.PlayerBase.muLevel < tableData.mPlayerLevel)
            {
                tip = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuildOpenByPlayerLv).mStrContent;
                tip = string.Format(tip, tableData.mName, tableData.mPlayerLevel);
            }
            else
            {
                tip = Table<StrDicField>.GetField((int)STRDIC_TYPE.NotBuild).mStrContent;
                tip = string.Format(tip, tableData.mName);
            }
            CommonTip.PushMsg(tip);
        }
        else
        {
            byte state = (byte)0;
            if (HomeData.IsBuildFunBusy(build, (uint)0) || HomeData.IsBuildSelfBusy(build, (uint)0))
            {
                state = (byte)1;
            }
            HomeUIBase.BuildGUID = build.m_uBuildGUID;
            UIMgr.GetInstence().ShowUI(PathConfig.ShipFactoryUI, state);
        }
    }
    public void OnIn()
    {
        // Plays each effect in. Start calls SetOutState first.
        foreach (UIEffectIO m in UIEffectIOs)
        {
            m.Begin(false);
        }
    }

    public void SetOutState()
    {
        // Closes every menu effect and sets every IO effect to its out state.
        foreach (UIEffectMenu m in UIEffectMenus)
        {
            m.SetCloseState();
        }
        foreach (UIEffectIO m in UIEffectIOs)
        {
            m.Set(false);
        }
    }



    private void OnHelpTipClick()
    {
        // Also clears the shared flag, so Start won't show the tip again.
        helpobj.SetActive(false);
        Player.IsShowHelpTips = false;
    }
    private void OnHelpTipsShow(EventArgEx arg)
    {
        // The tip shows only after the configured guidance step and below the configured max
        // level. With a max of 15, a level 15 player gets nothing.
        if (Player.PlayerBase.mGuidanceID < GameConfigField.GetValue(GameConfigKeys.ShowTipNeedGuidanceID))
        {
            return;
        }
        if (Player.PlayerBase.muLevel >= GameConfigField.GetValue(GameConfigKeys.ShowHelpMaxLevel))
        {
            return;
        }
        helpobj.SetActive(true);
        Player.IsShowHelpTips = true;
    }
    /// <summary>
    /// A click on the tri button only dismisses the help tip.
    /// </summary>
    private void OnClickTriBtn(GameObject go)
    {
        OnHelpTipClick();
    }
}
