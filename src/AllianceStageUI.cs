/*
 * Drives the alliance stage panel. Start wires the exit, enter, award-icon and claim-button
 * clicks, subscribes RefreshDymUI to the alliance fuben data event and fills the screen once. The
 * fixed reward block comes from game config and the item table. The dynamic block is the current
 * and previous top player, their scores and the kill step, and it is read from the
 * AllianceFubenMgr singleton each time data arrives. The kill-flag objects are hidden at start and
 * shown after mInterval seconds, and the claim button state is recomputed after every dynamic
 * refresh and after each claim request.
 */
using UnityEngine;

public class AllianceStageUI : MonoBehaviour {

    public GameObject objExit;
    public GameObject objEnter;
    /// <summary>
    /// One flag per step, compared by index with the manager's current step: flags below it are
    /// grayed, the flag equal to it is animated, and later flags stay plain.
    /// </summary>
    public GameObject[] objKillFlag;   
    public GameObject objGetAward;

    public UILabel labelKillNum;
    public UILabel labelCurPlayerName;
    public UILabel labelCurPlayerScore;
    public UILabel labelPrePlayerName;
    public UILabel labelPrePlayerScore;  
    public UISprite imgAward1;
    public UILabel labelAward1;
    public UISprite imgAward2;
    public UILabel labelAward2;

    /// <summary>
    /// Delay in seconds handed to Invoke in Start before the kill flags are shown.
    /// </summary>
    public float mInterval = 2;

    // Use this for initialization
    void Start () {

        UIEventListener.Get(this.objExit).onClick += OnClkExit;
        UIEventListener.Get(this.objEnter).onClick += OnClkEnter;       
        UIEventListener.Get(this.imgAward1.gameObject).onClick += OnClkAward;
        UIEventListener.Get(this.imgAward2.gameObject).onClick += OnClkAward;
        UIEventListener.Get(this.objGetAward).onClick += OnClkGetAward;

        // Removed again in OnDestroy, so the event does not keep calling into this panel after it
        // is destroyed.
        EventMgr.RegisterEvent(EventEnum.OnRecvAllianceFubenData, RefreshDymUI);

        // Runs before the flags are deactivated below, so their gray state and tweener are already
        // set when ShowMonsterObj turns them back on.
        RefreshUI();

		UIResHelper.LoadSpriteRes(this.gameObject);

        foreach (GameObject obj in this.objKillFlag)
        {
            obj.SetActive(false);
        }

        // Invoke looks the method up by this string, so renaming ShowMonsterObj without changing
        // the string leaves the flags hidden.
        this.Invoke("ShowMonsterObj", mInterval);        
	}

    private void ShowMonsterObj()
    {
        foreach (GameObject obj in this.objKillFlag)
        {
            obj.SetActive(true);        
        }
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnRecvAllianceFubenData, RefreshDymUI);
        // Closing the panel also hides any item tooltip opened from the award icon.
        ItemToolTip.HideToolTip();
        Singleton<AllianceFubenMgr>.Instance().CloseEnterUI();
    }

    /// <summary>
    /// The event argument is ignored; only the dynamic block is redrawn, because the fixed rewards
    /// come from static config.
    /// </summary>
    private void RefreshDymUI(EventArgEx arg)
    {
        this.RefreshDymInfo();        
    }

    private void OnClkExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.AllianceStageUI);
    }

    private void OnClkEnter(GameObject obj)
    {
        // When the manager refuses entry, the buff screen is not opened; otherwise the alliance
        // battle type is passed to StageBuffUI as its argument.
        if (!Singleton<AllianceFubenMgr>.Instance().CheckCanEnter())
        {
            return;
        }      
        UIMgr.GetInstence().ShowUI(PathConfig.StageBuffUI, (int)GameConst.BattleTypeValue.AllianceFuben);
    }

    private void OnClkAward(GameObject obj)
    {
        // Only the first award icon opens a tooltip, using the same config item id that
        // RefreshFixAward shows.
        if (imgAward1.gameObject == obj)
        {         
            int nItemID = (int)GameConfigField.GetValue(GameConfigKeys.AllianceFubenAwardItemType);
           ItemToolTip.ShowToolTip(nItemID);
        }
        else if (imgAward2.gameObject == obj)
        {
           
        }        
    }

    private void OnClkGetAward(GameObject obj)
    {
        Singleton<AllianceFubenMgr>.Instance().RqGetTopAward();
        // The button is re-evaluated at once from whatever the manager reports now; a later data
        // event refreshes it again through RefreshDymInfo.
        this.RefreshGetAwardBtnState();
    }

    /// <summary>
    /// The button is enabled and un-grayed only when data has been received and
    /// IsCanGetAward(false) is true; both other cases disable and gray it.
    /// </summary>
    private void RefreshGetAwardBtnState()
    {
        UIImageButton uibtnAward = objGetAward.GetComponent<UIImageButton>();
        if (!Singleton<AllianceFubenMgr>.Instance().IsRecvAllianceFubenData())
        {
            uibtnAward.Enable(false);
            GameTool.SetImgGray(uibtnAward.target, true);
            return;
        }

        if (Singleton<AllianceFubenMgr>.Instance().IsCanGetAward(false))
        {
            uibtnAward.Enable(true);
            GameTool.SetImgGray(uibtnAward.target, false);
        }
        else
        {
            uibtnAward.Enable(false);
            GameTool.SetImgGray(uibtnAward.target, true);
        }
    }

    private void RefreshUI()
    {
        this.RefreshFixAward();
        this.RefreshDymInfo();
    }

    private void RefreshFixAward()
    {
        int nItemID = (int)GameConfigField.GetValue(GameConfigKeys.AllianceFubenAwardItemType);
        int nCountItme = (int)GameConfigField.GetValue(GameConfigKeys.AllianceFubenAwardItemNum);
        int nCountMoney = (int)GameConfigField.GetValue(GameConfigKeys.AllianceFubenAwardMoneyNum);
        // Counts are shown with an "x" prefix, so a config item count of 5 reads "x5"; only the
        // first award gets an icon from the item table.
        labelAward1.text = "x" + nCountItme;
        labelAward2.text = "x" + nCountMoney;

        ItemField itemField = Table<ItemField>.GetField(nItemID);
        string strAltasName = itemField.mItemAltasName;
        string strImgName = itemField.mImageName;
        UIResHelper.SetSpriteImg(imgAward1, strAltasName, strImgName);
    }

    private void RefreshDymInfo()
    {
        string strNoRecord = StrDicField.GetStr(STRDIC_TYPE.Norecord);
        // Before any data arrives, names show the no-record string, numbers show "0", and every
        // flag is un-grayed with its tween stopped.
        if (!Singleton<AllianceFubenMgr>.Instance().IsRecvAllianceFubenData())
        {
            labelCurPlayerName.text = strNoRecord;
            labelPrePlayerName.text = strNoRecord;            
            labelCurPlayerScore.text = "0";
            labelPrePlayerScore.text = "0";
            labelKillNum.text = "0";

            int nStepMax = this.objKillFlag.Length;
            for (int i = 0; i < nStepMax; ++i)
            {
                this.objKillFlag[i].GetComponent<UITweener>().enabled = false;
                GameTool.SetImgGray(this.objKillFlag[i].GetComponent<UISprite>(), false);
            }
            this.RefreshGetAwardBtnState();
            return;
        }

        string strCurPlayerName = Singleton<AllianceFubenMgr>.Instance().GetCurTopPlayerName();
        // A null or empty top-player name also falls back to the no-record string.
        if (string.IsNullOrEmpty(strCurPlayerName))
        {
            strCurPlayerName = strNoRecord;
        }
        labelCurPlayerName.text = strCurPlayerName;


        string strPrePlayerName = Singleton<AllianceFubenMgr>.Instance().GetPreTopPlayerName();
        if (string.IsNullOrEmpty(strPrePlayerName))
        {
            strPrePlayerName = strNoRecord;
        }
        labelPrePlayerName.text = strPrePlayerName;

        labelPrePlayerScore.text = string.Empty + Singleton<AllianceFubenMgr>.Instance().GetPreTopPlayerScore();
        labelCurPlayerScore.text = string.Empty + Singleton<AllianceFubenMgr>.Instance().GetCurTopPlayerScore();
        
        // The step is used both as the kill count and as a flag index. With step 2 and four flags,
        // flags 0 and 1 turn gray, flag 2 tweens, and flag 3 stays plain. A step at or past the
        // flag count grays every flag and animates none.
        int nCurStep = (int)Singleton<AllianceFubenMgr>.Instance().GetStep();
        labelKillNum.text = string.Empty + nCurStep;
        int nCount = this.objKillFlag.Length;
        for (int i = 0; i < nCount; ++i)
        {
            this.objKillFlag[i].GetComponent<UITweener>().enabled = (i == nCurStep);
            if (i == nCurStep)
            {
                // Besides enabling the tweener, the current flag's tween is played forward.
                this.objKillFlag[i].GetComponent<UITweener>().Play(true);
            }
            GameTool.SetImgGray(this.objKillFlag[i].GetComponent<UISprite>(), (i < nCurStep));
        }

        this.RefreshGetAwardBtnState();
    }
}
