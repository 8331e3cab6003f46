/*
 * Drives the in-battle HUD. Init waits for the info panel to load its resources through
 * LoadResource, then parents the panel under the UI camera and wires the pause button. Once
 * loading ends, LoadFinished sets up HP bars, ship infos, the countdown total and the world-cup
 * name labels. During the battle, calls forward skill, buff, hit and drop events to the info panel
 * and toggle the skip, accelerate, press-listener and time widgets. Most public methods return
 * early while mBattleInfoPanel is unset, so they do nothing until that reference exists.
 */
using System.Collections;
using UnityEngine;

public class BattleMainPanel : MonoBehaviour 
{
	public BattleInfoPanel battleInfo;
    public GameObject battleInfoObj;
    public GameObject skipButton;
    public GameObject accelerateButton;
    public GameObject pressEventListener;
    public SkipBattleBtn skipBattleButton;
	public BattleInfoPanel mBattleInfoPanel = null;
	public UILabel mTime;
	/// <summary>
	/// Whole seconds, filled in by LoadFinished from the deploy table's BattleTime divided by 1000.
	/// </summary>
	public int mTotalTime;
	public GameObject TimeBackGround;
	public GameObject PauseBtn;
	public UILabel mAttName;
	public UILabel mDefName;
	public UILabel mWorldCupAttName;
	public UILabel mWorldCupDefName;
	public string LeadIconSprite = string.Empty;
	public string TroopIconSprite = string.Empty;


	/// <summary>
	/// Set to this in the constructor; the methods below reach every field through it.
	/// </summary>
	private BattleMainPanel mBatUI;
	private GameObject[] mShips;
	
	public BattleMainPanel()
	{
		mBatUI = this;
	}
	
	/// <summary>
	/// Shows the remaining time clamped at zero; for example, a total of 90 with 95 passed displays
	/// 0.
	/// </summary>
	public void UpBatT(int timePassed)
	{
		int countDown = mTotalTime - timePassed;
		if(countDown < 0) countDown = 0;
		mTime.text = countDown.ToString();
	}
	
	/// <summary>
	/// A coroutine that callers must start with StartCoroutine. LoadFinished runs during
	/// LoadResource, so mShips must be stored before that wait.
	/// </summary>
	public IEnumerator Init(GameObject[] ships)
	{
		mShips = ships;
		yield return StartCoroutine(LoadResource());
		// After reparenting, the local transform is reset so the panel sits at the camera's origin
		// at unit scale with no rotation.
		mBatUI.transform.parent = Game.UICameraTransform;
		mBatUI.transform.localScale = Vector3.one;
		mBatUI.transform.localPosition = Vector3.zero;
		mBatUI.transform.localRotation = Quaternion.Euler(0,0,0);
		mBatUI.GetComponent<UIAnchor>().uiCamera = Game.UICameraTransform.GetComponent<Camera>();
		UIEventListener.Get(PauseBtn).onClick = PauseBtnOnClick;
	}

    public void OnEnable()
    {
        // Paired with RecoverListener in OnDisable, so Hide and Show also hold and release game
        // input through SetActive.
        GameInputEx.HoldListener();  
    } 

	void OnDisable()
	{
        GameInputEx.RecoverListener(); 
	}
	
	/// <summary>
	/// Passed as the completion callback to BattleInfoPanel.LoadResources; it relies on mShips
	/// having been set by Init.
	/// </summary>
	void LoadFinished()
	{
        BattleManager.SetShipIcons(LeadIconSprite, TroopIconSprite);
		mBatUI.mBattleInfoPanel.InitHpBars(mShips);
		mBatUI.mBattleInfoPanel.InitShipInfos(mShips);
		// A PVP defend battle lets the fuben manager adjust the table time. Otherwise the raw
		// BattleTime is used. Both are divided by 1000 and truncated, so 90500 becomes 90.
		if(Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend() && BattleManager.BattleLogicType == BattleLogicType.BT_PVPDEFEND)
		{
			uint uiBattleTime = Singleton<PvpFubenMgr>.Instance().GetBattleTime(Table<MapDeployField>.GetField(BattleManager.Deploy).BattleTime, true);
			mBatUI.mTotalTime = (int)((float)uiBattleTime / 1000);
		}
		else
		{
			mBatUI.mTotalTime = (int)((float)Table<MapDeployField>.GetField(BattleManager.Deploy).BattleTime / 1000);
		}
		// Shows the full countdown straight away, before any time update arrives.
		mBatUI.UpBatT(0);
		mBatUI.battleInfo.ClearDrops();
		mBatUI.battleInfo.ClearNumbers();
		
		// During world-cup video playback, the side names come from world-cup data and the regular
		// name labels are hidden. A null entry leaves its label unchanged.
		if(PvpWorldCupManager.IsPlayerVideo)
		{
			PvpWorldCupEnemyDataMsg attData = PvpWorldCupManager.GetWorldCupData(PvpWorldCupMsg.mState,PvpWorldCupMsg.mGroup,PvpWorldCupManager.AttGUID);
			PvpWorldCupEnemyDataMsg defData = PvpWorldCupManager.GetWorldCupData(PvpWorldCupMsg.mState,PvpWorldCupMsg.mGroup,PvpWorldCupManager.DefGUID);
			if(attData != null)
				mWorldCupAttName.text = attData.m_szName;
			if(defData != null)
				mWorldCupDefName.text = defData.m_szName;
			PvpWorldCupManager.SetPlayVideoInfo(false,0,0);
			mAttName.gameObject.SetActive(false);
			mDefName.gameObject.SetActive(false);
		}
	}
	
	private void PauseBtnOnClick(GameObject go)
	{
	}
	
	public void ClosePressListener()
	{
		 if(mBatUI == null)
			return;
		if(mBatUI.mBattleInfoPanel == null)
			return;
		mBatUI.pressEventListener.SetActive(false);
	}

	public void OpenPressListener()
	{
		if(mBatUI == null)
			return;
		if(mBatUI.mBattleInfoPanel == null)
			return;
		mBatUI.pressEventListener.SetActive(true);
	}

	public void SkillOut(SkillRelease sr, Transform tarTrans)
	{
		if(mBatUI == null)
			return;
		if(mBatUI.mBattleInfoPanel == null)
			return;
		mBatUI.mBattleInfoPanel.SkillOut(sr, tarTrans);
	}

	public void OnAddBuf(int nBufID, Transform tarTrans)
	{
		if(mBatUI == null)
			return;
		if(mBatUI.mBattleInfoPanel == null)
			return;
		mBatUI.mBattleInfoPanel.OnAddBuf(nBufID, tarTrans);
	}
	
	public void Hit(SkillEffect se, Transform tarTrans)
	{
		if(mBatUI == null)
			return;
		if(mBatUI.mBattleInfoPanel == null)
			return;
		mBatUI.mBattleInfoPanel.Hit( se, tarTrans);
	}
	
	public void ShowDrop(int itemID, DROP_TYPE dropType , Transform tarTrans)
	{
		if(mBatUI == null)
			return;
		if(mBatUI.mBattleInfoPanel == null)
			return;
		mBatUI.mBattleInfoPanel.ShowDrop(itemID, dropType, tarTrans);
	}
	
	public void UpdateBattleTime(int timePassed)
	{
		if(mBatUI == null)
			return;
		if(mBatUI.mBattleInfoPanel == null)
			return;
		mBatUI.UpBatT(timePassed);
	}
	
	public void ShowSkipButton()
	{
		if(mBatUI == null)
			return;
		if(mBatUI.mBattleInfoPanel == null)
			return;
		mBatUI.skipButton.SetActive(true);
	}
	
	public void HideSkipButton()
	{
		if(mBatUI == null)
			return;
		if(mBatUI.mBattleInfoPanel == null)
			return;
		mBatUI.skipButton.SetActive(false);
	}
	
	public void ShowAccelerate()
	{
		if(mBatUI == null)
			return;
		if(mBatUI.mBattleInfoPanel == null)
			return;
		mBatUI.accelerateButton.SetActive(true);
	}
	
	public void HideAccelerate()
	{
		if(mBatUI == null)
			return;
		if(mBatUI.mBattleInfoPanel == null)
			return;
		mBatUI.accelerateButton.SetActive(false);
	}
	
	public void Hide()
	{
		if(mBatUI == null)
			return;
		if(mBatUI.mBattleInfoPanel == null)
			return;
		
		mBatUI.gameObject.SetActive(false);
	}
	
	public void Show()
	{
		if(mBatUI == null)
			return;
		if(mBatUI.mBattleInfoPanel == null)
			return;
		
		mBatUI.gameObject.SetActive(true);
		// Showing the panel also brings back the accelerate button.
		ShowAccelerate();
	}
	
	public IEnumerator LoadResource()
	{
		if (mBatUI != null)
		{
			// The load runs as a coroutine owned by the info panel, and this method yields until
			// it completes.
			yield return mBatUI.mBattleInfoPanel.StartCoroutine(
				mBatUI.mBattleInfoPanel.LoadResources((BattleInfoPanel.LoadFinished)mBatUI.LoadFinished));
		}
	}
	/// <summary>
	/// Hides both the countdown label and its background.
	/// </summary>
	public void HideTime()
	{
		if(mBatUI == null)
			return;
		if(mBatUI.mBattleInfoPanel == null)
			return;
		mBatUI.mTime.gameObject.SetActive(false);
		mBatUI.TimeBackGround.SetActive(false);
	}
}
