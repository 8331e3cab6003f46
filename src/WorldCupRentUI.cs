/*
 * Runs the world cup screen. It has three tabs (rent, group, final), shows one panel for the
 * current tab and shows the player's four currency counts. Start reads optional open arguments: a
 * tab, then a flag and a game state that ask for the video screen once sprite loading finishes.
 * Tab clicks are ignored while LoadRes is pending. The rent tab switches at once, while the group
 * and final tabs first send server requests and switch only when OnAllWorldCupEnemyData arrives,
 * using the tab stored in mCheckUITyte.
 */
using UnityEngine;

public class WorldCupRentUI : MonoBehaviour
{
	// 世界杯租赁界面

	// 界面类型定义
	public enum TabType
	{
		eRent,	
		eGroup,	
		eFinal,	
	}
	
	// 界面
	public GameObject	objExitBtn;
	public UIImageButton[]	imgBtnTabs;
	public GameObject	objRentPanel;
	public GameObject	objGroupPanel;
	public GameObject	objFinalPanel;
	public UILabel		mCurMoneyLabel;
	public UILabel		mCurOreLabel;
	public UILabel		mCurSenOreLabel;
	public UILabel		mCurTokenLabel;
	
	private TabType	mCurTabType;
	
	/// <summary>
	/// Tab asked for by the last click; OnAllWorldCupEnemyData switches to it only when it is the
	/// group or final tab.
	/// </summary>
	private TabType	mCheckUITyte;
	
	
	/// <summary>
	/// Set from the open arguments; when true, LoadResCallBack opens the video screen once and
	/// clears the flag.
	/// </summary>
	private bool				mIsShowVideoUI = false;
	/// <summary>
	/// False between LoadRes and its callback, and tab clicks are ignored during that time.
	/// </summary>
	private bool		mbLoadResOk = true;
	private WordlCupGameState       mState = WordlCupGameState.WORLDCUP_16;

	void OnEnable()
	{
		GameInputEx.HoldListener();
		
		EventMgr.RegisterEvent(EventEnum.OnAllWorldCupEnemyData, OnAllWorldCupEnemyData);	
		EventMgr.RegisterEvent(EventEnum.OnCurrencyChange,  OnCurrencyChange);		
	}
	
	
	void OnDisable()
	{
		GameInputEx.RecoverListener();
		
		EventMgr.UnRegisterEvent(EventEnum.OnAllWorldCupEnemyData, OnAllWorldCupEnemyData);		
		EventMgr.UnRegisterEvent(EventEnum.OnCurrencyChange,  OnCurrencyChange);	
	}
	public bool IsLoadResOk()
	{
		return mbLoadResOk;
	}
	
	public void LoadRes()
	{
		// Cleared before loading so IsLoadResOk reports false until LoadResCallBack runs; the rent
		// panel calls this after it adds items.
		mbLoadResOk = false;
		UIResHelper.LoadSpriteRes(this.gameObject, LoadResCallBack);
	}
	
	private void LoadResCallBack()
	{
		mbLoadResOk = true;
		if (mIsShowVideoUI)
		{
			mIsShowVideoUI = false;
			// The video screen receives the game state read from open argument 2.
			UIMgr.GetInstence().ShowUI(PathConfig.WorldCupVideoUI, mState);
		}
	}
	
	// Use this for initialization
	void Start()
	{
		UIEventListener.Get(objExitBtn).onClick += OnClkExit;
		foreach( UIImageButton btn in imgBtnTabs )
		{
			UIEventListener.Get(btn.gameObject).onClick += OnClkTabBtn;
		}
		
		// Argument 0 is the tab; arguments 1 and 2 (flag and state) are read only when more than
		// one argument was given.
		if(UIMgr.GetInstence().GetUIArgCount(PathConfig.WorldCupRentUI) > 0)
        {
            TabType type = UIMgr.GetInstence().GetUIArg<TabType>(PathConfig.WorldCupRentUI, 0);
            SetCurTabType(type);
			
			if (UIMgr.GetInstence().GetUIArgCount(PathConfig.WorldCupRentUI) > 1)
			{
				mIsShowVideoUI = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.WorldCupRentUI, 1);
				mState = UIMgr.GetInstence().GetUIArg<WordlCupGameState>(PathConfig.WorldCupRentUI, 2);
			}
        }
        else
        {
            SetCurTabType(TabType.eRent);
        }
		
		InitCurrency();
	}
	
	/// <summary>
	/// Reads the four counts straight from Player.PlayerBase; called at start and on each currency
	/// change event.
	/// </summary>
	private void InitCurrency()
	{
		mCurOreLabel.text = Player.PlayerBase.muOre.ToString();
        mCurMoneyLabel.text = Player.PlayerBase.muMoney.ToString();
        mCurSenOreLabel.text = Player.PlayerBase.muSeniorOre.ToString();
        mCurTokenLabel.text = Player.PlayerBase.muToken.ToString();
	}
	
	
	void OnClkExit(GameObject obj)
	{
		UIMgr.GetInstence().HideUI(PathConfig.WorldCupRentUI);
	}
	
	void OnClkTabBtn(GameObject obj)
	{
		if ( !IsLoadResOk() )
		{
			return;
		}

		for(int i=0; i<imgBtnTabs.Length  ; i++)
		{
			// The button's position in imgBtnTabs is cast to TabType, e.g. index 1 becomes eGroup.
			if (imgBtnTabs[i].gameObject == obj)
			{
                TabType tyType = (TabType)i;
                if (CheckShowTabUI(tyType))
                {
                    SetCurTabType(tyType);
                }
				break;
			}
		}
	}
	
	private void SetCurTabType(TabType aType)
	{
		mCurTabType = aType;
		
		for(int i=0; i<imgBtnTabs.Length  ; i++)
		{
			// Only the current tab's button is disabled, which marks it as selected; the others
			// stay clickable.
			imgBtnTabs[i].Enable( (int)(aType) != i );
		}	
		
		objRentPanel.SetActive(mCurTabType == TabType.eRent);
		objGroupPanel.SetActive(mCurTabType == TabType.eGroup);
		objFinalPanel.SetActive(mCurTabType == TabType.eFinal);
	}
    
    /// <summary>
    /// Returns true only for the rent tab. Group sends the all-enemy request unless
    /// IsDataOverTime(true) is true, and final sends two requests. Both return false, so the switch
    /// waits for the data event.
    /// </summary>
    private bool CheckShowTabUI(TabType aType)
    {
        mCheckUITyte = aType;
		
		if (mCheckUITyte == TabType.eGroup)
		{
			if ( !PvpWorldCupManager.IsDataOverTime(true) )
			{
				PvpWorldCupMsg.SendCommMsg(PvpWorldCupMsgType.CG_WORLDCUPALLENEMY_DATA);				
			}
			return false;
		}
        else if (mCheckUITyte == TabType.eFinal)
        {
            PvpWorldCupMsg.SendCommMsg(PvpWorldCupMsgType.CG_WORLDCUP_DATA);           
            PvpWorldCupMsg.SendCommMsg(PvpWorldCupMsgType.CG_WORLDCUP32ENEMY_DATA);
            return false;
        }
		
        return true;
    }
    #region EventCallBack

    // 事件回调
    void OnAllWorldCupEnemyData(EventArgEx arg)
    {
		// A rent click leaves mCheckUITyte at eRent, so the event changes nothing after that
		// click.
		if ( (mCheckUITyte != TabType.eGroup) && (mCheckUITyte != TabType.eFinal) )
		{
			// 不是本界面显示的
			return;
		}
		
        SetCurTabType(mCheckUITyte);
    }

    void OnCurrencyChange(EventArgEx arg)
    {
		InitCurrency();
    }
    #endregion
    
}
