/*
 * Singleton UI root for space flight, parented under the UI camera when it starts. When a sail
 * ends it opens an arrival dialog chosen by the target's deploy type. Its static methods let other
 * code open target-info or arrival dialogs, toggle the main UI, target labels and
 * render-to-texture sensitive panels, or unload it. Info and arrival requests each have their own
 * mute flag, so repeats within nEventMuteTime seconds are dropped. Most static helpers check the
 * instance field first, and that field is null before Start and after OnDestroy or Unload.
 */
using UnityEngine;
using System;

public class SpaceFlightUI : MonoBehaviour
{
	private static SpaceFlightUI mSFUI = null;
	public static SpaceFlightUI Inst { get { return mSFUI; } }
	
	private void Start ()
	{
		// The instance becomes reachable only here, so guarded static calls made before Start do
		// nothing.
		mSFUI = this;
		transform.parent = Game.UICameraTransform;
		// Resets the local transform so the UI sits at the camera origin at unit scale.
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.Euler (0, 0, 0);
		enabled = false;
		RegisterEvents ();
		enabled = true;
	}
	
	void OnDestroy ()
	{
		// Removes both handlers added in Start before the instance field is cleared.
		UnRegisterEvents ();
		mSFUI = null;
	}
	
	#region Private,Events  
	void OnSailStart (EventArgEx arg)
	{
	}
	
	void OnSailArrived (EventArgEx arg)
	{
		// Runs on OnSailEnd; it looks up the scene object of the current target and stops if there
		// is none.
		GameObject go = SpaceFlight.GetDeployObject ((uint)Player.TargetID);
		if (null == go) {
			return;
		}
		
		MonsterAI mai = go.GetComponent<MonsterAI> ();
		// Only targets carrying a MonsterAI are checked for a pending respawn.
		if (mai != null) {
			// 有怪物重生的情况下不做任何操作
			if (MonsterManager.CheckMonsterReborning (Player.TargetID)) {
				return;
			}
		}
		
		PrivateShowTargetArriveTip ((uint)Player.TargetID);
	}
	#endregion  
	private void RegisterEvents ()
	{
		EventMgr.RegisterEvent (EventEnum.OnSailStart, OnSailStart);
		// The end of a sail is handled as arrival at the target.
		EventMgr.RegisterEvent (EventEnum.OnSailEnd, OnSailArrived);
	}
	
	private void UnRegisterEvents ()
	{
		EventMgr.UnRegisterEvent (EventEnum.OnSailStart, OnSailStart);
		EventMgr.UnRegisterEvent (EventEnum.OnSailEnd, OnSailArrived);
	}
	
	private void PrivateShowTargetInfo (uint targetID)
	{
		// The flag is set before the table lookup and checks, so even a call that stops at those
		// checks starts the mute window; ShowInfoMuteDone clears it after nEventMuteTime seconds
		// (0.2 by default).
		if (mTargetInfoEventMute) return;
		mTargetInfoEventMute = true;
		Invoke ("ShowInfoMuteDone", nEventMuteTime);
		
		MapDeployField mdf = Table<MapDeployField>.GetField (targetID);
		
		// Stops when ServerActOpen.ActCloseTips returns false for this deploy, and then when the
		// player's level is below the required one.
		if(!ServerActOpen.ActCloseTips(mdf)) return;		
		if (!TargetInfoOpenCheck (mdf))	return;
		
		// STAR and HOME share the base dialog. ENTRANCE, EndlessMarch, PvpFuben and AllianceFuben
		// share the stage dialog, the last only when the alliance manager allows it. AllianceStar
		// and SPACE_PVP send a data request to their managers instead, and any other type opens
		// nothing.
		if (mdf.DeployType == (byte)DEPLOY_TYPE.STATIC_MONSTER) {
			UIMgr.GetInstence ().ShowUI (PathConfig.SpaceFlight_MonsterDlg);
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.STAR) {
			UIMgr.GetInstence ().ShowUI (PathConfig.SpaceFlight_BaseDlg);
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.HOME) {
			UIMgr.GetInstence ().ShowUI (PathConfig.SpaceFlight_BaseDlg);
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.ENTRANCE) {
			UIMgr.GetInstence ().ShowUI (PathConfig.SpaceFlight_StageDlg);
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.MINING) {
			UIMgr.GetInstence ().ShowUI (PathConfig.SpaceFlight_EntMiningDlg);
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.WORLDBOSS) {
			UIMgr.GetInstence ().ShowUI (PathConfig.WorldBossBeginUI);
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.EndlessMarch) {
			UIMgr.GetInstence ().ShowUI (PathConfig.SpaceFlight_StageDlg);
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.AllianceStar) {
			AllianceBattleMgr.Instance.RequestTargetStarInfoEx ((int)targetID);
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.SPACE_PVP) {
			SpacePVPMgr.Instance.RequestDetailData ((uint)targetID);
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.PvpFuben) {
			UIMgr.GetInstence ().ShowUI (PathConfig.SpaceFlight_StageDlg);
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.AllianceFuben && Singleton<AllianceFubenMgr>.Instance().CheckCanOpenEnterUI()) {
			UIMgr.GetInstence ().ShowUI (PathConfig.SpaceFlight_StageDlg);
		}
	}
	
	private void PrivateShowTargetArriveTip (uint targetID)
	{
		bool bInFuben = FubenMgr.IsPlayerInFuben ();
		bool bInEndlessMarch = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();
		bool bInPvpFubenDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();
		bool bInAllianceFuben = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();
		// No arrival tip is shown inside any of these instance modes; this check comes before the
		// mute, so it does not start the mute window.
		if (bInFuben || bInEndlessMarch || bInPvpFubenDefend || bInAllianceFuben) return;
		
		// This flag is separate from the info mute, so an info request does not block an arrival
		// tip.
		if (mArriveTipEventMute) return;
		mArriveTipEventMute = true;
		Invoke ("ArriveTipEventMuteDone", nEventMuteTime);
		
		MapDeployField mdf = Table<MapDeployField>.GetField (targetID);
		
		if(!ServerActOpen.ActCloseTips(mdf)) return;
		
		if (mdf.DeployType == (byte)DEPLOY_TYPE.STATIC_MONSTER) {
			UIMgr.GetInstence ().ShowUI (PathConfig.SpaceFlight_MonArriveDlg);
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.STAR) {
			UIMgr.GetInstence ().ShowUI (PathConfig.SpaceFlight_ResArriveDlg);
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.HOME) {
			UIMgr.GetInstence ().ShowUI (PathConfig.SpaceFlight_ResArriveDlg);
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.ENTRANCE) {
			// For entrances, the deploy's mParam2 holds the instance type.
			FubenType type = (FubenType)(int)mdf.mParam2;
			
			if (type == FubenType.FB_STORY) {
				// When the current map is itself a story instance, the UI gets the instance
				// number, null and the map ID; otherwise it gets -1 alone.
				if (FubenMgr.GetFubenTypeByMapID (SpaceFlight.mnMapID) == FubenType.FB_STORY) {
					UIMgr.GetInstence ().ShowUI (PathConfig.StoryStageUI, new object[]{SpaceFlight.mnFBNum, null, SpaceFlight.mnMapID});
				} else {
					UIMgr.GetInstence ().ShowUI (PathConfig.StoryStageUI, new object[]{-1});
				}
				// Only story and tower arrivals clear SpaceFlight's sailing-end instance UI state;
				// boss, trial and seal do not, and other types show nothing.
				SpaceFlight.ClearSailingEndOpenFBUI ();
			} else if (type == FubenType.FB_TOWER) {
				UIMgr.GetInstence ().ShowUI (PathConfig.TowerStageUI, SpaceFlight.mnFBNum);
				SpaceFlight.ClearSailingEndOpenFBUI ();
			} else if (type == FubenType.FB_BOSS) {
				UIMgr.GetInstence ().ShowUI (PathConfig.BossStageUI, targetID);				
			} else if (type == FubenType.FB_TRIAL) {
				UIMgr.GetInstence ().ShowUI (PathConfig.TrialStageUI, targetID);
			} else if (type == FubenType.FB_SEAL) {
				UIMgr.GetInstence ().ShowUI (PathConfig.SealStageUI, (int)targetID);
			} 
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.MINING) {
			UIMgr.GetInstence ().ShowUI (PathConfig.SpaceFlight_ArriveMiningDlg);
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.WORLDBOSS) {
			UIMgr.GetInstence ().ShowUI (PathConfig.WorldBossUI);
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.EndlessMarch) {
			UIMgr.GetInstence ().ShowUI (PathConfig.EndlessStageUI);
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.AllianceStar) {
			// If this star is already under attack, the fight info is requested; otherwise the
			// star's info is requested, as in the info path.
			if (AllianceBattleMgr.Instance.IsAttackingStar ((int)targetID)) {
				AllianceBattleMgr.Instance.RequestAllianceFightInfo ();
			} else {				        
				AllianceBattleMgr.Instance.RequestTargetStarInfoEx ((int)targetID);
			}
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.SPACE_PVP) {
			UIMgr.GetInstence ().ShowUI (PathConfig.ArrivePlayerDialog);
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.PvpFuben) {
			PVP_FUBEN_WANFA_TYPE type = (PVP_FUBEN_WANFA_TYPE)(int)mdf.mParam2;
			// Only the defend mode of a PvpFuben opens a dialog.
			if (type == PVP_FUBEN_WANFA_TYPE.ePvpFuben_WanFa_Defend) {
				UIMgr.GetInstence ().ShowUI (PathConfig.TimeStageUI);
			}
		} else if (mdf.DeployType == (byte)DEPLOY_TYPE.AllianceFuben) {
			Singleton<AllianceFubenMgr>.Instance().OpenEnterUI();
		}
	}
	
	private bool TargetInfoOpenCheck (MapDeployField mdf)
	{
		bool bSuc = true;
		
		// Equal levels pass; a higher requirement shows a tip built from a string-table entry
		// formatted with the needed level, and the method returns false.
		if (mdf.mNeedLevel > Player.PlayerBase.muLevel) {
			bSuc = false;
			string str = string.Format (Table<StrDicField>.GetField (433).mStrContent, mdf.mNeedLevel);
			CommonTip.PushMsg (str);
		}
		return bSuc;
	}
	
	void ArriveTipEventMuteDone ()
	{
		mArriveTipEventMute = false;
	}
	
	void ShowInfoMuteDone ()
	{
		mTargetInfoEventMute = false;
	}
	
	public static void ShowTargetInfo (uint targetID)
	{
		// The static entry points forward to the instance and do nothing when there is none.
		if (null != mSFUI) {
			mSFUI.PrivateShowTargetInfo (targetID);
		}
	}
	
	public static void ShowTargetArriveTip (uint targetID)
	{
		if (null != mSFUI) {
			mSFUI.PrivateShowTargetArriveTip (targetID);
		}
	}
	
	public static void HideAllArriveTips ()
	{
		if (null != mSFUI) {
			// Hides only the monster and resource arrival dialogs, not the other arrival UIs
			// opened above.
			UIMgr.GetInstence ().HideUI (PathConfig.SpaceFlight_MonArriveDlg);
			UIMgr.GetInstence ().HideUI (PathConfig.SpaceFlight_ResArriveDlg);
		}
	}

	public static void Hide ()
	{
		if (null != mSFUI) {
			// Only mMainUI is toggled, so this object and its event handlers stay active.
			mSFUI.mMainUI.SetActive (false);
		}
	}
	
	public static void Show ()
	{
		if (null != mSFUI) {
			mSFUI.mMainUI.SetActive (true);
		}
	}
	
	public static void Unload ()
	{
		if (null != mSFUI) {
			// SpaceFlightMainUI unloads before the object is destroyed; clearing the field here
			// makes guarded static calls no-ops at once, since Destroy takes effect later in the
			// frame.
			mSFUI.mMainUI.GetComponent<SpaceFlightMainUI> ().UnLoad ();
			Destroy (mSFUI.gameObject);
			mSFUI = null;
		}
	}

	public static void HideTargetName (uint dpID)
	{
		mSFUI.mMainUI.GetComponent<SpaceFlightMainUI>().HideTargetLabel(dpID );
	}

	public static void ShowTargetName (uint dpID)
	{
		if (null == mSFUI) {
			return;
		}
		// Also needs the main UI reference before looking up SpaceFlightMainUI on it.
		if(null == mSFUI.mMainUI){
			return;
		}
		mSFUI.mMainUI.GetComponent<SpaceFlightMainUI>().ShowTargetLabel(dpID);
	}
	
	public static void PhysicalShort(int deployID)
	{
		// Zero is rejected with a log message before any table lookup.
		if (deployID == 0)		
		{
			Debug.Log("SpaceFlightUI.PhysicalShort DeployID is Error ! ID = " + deployID);
			return;
		}

		// Builds one currency command for the deploy's battle cost, paid in Lazy mode with the
		// normal display.
		BattlePhCurrencyCmd cmd = new BattlePhCurrencyCmd();
		cmd.mDeployID = deployID;
		cmd.mPassType = BattlePhCurrencyCmd.PassType.Lazy;
		cmd.mbNormalShow = true;
		BattleCostField battleCostField = Table<BattleCostField>.GetField(deployID);
		// Adds a money item for the shortfall only, e.g. a cost of 500 with 320 held gives Count
		// 180; the guard keeps the uint subtraction from going below zero.
		if(battleCostField.CostMoney > Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY))
		{
			uint Need_Money = battleCostField.CostMoney - Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY);
			CurrencyCostMoney _currency = new CurrencyCostMoney();
			_currency.Count = Need_Money;
			cmd.mUseMoney.Add(_currency);
		}

		// With purchases left and less physical strength than the cost, one physical purchase is
		// added and the command is sent below.
		if((PhysicalInterface.BuyPhysicalLeftCount > 0) && ((long)battleCostField.CostPhysics > PhysicalInterface.GetPhy()))
		{
			CurrencyCostPhysical _currency = new CurrencyCostPhysical();
			_currency.Count = 1;
			cmd.mUseMoney.Add(_currency);
		}
		else
		{
			// In every other case nothing is sent: a player below the top VIP level gets the VIP
			// dialog, and one at the top gets the PhysicalBuyTimeNotEnough tip.
			int nMaxVipLv = VipInfoField.GetMaxVipLv(); 
			if(Player.GetVIPLevel() < nMaxVipLv)
				UIMgr.GetInstence().ShowUI(PathConfig.VIPTSUIPath);				
			else
			{
				string Content = StrDicField.GetStr(STRDIC_TYPE.PhysicalBuyTimeNotEnough);
				CommonTip.PushMsg(Content);
			}
			return;
		}
		CurrencyExProxy.UseCurrency(cmd);
	}
	
	public static void ShowFontForRTT ()
	{
		if (null != mSFUI) {
			NavigateInfoPanel.Show ();
			// Null entries in the array are skipped.
			foreach (UIPanel up in mSFUI.mRTTSensitivePanel) {
				if (null != up) {
					up.enabled = true;	
				}
			}
		}
	}
	
	public static void HideFontForRTT ()
	{
		// NavigateInfoPanel is hidden even when no instance exists; the panels are disabled only
		// when one does.
		NavigateInfoPanel.Hide ();
		if (null != mSFUI) {
			NavigateInfoPanel.Hide ();
			foreach (UIPanel up in mSFUI.mRTTSensitivePanel) {
				if (null != up) {
					up.enabled = false;	
				}
			}
		}
	}
	#region delete batch
	/// <summary>
	/// This root is toggled by Show and Hide and searched for SpaceFlightMainUI by the target-label
	/// and unload helpers.
	/// </summary>
	[SerializeField]
	private GameObject mMainUI;
	
	/// <summary>
	/// Set while arrival tips are muted; ArriveTipEventMuteDone clears it through Invoke.
	/// </summary>
	bool mArriveTipEventMute = false;
	bool mTargetInfoEventMute = false;
	
	/// <summary>
	/// Seconds that each mute flag stays set after a request.
	/// </summary>
	[SerializeField]
	private float nEventMuteTime = 0.2f;

    /// <summary>
    /// Panels enabled by ShowFontForRTT and disabled by HideFontForRTT.
    /// </summary>
    public UIPanel[] mRTTSensitivePanel;
    #endregion
}
