/*
 * Drives the ship factory window, where the player browses the ships the factory can build, builds
 * one, levels it up, raises its stage or views its skills. Start collects the factory's ship list
 * and shows the main ship, then the arrow buttons step through that list. Each step goes through
 * UpdateShip, which works out whether the ship is owned, sailing or buildable and then fills the
 * panel for the current page (LvUp, Stage or Spell). Costs, times and stats are read from the
 * LeadShipField table, where rows sharing a hundreds block (ID / 100) belong to one ship line.
 * Build, upgrade and switch actions go to the factory operators, and a PanelLoader flag blocks
 * navigation until resources finish loading.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShipFactoryMain : MonoBehaviour
{
    /// <summary>
    /// Tab shown in the lower panel; UpdateShip branches on it and the three tab buttons switch it.
    /// </summary>
    public enum PAGE
    {
        LvUp = 0,
        Stage,
        Spell,
    }

    /// <summary>
    /// Building GUID of this factory, set from HomeUIBase.BuildGUID in Start; build, upgrade, skill
    /// and busy checks all key off it.
    /// </summary>
    GUID mFactoryGUID = new GUID(0);
    /// <summary>
    /// GUID of the owned ship currently shown, or a GUID whose Value is 0 when the shown type has
    /// not been built.
    /// </summary>
    GUID mShipGUID = new GUID(0);

    public GameObject ShipAttr;
    public UILabel uiCurMoney;
    public UILabel uiCurOre;
    public UILabel uiCurSinOre;    
	public UILabel uiCurToken;
    public UILabel uiShipName;
    public UILabel uiShipInfo;

    public GameObject uiBtMake;
    public GameObject uiBtUpGrade;
    public GameObject uiBtChange;       
	public GameObject uiTimeIcon;
    public GameObject uiNeedTime;
    public UILabel uiPropHitNum;
    public UILabel uiPropMissNum;
    public UILabel uiPropAttackNum;
    public UILabel uiPropDefieceNum;
    public UILabel uiPropHpNum;
    public UILabel uiPripSpeed;
    public GameObject uiCurrencyMoneyIcon; 
	public GameObject uiCurrencyMoney;
    public GameObject uiCurrencyOreIcon;
    public GameObject uiCurrencyOre;
    public GameObject uiCurrencySeniorOreIcon;
    public GameObject uiCurrencySeniorOre;
    public UILabel uiShipTipsInfo;
    public GameObject uiOpenTip;
    public GameObject uiMakeTip;
    public GameObject uiUpGradeTip;
    public GameObject uiLevelLimitTip;    
	public UILabel uiSailing;
    public GameObject ShipRTTObj;
    /// <summary>
    /// Model instance handed back by UIModelLoader through ShipRTTCallBack; null until the first
    /// load, after which UpdateShip reuses it instead of loading again.
    /// </summary>
    GameObject uiShipShowModel = null;
    public const int MAX_LV = 5;
    public UILabel mBattleEff;
    public UISprite mNextLvSp;           //下一等级图标
    public UILabel mNextLvStageLa;
    public List<UISprite> mNextLvStageList;         //下一等级评星达成
    public List<GameObject> mLvUpStage = new List<GameObject>();
    public List<UISprite> mStageSpri = new List<UISprite>();
    public List<UILabel> mLvLabel = new List<UILabel>();
    public List<UISprite> mCurStageSp = new List<UISprite>();
    public List<UISprite> mNextStageSp = new List<UISprite>();

    public UILabel mNextLvLa;            //下一等级名字
    public UILabel mNextLvHit;
    public UILabel mNextLvMiss;
    public UILabel mNextLvAtt;
    public UILabel mNextlvDefiece;
    public UILabel mNextLvHp;
    public UILabel mNextLvSpeed;
    public UILabel mNextLvTips;
    
    public ShipFactoryMain.PAGE mPage = ShipFactoryMain.PAGE.LvUp;
    public GameObject mDragLeftObj;
    public GameObject mDragRightObj;
    public GameObject mLvUpBtn;
    public GameObject mStageBtn;
    public UILabel mDragLabel;               //飞船计量标签
    public GameObject mNotMakeObj;
    /// <summary>
    /// Server time of the last accepted upgrade click, used by UpGardeShip to refuse a second click
    /// within the same second.
    /// </summary>
    public uint muClickLvBtnTime = 0;

    //lv
    public UISprite mRoleSprite;
    public GameObject mLvUpObj;
    public GameObject mYzbSpriteObj;
    public UISprite mLvSprite;
    public UILabel mLvUpLabel;
    public GameObject LevelUp;

    public GameObject mStageObj;//升阶
    public UILabel mStageTips;
    public GameObject mStageBtnObj;
    public GameObject mStageLvNeedUI;
    public GameObject mStageLvFull;
    public GameObject[] NeedItem;
    public GameObject[] NeedMoney;
    public UILabel MainShipLV;

    public UILabel[] ShipLv;
    public UILabel[] ShipTips;

    public GameObject MaxStageLV;
    public GameObject uiUpgradeNeedStuff;   //升级材料
    public GameObject StageBG;
    public GameObject StageBtn;
    public string[] StageColor;
    public GameObject mShipSkillBtn;
    public GameObject mShipSpellUI;
    /// <summary>
    /// Position of the shown ship in mShipIDList; the arrow buttons move it and the page label
    /// shows it one-based.
    /// </summary>
    int mOnDragIndex = 0;
    /// <summary>
    /// Ship table IDs the factory offers, with types the player already owns replaced by the owned
    /// row's ID; filled by ShowShipList.
    /// </summary>
    List<int> mShipIDList = new List<int>();
    /// <summary>
    /// Starts at uint.MaxValue so the first FreshShipInfo call never matches and always refreshes.
    /// </summary>
    uint mShipType = uint.MaxValue;
    /// <summary>
    /// False while a PanelLoader is still loading; every navigation handler returns early until
    /// OnResLoad sets it back.
    /// </summary>
    bool mIsLoadFinish = true;
    /// <summary>
    /// Text the battle-power label held at Start, kept so UpdateBattleEff can rebuild the label as
    /// this prefix plus the current team force.
    /// </summary>
    string mszBattleEff = string.Empty;
    /// <summary>
    /// Events are registered here and removed in OnDisable, so the handlers stay live while the
    /// window is enabled.
    /// </summary>
    void Awake()
    {
        EventMgr.RegisterEvent(EventEnum.OnStuffClose, StuffCloseDispose);
        EventMgr.RegisterEvent(EventEnum.OnMainShipLevelUp, MainShipLvUpSuc);
    }
    void Start()
    {
        // Clears the ship level-up blink hint on opening the window.
        BlinkTipCollect.ShipLvup = false;
        // The right arrow calls OnClickLeft, which moves forward in the list, and the left arrow
        // calls OnClickRight, which moves back.
        UIEventListener.Get(mDragRightObj).onClick = OnClickLeft;
        UIEventListener.Get(mDragLeftObj).onClick = OnClickRight;
        UIEventListener.Get(mLvUpBtn).onClick = OnClickLvUp;
        UIEventListener.Get(mStageBtn).onClick = OnClickStage;
        UIEventListener.Get(uiUpgradeNeedStuff).onClick = OnUpgradeNeedStuff;
        UIEventListener.Get(LevelUp).onClick = OnLevelUpClick;
        UIEventListener.Get(mShipSkillBtn).onClick = OnClickSkill;
        // An open argument of 1 starts on the skill page with the attribute block hidden; any
        // other value starts on the level-up page.
        byte openType = UIMgr.GetInstence().GetUIArg<byte>(PathConfig.ShipFactoryUI);
        if (openType == 1)
        {
            mPage = PAGE.Spell;
            ShipAttr.SetActive(false);
        }
        else
        {
            ShipAttr.SetActive(true);
        }
        // Cached before any UpdateBattleEff call, because that method overwrites the label text.
        mszBattleEff = mBattleEff.text;
        // Must come before Show, since ShowShipList reads mFactoryGUID to find the factory type.
        SetFactoryGUID(HomeUIBase.BuildGUID);
        Show();

        // Picks the main ship's entry if it is in the list, otherwise stays on entry 0; for
        // example the main ship at index 2 of 4 gives the label "3/4".
        if (mShipIDList.Count > 0)
        {
            for (int i = 0; i < mShipIDList.Count; i++)
            {
                if (mShipIDList[i] == Player.MainShipTabID)
                {
                    mOnDragIndex = i;
                    break;
                }          
            }
            mDragLabel.text = (mOnDragIndex + 1) + "/" + mShipIDList.Count;
            UpdateShip((uint)mShipIDList[mOnDragIndex], true);
        }
        
        // Blinks the stage tab when the shown ship can be staged and pulses the level-up button
        // when it can be levelled.
        if (ShipInterface.CheckIsUpGrade((int)mShipType))
        {
            mStageBtn.GetComponent<SimpleBlinkBtn>().toggle = true;
        }
        if (ShipInterface.CheckIsLevelUp(mShipGUID))
        {
            LevelUp.GetComponent<TweenAlpha>().enabled = true;
        }
    }
    void OnEnable()
    {
        GameInputEx.HoldListener();
    }

	/// <summary>
	/// Closing hides the window, restores game input, destroys the preview model and closes any
	/// open material window before removing the event handlers.
	/// </summary>
	void OnDisable () 
	{
        Close();
        GameInputEx.RecoverListener();
        Destroy(uiShipShowModel);
        CloseStuff();
        EventMgr.UnRegisterEvent(EventEnum.OnStuffClose, StuffCloseDispose);
        EventMgr.UnRegisterEvent(EventEnum.OnMainShipLevelUp, MainShipLvUpSuc);
	}

    /// <summary>
    /// Mask 黑色点击[阴影区域]触发
    /// </summary>
    void OnClick()
    {
        CloseStuff();
    }

    #region extern_method
    /// <summary>
    /// Stores the factory building's GUID; the ulong is cast to long to fit GUID.Value.
    /// </summary>
    public void SetFactoryGUID(UInt64 guid)
    {
        mFactoryGUID.Value = (long)guid;
    }

    public void FreshShipInfo(uint nShipType)
    {
        // Skips the refresh when the requested type is already on screen, so repeated calls with
        // the same type do not reload the model.
        if (mShipType == nShipType)
            return; // 如果船型号相同就不刷新了

        UpdateShip(nShipType, true);
    }

    /// <summary>
    /// Rebuilds the whole panel for one ship type; bLoadShip says whether the 3D preview should
    /// also load the model for that type, so tab switches pass false to keep the current model.
    /// </summary>
    public void UpdateShip(uint nShipType, bool bLoadShip)
    {
        mNotMakeObj.SetActive(true);
        mShipSpellUI.SetActive(false);
        // IsShipExist returns the owned ship's GUID, Value 0 meaning not owned, and that decides
        // between the upgrade view and the build view.
        mShipGUID = ShipInterface.IsShipExist(nShipType);
        ShipArchive shipArchive = null;
        if (mShipGUID != null && mShipGUID.Value != 0)
        {
            shipArchive = ShipInterface.GetShipArchive(mShipGUID);
            mNotMakeObj.SetActive(false);
        }
        
        bool bSailing = false;
        bool bYZCShip = false;
        bool bMake = false;

        // An owned ship is either the main ship (shown with the main-ship marker) or a sailing one
        // that can be switched to main, and its archive type replaces nShipType.
        if (shipArchive != null)
        {
            nShipType = shipArchive.muShipType;
            if (Player.MainShipGuid.Value == shipArchive.muShipGUID.Value)
            {
                bSailing = false;
                bYZCShip = true;
            }
            else
            {
                bSailing = true;
                bYZCShip = false;
            }
        }
        else
        {
            //造船判定
            BuildingArchive build = HomeData.GetBuildByType(BuildType.ShipFactory);
            if (build == null)
            {
                Debug.LogError("ShipFactoryMain UpdateShip build NULL");
            }
           BulidField buildField =  Table<BulidField>.GetField(build.m_uBuildType);

           LeadShipField shipField = Table<LeadShipField>.GetField(nShipType);
           if (shipField.mNeedLevel <= buildField.mLevel)
           {
               bMake = true;
               //判断建筑是否空闲
               BuildingProduceArchive archive = HomeData.GetProduceByBuildGUID((ulong)mFactoryGUID.Value);
               if (archive != null
                    && archive.mShipData != null
                    && archive.mShipData.mMakeType == nShipType)
               {
                   bMake = false;
               }
           }
        }

        uiBtChange.SetActive(bSailing);
        mYzbSpriteObj.SetActive(bYZCShip);
        uiBtMake.SetActive(bMake);
        

        // Stored before the page branch so the page methods and later handlers see the new type.
        mShipType = nShipType;
        // Each page shows its own panel and disables its own tab button while enabling the other
        // two.
        if (mPage == PAGE.LvUp)
        {
            mStageObj.SetActive(false);
            mLvUpObj.SetActive(true);
            mLvUpBtn.GetComponent<UIImageButton>().Enable(false);
            mStageBtn.GetComponent<UIImageButton>().Enable(true);
            mShipSkillBtn.GetComponent<UIImageButton>().Enable(true);
            UpdateLvShip(nShipType, shipArchive, mShipGUID);
        }
        else if (mPage == ShipFactoryMain.PAGE.Stage)
        {
            mLvUpObj.SetActive(false);
            mStageObj.SetActive(true);
            mStageBtn.GetComponent<UIImageButton>().Enable(false);
            mLvUpBtn.GetComponent<UIImageButton>().Enable(true);
            mShipSkillBtn.GetComponent<UIImageButton>().Enable(true);
            UpdateStageShip(nShipType, shipArchive, mShipGUID);
        }
        else if(mPage == PAGE.Spell)
        {
            ShowShipSpell();
        }
        else
            return;

        #region RoleProp
        if (bLoadShip)
        {
			// First load goes through UIModelLoader, whose callback stores the model; after that
			// the existing ShipRTT swaps the model by ID and replays its animation.
			if (null == uiShipShowModel)
            {
                ShipRTTObj.SetActive(true);
                UIModelLoader loader = ShipRTTObj.GetComponent<UIModelLoader>();
                if (null == loader)
                {
                    Debug.LogError("ShipFactoryMain !! UIModelLoader = NULL");
                }
                else
                    loader.SetUIModelID(nShipType, ShipRTTCallBack);
			}
			else {

				ShipRTT shipRTT = uiShipShowModel.GetComponentInChildren<ShipRTT>();
				if (null == shipRTT)
				{
					Debug.LogError("ShipFactoryMain !! ShipRTT = NULL");
				}
				else
				{
					shipRTT.LoadShipByID(nShipType);
					shipRTT.animation.Play();
				}
			}	
		}	
        // Adds a PanelLoader only if none exists yet, clearing mIsLoadFinish until it reports
        // back.
        LoadRes();
        #endregion

        UpdateBattleEff();
    }

    #endregion
    #region MainInterface
    /// <summary>
    /// Fills the level-up page: current currency, name and description, then either the upgrade
    /// view (owned) or the build view (not owned), the stage stars, the stage label and the
    /// next-level preview.
    /// </summary>
    private void UpdateLvShip(uint nShipType, ShipArchive shipArchive, GUID shipGUID)
    {
        mShipType = nShipType;

        // Hides all cost slots, the time slot and the stage stars first, so ShowMoney and ShowTime
        // only turn on what this ship needs.
        ClearShow();
        //展示货币
        ShowCurMoney();

        LeadShipField shipField = Table<LeadShipField>.GetField(nShipType);
        if (shipField == null)
        {
            Debug.LogError("ShipFactoryShipListTemplete.Show: invalid ship type = " + nShipType);
            return;
        }

        uiShipName.text = shipField.name;
        // The short description is wrapped by GameTool.CharFeedLine with 8 as its argument; the
        // tip label gets the full unwrapped text.
        uiShipInfo.text = GameTool.CharFeedLine(shipField.info, 8);
		uiShipTipsInfo.text = shipField.info;
        mShipGUID = shipGUID;

        int nLevel = 0;
        // For an owned ship the row is re-read by the archive's type so stage and level come from
        // the owned row; without an archive the method stops here.
        if (mShipGUID.Value != 0)
        {
            if (shipArchive == null)
               return;

            UpGradeState(shipField, shipArchive);
            shipField = Table<LeadShipField>.GetField((int)shipArchive.muShipType);
            nLevel = shipField.mCurStageLv;
        }
        else
        {
            MakeState(shipField);
        }

		// One star object per stage level, so mCurStageLv must not exceed mLvUpStage.Count.
		for(int i = 0; i < shipField.mCurStageLv; i++)
		{
			mLvUpStage[i].SetActive(true);
        }

        string stageStr = string.Empty;

        // nLevel stays 0 for ships not yet built, so they always show the no-stage text, while an
        // owned ship at stage 2 shows "+2" after its colour prefix.
        if (nLevel == 0)
        {
            stageStr = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipNoStage).mStrContent;
        }
        else
            stageStr = "+" + shipField.mCurStageLv;
        // StageColor is indexed by stage level and its entry is prepended to the label text, so it
        // needs an entry for every reachable stage.
        mLvUpLabel.text = StageColor[shipField.mCurStageLv] + stageStr;

        MainShipLV.text = shipField.mShipLevel.ToString();
        LoadSprite(mLvSprite, shipField.AtlasDir, shipField.spriteName, false);
        NextLvProShow(shipField);
    }
    /// <summary>
    /// Fills the stage page with the current row on the left and the next stage row on the right,
    /// then decides whether the stage button, a red tip or the max-stage view is shown and lists
    /// the required items and currencies.
    /// </summary>
    private void UpdateStageShip(uint nShipType, ShipArchive shipArchive, GUID shipGUID)
    {
        mShipGUID = shipGUID;
        LeadShipField shipField = Table<LeadShipField>.GetField((int)nShipType);
        LeadShipField stageField = ShipInterface.GetNextStageLvTab((int)nShipType);
        

        // Every star is hidden before the loops below turn on as many as each row's stage level.
        foreach (UISprite item in mCurStageSp)
        {
            item.gameObject.SetActive(false);
        }
        foreach (UISprite item in mNextStageSp)
        {
            item.gameObject.SetActive(false);
        }
        uiShipName.text = shipField.name;
        uiPropHitNum.text = shipField.GetHit(TalentOperator.TalentData) + "%";
        uiPropMissNum.text = shipField.GetMiss(TalentOperator.TalentData) + "%";
        uiPropAttackNum.text = shipField.GetAttack(TalentOperator.TalentData).ToString();
        uiPropDefieceNum.text = shipField.GetDefence(TalentOperator.TalentData).ToString();
        uiPropHpNum.text = shipField.GetShield(TalentOperator.TalentData).ToString();
        uiPripSpeed.text = shipField.mSpeed.ToString();

        ShipLv[0].text = shipField.mShipLevel.ToString();
        ShipTips[0].text = shipField.info;
        string str = string.Empty;
        if (shipField.mCurStageLv == 0)
        {
            str = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipNoStage).mStrContent;
        }
        else
        {
            str = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipStageLv).mStrContent;
            str = string.Format(str, shipField.mCurStageLv);
        }
        mLvLabel[0].text = StageColor[shipField.mCurStageLv] + str;
        LoadSprite(mStageSpri[0], shipField.AtlasDir, shipField.spriteName, false);
        for (int i = 0; i < shipField.mCurStageLv; i++)
            mCurStageSp[i].gameObject.SetActive(true);

        string atlas = string.Empty;
        string spriteName = string.Empty;

        
        // With no further stage row, all next-stage values show "--" and the right side falls back
        // to the current sprite and level.
        if (stageField == null)
        {
            mNextLvHit.text = "--";
            mNextLvMiss.text = "--";
            mNextLvAtt.text = "--";
            mNextlvDefiece.text = "--";
            mNextLvHp.text = "--";
            mNextLvSpeed.text = "--";
            mLvLabel[1].gameObject.SetActive(false);
            mStageSpri[1].gameObject.SetActive(false);
            atlas = shipField.AtlasDir;
            spriteName = shipField.spriteName;

            ShipLv[1].text = shipField.mShipLevel.ToString();
            ShipTips[1].text = string.Empty;
            
        }
        else
        {
            mNextLvHit.text = stageField.GetHit(TalentOperator.TalentData) + "%";
            mNextLvMiss.text = stageField.GetMiss(TalentOperator.TalentData) + "%";
            mNextLvAtt.text = stageField.GetAttack(TalentOperator.TalentData).ToString();
            mNextlvDefiece.text = stageField.GetDefence(TalentOperator.TalentData).ToString();
            mNextLvHp.text = stageField.GetShield(TalentOperator.TalentData).ToString();
            mNextLvSpeed.text = stageField.mSpeed.ToString();

            ShipLv[1].text = stageField.mShipLevel.ToString();
            ShipTips[1].text = stageField.info;

            str = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipStageLv).mStrContent;
            str = string.Format(str, stageField.mCurStageLv);
            mLvLabel[1].text = StageColor[stageField.mCurStageLv] + str;
            mLvLabel[1].gameObject.SetActive(true);
            if (!StageBG.activeSelf)
                StageBG.SetActive(true);
            for (int i = 0; i < stageField.mCurStageLv; i++)
                mNextStageSp[i].gameObject.SetActive(true);

            atlas = stageField.AtlasDir;
            spriteName = stageField.spriteName;
        }
        LoadSprite(mStageSpri[1], atlas, spriteName, false);
        uiBtUpGrade.SetActive(false);
        mStageTips.gameObject.SetActive(false);
        mStageLvFull.SetActive(false);
        MaxStageLV.SetActive(false);
        mStageLvNeedUI.SetActive(true);
        mStageBtnObj.SetActive(true);
        uiUpgradeNeedStuff.SetActive(true);   
        if (!StageBtn.activeSelf)
            StageBtn.SetActive(true);
        // Tip rules: an unbuilt ship shows the not-built text; an owned ship with a next stage
        // shows the level-lack text formatted with the stage row's level, unless the stage row is
        // the very next ID, meaning the ship is already at the level the stage needs.
        string tipStr = Table<StrDicField>.GetField((int)STRDIC_TYPE.NotShip).mStrContent;
        if (mShipGUID.Value != 0)
        {
            if (stageField != null)
            {
                tipStr = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipLvLack).mStrContent;
                tipStr = string.Format(tipStr,stageField.mShipLevel);
                // For example current row 1204 and stage row 1205 clears the tip and leaves the
                // button visible, while stage row 1208 keeps the level-lack tip.
                if (shipField.ID + 1 == stageField.ID)
                {
                    tipStr = string.Empty;
                }
            }
            else
            {
                tipStr = string.Empty;
            }
        }
        // At max stage the requirement block, stage background, button and material button are
        // hidden and the max-stage marks shown instead.
        if (stageField == null)
        {
            mStageLvNeedUI.SetActive(false);
            mStageLvFull.SetActive(true);
            MaxStageLV.SetActive(true);
            StageBG.SetActive(false);
            StageBtn.SetActive(false);
            uiUpgradeNeedStuff.SetActive(false);
        }
        else
        {
            // Stage costs are read from a stage row, so a non-stage row is swapped for the next
            // stage row in the same line found by GetStageLvTab.
            if (shipField.mIsStageLv != 1)
            {
                shipField = GetStageLvTab(shipField.ID);
            }

            // A non-empty tip replaces the stage button with the red tip text.
            if (!string.IsNullOrEmpty(tipStr))
            {
                mStageBtnObj.SetActive(false);
                mStageTips.text = tipStr;
                mStageTips.color = GameTool.StringToColor("FF4C4C");
                mStageTips.gameObject.SetActive(true);
            }
            

            // Five item slots: an ID of -1 or a count of 0 or less leaves the slot hidden, as does
            // an ID missing from the item table.
            for (int i = 0; i < 5; i++)
            {
                NeedItem[i].gameObject.SetActive(false);
                if (shipField.mStageLvItemID[i] == -1
                    || shipField.mStageLvItemCount[i] <= 0)
                {
                    continue;
                }
                ItemField itemField = Table<ItemField>.GetField(shipField.mStageLvItemID[i]);
                if (itemField == null)
                    continue;
                NeedItem[i].gameObject.SetActive(true);
                // bShow is true only when the player holds fewer than the required count, and it
                // is passed to ItemSlot.Init.
                bool bShow = true;
                if(ItemOperate.GetItemNumByItemId((uint)shipField.mStageLvItemID[i]) >= shipField.mStageLvItemCount[i])
                {
                    bShow = false;
                }
                NeedItem[i].GetComponent<ItemSlot>().Init(shipField.mStageLvItemCount[i], shipField.mStageLvItemID[i], bShow);
            }

            foreach (GameObject item in NeedMoney)
            {
                item.SetActive(false);
            }
            // Currency slots follow the list's order, so the list must have no more entries than
            // NeedMoney; entries with a count of 0 or less keep their slot hidden.
            for (int i = 0; i < shipField.mUpgradeNeedMoney.Count; i++)
            {
                OperNeedRes curRes = shipField.mUpgradeNeedMoney[i];
                if (curRes.mCount <= 0)
                    continue;
                NeedMoney[i].SetActive(true);
                NeedMoney[i].GetComponent<RewardCurrency>().InitColor(curRes.mCount, (int)curRes.mType);
            }
        }
    }
    #endregion

    #region Operate

    /// <summary>
    /// Starts building the selected ship type: stops when the factory is already making a ship,
    /// when the type is owned, or when the produce archive, building or ship row cannot be found.
    /// </summary>
    public void MakeShip()
    {
        BuildingProduceArchive produceArchive = ProduceInterface.GetProduceArchive(mFactoryGUID, false);
        if (produceArchive != null
            && produceArchive.GetCtrlType() == BuildFunCtrlEnum.ShipMake)
        {
            return;
        }  
        GUID shipGUID = ShipInterface.IsShipExist(mShipType);
        if (shipGUID.Value != 0)
        {
            return;
        }

        // The second GetProduceArchive call passes true, unlike the check above which passes
        // false.
        produceArchive = ProduceInterface.GetProduceArchive(mFactoryGUID, true);
        if (produceArchive == null)
            return;

        BuildingArchive buildArchive = BuildInterface.GetBuildArchive(mFactoryGUID);
        if (buildArchive == null)
            return;

        LeadShipField shipField = Table<LeadShipField>.GetField(mShipType);
        if (shipField == null)
            return;

        ShipMakeCurrencyCmd currencyCmd = new ShipMakeCurrencyCmd();
        currencyCmd.mGUID = mFactoryGUID;
        currencyCmd.mType = mShipType;
        // Only positive costs are added to the command, which is then handed to CurrencyExProxy
        // after the window hides.
        foreach (OperNeedRes curRes in shipField.mMakeNeedMoney)
        {
            if (curRes.mCount <= 0)
                continue;
            currencyCmd.AddCost((CurrencyType)curRes.mType, curRes.mCount);
        }
        //隐藏界面
        HideUI();
        CurrencyExProxy.UseCurrency(currencyCmd);
    }

    /// <summary>
    /// Sends the upgrade request at most once per server second: with the last click at 1000, a
    /// click at 1000 shows the too-fast tip and a click at 1001 goes through.
    /// </summary>
    public void UpGardeShip()
    {
        uint curTime = Player.GetCurServerTime();
        if (curTime < muClickLvBtnTime + 1)
        {
            string tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.ApmHotHigt).mStrContent;
            CommonTip.PushMsg(tips);
            return;
        }
        muClickLvBtnTime = curTime;
        ShipFactoryOperator.UpGradeShip(mFactoryGUID, mShipGUID);
    }

    /// <summary>
    /// Makes the shown ship the main ship, shows the main-ship marker in place of the switch button
    /// and refreshes battle power at once.
    /// </summary>
    public void ChangeShip()
    {
        ShipFactoryOperator.ChangeShip(mFactoryGUID, mShipGUID);       
        mYzbSpriteObj.SetActive(true);
        uiBtChange.SetActive(false);

        UpdateBattleEff();

        // The main-ship change event is fired only while the game state is Navigate.
        if (GameState.Current.GetName() == "Navigate")
        {            
            EventMgr.FireEvent(EventEnum.MainShipChange);
        }
    }

    /// <summary>
    /// Sets the at-home or sailing banner, resets the cost display and the currency labels, and
    /// rebuilds mShipIDList; with no building GUID it does nothing.
    /// </summary>
    public void Show()
    {
        if (HomeUIBase.BuildGUID == 0)
            return;
        if (PlayerInterface.IsPlayerHome())
        {
            string tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipFactoryHomeing).mStrContent;
            uiSailing.text = tips;
        }
        else
        {
            string tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipFactorySaling).mStrContent;
            uiSailing.text = tips;
        }
        Clear();
        ShowCurMoney();
        ShowShipList(mFactoryGUID);
    }

    private void Clear()
    {
        ClearShow();
    }

    /// <summary>
    /// Hides every cost and time slot and every level-up star, and clears the tip text; callers
    /// fill back in what the ship needs.
    /// </summary>
    private void ClearShow()
    {
        uiCurrencyMoneyIcon.SetActive(false);
        uiCurrencyMoney.SetActive(false);
        uiCurrencyOreIcon.SetActive(false);
        uiCurrencyOre.SetActive(false);
        uiCurrencySeniorOreIcon.SetActive(false);
        uiCurrencySeniorOre.SetActive(false);
        uiTimeIcon.SetActive(false);
        uiNeedTime.SetActive(false);
        uiShipTipsInfo.text = string.Empty;
		
        for(int i = 0; i < mLvUpStage.Count; i++)
		{
			mLvUpStage[i].SetActive(false);
		}
    }

    /// <summary>
    /// Builds mShipIDList from the factory's make types, skipping 0, uint.MaxValue, duplicates and
    /// types with no ship row, and swapping in the owned ship's current type where one exists.
    /// </summary>
    private void ShowShipList(GUID guid)
    {
        uint nType = ShipInterface.GetShipFactoryType(guid);
        if (nType < 0)
        {
            return;
        }
        BulidField buildField = Table<BulidField>.GetField(nType);
        if (buildField == null)
            return;
        //Make Type
        WarShipFactoryField factoryField = Table<WarShipFactoryField>.GetField(nType);
        if (factoryField == null)
            return;

        // The dictionary only tracks which types were already added; its values are unused.
        Dictionary<uint, int> dicShipType = new System.Collections.Generic.Dictionary<uint, int>();
        mShipIDList.Clear();


        for (int i = 0; i < factoryField.mMakeTypes.Count; i++)
        {
            WarShipMakeInfo makeInfo = factoryField.mMakeTypes[i];
            uint nShipType = (uint)makeInfo.mWarShipID;
            if (nShipType == uint.MaxValue || nShipType <= 0)
                continue;
            //重复不添加
            if (dicShipType.ContainsKey(nShipType) == true)
                continue;
            LeadShipField shipField = Table<LeadShipField>.GetField(nShipType);
            if (shipField == null)
                continue;
            dicShipType.Add(nShipType, 1);

            GUID shipGUID = ShipInterface.IsShipExist(nShipType);
            if (shipGUID.Value != 0)
            {
                ShipArchive shipArchive = ShipInterface.GetShipArchive(shipGUID);
                // The owned archive's type is stored rather than the base make type, so the list
                // shows the owned row.
                nShipType = shipArchive.muShipType;
            }
            mShipIDList.Add((int)nShipType);
        }
    }
    private void Close()
    {
        HideUI();
    }
    /// <summary>
    /// Build view: hides the upgrade controls, then shows either the red factory-level requirement
    /// or the build tip and button, followed by the build cost, time and stat ranges.
    /// </summary>
    private void MakeState(LeadShipField shipField)
    {
        uiBtUpGrade.SetActive(false);
        uiBtChange.SetActive(false);
        uiUpGradeTip.SetActive(false);       
        mYzbSpriteObj.SetActive(false);
        BuildingArchive buildArchive = BuildInterface.GetBuildArchive(mFactoryGUID);
        if (buildArchive == null)
            return;

        BulidField buildField = Table<BulidField>.GetField(buildArchive.m_uBuildType);
        if (buildField == null)
            return;
        // For example a ship needing factory level 5 at a level 4 factory shows the limit text
        // formatted with 5 and no build button.
        if (shipField.mNeedLevel > buildField.mLevel)
        {
            uiOpenTip.SetActive(true);
            uiMakeTip.SetActive(false);
            uiLevelLimitTip.SetActive(true);
            UILabel label = uiLevelLimitTip.GetComponent<UILabel>();
            label.color = GameTool.StringToColor("FF4C4C");
            string tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipFactoryLimitMakeLevel).mStrContent;
            string strtip = string.Format(tips, shipField.mNeedLevel);
            label.text = strtip;
            uiBtMake.SetActive(false);
        }
        else
        {
            uiOpenTip.SetActive(false);
            uiMakeTip.SetActive(true);
            uiLevelLimitTip.SetActive(false);
            uiBtMake.SetActive(true);
        }

        //展示基本型号
        ShowMoney(shipField.mMakeNeedMoney);
        ShowTime(shipField.mMakeNeedTime);
        ShowMakeProp(shipField);
    }
    /// <summary>
    /// Upgrade view for an owned ship: the three checks run in order and the first that matches
    /// hides the upgrade button.
    /// </summary>
    private void UpGradeState(LeadShipField shipField, ShipArchive shipArchive)
    {
        uiUpGradeTip.SetActive(true);      
        uiBtUpGrade.SetActive(true);                             
        uiBtMake.SetActive(false);
        uiOpenTip.SetActive(false);
        uiMakeTip.SetActive(false);
        mNotMakeObj.SetActive(false);
        uiLevelLimitTip.SetActive(false);
        bool bshowMoney = true;
        //受限于船厂
        //受限于乱舰员等级
        int nShipMaxLV = shipField.mMaxLv;
        // HomeData.GetBuildHighestLvByType(1) supplies the building level compared with
        // mUpgradeBuildLv; a result of 0 skips that check.
        int nPlayerLV = HomeData.GetBuildHighestLvByType(1);
        // At max level the red max-level text is shown and the cost is hidden as well.
        if ((uint)shipArchive.GetLevel() >= nShipMaxLV)
        {
            uiBtUpGrade.SetActive(false);
            uiLevelLimitTip.SetActive(true);
            string tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipFactoryMaxLevel).mStrContent;
            UILabel label = uiLevelLimitTip.GetComponent<UILabel>();
            label.text = tips;
            label.color = GameTool.StringToColor("FF4C4C");        
            bshowMoney = false;
        }
        else if (shipField.mUpgradeBuildLv > nPlayerLV && nPlayerLV != 0)
        {
            uiBtUpGrade.SetActive(false);
            uiLevelLimitTip.SetActive(true);
            string tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipUpGradeLimitBuildLv).mStrContent;
            string strline = string.Format(tips, shipField.mUpgradeBuildLv);
            UILabel label = uiLevelLimitTip.GetComponent<UILabel>();
            label.text = strline;
            label.color = GameTool.StringToColor("FF4C4C");

        }
        else if (NextLvNeedStage(shipArchive))
        {
            uiBtUpGrade.SetActive(false);
        }

		if(bshowMoney)
		{
			ShowMoney(shipField.mUpgradeNeedMoney);
		}
        ShowUpdateProp(shipField, shipArchive);
    }

    /// <summary>
    /// Same checks as UpGradeState with the button kept visible by default, but here the
    /// building-level check blocks when the requirement equals the level too, and cost, build time
    /// and stats are always shown.
    /// </summary>
    private void SailingState(LeadShipField shipField, ShipArchive shipArchive)
    {
        uiBtUpGrade.SetActive(true);
        uiUpGradeTip.SetActive(true);
        uiBtMake.SetActive(false);
        uiOpenTip.SetActive(false);
        uiMakeTip.SetActive(false);
        uiLevelLimitTip.SetActive(false);
        int nShipMaxLV = shipField.mMaxLv;
        int nPlayerLV = HomeData.GetBuildHighestLvByType(1);
        if ((uint)shipArchive.GetLevel() >= nShipMaxLV)
        {
            uiBtUpGrade.SetActive(false);
            uiLevelLimitTip.SetActive(true);
            string tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipFactoryMaxLevel).mStrContent;
            UILabel label = uiLevelLimitTip.GetComponent<UILabel>();
            label.text = tips;
            label.color = GameTool.StringToColor("FF4C4C");
        }
        else if (shipField.mUpgradeBuildLv >= nPlayerLV && nPlayerLV != 0)
        {
            uiBtUpGrade.SetActive(false);
            uiLevelLimitTip.SetActive(true);
            string tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipUpGradeLimitBuildLv).mStrContent;
            string strline = string.Format(tips, shipField.mUpgradeBuildLv);
            UILabel label = uiLevelLimitTip.GetComponent<UILabel>();
            label.text = strline;
            label.color = GameTool.StringToColor("FF4C4C");
        }
        else if (NextLvNeedStage(shipArchive))
        {
            uiBtUpGrade.SetActive(false);
        }      
        ShowMoney(shipField.mUpgradeNeedMoney);
        ShowTime(shipField.mMakeNeedTime);
        ShowUpdateProp(shipField, shipArchive);
    }
    #endregion

    #region UI Show

    /// <summary>
    /// Refreshes the four held-currency labels from the player's base info.
    /// </summary>
    private void ShowCurMoney()
    {
        uiCurMoney.text = "" + PlayerBaseInfoInterface.GetCurrency(CurrencyType.MONEY);
        uiCurOre.text = "" + PlayerBaseInfoInterface.GetCurrency(CurrencyType.ORE);
        uiCurSinOre.text = "" + PlayerBaseInfoInterface.GetCurrency(CurrencyType.SENIORORE);
        uiCurToken.text = "" + PlayerBaseInfoInterface.GetCurrency(CurrencyType.TOKEN);
    }

    /// <summary>
    /// Moves the time icon and label into the first hidden cost slot, checking senior ore, then
    /// ore, then money; if all three are visible they keep their own positions.
    /// </summary>
    private void ShowTime(uint nTime)
    {
        Vector3 iconPos = uiTimeIcon.transform.localPosition;
        Vector3 NumPos = uiNeedTime.transform.localPosition;

        if(!uiCurrencySeniorOreIcon.activeSelf)
        {
            iconPos = uiCurrencySeniorOreIcon.transform.localPosition;
            NumPos = uiCurrencySeniorOre.transform.localPosition;
        }
        else if(!uiCurrencyOreIcon.activeSelf)
        {
            iconPos = uiCurrencyOreIcon.transform.localPosition;
            NumPos = uiCurrencyOre.transform.localPosition;
        }
        else if (!uiCurrencyMoneyIcon.activeSelf)
        {
            iconPos = uiCurrencyMoneyIcon.transform.localPosition;
            NumPos = uiCurrencyMoney.transform.localPosition;
        }

        uiTimeIcon.transform.localPosition = iconPos;
        uiNeedTime.transform.localPosition = NumPos;

        uiTimeIcon.SetActive(true);        
        uiNeedTime.SetActive(true);       
        uiNeedTime.GetComponent<UILabel>().text = GameTool.GetStrTimeBySecond((int)nTime);
        uiNeedTime.GetComponent<UILabel>().color = GameTool.StringToColor("00FF00");
    }

    /// <summary>
    /// Shows each listed cost in its currency slot, green when affordable and red when the cost
    /// exceeds what the player holds; TOKEN is logged as a config error and unknown types are
    /// skipped.
    /// </summary>
    private void ShowMoney(List<OperNeedRes> resList)
    {
        foreach (OperNeedRes res in resList)
        {
            GameObject countObj = null;
            GameObject labelObj = null;

            CurrencyType type = (CurrencyType)res.mType;
            switch (type)
            {
                case CurrencyType.TOKEN:
                    Debug.LogError("Ship Make Money Config Error, ID=" +  mShipType);
                    break;
                case CurrencyType.MONEY:
                    labelObj = uiCurrencyMoneyIcon;
                    countObj = uiCurrencyMoney;
                    break;
                case CurrencyType.ORE:
                    labelObj = uiCurrencyOreIcon;
                    countObj = uiCurrencyOre;
                    break;
                case CurrencyType.SENIORORE:
                    labelObj = uiCurrencySeniorOreIcon;
                    countObj = uiCurrencySeniorOre;
                    break;
                default:
                    break;
            }

            if (null == countObj || null == labelObj)
                continue;

            // A slot is turned on only for a positive count, yet its label text and colour are
            // still updated for zero.
            if (res.mCount > 0)
            {
                countObj.SetActive(true);
                labelObj.SetActive(true);
            }
            UILabel numLabel = countObj.GetComponent<UILabel>();
            uint nCurMoney = PlayerBaseInfoInterface.GetCurrency(type);
            if (res.mCount > nCurMoney)
            {
                numLabel.color = GameTool.StringToColor("FF4C4C");
               
            }
            else
                numLabel.color = GameTool.StringToColor("00FF00");
            numLabel.text = "" + res.mCount;
        }
    }

    /// <summary>
    /// Build-view stats: hit and miss are stored in tenths of a percent and shown with integer
    /// division, so 255 shows "25%"; attack, defence and HP show as ranges.
    /// </summary>
    private void ShowMakeProp(LeadShipField shipField)
    {
        int halfWayHit = shipField.mHit;
        int halfWayMiss = shipField.mMiss;
        uiPropHitNum.text = Mathf.FloorToInt(halfWayHit / 10) + "%";
        uiPropMissNum.text = Mathf.FloorToInt(halfWayMiss / 10) + "%";
        uiPropAttackNum.text = MakeFloatString(false, shipField.mAttack, shipField.mFloatAttack);
        uiPropDefieceNum.text = MakeFloatString(false, shipField.mDefence, shipField.mFloatDefence);
        uiPropHpNum.text = MakeFloatString(false, shipField.mHP, shipField.mFloatHp);
        uiPripSpeed.text = shipField.mSpeed.ToString();
    }

    /// <summary>
    /// Upgrade-view stats computed with talent data; the next row ID is the hundreds block plus
    /// level + 1, and the stats are only written if that row exists.
    /// </summary>
    private void ShowUpdateProp(LeadShipField shipField, ShipArchive shipArchive)
    {
        LeadShipField prefixField = null;
        if (shipArchive.GetLevel() >= shipField.mMaxLv)
        {
            prefixField = shipField;
        }
        else
        {
            // For example row 1203 at level 3 looks up 1200 + 3 + 1 = 1204.
            uint uiShipField = (uint)((shipField.ID / 100) * 100) + shipArchive.GetLevel() + 1;
            prefixField = Table<LeadShipField>.GetField(uiShipField);           
        }

        if (prefixField == null)
            return;

        uiPropHitNum.text = "" + shipField.GetHit(TalentOperator.TalentData) + "%";
        uiPropMissNum.text = "" + shipField.GetMiss(TalentOperator.TalentData) + "%";
        uiPropAttackNum.text = "" + shipField.GetAttack(TalentOperator.TalentData);
        uiPropDefieceNum.text = "" + shipField.GetDefence(TalentOperator.TalentData);
        uiPropHpNum.text = "" + shipField.GetShield(TalentOperator.TalentData);
        uiPripSpeed.text = "" + shipField.GetSpeed(TalentOperator.TalentData);

        uiPropHitNum.color = Color.white;
        uiPropMissNum.color = Color.white;
        uiPropAttackNum.color = Color.white;
        uiPropDefieceNum.color = Color.white;
        uiPropHpNum.color = Color.white;
    }

    /// <summary>
    /// Builds a range string from a base value and a percent spread: base 100 with spread 10 gives
    /// min 100 + 90 = 190 and max 100 + 110 = 210, shown as "(190~210)".
    /// </summary>
    private string MakeFloatString(bool bGap, int nNextNum, int nFloat)
    {
        int nMinValue = nNextNum + (nNextNum * (100 - nFloat) / 100);
        int nMaxValue = nNextNum + (nNextNum * (100 + nFloat) / 100);
        string szFloatNum = string.Empty;
        if (bGap)
        {
            szFloatNum += "---";
        }
        // When min and max are equal, such as a spread of 0 where both are 200, the bare base
        // value (100) is shown instead.
        if (nMinValue == nMaxValue)
        {
            szFloatNum += nNextNum;
        }

        else
        {
            szFloatNum += "(" + nMinValue + "~" + nMaxValue + ")";
        }
        return szFloatNum;
    }
    private void LimitCheck()
    {
    }
    #endregion

    #region Interface
    /// <summary>
    /// Coroutine that waits for the atlas asset to load, then sets it and the sprite name on the
    /// given sprite.
    /// </summary>
    IEnumerator SetSpriteAsync(UISprite uiSprite, string strImgSet, string strImg)
    {
        AssetLoader al = new AssetLoader();
        yield return StartCoroutine(al.Load(strImgSet));
        uiSprite.atlas = (al.obj as GameObject).GetComponent<UIAtlas>();
        uiSprite.spriteName = strImg;

    }
    /// <summary>
    /// Hiding the window also sets mIsCalcEffect so combat power is recalculated.
    /// </summary>
    public void HideUI()
    {
        UIMgr.GetInstence().HideUI(PathConfig.ShipFactoryUI);
        ShipOperate.mIsCalcEffect = true;
    }
 
    /// <summary>
    /// Steps forward one ship; at the last entry it shows the already-at-end tip and stays.
    /// </summary>
    private void OnClickLeft(GameObject obj)
    {
        if (!mIsLoadFinish)
            return;
        if (mOnDragIndex >= mShipIDList.Count - 1) //下一页
        {
            string tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipClickRightBtn).mStrContent;
            CommonTip.PushMsg(tips);
            return;
        }

        mOnDragIndex++;
        mDragLabel.text = (mOnDragIndex + 1) + "/" + mShipIDList.Count;
        UpdateShip((uint)mShipIDList[mOnDragIndex], true);
        // The stage tab blinks only when the new ship can be staged and that tab is not already
        // open, otherwise its blink is cleared.
        if (ShipInterface.CheckIsUpGrade((int)mShipType) && mPage != ShipFactoryMain.PAGE.Stage)
        {
            mStageBtn.GetComponent<SimpleBlinkBtn>().toggle = true;
        }
        else
            mStageBtn.GetComponent<SimpleBlinkBtn>().toggle = false;
        if (ShipInterface.CheckIsLevelUp(mShipGUID))
        {
            LevelUp.GetComponent<TweenAlpha>().enabled = true;
        }
    }

    /// <summary>
    /// Steps back one ship; at entry 0 it shows the already-at-start tip and stays.
    /// </summary>
    private void OnClickRight(GameObject obj)
    {
        if (!mIsLoadFinish)
            return;
        if (mOnDragIndex <= 0) //上一页
        {
            string tips = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipClickLeftBtn).mStrContent;
            CommonTip.PushMsg(tips);
            return;
        }

        mOnDragIndex--;
        mDragLabel.text = (mOnDragIndex + 1) + "/" + mShipIDList.Count;
        UpdateShip((uint)mShipIDList[mOnDragIndex], true);
        if (ShipInterface.CheckIsUpGrade((int)mShipType) && mPage != ShipFactoryMain.PAGE.Stage)
        {
            mStageBtn.GetComponent<SimpleBlinkBtn>().toggle = true;
        }
        else
            mStageBtn.GetComponent<SimpleBlinkBtn>().toggle = false;
        if (ShipInterface.CheckIsLevelUp(mShipGUID))
        {
            LevelUp.GetComponent<TweenAlpha>().enabled = true;
        }
    }

    /// <summary>
    /// Switches to the level-up tab without reloading the model; blocked while the factory is busy
    /// or loading, and ignored when already on that tab.
    /// </summary>
    private void OnClickLvUp(GameObject obj) //Lv 页面
    {
        if (!CanClick())
            return;
        if (!mIsLoadFinish)
            return;
        if (mPage == ShipFactoryMain.PAGE.LvUp)
            return;
        mPage = ShipFactoryMain.PAGE.LvUp;
        if (ShipInterface.CheckIsLevelUp(mShipGUID))
        {
            LevelUp.GetComponent<TweenAlpha>().enabled = true;
        }
        if (!ShipAttr.activeSelf)
            ShipAttr.SetActive(true);
        UpdateShip(mShipType, false);
    }

    /// <summary>
    /// Switches to the stage tab and clears that tab's blink; it has the same busy, loading and
    /// same-tab gates as the level-up tab.
    /// </summary>
    private void OnClickStage(GameObject obj)//stage 页面
    {
        if (!CanClick())
            return;
        if (!mIsLoadFinish)
            return;
        if (mPage == PAGE.Stage)
            return;
        obj.GetComponent<SimpleBlinkBtn>().toggle = false;
        mPage = ShipFactoryMain.PAGE.Stage;
        
        if (!ShipAttr.activeSelf)
            ShipAttr.SetActive(true);
        UpdateShip(mShipType, false);
    }

    /// <summary>
    /// Switches to the skill tab, hiding the attribute block and clearing the skill button's blink;
    /// unlike the other tabs it has no busy check.
    /// </summary>
    private void OnClickSkill(GameObject obj)
    {
        if (!mIsLoadFinish)
            return;
        if (mPage == ShipFactoryMain.PAGE.Spell)
            return;
        ShipAttr.SetActive(false);
        mPage = ShipFactoryMain.PAGE.Spell;
        obj.GetComponent<SimpleBlinkBtn>().toggle = false;
        UpdateShip(mShipType, false);
    }

    /// <summary>
    /// Opens the material window for the stage upgrade, hiding the 3D model so it does not draw
    /// over it; StuffCloseDispose shows it again. It does nothing on the level-up tab.
    /// </summary>
    private void OnUpgradeNeedStuff(GameObject obj)
    {
        if (mPage == PAGE.LvUp)
            return ;
        if (null != uiShipShowModel)
            uiShipShowModel.SetActive(false);
        UIMgr.GetInstence().ShowUI(PathConfig.StuffUIPath, StuffOperType.ShipUpgrade, mShipType);      
    }
    /// <summary>
    /// Returns the first stage row, in table enumeration order, with a higher ID in the same
    /// hundreds block as nTabID, or null when none exists.
    /// </summary>
    private LeadShipField GetStageLvTab(int nTabID)
    {
        LeadShipField curTab = Table<LeadShipField>.GetField(nTabID);
        foreach (LeadShipField tab in Table<LeadShipField>.GetElemAt())
        {
            if (tab.ID > curTab.ID)
            {
                if (curTab.ID / 100 != tab.ID / 100)
                {
                    continue;
                }
                if (tab.mIsStageLv == 1)
                {
                    return tab;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// True when the very next row ID after the ship's type is its next stage row, which means
    /// levelling further needs a stage upgrade first; in that case it also shows the red stage-lack
    /// tip.
    /// </summary>
    private bool NextLvNeedStage(ShipArchive shipArchive)
    {

        LeadShipField stageField = ShipInterface.GetNextStageLvTab((int)shipArchive.muShipType);
        if (stageField != null && stageField.ID == (shipArchive.muShipType + 1))
        {
            uiLevelLimitTip.SetActive(true);
            UILabel label = uiLevelLimitTip.GetComponent<UILabel>();
            label.color = GameTool.StringToColor("FF4C4C");
            label.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipStageLvLack).mStrContent;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the sprite and hands the atlas path, sprite name and pixel flag to a SpriteLoader
    /// component added to it.
    /// </summary>
    private void LoadSprite(UISprite sp, string atlas, string name, bool bMake)
    {
        sp.gameObject.SetActive(true);
        sp.gameObject.AddComponent<SpriteLoader>();
        sp.gameObject.GetComponent<SpriteLoader>().atlasPath = atlas;
        sp.gameObject.GetComponent<SpriteLoader>().spriteName = name;
        sp.gameObject.GetComponent<SpriteLoader>().makePixel = bMake;        
    }
    void ShipRTTCallBack(GameObject go)
    {
        uiShipShowModel = go;
    }
    /// <summary>
    /// Handler for OnStuffClose: brings the preview model back after the material window closes.
    /// </summary>
    void StuffCloseDispose(EventArgEx arg)
    {
        if (null != uiShipShowModel)
            uiShipShowModel.SetActive(true);
    }    

    /// <summary>
    /// Closes the material window if it is open and turns off this object's BoxCollider, which is
    /// the dark mask's click area.
    /// </summary>
    private void CloseStuff()
    {
        GameObject go = UIMgr.GetInstence().GetUIObject(PathConfig.StuffUIPath);
        if(go != null)
        {
            StuffUIMain stuffMain = go.GetComponent<StuffUIMain>();
            if(stuffMain!= null)
            {
                
                 stuffMain.CloseUI(null);
                
            }
        }
        gameObject.GetComponent<BoxCollider>().enabled = false;
    }
    /// <summary>
    /// Fills the next-level preview from the row given by mNextLvID, or shows the max-level text
    /// and "--" stats when there is no such row; the stage stars and label use the current row.
    /// </summary>
    void NextLvProShow(LeadShipField curTab) 
    {
        LoadSprite(mNextLvSp, curTab.AtlasDir, curTab.spriteName, false);
        LeadShipField nextTab = null;
        if (curTab.mNextLvID > 0)
            nextTab = Table<LeadShipField>.GetField(curTab.mNextLvID);
        if (nextTab == null)
        {
            mNextLvLa.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.MaxLevel).mStrContent;
            mNextLvHit.text = "--";
            mNextLvMiss.text = "--";
            mNextLvAtt.text = "--";
            mNextlvDefiece.text = "--";
            mNextLvHp.text = "--";
            mNextLvSpeed.text = "--";
            mNextLvTips.text = string.Empty;
        }
        else
        {
            mNextLvHit.text = nextTab.GetHit(TalentOperator.TalentData) + "%";
            mNextLvMiss.text = nextTab.GetMiss(TalentOperator.TalentData) + "%";
            mNextLvAtt.text = nextTab.GetAttack(TalentOperator.TalentData).ToString();
            mNextlvDefiece.text = nextTab.GetDefence(TalentOperator.TalentData).ToString();
            mNextLvHp.text = nextTab.GetShield(TalentOperator.TalentData).ToString();
            mNextLvSpeed.text = nextTab.mSpeed.ToString();
            mNextLvTips.text = nextTab.info;
            mNextLvLa.text = nextTab.mShipLevel.ToString();
        }

        foreach (UISprite item in mNextLvStageList)
        {
            item.gameObject.SetActive(false);
        }
        // Stars beyond the list's length are skipped, so a stage level higher than
        // mNextLvStageList.Count cannot index out of range.
        for (int i = 0; i < curTab.mCurStageLv; i++)
        {
            if (i >= mNextLvStageList.Count)
                continue;
            mNextLvStageList[i].gameObject.SetActive(true);
        }
        if (curTab.mCurStageLv > 0)
            mNextLvStageLa.text = StageColor[curTab.mCurStageLv] + "+" + curTab.mCurStageLv;
        else
            mNextLvStageLa.text = string.Empty;                             
    }

    /// <summary>
    /// Handler for OnMainShipLevelUp: blinks the stage tab when staging has opened and the skill
    /// tab when a new skill is available, unless that tab is already showing.
    /// </summary>
    void MainShipLvUpSuc(EventArgEx ex)
    {
        if (ShipInterface.CheckIsUpGrade((int)mShipType) && mPage != ShipFactoryMain.PAGE.Stage)
        {
            mStageBtn.GetComponent<SimpleBlinkBtn>().toggle = true;
        }

        if (CheckIsNewSkill() && mPage != ShipFactoryMain.PAGE.Spell)
        {
            mShipSkillBtn.GetComponent<SimpleBlinkBtn>().toggle = true;
        }
    }
    /// <summary>
    /// Stops the button's pulsing at full opacity before sending the upgrade.
    /// </summary>
    void OnLevelUpClick(GameObject go)
    {
        go.GetComponent<TweenAlpha>().alpha = 1;
        go.GetComponent<TweenAlpha>().enabled = false;
        UpGardeShip();
    }

    /// <summary>
    /// Adds a PanelLoader only if none exists, clearing mIsLoadFinish until its callback runs, so
    /// navigation waits for that first load.
    /// </summary>
    void LoadRes()
    {
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
            mIsLoadFinish = false;
            gameObject.GetComponent<PanelLoader>().onCallback = OnResLoad;
        }
    }
	void OnResLoad(){
		mIsLoadFinish = true;
    }
    /// <summary>
    /// Sets mIsCalcEffect before reading the team force so the value shown is recalculated.
    /// </summary>
    void UpdateBattleEff()
    {
        ShipOperate.mIsCalcEffect = true;
		mBattleEff.text = mszBattleEff + ShipOperate.GetTeamForce(Player.Team.Troop, Player.MainShipIndex);
    }
	#endregion

    /// <summary>
    /// Skill page: hides the level-up and stage panels, disables only the skill tab button and
    /// passes the ship GUID, type and factory GUID to ShipSpellUI.
    /// </summary>
    private void ShowShipSpell()
    {
        LeadShipField shipField = Table<LeadShipField>.GetField((int)mShipType);
        uiShipName.text = shipField.name;

        mLvUpObj.SetActive(false);
        mStageObj.SetActive(false);
        mLvUpBtn.GetComponent<UIImageButton>().Enable(true);
        mStageBtn.GetComponent<UIImageButton>().Enable(true);
        mShipSkillBtn.GetComponent<UIImageButton>().Enable(false);
        mShipSpellUI.SetActive(true);
        mShipSpellUI.GetComponent<ShipSpellUI>().SetShipGUID(mShipGUID.Value, mShipType, (ulong)mFactoryGUID.Value);
        // The skill panel's own UIPanel is turned off so its widgets are drawn in batch with the
        // parent panel.
        mShipSpellUI.GetComponent<UIPanel>().enabled = false;//合批
    }

    /// <summary>
    /// Blocks page switches while the factory is levelling up or producing; if both are true the
    /// production message is the one shown.
    /// </summary>
    private bool CanClick()
    {
        string errInfo = string.Empty;

        if (HomeData.IsBuildSelfBusy((ulong)mFactoryGUID.Value, 0))
        {
            errInfo = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuildLvingNotOper).mStrContent;
        }
        if (HomeData.IsBuildFunBusy((ulong)mFactoryGUID.Value, 0))
        {
            errInfo = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuildMakeingNotOper).mStrContent;
        }

        if (!string.IsNullOrEmpty(errInfo))
        {
            CommonTip.PushMsg(errInfo); 
            return false;
        }

        return true;
    }

    /// <summary>
    /// True when the skill table has an entry for the ship's line at its current level that is not
    /// in either learned skill slot.
    /// </summary>
    private bool CheckIsNewSkill()
    {
        ShipArchive curArchive = ShipInterface.GetShipArchive(mShipGUID);
        if (curArchive == null)
            return false;

        uint nGroup = curArchive.muShipType / 100;
        foreach (ShipSpellField item in Table<ShipSpellField>.GetElemAt())
        {
            if (item.mShipID / 100 != nGroup)
                continue;

            int nLv = item.mShipID % 100;
            if (nLv == curArchive.GetLevel())
            {
                bool bLearn = false;
                // Only the first two entries of mnSkill are compared with the skill's index.
                for (int i = 0; i < 2; i++)
                {
                    if (curArchive.mnSkill[i] == item.mIndex)
                    {
                        bLearn = true;
                        break;
                    }
                }
                if (!bLearn)
                    return true;
            }
        }

        return false;
    }
}
