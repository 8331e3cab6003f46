/*
 * Drives the in-stage HUD for four modes: ordinary fuben, endless march, pvp defend and alliance
 * fuben, asking each mode's manager for counts, names and the next deploy. Events registered in
 * Awake call RefreshUI, which chooses the next deploy and, through mbArrived, mbReadyGoFlag and
 * mbStartGo, shows an attack or open-box button or lets Update sail toward the deploy via
 * OnClkForward. OnSailEnd marks arrival, and with auto-exec on, AutoExec attacks at once; battle
 * start and curtain events pause that loop through battleGoEventDone. Camera data lives in static
 * fields, saved on entering any mode and restored on leaving. Exiting goes through CallBackExit,
 * which resets state and fires the leave events.
 */
using UnityEngine;
using System.Collections.Generic;

public class FubenMainUI : MonoBehaviour
{
    public GameObject objBtnExit;
    public GameObject objBtnAttack;
	public GameObject objBtnOpenBox;	
	public UILabel labelLeftBattleTime;
	public TimeLabel labelPvpLeftTime;
	/// <summary>
	/// Shown only while in pvp defend; OnEnable sets each entry's active state from that check.
	/// </summary>
	public GameObject[] pvpDefendShowobjs;
	//是否从新手引导副本进入的
	public GameObject[] guideFubenCloseObj;
	/// <summary>
	/// Shown only outside every fuben mode; null entries are skipped by both OnStageReady and
	/// TryHideUIForFuben.
	/// </summary>
	public GameObject[] openFubenCloseObj;
	/// <summary>
	/// Panels under SpaceFlightUI that are left out of the fade-in that OnStageReady and
	/// TryHideUIForFuben apply to all other panels.
	/// </summary>
	public List<UIPanel> specialHandleObj;
	
	/// <summary>
	/// OnEnable deactivates every entry of this and the two arrays below.
	/// </summary>
	public GameObject[] objMonsterBossIocn;
	public GameObject[] objMonsterNormalIcon;
	public GameObject[] objMonsterKillFlagIcon;
	
	public GameObject objBtnBuyTime;
	
	public UILabel labelName;
	public UISlider sliderAllianceFubenBossHp;
	public UILabel labelAllianceFubenBossHp;
	public UILabel labelAllianceMonsterName;
	public GameObject objAllianceFubenHp;
	
	public UISprite uiFubenBuffIcon;
	public UILabel uiFubenBuffLabel;
	public UILabel uiFubenNoBuff;
	
	public UILabel labelMonsterNumDes;
	public UILabel labelMonsterNum;
	
	public GameObject objAutoExec;
	public GameObject objCannelAutoExec;
	
	/// <summary>
	/// Deploy ID used as the key into MapDeployField and SpaceFlight; -1 means none. RefreshUI sets
	/// it from the active mode's manager, and CallBackExit resets it to -1.
	/// </summary>
	private int miNextMosnterDeploy = -1;
	/// <summary>
	/// Set by OnSailEnd; cleared when a monster is deleted, the next deploy changes, or the stage
	/// is exited. It decides whether a refresh shows an action button or prepares to sail.
	/// </summary>
	private bool mbArrived=false;
	/// <summary>
	/// Polled by Update; while true, and no battle is showing, Update calls OnClkForward to sail
	/// toward miNextMosnterDeploy.
	/// </summary>
	private bool mbStartGo=false;
	/// <summary>
	/// Set by OnEnable, OnDelBox and OnBattleEnd. OnClkForward clears it, so later refreshes do not
	/// re-arm mbStartGo until a box or battle finishes.
	/// </summary>
	private bool mbReadyGoFlag=false; //true可以自动进行下一个怪物
	/// <summary>
	/// False from OnBattlePlayerShow until OnBattleEndCurtainEnd, holding Update back from sailing;
	/// OnStageReady sets it true again.
	/// </summary>
	bool battleGoEventDone = true;
	
	/// <summary>
	/// Static so the navigation camera saved on entry survives this component being destroyed and
	/// re-created inside a stage.
	/// </summary>
	static Vector3 mPrevCameraRot=Vector3.zero;
	/// <summary>
	/// Guards the camera swap so the navigation data is captured only once on entry and restored
	/// only once on leaving.
	/// </summary>
	static bool mIsSaveMainCamera = false;
	public static bool IsSaveMainCamera{
		get { return FubenMainUI.mIsSaveMainCamera; }
		set { FubenMainUI.mIsSaveMainCamera = value; }
	}

    /// <summary>
    /// Seconds used as alphaTime for the fade-in of SpaceFlightUI panels after leaving a stage.
    /// </summary>
    public float spaceFlightUIFadeInTime = 0.3f;
    /// <summary>
    /// The attack and open-box buttons share OnClkAttack, and the auto and cancel buttons share the
    /// OnClkAutoExec toggle. Each event registered here is removed again in OnDestroy.
    /// </summary>
    void Awake()
    {
        UIEventListener.Get(objBtnAttack).onClick += OnClkAttack;
		UIEventListener.Get(objBtnOpenBox).onClick += OnClkAttack;
        UIEventListener.Get(objBtnExit).onClick += OnClkExit;
		UIEventListener.Get(objBtnBuyTime).onClick += OnClkBuyTime;		
		UIEventListener.Get(objAutoExec).onClick += OnClkAutoExec;		
		UIEventListener.Get(objCannelAutoExec).onClick += OnClkAutoExec;		

		EventMgr.RegisterEvent(EventEnum.OnDelFubenMonster, OnDelFubenMonster);	
		EventMgr.RegisterEvent(EventEnum.OnCreateFubenMonster, OnCreateFubenMonster);
		EventMgr.RegisterEvent(EventEnum.OnSailEnd, OnSailEnd);
		EventMgr.RegisterEvent(EventEnum.OnStageReady, OnStageReady);
		EventMgr.RegisterEvent(EventEnum.OnFubenMonsterClk, OnClkMonster);
		EventMgr.RegisterEvent(EventEnum.OnBattleEnd, OnBattleEnd);
		EventMgr.RegisterEvent(EventEnum.OnEndlessMarchBox_Del, OnDelBox);
		EventMgr.RegisterEvent(EventEnum.OnEndlessMarchBox_NextDeployChg, OnEndlessNextDeployChg);
		
		EventMgr.RegisterEvent(EventEnum.OnPvpDefendTimeChg,OnPvpDefendTimeChg);
		EventMgr.RegisterEvent(EventEnum.OnFubenAutoExecStateChg, RefreshAutoExecBtnState);
		EventMgr.RegisterEvent(EventEnum.OnLevelUp, RefreshAutoExecBtnState);
		EventMgr.RegisterEvent(EventEnum.TryHideUIForFuben, TryHideUIForFuben);
		EventMgr.RegisterEvent(EventEnum.OnBattlePlayerShow, OnBattlePlayerShow);
		EventMgr.RegisterEvent(EventEnum.OnBattleEndCurtainEnd, OnBattleEndCurtainEnd);
		EventMgr.RegisterEvent(EventEnum.LeadLogic_ExitFuben, OnLeadForExit);



        // Runs the stage-ready logic at once, so camera and visibility match the current mode
        // without waiting for the first event.
        OnStageReady(null);
    }

	void OnDestroy()
	{
		// The camera flag stays true while still inside a stage, so a re-created UI's OnStageReady
		// does not overwrite the saved navigation camera with the stage camera.
		if(!FubenMgr.IsPlayerInFuben()){
			mIsSaveMainCamera = false;
		}
		EventMgr.UnRegisterEvent(EventEnum.OnDelFubenMonster, OnDelFubenMonster);	
		EventMgr.UnRegisterEvent(EventEnum.OnCreateFubenMonster, OnCreateFubenMonster);
		EventMgr.UnRegisterEvent(EventEnum.OnSailEnd, OnSailEnd);
		EventMgr.UnRegisterEvent(EventEnum.OnStageReady, OnStageReady);
		EventMgr.UnRegisterEvent(EventEnum.OnFubenMonsterClk, OnClkMonster);
		EventMgr.UnRegisterEvent(EventEnum.OnBattleEnd, OnBattleEnd);
		EventMgr.UnRegisterEvent(EventEnum.OnEndlessMarchBox_Del, OnDelBox);
		EventMgr.UnRegisterEvent(EventEnum.OnEndlessMarchBox_NextDeployChg, OnEndlessNextDeployChg);
		EventMgr.UnRegisterEvent(EventEnum.OnPvpDefendTimeChg,OnPvpDefendTimeChg);
		EventMgr.UnRegisterEvent(EventEnum.OnFubenAutoExecStateChg, RefreshAutoExecBtnState);
		EventMgr.UnRegisterEvent(EventEnum.OnLevelUp, RefreshAutoExecBtnState);
		EventMgr.UnRegisterEvent(EventEnum.TryHideUIForFuben, TryHideUIForFuben);
		EventMgr.UnRegisterEvent(EventEnum.OnBattlePlayerShow, OnBattlePlayerShow);
		EventMgr.UnRegisterEvent(EventEnum.OnBattleEndCurtainEnd, OnBattleEndCurtainEnd);
		EventMgr.UnRegisterEvent(EventEnum.LeadLogic_ExitFuben, OnLeadForExit);
		// Turns auto mode off, so it does not outlive this UI.
		FubenMgr.SetAutoExec(false);
	}
	
	void OnEnable(){
		for(int i=0;i<objMonsterKillFlagIcon.Length;i++){
			objMonsterKillFlagIcon[i].SetActive(false);	
		}
		
		for(int i=0;i<objMonsterNormalIcon.Length;i++){
			objMonsterNormalIcon[i].SetActive(false);	
		}		
		
		for(int i=0;i<objMonsterBossIocn.Length;i++){
			objMonsterBossIocn[i].SetActive(false);	
		}		
		
		// Arms automatic sailing. If a sail had started before (AutoFlag is set in OnClkForward
		// and cleared on arrival), mbStartGo resumes it straight away in Update.
		mbReadyGoFlag = true;
		if(FubenMgr.AutoFlag){
			mbStartGo = true;
		}
		
		bool bPvpDefend=Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();		
		for(int i=0;i<pvpDefendShowobjs.Length;i++){
			pvpDefendShowobjs[i].SetActive(bPvpDefend);
		}
		
		bool bInAlliance = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();		
		if(bInAlliance){
			PlayerAllianceFubenArchive data = Singleton<AllianceFubenMgr>.Instance().GetPlayerData();
			// The boss HP bar only appears while player data exists and the monster still has HP
			// left.
			if(data!=null && data.muMonsterHp > 0){
				objAllianceFubenHp.SetActive(true);
			}else{
				objAllianceFubenHp.SetActive(false);
			}
		}else{
			objAllianceFubenHp.SetActive(false);
		}
		
		// RefreshUI runs before CheckExitPvpDefend, so the defend timer and buttons are set up
		// before a closed defend stage switches to its end screen.
		RefreshUI();
		
		FlushFubenBuff();
		
		
		CheckExitPvpDefend();
		
		RefreshAutoExecBtnState();
	}

	void OnClkAutoExec(GameObject obj)
	{
		// The VIP level is checked before the player level, and only the first unmet requirement
		// is reported. Example: with a VIP requirement of 3 and a player at VIP 2, the tip shows 3
		// and the state does not change.
		uint uiOpenVipLv = GameConfigField.GetValue(GameConfigKeys.FubenAutoExecNeedVipLv);
		uint uiOpenPlayerLv = GameConfigField.GetValue(GameConfigKeys.FubenAutoExecNeedPlayerLv);
		if(uiOpenVipLv > Player.GetVIPLevel())
		{
			CommonTip.PushMsg(STRDIC_TYPE.FubenAutoExecNeedVipLv, new object[]{uiOpenVipLv});
			return;
		}
		if(uiOpenPlayerLv > Player.PlayerBase.muLevel)
		{
			CommonTip.PushMsg(STRDIC_TYPE.FubenAutoExecNeedPlayerLv, new object[]{uiOpenPlayerLv});
			return;
		}
		// Toggles the mode, then lets AutoExec attack at once if the ship has already arrived.
		FubenMgr.SetAutoExec(!FubenMgr.IsAutoExec());
		AutoExec();
	}
	
	void RefreshAutoExecBtnState(EventArgEx arg)
	{
		RefreshAutoExecBtnState();
	}

	/// <summary>
	/// Hides both buttons in alliance fuben or below the level requirement; otherwise shows exactly
	/// one of the two, matching the current mode. The VIP requirement is checked only on click, in
	/// OnClkAutoExec.
	/// </summary>
	void RefreshAutoExecBtnState()
	{
		if (Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben())
		{
			objAutoExec.SetActive(false);
			objCannelAutoExec.SetActive(false);
			return;
		}
		uint openPlayerLv = GameConfigField.GetValue(GameConfigKeys.FubenAutoExecNeedPlayerLv);
		if(openPlayerLv > Player.PlayerBase.muLevel)
		{
			objAutoExec.SetActive(false);
			objCannelAutoExec.SetActive(false);
			return;
		}
		objAutoExec.SetActive(!FubenMgr.IsAutoExec());
		objCannelAutoExec.SetActive(FubenMgr.IsAutoExec());
	}

	/// <summary>
	/// Does nothing unless auto mode is on and the ship has arrived; called after a toggle and
	/// after every sail end.
	/// </summary>
	void AutoExec()
	{
		if(!FubenMgr.IsAutoExec())
			return;
		
		if (mbArrived)
		{
			OnClkAttack(null);
		}
	}
	/// <summary>
	/// 检查是否需要退出防守本
	/// </summary>
	void CheckExitPvpDefend()
	{
		if(Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend()
			&& Singleton<PvpFubenMgr>.Instance().GetCurPvpDefendCloseTime()==0	)
		{
			
			UIMgr.GetInstence().ShowUI(PathConfig.TimeStageEndUI);
			UIMgr.GetInstence().HideUI(PathConfig.EndlessRewardUI);
			UIMgr.GetInstence().HideUI(PathConfig.BattleDispose);
			UIMgr.GetInstence().HideUI(PathConfig.PvpTeamInfoUI);
			UIMgr.GetInstence().HideUI(PathConfig.TimeStageBuyTimeUI);
			
		}
	}
	
	void OnDelBox(EventArgEx arg)
	{
		bool bInFuben = FubenMgr.IsPlayerInFuben();
		bool bInMarch = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();		
		bool bPvpDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();
		bool bInAlliance = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();		
		if(bInFuben||bInMarch || bPvpDefend || bInAlliance)
		{
			// Re-arms auto sailing so the refresh can head for the next deploy once the box is
			// gone.
			mbReadyGoFlag = true;
			RefreshUI();	
		}
		RefreshLeftbattleTime();
				
		if (bPvpDefend && Singleton<PvpFubenMgr>.Instance().IsFubenEnd())
		{
			// The end screen is opened here with a true argument, unlike the argument-free call in
			// CheckExitPvpDefend.
			UIMgr.GetInstence().ShowUI(PathConfig.TimeStageEndUI, new object[1] { true });
		}
	}	
	void OnBattleEnd(EventArgEx arg)
	{
		bool bInFuben = FubenMgr.IsPlayerInFuben();
		bool bInMarch = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();		
		bool bPvpDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();
		bool bInAlliance = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();		
		if(bInFuben||bInMarch || bPvpDefend || bInAlliance)
		{
			// As in OnDelBox, a finished battle re-arms auto sailing before the refresh.
			mbReadyGoFlag = true;
			RefreshUI();			
		}
		
		RefreshLeftbattleTime();		
		
		if(bInFuben && FubenMgr.GetFubenTypeByMapID(Player.MapID)==FubenType.FB_SEAL){
			// For seal stages, CheckDieFlag gets CallBackExit as its exit callback; its return
			// value is ignored here.
			FubenMgr.CheckDieFlag(CallBackExit);
		}
		
		if (bPvpDefend && Singleton<PvpFubenMgr>.Instance().IsFubenEnd())
		{
			UIMgr.GetInstence().ShowUI(PathConfig.TimeStageEndUI, new object[1] { true });
		}
		
		if(bInAlliance){
			// Win flag 1 opens the kill screen; any other value opens the stage reward screen.
			if(Singleton<AllianceFubenMgr>.Instance().GetBattleAward().mbyWin == 1)
			{
				UIMgr.GetInstence().ShowUI(PathConfig.AllianceKillUI);
			}else{
				UIMgr.GetInstence().ShowUI(PathConfig.AillianceStageRewardUI);
			}
		}
	}
	void OnPvpDefendTimeChg(EventArgEx arg){
		RefreshLeftbattleTime();
	}
	/// <summary>
	/// Example: a left time of 45 shows "45s"; outside pvp defend the label is emptied.
	/// </summary>
	private void RefreshLeftbattleTime()
	{
		bool bInDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();
		if(bInDefend){
			labelLeftBattleTime.text=string.Empty + Singleton<PvpFubenMgr>.Instance().GetLeftTime() + "s";
		}else{
			labelLeftBattleTime.text=string.Empty;
		}
	}
	void OnDelFubenMonster(EventArgEx arg)
	{
		bool bInFuben = FubenMgr.IsPlayerInFuben();
		bool bInMarch = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();		
		bool bPvpDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();
		bool bInAlliance = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();		
		if(bInFuben||bInMarch || bPvpDefend || bInAlliance)
		{
			// Clearing arrival makes the next refresh hide the action buttons and, if
			// mbReadyGoFlag is set, start sailing again.
			mbArrived = false;
			RefreshUI();
		}
	}
	void OnEndlessNextDeployChg(EventArgEx arg)
	{
		bool bInMarch = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();
		bool bPvpDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();
		bool bInAlliance = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();		
		// The HP bar follows the same rule as in OnEnable and is re-checked because a new deploy
		// may bring a fresh monster.
		if(bInAlliance ){			
			PlayerAllianceFubenArchive data = Singleton<AllianceFubenMgr>.Instance().GetPlayerData();
			if(data!=null && data.muMonsterHp > 0){
				objAllianceFubenHp.SetActive(true);
			}else{
				objAllianceFubenHp.SetActive(false);
			}
		}else{
			objAllianceFubenHp.SetActive(false);
		}
		// Unlike the other handlers, ordinary fuben is not part of this check, so a deploy change
		// there does not reset arrival.
		if(bInMarch || bPvpDefend || bInAlliance)
		{
			mbArrived = false;
			RefreshUI();
		}
	}
	void OnCreateFubenMonster(EventArgEx arg)
	{
		bool bInFuben = FubenMgr.IsPlayerInFuben();
		bool bInMarch = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();		
		bool bPvpDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();
		bool bInAlliance = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();		
		if(bInFuben||bInMarch || bPvpDefend || bInAlliance)
		{
			RefreshUI();
		}
		
		int mapID = Player.MapID;
		// The stage tip is shown only on first entry to the map, before any monster has died,
		// using the map's FubenConfigField tip text.
		if (FubenMgr.IsPlayerInFuben() && FubenMgr.IsFirstEnterMap(mapID) && FubenMgr.GetDieMonsterCount() == 0)
		{
			FubenConfigField field = Table<FubenConfigField>.GetField(mapID);
			UIMgr.GetInstence().ShowUI(PathConfig.FubenTipUI, new object[2] { 1, field.mstrTip });
		}
	}
	void OnSailEnd(EventArgEx arg)
	{
		bool bInFuben = FubenMgr.IsPlayerInFuben();
		bool bInMarch = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();		
		bool bPvpDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();
		bool bInAlliance = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();		
		if(bInFuben||bInMarch || bPvpDefend || bInAlliance)
		{
			// Arrival must be set before RefreshUI so the attack or open-box button appears and
			// both auto-go flags are cleared.
			mbArrived = true;
			RefreshUI();
			
			AutoExec();			
		}
	}
	
	private void SetHpProgress(float fValue)
	{
		// Rounds up to whole percent. Example: 0.423 gives CeilToInt(42.3) = 43, so the slider is
		// 0.43 and the label shows "43%".
		int iValue= Mathf.CeilToInt(fValue*100);
		if(sliderAllianceFubenBossHp!=null){
			sliderAllianceFubenBossHp.sliderValue = iValue*1.0f/100;
		}
		if(labelAllianceFubenBossHp!=null){
			labelAllianceFubenBossHp.text = iValue.ToString() + "%";
		
		}
	}
	private void RefreshUI()
	{
		// Any exception is logged and swallowed, so steps after the failing one are skipped for
		// this refresh.
		try {
			if (Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend())
			{
				labelPvpLeftTime.gameObject.SetActive(true);
				int iDefendCloseTime = Singleton<PvpFubenMgr>.Instance().GetCurPvpDefendCloseTime();
				// The end callback is set before SetTimer, so CheckExitPvpDefend runs when the
				// countdown ends.
				labelPvpLeftTime.onTimeEnd = CheckExitPvpDefend;
				labelPvpLeftTime.SetTimer(iDefendCloseTime);
				
				objBtnBuyTime.SetActive(true);
			}
			else
			{
				objBtnBuyTime.SetActive(false);
				labelPvpLeftTime.gameObject.SetActive(false);
			}
			RefreshLeftbattleTime();
			
			// On map 3500 the monster counter and exit button are hidden.
			if(Player.PlayerBase.miMapID == 3500){
				SetMonsterCount(0,0);
				objBtnExit.SetActive(false);
			}else{
				objBtnExit.SetActive(true);
			}
			
			// iAllCount holds the dead count, so the total passed below is live plus dead.
			int iCurCount = GetLiveMonsterCount();
			int iAllCount = GetDieMonsterCount();
			
			labelName.text = GetTitleName();
			miNextMosnterDeploy = GetAttackNextMonster();
			// With no next deploy, the counter and both buttons are hidden and the method returns
			// before the arrival logic, leaving mbStartGo unchanged.
			if(miNextMosnterDeploy <= 0) {
				SetMonsterCount(0,0);
				objBtnAttack.SetActive(false);
				objBtnOpenBox.SetActive(false);
				return;
			}
			SetMonsterCount(iCurCount,iCurCount+iAllCount); // total
			
			if(Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben()){
				PlayerAllianceFubenArchive data = Singleton<AllianceFubenMgr>.Instance().GetPlayerData();
				if(data != null){
					int maxHp = (int)Singleton<AllianceFubenMgr>.Instance().GetMonsterMaxHpByMonsterPoolIdx(data.muMonsterPoolID);
					// Clamping to 1 avoids dividing by zero. Example: 500 HP left of 2000 gives
					// 0.25, shown as 25%.
					if(maxHp <= 0){
						maxHp = 1;
					}
					float fValue = (data.muMonsterHp * 1.0f)/maxHp;
					SetHpProgress(fValue);
					
					if(miNextMosnterDeploy > 0){
						MapDeployField field = Table<MapDeployField>.GetField(miNextMosnterDeploy);
						labelAllianceMonsterName.text = string.Empty+ field.DeployName;
					}
				}
			}
		
			// On arrival the button matching the deploy is shown (AwardBox opens a chest, anything
			// else attacks) and both auto-go flags are cleared so Update does not sail away again.
			if(mbArrived)
			{				
				MapDeployField field=Table<MapDeployField>.GetField(miNextMosnterDeploy);
				
				if(field.DeployType == (int)DEPLOY_TYPE.AwardBox)
				{
					objBtnOpenBox.SetActive(true);
				}else{
					objBtnAttack.SetActive(true);
				}
				mbStartGo = false;	
				FubenMgr.AutoFlag = false;
			}
			else
			{
				objBtnAttack.SetActive(false);
				objBtnOpenBox.SetActive(false);
				
				// Sailing is only re-armed when mbReadyGoFlag is set, so a refresh right after
				// OnClkForward just hides the buttons.
				if(mbReadyGoFlag)
				{
					mbStartGo = true;
				}
			}
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex);
		}
	}
	private void FlushFubenBuff()
	{
		uint iBuffID = Player.PlayerBase.muFubenBuffID;
		
		// Both 0 and uint.MaxValue mean no buff; CallBackExit writes uint.MaxValue when leaving.
		if (iBuffID == uint.MaxValue || iBuffID ==0)
		{
			uiFubenBuffIcon.gameObject.SetActive(false);
			uiFubenBuffLabel.gameObject.SetActive(false);
			uiFubenNoBuff.gameObject.SetActive(true);
		}
		else
		{
			uiFubenBuffIcon.gameObject.SetActive(true);
			uiFubenBuffLabel.gameObject.SetActive(true);
			uiFubenNoBuff.gameObject.SetActive(false);

			// The icon's atlas and sprite come from the buff's BuffField row and are applied
			// through a SpriteLoader on the icon.
			BuffField field = Table<BuffField>.GetField(iBuffID);
			uiFubenBuffIcon.gameObject.AddComponent<SpriteLoader>();
			uiFubenBuffIcon.gameObject.GetComponent<SpriteLoader>().atlasPath = field.mAtlas;
			uiFubenBuffIcon.gameObject.GetComponent<SpriteLoader>().spriteName = field.mSpriteName;
			uiFubenBuffIcon.gameObject.SetActive(true);

			uiFubenBuffLabel.text = field.mShowTip;
		}
		// PanelLoader is added only if this object does not have one yet.
		if (this.GetComponent<PanelLoader>() == null)
			this.gameObject.AddComponent<PanelLoader>();
	}
	void OnClkMonster(EventArgEx arg)
	{
		
		// The first int argument must match the current next deploy; clicks on other deploys are
		// ignored. Before arrival the click sails, and after arrival it attacks.
		if(arg!=null && arg.GetCount()>=1)
		{
			int iNext=arg.Get<int>(0);
			if(iNext==miNextMosnterDeploy)
			{
				if(!mbArrived)
				{
					OnClkForward(null);
				}
				else
				{
					OnClkAttack(null);
				}
			}
		}
	}
	void OnClkAttack(GameObject obj)
	{
		// Any open stage tip is closed first, even when there is no deploy to act on.
		if(null != UIMgr.GetInstence().GetUIObject(PathConfig.FubenTipUI))
		{
			UIMgr.GetInstence().HideUI(PathConfig.FubenTipUI);
		}
		if(miNextMosnterDeploy==-1){
			return;
		}
		
		
		bool bInFuben = FubenMgr.IsPlayerInFuben();
		bool bInMarch = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();
		bool bPvpDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();
		bool bInAlliance = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();
		// The modes are checked in order, so ordinary fuben takes precedence if several managers
		// report true.
		if (bInFuben)
		{ 	
 			if(bInFuben && FubenMgr.GetFubenTypeByMapID(Player.MapID)==FubenType.FB_SEAL){
				// In a seal stage, a true CheckDieFlag result stops the attack and leaves exiting
				// to CallBackExit.
				if(FubenMgr.CheckDieFlag(CallBackExit)){
					return;
				}
			}
			
			//deal with by battle
			NavigateBattleCondition bat_cond = new NavigateBattleCondition();
			// Starts the navigation battle, then tells FubenMgr a battle has begun.
			BattleDelegate.BattleStart(new NavigateBattleCommand { Condition = bat_cond });
			FubenMgr.OnStartBattle();
			return;
		}	
		else if(bInAlliance){						
			// AllianceFuben_Monster starts the alliance defence battle and AwardBox is a chest; other
			// types do nothing here.
			if (!ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_AllianceFuben))//构建本不开放
			{
				//试炼副本未开放
				CommonTip.PushMsg(STRDIC_TYPE.AllianceFubenNotOpen);
				return;
			}
			// AllianceFuben_Monster starts the defend battle, and AwardBox opens the reward screen
			// with the three-star sound; no other type does anything.
			MapDeployField field = Table<MapDeployField>.GetField(miNextMosnterDeploy);			
			if(field.DeployType == (int)DEPLOY_TYPE.AllianceFuben_Monster){
				AllianceFubenBattleCondition bat_cond = new AllianceFubenBattleCondition();
				BattleDelegate.BattleStart(new AllianceFubenDefendCmd { Condition = bat_cond });	
			}else if(field.DeployType == (int)DEPLOY_TYPE.AwardBox){
				UIMgr.GetInstence().ShowUI(PathConfig.EndlessRewardUI);
				PlayNormalSound.sui_AudioSource.clip=PlayNormalSound.sstage_3stars;
				PlayNormalSound.sui_AudioSource.audio.Play();	
			}
		}else if(bInMarch || bPvpDefend){
			MapDeployField field = Table<MapDeployField>.GetField(miNextMosnterDeploy);
			// Pvp_Monster hides then re-shows the team info screen so it reopens with the new argument.
			if(field.DeployType == (int)DEPLOY_TYPE.Pvp_Monster){
				UIMgr.GetInstence().HideUI(PathConfig.PvpTeamInfoUI);
				UIMgr.GetInstence().ShowUI(PathConfig.PvpTeamInfoUI, new object[1]{103});
			}else if(field.DeployType == (int)DEPLOY_TYPE.AwardBox){
				UIMgr.GetInstence().ShowUI(PathConfig.EndlessRewardUI);
				PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sstage_3stars;
				PlayNormalSound.sui_AudioSource.audio.Play();	
			}
		}
		
		
	}
	/// <summary>
	/// Ignored while already sailing. Clearing mbStartGo stops Update from calling this again each
	/// frame, and AutoFlag records the sail so a re-enabled UI resumes it.
	/// </summary>
	void OnClkForward(GameObject obj)
	{
		if(!SpaceFlight.IsSailing)
		{
			SpaceFlight.Sail(miNextMosnterDeploy);
			mbStartGo = false;
			FubenMgr.AutoFlag = true;
			mbReadyGoFlag = false;
		}
	}
 	void OnClkExit(GameObject obj) 
  	{
		bool bInFuben = FubenMgr.IsPlayerInFuben();
		bool bInMarch = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();
		
		//进入副本
		if(bInFuben)
		{
			// In ordinary fuben, players below level 5 cannot leave; at level 5 or above the
			// method goes on to the seal check below.
			if(Player.PlayerBase.muLevel < 5)
			{
				CommonTip.PushMsg(STRDIC_TYPE.LevelOpenFunction, new object[]{5});
				return;
			}
		}
		else if(bInMarch)
		{
			FubenMgr.SetAutoExec(false);
			// Endless march always asks for confirmation; CallBackExit then receives the dialog's
			// object and closes it.
			AgainToVerify.ShowVerifyInfo(StrDicField.GetStr(STRDIC_TYPE.MarchForceExit), CallBackExit, SettingMgr.PlayFlag.Play_None);
			return;
		}		
		
		FubenType fbType=FubenMgr.GetFubenTypeByMapID(Player.MapID);		
		// Seal stages with the battle flag set also ask for confirmation; every other case exits
		// at once.
		if(fbType==FubenType.FB_SEAL && FubenMgr.IsBattleFlag(Player.MapID)){
			FubenMgr.SetAutoExec(false);
			AgainToVerify.ShowVerifyInfo(StrDicField.GetStr(STRDIC_TYPE.SealFuben_ExitComfirm), CallBackExit, SettingMgr.PlayFlag.Play_None);
			return;
		}
		FubenMgr.SetAutoExec(false);
		CallBackExit(null);
	}	
	
	/// <summary>
	/// 引导专用
	/// </summary>
	/// <param name="arg"></param>
	void OnLeadForExit(EventArgEx arg)
	{
		// Skips the level and confirmation checks that OnClkExit applies.
		FubenMgr.SetAutoExec(false);
		CallBackExit(null);
	}
	
	void CallBackExit(GameObject obj)
	{
		// A non-null object means the call came from the confirmation dialog, which is closed
		// first; direct calls pass null.
		if(obj != null)
		{
			AgainToVerify.CloseVerifyUI();
		}
		
		FubenType fbType=FubenMgr.GetFubenTypeByMapID(Player.MapID);
		if(fbType==FubenType.FB_SEAL){
			FubenMgr.ClearSealDataOnExitFuben();
		}
		
		// Resetting the deploy and arrival keeps later refreshes from acting on the old stage. The
		// buff becomes uint.MaxValue, which FlushFubenBuff treats as no buff. OnSailPause is fired
		// before OnLeaveStage.
		miNextMosnterDeploy = -1;
		mbArrived = false;
		
		Player.PlayerBase.muFubenBuffID = uint.MaxValue;
		EventMgr.FireEvent(EventEnum.OnSailPause);
		EventMgr.FireEvent(EventEnum.OnLeaveStage);
	}
	
	/// <summary>
	/// Restores the saved navigation camera only if one was saved, and clears the flag so it is
	/// restored once.
	/// </summary>
	public static void ResetCameraToNavigate()
	{
		if(mIsSaveMainCamera){
			mIsSaveMainCamera = false;
			SpaceFlightCamera.SetCameraData(FubenMainUI.mPrevCameraRot);
		}
	}
	void OnStageReady(EventArgEx arg)
	{
		battleGoEventDone = true;
		
		bool bInFuben = FubenMgr.IsPlayerInFuben();
		bool bInMarch = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();
		bool bPvpDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();
		bool bInAlliance = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();
		
		bool bInAnyFuben=bInFuben||bInMarch||bPvpDefend||bInAlliance;
		if(bInAnyFuben){
			// On entry the navigation camera is saved once, and the stage camera is set from the
			// map's FubenSetupField: X and Y rotation plus entry distance, packed into a Vector3.
			if(!mIsSaveMainCamera){
				mIsSaveMainCamera = true;
				
				FubenMainUI.mPrevCameraRot = SpaceFlightCamera.GetCameraData();
				FubenSetupField setup = Table<FubenSetupField>.GetField((int)Player.MapID);
				SpaceFlightCamera.SetCameraData(new Vector3(setup.X_Rotate, setup.Y_Rotate, setup.mEnterCameraDist));
			}
		}else{			
			if(mIsSaveMainCamera){
				mIsSaveMainCamera = false;
				SpaceFlightCamera.SetCameraData(FubenMainUI.mPrevCameraRot);
			}			
		}
		for (int i = 0; i < guideFubenCloseObj.Length; i++)
		{
			// Active on every map except 3500.
			guideFubenCloseObj[i].SetActive(Player.MapID != 3500);
		}
		for (int i = 0; i < openFubenCloseObj.Length; i++)
		{
			if (openFubenCloseObj[i] != null)
			{
				openFubenCloseObj[i].SetActive(!bInAnyFuben);
			}
		}
		// After leaving, each SpaceFlightUI panel not in specialHandleObj gets a UIDelayShowTemp,
		// added if missing, set to fade in over spaceFlightUIFadeInTime; this matches
		// TryHideUIForFuben.
		if (!bInAnyFuben && SpaceFlightUI.Inst != null)
		{
			UIPanel[] subPanels = SpaceFlightUI.Inst.GetComponentsInChildren<UIPanel>();
			for (int j = 0; j < subPanels.Length; j++)
			{
				if (subPanels[j] != null)
				{
					if (specialHandleObj.Contains(subPanels[j]))
					{
						continue;
					}
					UIDelayShowTemp temp = subPanels[j].GetComponent<UIDelayShowTemp>();
					if (temp == null)
					{
						temp = subPanels[j].gameObject.AddComponent<UIDelayShowTemp>();
					}
					temp.alphaTime = spaceFlightUIFadeInTime;
					temp.isShow = true;
				}
			}
		}
		// Only the ordinary fuben check applies here, so the tip is closed whenever that mode is
		// not active, even inside another mode.
		if (!FubenMgr.IsPlayerInFuben())
		{
			if (UIMgr.GetInstence().GetUIObject(PathConfig.FubenTipUI) != null)
			{
				UIMgr.GetInstence().HideUI(PathConfig.FubenTipUI);
			}
		}
	}
	
	void Update()
	{
		// Polls each frame. It waits while a battle is showing, and while SpaceFlight has no
		// object for the deploy, and tries again next frame.
		if(mbStartGo)
		{
			if(!battleGoEventDone) {
				return;
			}
			GameObject deploy = SpaceFlight.GetDeployObject((uint)miNextMosnterDeploy);
			if(null == deploy)
				return;
			OnClkForward(null);
		}
	}
	
	/// <summary>
	/// Checks the modes in the same order as the other getters; returns 0 outside all of them.
	/// </summary>
	int GetLiveMonsterCount()
	{
		bool bInFuben = FubenMgr.IsPlayerInFuben();
		bool bInMarch = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();
		bool bPvpDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();		
		bool bInAlliance = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();		
		if (bInFuben)
			return FubenMgr.GetLiveMonsterCount();
		if (bInMarch)
			return Singleton<EndlessMarchMgr>.Instance().GetLiveMonsterCount();
		if (bPvpDefend)
			return Singleton<PvpFubenMgr>.Instance().GetLiveMonsterCount();
		if (bInAlliance)
			return Singleton<AllianceFubenMgr>.Instance().GetLiveMonsterCount();
		return 0;
	}
	int GetDieMonsterCount()
	{
		bool bInFuben = FubenMgr.IsPlayerInFuben();
		bool bInMarch = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();
		bool bPvpDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();	
		bool bInAlliance = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();		
		if (bInFuben)
			return FubenMgr.GetDieMonsterCount();
		if (bInMarch)
			return Singleton<EndlessMarchMgr>.Instance().GetDieMonsterCount();
		if (bPvpDefend)
			return Singleton<PvpFubenMgr>.Instance().GetDieMonsterCount();
		if (bInAlliance)
			return Singleton<AllianceFubenMgr>.Instance().GetDieMonsterCount();
		return 0;
	}
	/// <summary>
	/// Ordinary fuben takes its title from FubenConfigField; the other modes use the map name from
	/// MapConfigField.
	/// </summary>
	string GetTitleName()
	{
		bool bInFuben = FubenMgr.IsPlayerInFuben();
		bool bInMarch = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();
		bool bPvpDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();
		bool bInAlliance = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();		
		if (bInFuben)
			return Table<FubenConfigField>.GetField((int)Player.MapID).mstrStageName;
		if (bInMarch || bPvpDefend || bInAlliance)
			return Table<MapConfigField>.GetField((int)Player.MapID).name;
		
		return string.Empty;
	}
	/// <summary>
	/// Returns -1 outside every mode, which RefreshUI treats as no deploy.
	/// </summary>
	int GetAttackNextMonster()
	{
		bool bInFuben = FubenMgr.IsPlayerInFuben();
		bool bInMarch = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();
		bool bPvpDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();
		bool bInAlliance = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();		
		if (bInFuben)
			return FubenMgr.GetNextAttackMonster();
		if (bInMarch)
			return Singleton<EndlessMarchMgr>.Instance().GetNextDeploy();
		if (bPvpDefend)
			return Singleton<PvpFubenMgr>.Instance().GetNextDeploy();
		if (bInAlliance)
			return Singleton<AllianceFubenMgr>.Instance().GetNextDeploy();
		return -1;
	}
	
	void OnClkBuyTime(GameObject obj) {
		UIMgr.GetInstence().ShowUI(PathConfig.TimeStageBuyTimeUI, new object[1] { 1 });
	}
	/// <summary>
	/// On map 3500 with both counts non-zero, the labels are left as they are. Example: 3 live of 5
	/// total shows (5-3+1) = "3/5"; with 0 live of 4, current is bumped to 1, giving "4/4".
	/// </summary>
	void SetMonsterCount(int aiCurCount, int aiAllCount) {		
		if(aiAllCount != 0 && aiCurCount != 0 && Player.PlayerBase.miMapID== 3500)
			return;
		
		if (Player.PlayerBase.miMapID == 3500)
		{
			labelMonsterNumDes.gameObject.SetActive(false);
			labelMonsterNum.gameObject.SetActive(false);
		}
		else if (aiAllCount > 0) {			
			labelMonsterNumDes.gameObject.SetActive(true);
			labelMonsterNum.gameObject.SetActive(true);
			
			if(aiCurCount==0)
			{
				aiCurCount++;
			}
			labelMonsterNum.text = string.Empty +(aiAllCount-  aiCurCount+1) + "/" + aiAllCount;	
		} else {
			labelMonsterNumDes.gameObject.SetActive(false);
			labelMonsterNum.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Applies the same rules as the end of OnStageReady, but leaves the camera and guide objects
	/// alone.
	/// </summary>
	void TryHideUIForFuben(EventArgEx arg)
	{
		bool bInFuben = FubenMgr.IsPlayerInFuben();
		bool bInMarch = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();
		bool bPvpDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();
		bool bInAlliance = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();

		bool bInAnyFuben=bInFuben||bInMarch||bPvpDefend||bInAlliance;

		for (int i = 0; i < openFubenCloseObj.Length; i++)
		{
			if (openFubenCloseObj[i] != null)
			{
				openFubenCloseObj[i].SetActive(!bInAnyFuben);
			}
		}
		if (!bInAnyFuben && SpaceFlightUI.Inst != null)
		{
			UIPanel[] subPanels = SpaceFlightUI.Inst.GetComponentsInChildren<UIPanel>();
			for (int j = 0; j < subPanels.Length; j++)
			{
				if (subPanels[j] != null)
				{
					if (specialHandleObj.Contains(subPanels[j]))
					{
						continue;
					}
					UIDelayShowTemp temp = subPanels[j].GetComponent<UIDelayShowTemp>();
					if (temp == null)
					{
						temp = subPanels[j].gameObject.AddComponent<UIDelayShowTemp>();
					}
					temp.alphaTime = spaceFlightUIFadeInTime;
					temp.isShow = true;
				}
			}
		}
	}
	void OnBattlePlayerShow(EventArgEx arg)
	{
		// Pauses automatic sailing while the battle plays; OnBattleEndCurtainEnd resumes it.
		battleGoEventDone = false;
	}
	void OnBattleEndCurtainEnd(EventArgEx arg)
	{
		battleGoEventDone = true;
	}
    	
}
