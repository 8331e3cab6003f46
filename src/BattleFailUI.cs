/*
 * Runs the end-of-battle panel opened under PathConfig.BattleFaileUI. OnEnable reads the battle
 * logic type from the UI argument, sets the tip, and builds one suggestion entry per
 * BattleFailField row that matches the player level. It also adds a PanelLoader whose callback
 * marks loading as done. Start wires the buttons, plays a win or fail sound chosen by
 * BattleManager.BattleWin, and starts a repeating timer that shows the entries' buttons one at a
 * time. Exit, replay and statistics do nothing until loading is finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleFailUI : MonoBehaviour 
{
    //弹出战斗失败界面；
    public UILabel          uiSmallTips;        //小贴士；
    public GameObject       uiFailTemplete;     //可强化项模板；
    public GameObject       uiFightCostBtn;     //战斗统计按钮；
    public GameObject       uiCostReturnBtn;    //战斗统计返回按钮；
    public GameObject       uiOverBtn;          //退出；
    public GameObject       uiReplayBtn;        //重打一次;
    public UIPanel          uiStrongPanel;      //内容面板；
    public GameObject       uiPanelObj;         //本面板显示的对象实体；

    /// <summary>
    /// Statistics object handed back through ShowLostCallBack. When non-null, OnDestroy also hides
    /// the statistics UI.
    /// </summary>
    private GameObject      mLostList;
    private BattleLogicType mBattleType;

    /// <summary>
    /// Period of the showtween cycle in seconds, read once when InvokeRepeating starts in Start.
    /// </summary>
    public float timespace = 1.0f;
    /// <summary>
    /// Index of the next button to show; it wraps to 0 on reaching the list length.
    /// </summary>
    private int miCount = 0;

    /// <summary>
    /// Delay between hiding all buttons and showing the current one.
    /// </summary>
    public float timespaceShow = 0.5f;
    private int miCurTweenId = 0;
    private List<GameObject>  mobjlist = new List<GameObject>();
    void Start()
    {
        UIEventListener.Get(uiFightCostBtn).onClick = FightCoastOnClick;
        UIEventListener.Get(uiCostReturnBtn).onClick = CostReturnOnClick;
        UIEventListener.Get(uiOverBtn).onClick = FightOverBtnOnClick;
        UIEventListener.Get(uiReplayBtn).onClick = ReplayBtnOnClick;
        InvokeRepeating("showtween", 0.0f, timespace);

        if (BattleManager.BattleWin)
        {
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sflightwin;
        }
        else
        {
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sflightfaile;
        }
        PlayNormalSound.sui_AudioSource.audio.Play();
    }

    private void showtween()
    {
        // Each tick hides every button, then schedules only the current one to reappear after
        // timespaceShow. With three buttons the ids run 0, 1, 2, 0 and so on. With an empty list
        // miCount resets to 0 and nothing is shown.
        for(int i = 0; i < mobjlist.Count; i ++)
        {
            mobjlist[i].SetActive(false);
        }
        miCurTweenId = miCount++;
        if(miCount >= mobjlist.Count)miCount = 0;
        Invoke("showtweendelay", timespaceShow);
    }
    private void showtweendelay()
    {
        // With an empty list the id 0 is out of range, so nothing is shown.
        if(miCurTweenId  < mobjlist.Count)
	        mobjlist[miCurTweenId].SetActive(true);
        // Clears any other pending call of this method.
        CancelInvoke("showtweendelay");
    }
    void OnEnable()
    {
        // OnEnable runs before Start, so the type, tip and entries exist before the first
        // showtween tick.
        mBattleType = UIMgr.GetInstence().GetUIArg<BattleLogicType>(PathConfig.BattleFaileUI, 0);

        InitDefault();

        InitCanStrongList();

        LoadRes();
    }

    //按挑战跳转处理；
    public void Goto(int nGotoID)
    {
        // World-boss battles hide the world-boss UI before navigating; the endless case does
        // nothing extra.
        switch (mBattleType)
        {
            case BattleLogicType.BT_WORLDBOSS:
                UIMgr.GetInstence().HideUI(PathConfig.WorldBossUI);
                break;
            case BattleLogicType.BT_ENDLESS:
                break;
        }

        if (GoToDestination.Go(nGotoID))
        {
            
        }
    }

    //--------------------------------------------------------------------
    //结束战斗；
    //--------------------------------------------------------------------
    public void CurtainReady()
    {
        // Runs once the curtain covers the screen. It closes the battle player and removes the
        // curtain, then announces the end through BattleDelegate and through the OnBattleEnd event
        // carrying BattleManager.Deploy. It hides this panel last.
        BattlePlayer.Close(); 
        
        Curtain.HideCurtain();

        BattleDelegate.OnBattleEnd();

        switch (mBattleType)
        {
            case BattleLogicType.BT_ARENA:
                {
                    // achievement  ACHIEVEMENT_ARENA_WIN
                    uint val = 0;
                    Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_ARENA_WIN, val, 0L);
                    break;
                }
        }

        EventArgEx args = new EventArgEx();
        args.Add(BattleManager.Deploy);
        EventMgr.FireEvent(EventEnum.OnBattleEnd, args);

        UIMgr.GetInstence().HideUI(PathConfig.BattleFaileUI);
    }
    //--------------------------------------------------------------------
    //伤兵统计
    //--------------------------------------------------------------------
    void FightCoastOnClick(GameObject go)
    {
        // Ignored until PanelLoader reports that resources are loaded.
        if (!mIsLoadFinish)
        {
            return;
        }

        // The callback stores the created statistics object in mLostList, so OnDestroy can hide
        // it.
        BattleStatisticUI.Show(false, ShowLostCallBack, this.gameObject);

        HideCurrentPanel();

        // The statistics button hides and the return button shows; CostReturnOnClick reverses
        // both.
        SetCostBtn(true);
    }
    void CostReturnOnClick(GameObject go)
    {
        BattleStatisticUI.Hide();

        ShowCurrentPanel();

        SetCostBtn(false);
    }
    void HideCurrentPanel()
    {
        uiPanelObj.SetActive(false);
    }
    void ShowCurrentPanel()
    {
        uiPanelObj.SetActive(true);
    }
    void ShowLostCallBack(GameObject obj)
    {
        mLostList = obj;
    }
    void SetCostBtn(bool bStatics)
    {
        uiFightCostBtn.SetActive(!bStatics);
        uiCostReturnBtn.SetActive(bStatics);
    }

    void OnDestroy()
    {
        // The statistics UI is hidden only if it was opened from here; the repeating showtween
        // call is cancelled either way.
        if (mLostList != null)
        {
            BattleStatisticUI.Hide();
            mLostList = null;
        }
        CancelInvoke("showtween");
    }

    //--------------------------------------------------------------------
    //按钮回调
    //--------------------------------------------------------------------
    /// <summary>
    /// 退出回调
    /// </summary>
    /// <param name="go"></param>
    void FightOverBtnOnClick(GameObject go)
    {
        if (!mIsLoadFinish)
        {
            return;
        }

        Curtain.ShowCurtain(CurtainReady);
    }
    /// <summary>
    /// 再次挑战
    /// </summary>
    /// <param name="go"></param>
    void ReplayBtnOnClick(GameObject go)
    {
        if (!mIsLoadFinish)
        {
            return;
        }

        Curtain.ShowCurtain(RePlayBattle);
    }
    //--------------------------------------------------------------------
    void RePlayBattle()
    {
        // The load check from the click handlers is applied again when the curtain callback runs.
        if (!mIsLoadFinish)
        {
            return;
        }

        BattlePlayer.RePlayBattle();
    }

    //--------------------------------------------------------------------
    //界面初始化；
    //--------------------------------------------------------------------
    void InitDefault()
    {
        uiSmallTips.text = StrDicField.GetStr(STRDIC_TYPE.BattleFailTip);

        switch (mBattleType)
        {
            case BattleLogicType.BT_ARENA:
                // The arena tip shows the player's rank one-based (mRank + 1). The world-boss tip
                // shows m_AllDamage from mStat[1] of the battle manager's valuation. Other types
                // keep the generic tip set above.
                uiSmallTips.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.BattleFailArenTip), Player.PlayerBase.mRank + 1);
                break;
            case BattleLogicType.BT_WORLDBOSS:
                BG_BattleManager BM = BG_GameLogicModuleManager.GetInstance().GetBattleManager();

                uint dam = BM.Valuate.mStat[1].m_AllDamage;
                uiSmallTips.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.BattleFailWorldBossTip), dam);
                break;
        }
    }
    void InitCanStrongList()
    {
        ushort nPlayerLv = Player.PlayerBase.muLevel;
        foreach (BattleFailField field in Table<BattleFailField>.GetElemAt())
        {
            // A row applies when the player level lies inside its inclusive range; for example,
            // level 20 matches a row with 15 and 25. Every matching row adds an entry.
            if (nPlayerLv >= field.mBeginLv && nPlayerLv <= field.mEndLv)
            {
                GameObject obj = Instantiate(uiFailTemplete) as GameObject;
                obj.transform.parent = uiStrongPanel.transform;
                // Keeps the template's z, resets x and y, and forces scale 1 under the panel.
                obj.transform.localPosition = new Vector3(0, 0, uiFailTemplete.gameObject.transform.localPosition.z);
                obj.transform.localScale = new Vector3(1, 1, 1);

                BattleFailStrongTemplete templete = obj.GetComponent<BattleFailStrongTemplete>();
                // An instance without the component is not activated here and adds nothing to the
                // button cycle.
                if (null == templete)
                    continue;
                // Only a non-null button returned by Show joins the showtween cycle.
                GameObject button = templete.Show(field);
                if (button != null)
                    mobjlist.Add(button);
                obj.SetActive(true);
            }
        }
        uiStrongPanel.GetComponent<UITable>().Reposition();
    }

    //--------------------------------------------------------------------
    //读资源；
    //--------------------------------------------------------------------
    void LoadRes()
    {
        // The loader is added only once. While it loads, mIsLoadFinish is false and the buttons do
        // nothing. If a PanelLoader already exists, the flag is left as it is.
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();

            mIsLoadFinish = false;

            gameObject.GetComponent<PanelLoader>().onCallback = OnResLoad;
        }
    }
    /// <summary>
    /// Starts true, so without a new loader the buttons respond at once.
    /// </summary>
    private bool mIsLoadFinish = true;
    void OnResLoad()
    {
        mIsLoadFinish = true;
    }
}
