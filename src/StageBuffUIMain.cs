/*
 * Shows the pre-battle window for a stage. Start reads the caller's UI arguments to pick the stage
 * kind and, for normal stages, loads the map's config row. Show then fills currency, stage
 * details, sweep info, the buff purchase list and the buff already bought. Sweep and currency
 * labels are redrawn when their events fire, and the enter button sends the player into the stage
 * that matches mCurType and then closes the window. Only story and tower stages show sweep
 * controls; the detail panel is shown only when the kind stays eFuben.
 */
using UnityEngine;

public class StageBuffUIMain : MonoBehaviour
{
    public GameObject uiRamdomBuyTemplete;
    public GameObject uiStaticBuyTemplete;
    public UIPanel uiListPanel;
    public UILabel uiSenOrgCount;
    public UILabel uiTokenCount;

    public string strExpImgSet = string.Empty;
    public string strExpImg = string.Empty;

    //--副本
    public GameObject objFubenPanel;
    public UISprite uiBuyedPic;
    public UILabel uiBuyedTip;
    public UILabel uiNoBuffLabel;
    public UILabel labelName;
    public UILabel labelNum;
    public UILabel labelCost;
    public UILabel[] labelCondition;
    public GameObject[] iconItemBg;
    public UISprite[] iconItem;
    public UISprite[] iconMoney;
    public UILabel[] labelMoney;
    public GameObject[] storyShowObjs;
    public GameObject[] storyNoShowObjs;
    public GameObject objEnter;

    public GameObject objWipe;
    public GameObject objClearWipeCool;
    public UILabel labelWipeCount;
    public UILabel labelWipeCoolTime;

    public UILabel labelWipeItemCount;

    public int explainIdEndless;
    public int explainIdPvpDefend;
    public int explainIdAllianceFuben;
    public int explainIdTrial;
    public int explainIdSeal;
    public GameObject mTextDes;

    enum EType
    {
        eFuben,
        eEndless,
        ePvpDefend,
        eAllianceFuben,
        eTrialFuben,
        eSealFuben,
    }

    /// <summary>
    /// Fuben, stage and transfer IDs stay -1 unless the first UI argument is a positive map value.
    /// </summary>
    int miFubenID = -1;
    int miStageID = -1;
    int miTransferID = -1;

    bool mbCanWipeFuben = false;

    /// <summary>
    /// Config row for the chosen map, set only on the positive-argument path; every sweep, exp and
    /// enter-stage path reads its ID.
    /// </summary>
    FubenConfigField mTab;
    EType mCurType;

    string mstrWipeCount = string.Empty;

    string mstrWipeItemCount = string.Empty;

    /// <summary>
    /// Index passed to the endless march manager; set only when the first argument is -1.
    /// </summary>
    int miEndlessIdx = -1;

    void OnEnable()
    {
        // Paired with RecoverListener in OnDisable, so the hold lasts exactly as long as the
        // window is enabled.
        GameInputEx.HoldListener();
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }

    void Start()
    {
        UIEventListener.Get(objEnter).onClick += new UIEventListener.VoidDelegate(OnClkEnterFuben);
        UIEventListener.Get(objWipe).onClick += new UIEventListener.VoidDelegate(OnClkFubenWipe);
        UIEventListener.Get(objClearWipeCool).onClick += new UIEventListener.VoidDelegate(OnClkFubenClearCoolTime);
        mstrWipeCount = StrDicField.GetStr(STRDIC_TYPE.Fuben_WipeCount);
        mstrWipeItemCount = StrDicField.GetStr(STRDIC_TYPE.Fuben_WipeItemCount);

        // Argument 0 carries either a stage kind (-1 endless, -2 PVP defend, -3 alliance) or a
        // positive fuben ID; any other value leaves mCurType at its default eFuben.
        int iMapIDOrType = UIMgr.GetInstence().GetUIArg<int>(PathConfig.StageBuffUI,0);
        if (iMapIDOrType == -1)
        {
            mCurType = EType.eEndless;
            miEndlessIdx = UIMgr.GetInstence().GetUIArg<int>(PathConfig.StageBuffUI, 1);

            mbCanWipeFuben = false;
        }
        else if (iMapIDOrType == -2)
        {
            mCurType = EType.ePvpDefend;
            mbCanWipeFuben = false;
        }
        else if (iMapIDOrType == -3)
        {
            mCurType = EType.eAllianceFuben;
            mbCanWipeFuben = false;
        }
        else if (iMapIDOrType > 0)
        {
            mCurType = EType.eFuben;

            // For normal stages the three arguments are fuben ID, stage ID and transfer ID, which
            // are resolved to a map ID below.
            miFubenID = UIMgr.GetInstence().GetUIArg<int>(PathConfig.StageBuffUI, 0);
            miStageID = UIMgr.GetInstence().GetUIArg<int>(PathConfig.StageBuffUI, 1);
            miTransferID = UIMgr.GetInstence().GetUIArg<int>(PathConfig.StageBuffUI, 2);

            int iMapID = FubenMgr.GetMapIDByFubenIDAndStageID(miFubenID, miStageID);
            mTab = Table<FubenConfigField>.GetField(iMapID);

            FubenType eFubenType = FubenMgr.GetFubenTypeByMapID(iMapID);
            // Only story and tower maps allow sweeping; trial and seal maps are then moved off
            // eFuben, so the detail panel below shows only for the remaining kinds.
            mbCanWipeFuben = FubenType.FB_STORY == eFubenType || FubenType.FB_TOWER == eFubenType;

            if (eFubenType == FubenType.FB_TRIAL)
            {
                mCurType = EType.eTrialFuben;
            }
            else if (eFubenType == FubenType.FB_SEAL)
            {
                mCurType = EType.eSealFuben;
            }
        }

        objFubenPanel.SetActive(mCurType == EType.eFuben);

        int iExplainId = -1;
        switch (mCurType)
        {
            case EType.eEndless:
                iExplainId = explainIdEndless;
                break;
            case EType.ePvpDefend:
                iExplainId = explainIdPvpDefend;
                break;
            case EType.eAllianceFuben:
                iExplainId = explainIdAllianceFuben;
                break;
            case EType.eTrialFuben:
                iExplainId = explainIdTrial;
                break;
            case EType.eSealFuben:
                iExplainId = explainIdSeal;
                break;
        }

        // The description object shows for any explain ID of zero or more, but an ID is pushed
        // only when it is positive; eFuben keeps -1 and hides it.
        mTextDes.SetActive(iExplainId >= 0);

        if (iExplainId > 0)
        {
            mTextDes.GetComponent<ShowExplainContent>().SetExplainId(iExplainId);
        }
        Show();
        // Registered after Show so the first draw happens directly; OnDestroy removes the same
        // handlers.
        EventMgr.RegisterEvent(EventEnum.OnFubenWipeDataChg, new EventMgr.Fun(RefreshWipeInfo));
        EventMgr.RegisterEvent(EventEnum.OnMoneyChange, ShowMoney);
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnFubenWipeDataChg, new EventMgr.Fun(RefreshWipeInfo));
        EventMgr.UnRegisterEvent(EventEnum.OnMoneyChange, ShowMoney);
    }

    void RefreshWipeInfo(EventArgEx arg)
    {
        ShowFubenWipeInfo();
    }

    /// <summary>
    /// Draws the whole window once from Start; later changes come through the event handlers and
    /// ByedBuff.
    /// </summary>
    void Show()
    {
        ShowMoney();
        ShowFubenInfo();
        ShowFubenWipeInfo();

        //--增益相关
        BuffLotterField card_record = Table<BuffLotterField>.GetField(1) as BuffLotterField;

        //1.初始化加载增益
        GameObject tempVar = Instantiate(uiRamdomBuyTemplete) as GameObject;
        tempVar.transform.parent = uiListPanel.transform;
        tempVar.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        tempVar.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        tempVar.SetActive(true);
        StageBuffUIBuyRandomTemplete buy_random = tempVar.GetComponent<StageBuffUIBuyRandomTemplete>();
        buy_random.Show();

        for (int i = 0; i < card_record.mStaticLotter.Count; ++i)
        {
            GameObject tempVar2 = Instantiate(uiStaticBuyTemplete) as GameObject;
            tempVar2.transform.parent = uiListPanel.transform;
            tempVar2.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            tempVar2.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            tempVar2.SetActive(true);
            StageBuffUIBuyTemplete buy_item = tempVar2.GetComponent<StageBuffUIBuyTemplete>();
            buy_item.Show(i);
        }
        UITable table = uiListPanel.GetComponent<UITable>();
        // Single column, repositioned immediately, so the cloned rows stack vertically in creation
        // order.
        table.columns = 1;
        table.repositionNow = true;
        table.Reposition();

        uiBuyedTip.text = string.Empty;
        uint BuyedBuffID = Player.PlayerBase.muFubenBuffID;
        // uint.MaxValue is what StageEndUI writes on leaving a stage, so both it and 0 mean no
        // buff has been bought.
        if (BuyedBuffID != uint.MaxValue && BuyedBuffID > 0)
        {
            BuffField buffRecord = Table<BuffField>.GetField(BuyedBuffID) as BuffField;
            uiBuyedPic.gameObject.AddComponent<SpriteLoader>();
            uiBuyedPic.gameObject.GetComponent<SpriteLoader>().atlasPath = buffRecord.mAtlas;
            uiBuyedPic.gameObject.GetComponent<SpriteLoader>().spriteName = buffRecord.mSpriteName;
            uiBuyedPic.gameObject.SetActive(true);
            uiBuyedTip.text = buffRecord.mShowTip;
        }

        // The no-buff label is tied to whether a tip text was set, not to the buff ID itself.
        bool bNoBuff = string.IsNullOrEmpty(uiBuyedTip.text);
        uiNoBuffLabel.gameObject.SetActive(bNoBuff);

        if (GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
    }

    /// <summary>
    /// Redraws remaining sweep count; returns without changes unless this is a sweepable normal
    /// stage.
    /// </summary>
    void ShowFubenWipeInfo()
    {
        if (mbCanWipeFuben == false)
        {
            return;
        }

        if (mCurType != EType.eFuben)
        {
            return;
        }

        int iLeftCount = FubenMgr.GetFubenWipeMaxCount(mTab.ID) - FubenMgr.GetFubenWipeCountByMapID(mTab.ID);

        // Clamped so a used count above the maximum shows 0; e.g. max 5, used 7 gives 0, hiding
        // the sweep button and showing the reset button instead.
        if (iLeftCount < 0)
        {
            iLeftCount = 0;
        }

        objWipe.SetActive(iLeftCount > 0);
        objClearWipeCool.SetActive(iLeftCount <= 0);
        // Shows how many of item 600 the bag holds, next to the sweep count.
        int bagNum = ItemOperate.GetItemNumByItemId(600u);
        labelWipeCount.text = string.Format(mstrWipeCount, iLeftCount);
        labelWipeItemCount.text = string.Format(mstrWipeItemCount, bagNum);
        labelWipeCoolTime.gameObject.SetActive(false);
    }

    void ShowFubenInfo()
    {
        // The story/non-story object groups are toggled for every stage kind, before the early
        // return below.
        for (int i = 0; i < storyShowObjs.Length; ++i)
        {
            if (storyShowObjs[i] != null)
            {
                storyShowObjs[i].SetActive(mbCanWipeFuben);
            }
        }

        for (int i = 0; i < storyNoShowObjs.Length; ++i)
        {
            if (storyNoShowObjs[i] != null)
            {
                storyNoShowObjs[i].SetActive(!mbCanWipeFuben);
            }
        }

        if (mCurType != EType.eFuben)
        {
            return;
        }

        labelName.text = mTab.mstrStageName;

        // Star conditions fill labelCondition slots in order, skipping thresholds of zero, so slot
        // positions shift when a condition is absent.
        int idx = 0;
        if (mTab.miNormTime > 0)
        {
            labelCondition[idx].text = string.Format(StrDicField.GetStr(STRDIC_TYPE.Fuben_NormalTime), mTab.miNormTime);
            ++idx;
        }

        if (mTab.miTroopLost > 0)
        {
            labelCondition[idx].text = string.Format(StrDicField.GetStr(STRDIC_TYPE.FubenStarTroopLost), mTab.miTroopLost);
            ++idx;
        }

        if (mTab.miActiveSkillNum > 0)
        {
            labelCondition[idx].text = string.Format(StrDicField.GetStr(STRDIC_TYPE.FubenStarActiveSkillNum), mTab.miActiveSkillNum);
            ++idx;
        }

        //怪物数量
        int EnmeyNum = 0;
        int miPoolID = 0;
        // Counts positive pool entries as the enemy count; miPoolID ends as the last positive
        // pool.
        for (int i = 0; i < mTab.marrPools.Length; ++i)
        {
            if (mTab.marrPools[i] > 0)
            {
                EnmeyNum++;
                miPoolID = mTab.marrPools[i];
            }
        }
        labelNum.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.Fuben_EnmeyNum), EnmeyNum);
        //消耗
        int cost   = 0;
        // Uses the first monster pool row matching that last pool; its deploy cost times the enemy
        // count is the stamina cost, e.g. 3 pools and CostPhysics 5 give 15. With no matching row
        // the cost stays 0.
        foreach (MonsterPoolField tabPool in Table<MonsterPoolField>.GetElemAt())
        {
            if (tabPool.miPoolID != miPoolID)
            {
                continue;
            }
            
            int miDeployID = tabPool.miDeployID;     //部署ID
            BattleCostField tabBCost = Table<BattleCostField>.GetField(miDeployID) as BattleCostField;
            cost = (int)(tabBCost.CostPhysics * EnmeyNum);
            break;      //执行一次就退出
        }
        labelCost.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.Fuben_NeedPhy), cost);


        for (int i = 0; i < iconMoney.Length; ++i)
        {
            iconMoney[i].gameObject.SetActive(false);
            labelMoney[i].text = string.Empty;
        }

        idx = 0;
        // Award currencies are packed into consecutive icon slots, skipping negative types and
        // zero amounts; the experience icon then takes the next free slot, so iconMoney needs one
        // slot more than the shown awards.
        for (int i = 0; i < mTab.marrAwardMoneyType.Length; ++i)
        {
            if (mTab.marrAwardMoneyType[i] >= 0 && mTab.marrAwardMoney[i] > 0)
            {
                string strImgAtlas = CurrencyField.GetMoneyIconAssetPath(true, mTab.marrAwardMoneyType[i]);
                string strImgName = CurrencyField.GetMoneyIconImgName(true, mTab.marrAwardMoneyType[i]);
                iconMoney[idx].gameObject.SetActive(true);
                UIResHelper.SetSpriteImg(iconMoney[idx], strImgAtlas, strImgName);
                labelMoney[idx].text = string.Empty + mTab.marrAwardMoney[i];
                ++idx;
            }
        }

        iconMoney[idx].gameObject.SetActive(true);
        UIResHelper.SetSpriteImg(iconMoney[idx], Game.LanguageText + "/" + strExpImgSet, strExpImg);
        labelMoney[idx].text = string.Empty + GetFubenExp();

        for (int i = 0; i < iconItem.Length; ++i)
        {
            iconItem[i].gameObject.SetActive(false);
            iconItemBg[i].SetActive(false);
        }

        idx = 0;

        // Drop icons are packed the same way; IDs of zero or less are skipped, and drops beyond
        // the available icon slots are ignored.
        for (int i = 0; i < mTab.mDropItemIDs.Length; ++i)
        {
            if (mTab.mDropItemIDs[i] <= 0)
            {
                continue;
            }

            if (iconItem.Length <= idx)
            {
                continue;
            }

            iconItem[idx].gameObject.SetActive(true);
            iconItemBg[idx].SetActive(true);
            // Equipment and ordinary items live in different tables, so the icon source and the
            // tooltip type are chosen by ID.
            if (GameTool.IsEquipTabID(mTab.mDropItemIDs[i]))
            {
                EquipField tabEquip = Table<EquipField>.GetField(mTab.mDropItemIDs[i]) as EquipField;
                UIResHelper.SetSpriteImg(iconItem[idx], tabEquip.mEquipAltasName, tabEquip.mImageName, true);
                ShowTipScript.Get(iconItem[idx].gameObject).SetEquipInfo(mTab.mDropItemIDs[i]);
            }
            else
            {
                ItemField tabItem = Table<ItemField>.GetField(mTab.mDropItemIDs[i]) as ItemField;
                UIResHelper.SetSpriteImg(iconItem[idx], tabItem.mItemAltasName, tabItem.mImageName, true);
                ShowTipScript.Get(iconItem[idx].gameObject).SetItemInfo(mTab.mDropItemIDs[i]);
            }
            ++idx;
        }
    }

    public int GetFubenExp()
    {
        return FubenMgr.GetBaseExpByMapID(mTab.ID);
    }

    /// <summary>
    /// Called when a buff is bought: shows its icon and tip, stores the ID on the player so it
    /// survives a reopen, and refreshes currency counts.
    /// </summary>
    public void ByedBuff(uint nBuffID)
    {
        BuffField buffRecord = Table<BuffField>.GetField(nBuffID) as BuffField;
        uiBuyedPic.gameObject.AddComponent<SpriteLoader>();
        uiBuyedPic.gameObject.GetComponent<SpriteLoader>().atlasPath = buffRecord.mAtlas;
        uiBuyedPic.gameObject.GetComponent<SpriteLoader>().spriteName = buffRecord.mSpriteName;
        uiBuyedTip.text = buffRecord.mShowTip;

        if (GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }

        bool bNoBuff = string.IsNullOrEmpty(uiBuyedTip.text);
        uiNoBuffLabel.gameObject.SetActive(bNoBuff);

        Player.PlayerBase.muFubenBuffID = nBuffID;
        ShowMoney();
    }

    /// <summary>
    /// Adapter so the money-change event can reuse the parameterless ShowMoney.
    /// </summary>
    void ShowMoney(EventArgEx arg)
    {
        ShowMoney();
    }

    //退出按键
    public void Close()
    {
        UIMgr.GetInstence().HideUI(PathConfig.StageBuffUI);
        ItemToolTip.HideToolTip();
        EquipToolTip.HideToolTip();
    }

    /// <summary>
    /// Trial stages share the normal enter path; seal stages may consume an entry item first. The
    /// window closes after every kind.
    /// </summary>
    public void OnClkEnterFuben(GameObject obj)
    {
        if (mCurType == EType.eSealFuben)
        {
            EnterSealFuben();
        }
        else if (mCurType == EType.eFuben || mCurType == EType.eTrialFuben)
        {
            EnterFuben();
        }
        else if (mCurType == EType.eEndless)
        {
            EnterEndless();
        }
        else if (mCurType == EType.ePvpDefend)
        {
            EnterPvpFuben();
        }
        else if (mCurType == EType.eAllianceFuben)
        {
            EnterAllianceFuben();
        }

        Close();
    }

    void OnClkFubenWipe(GameObject obj)
    {
        FubenMgr.StartWipeFuben(mTab.ID);
    }

    /// <summary>
    /// Resetting sweeps is refused once the reset count reaches the maximum, with a VIP hint if the
    /// player is below the top VIP level. Otherwise the price grows with each reset: base cost 50
    /// and 2 resets done gives 50 × 3 = 150, and the message also shows the resets left.
    /// </summary>
    void OnClkFubenClearCoolTime(GameObject obj)
    {
        int fubenID = mTab.ID;
        int nMaxCount = FubenMgr.GetFubenWipeMaxResetCount(fubenID);
        var FubenTable = Table<FubenConfigField>.GetField(fubenID) as FubenConfigField;
        int nCount = FubenMgr.GetFubenWipeResetCount(FubenTable.miSaveIdx);
        if (nCount >= nMaxCount)
        {
            int iMaxVipLv = VipInfoField.GetMaxVipLv();
            if (Player.GetVIPLevel() < iMaxVipLv)
            {
                CommonTip.PushMsg(STRDIC_TYPE.FubenWipeResetNeedVip);
            }
            else
            {
                CommonTip.PushMsg(STRDIC_TYPE.FubenWipeResetNoCount);
            }
            return;
        }

        int mul = nCount + 1;
        int resetCost = (int)GameConfigField.GetValue(GameConfigKeys.ResetFubenWipeCost) * mul;
        string msg = Table<StrDicField>.GetField((int)STRDIC_TYPE.FubenWipeCountResetTip).mStrContent;
        msg = string.Format(msg, resetCost, nMaxCount - nCount);
        AgainToVerify.ShowVerifyInfo(msg, OnConfrim, SettingMgr.PlayFlag.Play_None);
    }

    /// <summary>
    /// Confirm callback for the reset dialog; the sweep panel redraws when the wipe-data event
    /// arrives.
    /// </summary>
    private void OnConfrim(GameObject obj)
    {
        FubenMgr.ResetFubenWipe(mTab.ID);
        AgainToVerify.CloseVerifyUI();
    }

    void EnterSealFuben()
    {
        int iMapID =  mTab.ID;
        EnterFubenCostField tCost = Table<EnterFubenCostField>.GetField(iMapID) as EnterFubenCostField;
        // The entry item is taken only when both cost fields are positive and
        // FubenMgr.IsBattleFlag is false for this map.
        if (tCost.miCostItemType > 0 && tCost.miCostItemNum > 0 && (!FubenMgr.IsBattleFlag(mTab.ID)))
        {
            ItemOperate.ModifyItemNum((uint)tCost.miCostItemType, (uint)tCost.miCostItemNum);
        }
        // Fires the stage-enter event with the transfer ID, then closes the seal selection screen
        // and notifies the server.
        EventMgr.FireEvent(EventEnum.OnEnterStage, miTransferID);
        UIMgr.GetInstence().HideUI(PathConfig.SealStageUI);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ENTERSEALFUBEN);
    }

    void EnterFuben()
    {
        // Hides every stage selection screen a normal or trial stage could have been opened from.
        EventMgr.FireEvent(EventEnum.OnEnterStage, miTransferID);
        UIMgr.GetInstence().HideUI(PathConfig.StoryStageUI);
        UIMgr.GetInstence().HideUI(PathConfig.TowerStageUI);
        UIMgr.GetInstence().HideUI(PathConfig.BossStageUI);
        UIMgr.GetInstence().HideUI(PathConfig.TrialStageUI);
    }

    public void EnterEndless()
    {
        Singleton<EndlessMarchMgr>.Instance().RqEnterMapUIEvent(miEndlessIdx);
    }

    public void EnterPvpFuben()
    {
        Singleton<PvpFubenMgr>.Instance().EnterPvpFuben(PVP_FUBEN_WANFA_TYPE.ePvpFuben_WanFa_Defend);
    }

    public void EnterAllianceFuben()
    {
        Singleton<AllianceFubenMgr>.Instance().EnterFuben();
    }

    /// <summary>
    /// Shows only the senior ore and token balances.
    /// </summary>
    void ShowMoney()
    {
        uiSenOrgCount.text = Player.PlayerBase.GetCurrencyCount(CurrencyType.SENIORORE).ToString();
        uiTokenCount.text = Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN).ToString();
    }
}
