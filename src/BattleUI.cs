/*
 * Builds the battle screen's UI under the UI camera: a main in-battle panel plus one end-of-battle
 * result panel, both loaded from asset bundles when the component starts. The single instance is
 * kept in a static field, so battle code can drive it through static calls that forward skill,
 * buff, hit, drop and timer events to the main panel. BattleEnd hides the main panel and reveals a
 * result screen chosen by battle type and outcome. That screen is either a panel loaded in Start
 * or one opened through the UI manager. Reset hides every result screen again and reinitialises
 * the main panel for the next round. The static methods that use the instance assume Start has
 * already run.
 */
using UnityEngine;
using System.Collections;

public class BattleUI : MonoBehaviour {
	
	public string battleCalDir;
	public string battleMainDir;
	/// <summary>
	/// The two bundle-dir fields are appended to Game.LanguageText and a slash to form the load
	/// path, so each language reads its own bundle.
	/// </summary>
	public string battleCalBundleDir;
	public string battleMainBundleDir;
	
	/// <summary>
	/// Each result panel is only created on the Start branch that needs it, so the others stay
	/// null; mBatMain and mBatCal cache the components of the loaded panels.
	/// </summary>
	private GameObject mBattleMainPanel;
	private BattleMainPanel mBatMain;
	private GameObject mBattleCalculate;
	private BattleCalculate mBatCal;
	private GameObject mArenaBattle;
	private GameObject mStarCapture;
	private GameObject mLearnFromBattle;
	
	/// <summary>
	/// Set in Start. Most static members dereference it without checking; only Hide and UnLoad test
	/// it for null.
	/// </summary>
	private static BattleUI mSelf = null;
	
	/// <summary>
	/// Written by PressEventListener through ScreenPressed and cleared by Hide.
	/// </summary>
	private static bool mScreenPressed = false;
	
	/// <summary>
	/// Static, so the value outlives any one instance; it is only reached through LoadIndex.
	/// </summary>
	private static int mLoadIdx;
	
	/// <summary>
	/// Runs as a coroutine so each bundle load can be awaited: the main panel is loaded first, then
	/// exactly one result panel.
	/// </summary>
	IEnumerator Start()
	{
		mSelf = this;
		
		// Assigning parent keeps the world transform, so local position, rotation and scale are
		// reset to sit the UI at the camera's origin at unit scale.
		transform.parent = Game.UICameraTransform;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.Euler(Vector3.zero);
		transform.localScale = Vector3.one;
		
		yield return StartCoroutine(LoadBattleMainPanel());

        // The logic-type checks come before the Balance checks, so a learn-from, endless or PvP
        // defend battle never loads the arena or mine panel even if mBattleType matches. For
        // example, mBattleType 2 with BT_ENDLESS loads the calculate panel.
        if(BattleManager.BattleLogicType == BattleLogicType.BT_LEARNFROM)
        {
            yield return StartCoroutine(LoadLearnFromBattleEndUI());
        }
        else if(BattleManager.BattleLogicType == BattleLogicType.BT_ENDLESS
            || BattleManager.BattleLogicType == BattleLogicType.BT_PVPDEFEND)
        {
            yield return StartCoroutine(LoadBattleCalculate());
        }
        else if (BattleManager.Balance.mBattleType == 2)
        {
            yield return StartCoroutine(LoadArenaBattleEndUI());
        }
        else if (BattleManager.Balance.mBattleType == 1 && BattleManager.Balance.mEnemyType == BATTLE_TYPE_CLIENT.PVP)
        {
            yield return StartCoroutine(LoadmStarCaptureEndUI());
        }
        else
        {
            yield return StartCoroutine(LoadBattleCalculate());
        }
    }

    /// <summary>
    /// Loads the main panel from the language-specific bundle and parents it here with a reset
    /// local transform. It caches the BattleMainPanel component and leaves the panel active, since
    /// it is the screen shown during the fight.
    /// </summary>
    IEnumerator LoadBattleMainPanel()
	{
		AssetLoader al = new AssetLoader();
		yield return StartCoroutine(al.Load(Game.LanguageText + "/" + battleMainBundleDir));
		mBattleMainPanel = Instantiate(al.obj) as GameObject;
		mBattleMainPanel.transform.parent = transform;
		mBattleMainPanel.transform.localScale = Vector3.one;
		mBattleMainPanel.transform.localPosition = Vector3.zero;
		mBattleMainPanel.transform.localRotation = Quaternion.Euler(0,0,0);
		mBatMain = mBattleMainPanel.GetComponent<BattleMainPanel>();
		mBattleMainPanel.SetActive(true);
	}
	
	/// <summary>
	/// Same load pattern, but the panel is left inactive until BattleEnd activates it on a win.
	/// </summary>
	IEnumerator LoadBattleCalculate()
	{
		AssetLoader al = new AssetLoader();
		yield return StartCoroutine(al.Load(Game.LanguageText + "/" + battleCalBundleDir));
		mBattleCalculate = Instantiate(al.obj) as GameObject;
		mBattleCalculate.transform.parent = transform;
        mBattleCalculate.transform.localScale = Vector3.one;
        mBattleCalculate.transform.localPosition = Vector3.zero;
        mBattleCalculate.transform.localRotation = Quaternion.Euler(0, 0, 0);
        mBatCal = mBattleCalculate.GetComponent<BattleCalculate>();
		mBattleCalculate.SetActive(false);
	}
	
	/// <summary>
	/// Arena, learn-from and mine-fight panels use fixed PathConfig paths with no language prefix
	/// and start inactive. BattleEnd activates them and calls ShowInfo on their component.
	/// </summary>
	IEnumerator LoadArenaBattleEndUI()
	{
		AssetLoader al = new AssetLoader();
		yield return StartCoroutine(al.Load(PathConfig.ArenaBattleEndUI));
		mArenaBattle = Instantiate(al.obj) as GameObject;
		mArenaBattle.transform.parent = transform;
		mArenaBattle.transform.localScale = Vector3.one;
		mArenaBattle.transform.localPosition = Vector3.zero;
		mArenaBattle.transform.localRotation = Quaternion.Euler(0,0,0);

		mArenaBattle.SetActive(false);
	}
	
    IEnumerator LoadLearnFromBattleEndUI()
    {
        AssetLoader al = new AssetLoader();
        yield return StartCoroutine(al.Load(PathConfig.ChallengeUI));

        mLearnFromBattle = Instantiate(al.obj) as GameObject;
        mLearnFromBattle.transform.parent = transform;
        mLearnFromBattle.transform.localScale = Vector3.one;
        mLearnFromBattle.transform.localPosition = Vector3.zero;
        mLearnFromBattle.transform.localRotation = Quaternion.Euler(0, 0, 0);

        mLearnFromBattle.SetActive(false);
    }

	/// <summary>
	/// Loaded from the same MineFightEndUI path that Reset also hides through the UI manager.
	/// </summary>
	IEnumerator LoadmStarCaptureEndUI()
	{
		AssetLoader al = new AssetLoader();
		yield return StartCoroutine(al.Load(PathConfig.MineFightEndUI));
		mStarCapture = Instantiate(al.obj) as GameObject;
		mStarCapture.transform.parent = transform;
		mStarCapture.transform.localScale = Vector3.one;
		mStarCapture.transform.localPosition = Vector3.zero;
        mStarCapture.transform.localRotation = Quaternion.Euler(0, 0, 0);

		mStarCapture.SetActive(false);
	}


    /// <summary>
    /// Deactivates every locally held result panel that exists and hides the result screens the UI
    /// manager may have opened. It then reactivates the main panel and waits for its Init with the
    /// new ships before opening the press listener, so presses are only taken once the panel is set
    /// up.
    /// </summary>
    public static IEnumerator Reset(GameObject[] ships)
    {
        if (null != mSelf.mBattleCalculate)
            mSelf.mBattleCalculate.SetActive(false);
        if (null != mSelf.mArenaBattle)
            mSelf.mArenaBattle.SetActive(false);
        if (null != mSelf.mStarCapture)
            mSelf.mStarCapture.SetActive(false);
        if (null != mSelf.mLearnFromBattle)
        {
            mSelf.mLearnFromBattle.SetActive(false);
        }
        // These six paths cover every screen BattleEnd opens through the UI manager (PlayerFight,
        // WorldBoss, FormationFight, BattleFaile) plus MineFightEndUI and ChallengeUI.
        UIMgr.GetInstence().HideUI(PathConfig.WorldBossEndUI);
        UIMgr.GetInstence().HideUI(PathConfig.PlayerFightEndUI);
        UIMgr.GetInstence().HideUI(PathConfig.MineFightEndUI);
        UIMgr.GetInstence().HideUI(PathConfig.FormationFightEndUI);
        UIMgr.GetInstence().HideUI(PathConfig.ChallengeUI);
        UIMgr.GetInstence().HideUI(PathConfig.BattleFaileUI);

        mSelf.mBattleMainPanel.SetActive( true );

        yield return mSelf.StartCoroutine(mSelf.mBatMain.Init(ships));

        mSelf.mBatMain.OpenPressListener();
    }

    public static void SkillSing( SkillSing sr, Transform tarTrans )
    {
    }

    /// <summary>
    /// SkillOut, OnAddBuf, Hit and ShowDrop pass their arguments straight to the main panel.
    /// </summary>
    public static void SkillOut(SkillRelease sr, Transform tarTrans)
    {
        mSelf.mBatMain.SkillOut( sr, tarTrans );
    }

    public static void OnAddBuf(int nBufID, Transform tarTrans)
    {
        mSelf.mBatMain.OnAddBuf( nBufID, tarTrans );
    }

    public static void Hit(SkillEffect se, Transform tarTrans)
    {
        mSelf.mBatMain.Hit(se, tarTrans);
    }

    public static void ShowDrop( int itemID, DROP_TYPE dropType, Transform tarTrans)
    {
        mSelf.mBatMain.ShowDrop(itemID, dropType, tarTrans);
    }

    /// <summary>
    /// Click handler for the notice shown when auto-run is switched off; it only closes that
    /// notice.
    /// </summary>
    private static void NullDealCallback(GameObject obj)
    {
        AgainToVerify.CloseVerifyUI();
    }

    /// <summary>
    /// Hides the main panel first, then shows one result screen by logic type. A win shows a reward
    /// panel, and a loss opens BattleFaileUI with the logic type as its argument. Types not listed
    /// in the switch show nothing.
    /// </summary>
    public static void BattleEnd()
    {
        mSelf.mBattleMainPanel.SetActive(false);

        // A lost battle stops dungeon auto-run and tells the player, before the result screen
        // opens.
        if(BattleManager.BattleWin == false && FubenMgr.IsAutoExec())
        {
            FubenMgr.SetAutoExec(false);
            AgainToVerify.ShowVerifyInfo(StrDicField.GetStr(STRDIC_TYPE.FubenAutoExecFunClose), new UIEventListener.VoidDelegate(NullDealCallback), SettingMgr.PlayFlag.Play_None);
        }

        switch (BattleManager.BattleLogicType)
        {
            // On a win these types show the calculate panel, filled from
            // BattleManager.GetBattleCalculateInfo.
            case BattleLogicType.BT_COMMON:
            case BattleLogicType.BT_NAVIGATE:
            case BattleLogicType.BT_ENDLESS:
            case BattleLogicType.BT_PVPDEFEND:
            case BattleLogicType.BT_ALLIANCE_FUBEN:
                if (BattleManager.BattleWin)
                {
                    mSelf.mBattleCalculate.SetActive(true);
                    mSelf.mBatCal.ShowInfo(BattleManager.GetBattleCalculateInfo());
                }
                else
                {
                    UIMgr.GetInstence().ShowUI(PathConfig.BattleFaileUI, new object[]{BattleManager.BattleLogicType});

                }
                break;
            case BattleLogicType.BT_WORLDCUP_SIMULATE:
                if (BattleManager.BattleWin)
                {
                    mSelf.mBattleCalculate.SetActive(true);
                    mSelf.mBatCal.ShowInfo(BattleManager.GetBattleCalculateInfo());
                }
                else
                {
                    // For world-cup simulate, arena and learn-from losses, the UI manager's state
                    // root is set to this object before the failure screen opens.
                    UIMgr.GetInstence().SetStateUIRoot(mSelf.gameObject);
                    UIMgr.GetInstence().ShowUI(PathConfig.BattleFaileUI, new object[]{BattleManager.BattleLogicType});
                }
                break;
            // A win against a PVP enemy opens PlayerFightEndUI; any other enemy gets the calculate
            // panel.
            case BattleLogicType.BT_STARRS:
                if (BattleManager.BattleWin)
                {
                    if (BattleManager.Balance.mEnemyType == BATTLE_TYPE_CLIENT.PVP)
                    {
                        if (BattleManager.Balance.mEnemyType == BATTLE_TYPE_CLIENT.PVP)
                        {
							UIMgr.GetInstence().ShowUI(PathConfig.PlayerFightEndUI);
                        }
                        else
                        {
                            mSelf.mBattleCalculate.SetActive(true);
                            mSelf.mBatCal.ShowInfo(BattleManager.GetBattleCalculateInfo());
                        }
                    }
                    else
                    {
                        mSelf.mBattleCalculate.SetActive(true);
                        mSelf.mBatCal.ShowInfo(BattleManager.GetBattleCalculateInfo());
                    }
                }
                else
                {
                    UIMgr.GetInstence().ShowUI(PathConfig.BattleFaileUI, new object[]{BattleManager.BattleLogicType});
                }
                break;
            // The PVP branch uses mStarCapture, which Start only created when mBattleType is 1 and
            // the enemy is PVP; other enemies get the calculate panel.
            case BattleLogicType.BT_STAR_CAPTURE:
                if (BattleManager.BattleWin) 
                {
                    if(BattleManager.Balance.mEnemyType != BATTLE_TYPE_CLIENT.PVP)
                    {
                        mSelf.mBattleCalculate.SetActive(true);
                        mSelf.mBatCal.ShowInfo(BattleManager.GetBattleCalculateInfo());
                    }
                    else
                    {
                        mSelf.mStarCapture.SetActive(true);
                        mSelf.mStarCapture.GetComponent<MineFightEndUI>().ShowInfo();
                    }
                }
                else
                {
                    UIMgr.GetInstence().ShowUI(PathConfig.BattleFaileUI, new object[]{BattleManager.BattleLogicType});
                }
                break;
            case BattleLogicType.BT_ARENA:
                if (BattleManager.BattleWin)
                {
                    mSelf.mArenaBattle.SetActive(true);
                    mSelf.mArenaBattle.GetComponent<ArenaEnd>().ShowInfo();
                }
                else
                {
                    UIMgr.GetInstence().SetStateUIRoot(mSelf.gameObject);
                    UIMgr.GetInstence().ShowUI(PathConfig.BattleFaileUI, new object[]{BattleManager.BattleLogicType});
                }
                break;
            case BattleLogicType.BT_WORLDBOSS:
                if (BattleManager.BattleWin)
                {
                    UIMgr.GetInstence().ShowUI(PathConfig.WorldBossEndUI);
                }
                else
                {
                    UIMgr.GetInstence().ShowUI(PathConfig.BattleFaileUI, new object[]{BattleManager.BattleLogicType});
                }
                break;
            // Alliance battles open FormationFightEndUI whatever the outcome.
            case BattleLogicType.BT_ALLIANCE:
            case BattleLogicType.BT_LOGIC_ALLIANCEPVE:
                UIMgr.GetInstence().ShowUI(PathConfig.FormationFightEndUI);
                break;
            case BattleLogicType.BT_LEARNFROM:
                if (BattleManager.BattleWin)
                {
                    mSelf.mLearnFromBattle.SetActive(true);
                    mSelf.mLearnFromBattle.GetComponent<ChallengeUI>().ShowInfo();
                }
                else
                {
                    UIMgr.GetInstence().SetStateUIRoot(mSelf.gameObject);
                    UIMgr.GetInstence().ShowUI(PathConfig.BattleFaileUI, new object[]{BattleManager.BattleLogicType});
                }
                break;
            // On a win these open PlayerFightEndUI instead of a local panel.
            case BattleLogicType.BT_SPACE_PVP:
            case BattleLogicType.BT_LOGCI_WORLDCUP:
                if (BattleManager.BattleWin)
                {
                    UIMgr.GetInstence().ShowUI(PathConfig.PlayerFightEndUI);
                }
                else
                {
                    UIMgr.GetInstence().ShowUI(PathConfig.BattleFaileUI, new object[]{BattleManager.BattleLogicType});
                }
                break;
        }
    }

    /// <summary>
    /// Story battles only hide the main panel and open no result screen.
    /// </summary>
    public static void StoryBattleEnd()
    {
        mSelf.mBattleMainPanel.SetActive(false);
    }

    public static void HideAccelerateAndTime()
    {
        mSelf.mBatMain.HideAccelerate();
        mSelf.mBatMain.HideTime();
    }

    public static void UpdateBattleTime(int timePassed)
    {
        mSelf.mBatMain.UpdateBattleTime(timePassed);
    }

    /// <summary>
    /// Static so listeners can write it without a reference to the instance.
    /// </summary>
    public static bool ScreenPressed
    {
        get { return mScreenPressed; }
        set { mScreenPressed = value; }
    }

    /// <summary>
    /// Reactivates the whole UI with the main panel shown and the calculate panel hidden.
    /// </summary>
    public static void Show()
    {
        mSelf.gameObject.SetActive(true);
        // mBattleCalculate is only loaded on some paths; on the learn-from path it is null.
        if (null != mSelf.mBattleCalculate)
            mSelf.mBattleCalculate.SetActive(false);
        mSelf.mBattleMainPanel.SetActive( true );
    } 
    
    /// <summary>
    /// Checks the instance so it can run before Start has set it. It also clears the press flag so
    /// a press held at hide time does not carry over.
    /// </summary>
    public static void Hide()
    {
        if(null != mSelf)
        {
            mSelf.gameObject.SetActive(false);
            mScreenPressed = false;
        }
    }

    /// <summary>
    /// Hides first, then destroys the main panel, the calculate panel and this object, which takes
    /// its remaining children with it.
    /// </summary>
    public static void UnLoad()
    {
        Hide();
        if (null != mSelf)
        {
            Destroy(mSelf.mBattleMainPanel);
            Destroy(mSelf.mBattleCalculate);
            Destroy(mSelf.gameObject);
        }
    }

    public static int LoadIndex
    {
        get { return mLoadIdx; }
        set { mLoadIdx = value; }
    }

}
