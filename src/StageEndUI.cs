/*
 * Shows the result screen after a stage. It draws currency rewards, the time compared with the par
 * time, and the star conditions, then lights the conditions one by one on a timer until the earned
 * star count is reached. Three-star clears open a random reward pick, which fades out after the
 * player chooses and closes it. Tower stages get a next-floor button that targets the next tower
 * row in the config table.
 */
using UnityEngine;

public class StageEndUI : MonoBehaviour
{
    public GameObject objExitBtn;
    public UILabel labelNormaltim;
    public UILabel labelTime;
    public UISprite[] spriteMoney;
    public UILabel[] labelMoney;
    public GameObject[] objStar;
    public GameObject[] objRandAward;    
    public GameObject objRandAwardPanel;
    public GameObject objNextFloor;     //下一层按钮

    public int mCurStarNum = 0;

    public GameObject objCloseAward;

    public GameObject[] PanelList; 

    public GameObject[] objStarCondition;
    /// <summary>
    /// One flag per star condition slot; slot 0 is always treated as met and the other two are
    /// filled in order by RefreshUI.
    /// </summary>
    private bool[] mbCondition = new bool[3];
    Color mGrayClr = new Color(99.0f / 255.0f, 99.0f / 255.0f, 99.0f / 255.0f);
    /// <summary>
    /// Original label colours saved in Awake so RefreshCondition can restore them when a condition
    /// lights up.
    /// </summary>
    Color[] mOldClr = new Color[3];

    FubenConfigField mTabRight; 

    /// <summary>
    /// How many met conditions the next timer tick should light; starts at 1 in RefreshUI.
    /// </summary>
    int miStep = 0;

    void Awake()
    {
        objRandAwardPanel.SetActive(false);
        objExitBtn.SetActive(false);
        objNextFloor.SetActive(false);

        UIEventListener.Get(objExitBtn).onClick += OnClkBtnExit;
        UIEventListener.Get(objNextFloor).onClick += OnClkBtnNextFloor;
        for (int i = 0; i < objRandAward.Length; ++i )
        {
            UIEventListener.Get(objRandAward[i]).onClick += SelRandAward;
        }

        UIEventListener.Get(objCloseAward).onClick += OnClkCloseAward;

        // Every condition starts gray, and RefreshCondition restores colour only for met ones.
        for (int i = 0; i < objStarCondition.Length; ++i)
        {
            GameObject obj = objStarCondition[i];
            UISprite spr = obj.GetComponentInChildren<UISprite>();
            if (spr != null)
            {
                GameTool.SetImgGray(spr, true);
            }

            UILabel lab = obj.GetComponentInChildren<UILabel>();
            if (lab != null)
            {
                mOldClr[i] = lab.color;
                lab.color = mGrayClr;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        RefreshUI();

		UIResHelper.LoadSpriteRes(PathConfig.StageEndUI);
    }

    void OnClkBtnExit(GameObject obj)
    {
        StoryManager.MonsterDieStory(1);
        UIMgr.GetInstence().HideUI(PathConfig.StageEndUI);
        EventMgr.FireEvent(EventEnum.OnLeaveStage);

        // Clears the bought stage buff; StageBuffUIMain treats uint.MaxValue as having no buff.
        Player.PlayerBase.muFubenBuffID = uint.MaxValue;
    }

    void OnClkBtnNextFloor(GameObject obj)
    {
        // Only clickable when LoadData found a next tower row, because the button is disabled
        // otherwise.
        EventMgr.FireEvent(EventEnum.OnEnterStage, mTabRight.miTransferID);
        UIMgr.GetInstence().HideUI(PathConfig.StageEndUI);
        
    }

    void RefreshUI()
    {
        FubenMgr.FubenResult fubenResult = FubenMgr.GetFubenResult();
        
        int battleTime = fubenResult.mbyBattleTime;
        mCurStarNum = fubenResult.mbyStar;

        HideMoney();
        int idx = 0;

        FubenConfigField fubenTab = Table<FubenConfigField>.GetField(Player.MapID) as FubenConfigField;

        //每个货币类型
        for (int i = 0; i < 3; ++i)
        {

            if (fubenResult.marrMoneyType[i] >= 0 && fubenResult.marrMoneyNum[i] > 0)
            {
                // Base amount is the table award scaled by the system rate percent. Any amount in
                // the result above the table award is shown as a bonus: award 100, rate 100 and
                // result 130 display "100(+30)".
                int MoneyOld = Mathf.FloorToInt(fubenTab.marrAwardMoney[i] * fubenResult.mSysFubenCurrencyRate / 100);

                string strMoneyNum = string.Empty;
                if (fubenTab.marrAwardMoney[i] < fubenResult.marrMoneyNum[i])
                {
                    strMoneyNum = string.Empty + MoneyOld + "(+" + (fubenResult.marrMoneyNum[i] - MoneyOld) + ")";
                }
                else
                {
                    strMoneyNum = string.Empty + MoneyOld;
                }

                ShowMoney(idx, fubenResult.marrMoneyType[i], strMoneyNum);
                ++idx;
            }

        }
        //通关所用时间
        labelNormaltim.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.StageEndUI_time), fubenTab.miNormTime);
        // Positive difference means slower than par and gets a red suffix, zero or negative a
        // green one; par 120 and time 100 display "(-20)". The bracketed hex codes are NGUI colour
        // tags.
        int shortTime = battleTime - fubenTab.miNormTime;
        string strAdd = string.Empty;
        if (shortTime > 0)
        {
            strAdd = "[FF4C4C](+" + shortTime + ")";
        }
        else if (shortTime == 0)
        {
            strAdd = "[27B728](+0)";
        }
        else if (shortTime < 0)
        {
            strAdd = "[27B728](" + shortTime + ")";
        }
        labelTime.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.StageEndUI_time), battleTime);
        labelTime.text += strAdd;

        int iStarCondition = 1;
        mbCondition[0] = true;
        
        string strTemp;
        if (fubenTab.miNormTime > 0)
        {
           strTemp = string.Format(StrDicField.GetStr(STRDIC_TYPE.FubenStarEnd_Time), fubenTab.miNormTime, fubenResult.mbyBattleTime);
           objStarCondition[iStarCondition].GetComponentInChildren<UILabel>().text = strTemp;
           // Time is met at or under par, troop loss at or under the limit, and skill use at or
           // above the requirement.
           mbCondition[iStarCondition] = fubenTab.miNormTime >= fubenResult.mbyBattleTime;
           ++iStarCondition;
        }

        if (fubenTab.miTroopLost > 0)
        {
           strTemp = string.Format(StrDicField.GetStr(STRDIC_TYPE.FubenStarEnd_TroopLost), fubenTab.miTroopLost, fubenResult.mbyTroopLost);
           objStarCondition[iStarCondition].GetComponentInChildren<UILabel>().text = strTemp;
           mbCondition[iStarCondition] = fubenTab.miTroopLost >= fubenResult.mbyTroopLost;
           ++iStarCondition;
        }

        if (fubenTab.miActiveSkillNum > 0)
        {
           strTemp = string.Format(StrDicField.GetStr(STRDIC_TYPE.FubenStarEnd_ActiveSkillNum), fubenTab.miActiveSkillNum, fubenResult.mbyActiveSkillNum);
           objStarCondition[iStarCondition].GetComponentInChildren<UILabel>().text = strTemp;
           mbCondition[iStarCondition] = fubenTab.miActiveSkillNum <= fubenResult.mbyActiveSkillNum;
           ++iStarCondition;
        }

        miStep = 1;
        // The first tick runs after mfTimeDelay and repeats at that interval until
        // RefreshCondition cancels itself.
        InvokeRepeating("RefreshCondition", mfTimeDelay, mfTimeDelay);
    }

    void RefreshTowerBtn()
    {
        FubenType eFubenType = FubenMgr.GetFubenTypeByMapID(Player.MapID);
        if (eFubenType == FubenType.FB_TOWER)
        {
            //生成下一层按钮
            objNextFloor.SetActive(true);
            // Swaps the exit and next-floor button positions, then looks up the next floor and
            // grays or disables the button when there is none.
            Vector3 vNextPos = objExitBtn.transform.localPosition;
            Vector3 vExitPos = objNextFloor.transform.localPosition;
            objExitBtn.transform.localPosition = vExitPos;
            objNextFloor.transform.localPosition = vNextPos;
            LoadData();

            UIImageButton btn = objNextFloor.GetComponent<UIImageButton>();
            GameTool.SetImgGray(btn.target, mTabRight == null);
            btn.Enable(mTabRight != null);
        }
        else
        {
            objNextFloor.SetActive(false);
        }
    }

    public float closeAwardTime = 3.0f;
    public float mfTimeDelay = 0.5f;
    /// <summary>
    /// Each tick lights the first miStep met conditions in slot order, skipping unmet ones. With 2
    /// stars: tick 1 lights one, tick 2 lights two, and tick 3 finds miStep 3 &gt; 2, stops the
    /// timer and shows objStar[1]. mCurStarNum must be at least 1 for the star index.
    /// </summary>
    void RefreshCondition()
    {
        if (miStep > mCurStarNum)
        {
            CancelInvoke("RefreshCondition");
            objStar[mCurStarNum - 1].SetActive(true);
            if(mCurStarNum == 3)
            {
                // The three-star sound plays only on a full clear.
                PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sstage_3stars;
                PlayNormalSound.sui_AudioSource.audio.Play();
            }
            return;
        }

        int iFinishStarCnt = 0, iCnt = 0;

        for (; iFinishStarCnt < objStarCondition.Length; ++iFinishStarCnt)
        {
            if (iCnt >= miStep)
            {
                break;
            }

            if (mbCondition[iFinishStarCnt] == false)
            {
                continue;
            }

            GameObject obj = objStarCondition[iFinishStarCnt];
            UISprite spr = obj.GetComponentInChildren<UISprite>();
            if (spr != null)
            {
                GameTool.SetImgGray(spr, false);
            }

            UILabel lab = obj.GetComponentInChildren<UILabel>();
            if (lab != null)
            {
                lab.color = mOldClr[iFinishStarCnt];
            }

            ++iCnt;
        }
       
        ++miStep;
    }

    void HideMoney()
    {
        for (int i = 0; i < spriteMoney.Length; ++i)
        {
            labelMoney[i].text = string.Empty;
            spriteMoney[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills one currency slot with that type's icon and the prepared text.
    /// </summary>
    void ShowMoney(int aiIdx, int aiType, string astrMoney)
    {
        spriteMoney[aiIdx].gameObject.SetActive(true);
        string strImgAtlas = CurrencyField.GetMoneyIconAssetPath(true, aiType);
        string strImgName = CurrencyField.GetMoneyIconImgName(true, aiType);
        UIResHelper.SetSpriteImg(spriteMoney[aiIdx], strImgAtlas, strImgName);
        labelMoney[aiIdx].text = astrMoney;
    }

    //显示奖励领取按两
    public void ShowRandAward()
    {
        objExitBtn.SetActive(true);
        RefreshTowerBtn();

        FubenMgr.FubenResult fubenResult = FubenMgr.GetFubenResult();

        if (fubenResult.mbyStar != 3)
            return;

        
        objRandAwardPanel.SetActive(true);
        // When the fade-out started by CloseAward ends, the reward panel is deactivated.
        objRandAwardPanel.GetComponent<TweenAlpha>().onFinished = OnFinished;
        objExitBtn.SetActive(false);
        objCloseAward.SetActive(false);

        gameObject.AddComponent<PanelLoader>();
    }

    void OnFinished(UITweener tween)
    {
        objRandAwardPanel.SetActive(false);
    }

    /// <summary>
    /// Marks only the clicked reward as selected, clears the random award data and reveals the
    /// close button.
    /// </summary>
    void SelRandAward(GameObject obj)
    {
        objExitBtn.SetActive(true);
        RefreshTowerBtn();

        for (int i = 0; i < objRandAward.Length; ++i)
        {
            if (objRandAward[i] == obj)
            {
                objRandAward[i].GetComponent<StageEndUI_RandAward>().SetSelect(true);
            }
            else
            {
                objRandAward[i].GetComponent<StageEndUI_RandAward>().SetSelect(false);
            }
        }


        RandAwardMgr.Clear();
        ShowExitBtn();

		UIResHelper.LoadSpriteRes(PathConfig.StageEndUI);
    }

    void OnClkCloseAward(GameObject obj)
    {
        if (objCloseAward != null)
        {
            // The collider is disabled so further clicks cannot restart the fade.
            objCloseAward.GetComponent<BoxCollider>().enabled = false;
        }
        CloseAward();
    }

    void ShowExitBtn()
    {
        objCloseAward.SetActive(true);
    }

    void CloseAward()
    {
        TweenAlpha tween = objRandAwardPanel.GetComponent<TweenAlpha>();
        tween.enabled = true;
        // Reset before Play so the fade always starts from the beginning, including on a repeat.
        tween.Reset();
        tween.Play(true);

        foreach (GameObject tPanel in PanelList)
        {
            tween = tPanel.GetComponent<TweenAlpha>();
            if (tween != null)
            {
                tween.enabled = true;
                tween.Reset();
                tween.Play(true);
            }
        }

        objExitBtn.SetActive(true);
    }

    /// <summary>
    /// Walks the config table in order. Non-tower rows are skipped until the first tower row and
    /// end the search after it. The tower row following the current map becomes mTabRight; e.g.
    /// tower rows A, B, C with the player on B give C, while the last tower row gives null.
    /// </summary>
    void LoadData()
    {
        bool bPass = false;
        bool bFind = false;
        mTabRight = null;
        int iCurMapID = Player.MapID;

        int idx = 0;
        foreach (FubenConfigField tab in Table<FubenConfigField>.GetElemAt())
        {
            if (FubenType.FB_TOWER != FubenMgr.GetFubenTypeByMapID(tab.ID))
            {
                if (idx > 0)//多条塔则可以取右边层，单条为多层
                {
                    break;
                }
                continue;
            }

            ++idx;
            if (bFind)
            {
                break;
            }

            if (tab.ID == iCurMapID)
            {
                bPass = true;
                continue;
            }
            if (bPass)
            {
                mTabRight = tab;
                bFind = true;
                break;
            }
        }
    }
}
