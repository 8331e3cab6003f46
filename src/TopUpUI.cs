/*
 * Builds the recharge window's left tab column from the top-up types that TopUpMgr reports as
 * open, picks a starting tab, and shows one content panel at a time from PanelUIs. A user click on
 * a tab marks that tab as selected and asks TopUpMgr for its page data; the panel appears only
 * when the OnTopUpDataReady event comes back. The first selection made in Start skips the request
 * and shows its panel at once. Showing a panel adds a PanelLoader if none is present, and while it
 * loads, bPanelLoading blocks further tab clicks until the loader's callback clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopUpUI : MonoBehaviour
{
    /// <summary>
    /// Indexed by (int)TopUpType in every Show method, so the array's order must follow the enum
    /// values.
    /// </summary>
    public GameObject[] PanelUIs;
    /// <summary>
    /// Indexed by the type value in UpdateLeftBtns, so it needs an entry for every value below
    /// eTopUpNum; each entry becomes the created tab's object name.
    /// </summary>
    public string[] BtnNames;

    public GameObject BtnModel;
    public GameObject LeftBtnListRoot;

    public GameObject CloseBtn;

    public ImgBtnStates[] SpriteStates;
    /// <summary>
    /// Indexed by the type value in SetLabel to give each tab's label key.
    /// </summary>
    public int[] ImgBtnTxtKeys;

    /// <summary>
    /// Looked up with GetComponent on every access rather than cached.
    /// </summary>
    public UITable LeftBtnTable
    {
        get { return LeftBtnListRoot.GetComponent<UITable>(); }
    }
    public UIDraggablePanel LeftBtnDraggablePanel
    {
        get { return LeftBtnListRoot.GetComponent<UIDraggablePanel>(); }
    }

    void Start()
    {
        RegEvents();

        UIEventListener.Get(CloseBtn).onClick = OnCloseBtn;

        // Must run before the selection below, because every branch of that selection indexes
        // mLeftBtns.
        UpdateLeftBtns();

        // The first argument passed when TopUpUI was opened; a non-zero value asks for the VIP
        // tab, but only if the VIP type is open, otherwise the normal choice below runs.
        byte vipArg = 0;
        if (UIMgr.GetInstence().GetUIArgCount(PathConfig.TopUpUI) > 0)
        {
            vipArg = UIMgr.GetInstence().GetUIArg<byte>(PathConfig.TopUpUI, 0);
        }
        if (vipArg > 0 && Singleton<TopUpMgr>.Ins.CheckFunOpen((int)TopUpType.eVIP))
        {
            // mVIPUIIndex is valid here because the same CheckFunOpen test made UpdateLeftBtns
            // create the VIP tab.
            OnLeftBtnClick(mLeftBtns[mVIPUIIndex], false);            
        } 
        else
        {
            bool bNeedDefaultSetting = true;
            int iVipLevel = Player.GetVIPLevel();
            int iRechargeTabID = Player.PlayerBase.GetPlayerParam(GameMD.MD_RECHARGE_TABID.mIndex, GameMD.MD_RECHARGE_TABID.mStart, GameMD.MD_RECHARGE_TABID.mLen);
            int iRechargeToken = Player.GetRechargeTokenCount();
            if (iVipLevel > 0)
            {
                // With no recharge tab id recorded, any positive token count is enough to start on
                // the VIP tab.
                if (iRechargeTabID == 0)
                {
                    if (iRechargeToken > 0)
                    {
                        for (int i = 0; i < mLeftBtns.Count; ++i)
                        {
                            if (mLeftBtns[i].GetComponent<TopUpLeftBtn>().mBtnType == TopUpType.eVIP)
                            {
                                bNeedDefaultSetting = false;
                                OnLeftBtnClick(mLeftBtns[i], false);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Sums mnCount over the recharge table in table order, up to and including the
                    // row whose index is the current row's mNextID. For example, rows with counts
                    // 10, 20 and 30 and a next id matching the second row give 30, so the VIP tab
                    // opens when the player holds at least 30 tokens. A mNextID of -1 skips the
                    // VIP choice.
                    int iRmbCountNeed = 0;
                    RechargeField tCur = Table<RechargeField>.GetField(iRechargeTabID);
                    if (tCur.mNextID != -1)
                    {
                        foreach (RechargeField tField in Table<RechargeField>.GetElemAt())
                        {
                            iRmbCountNeed += tField.mnCount;
                            if (tField.mIndex == tCur.mNextID)
                                break;
                        }

                        if (iRechargeToken >= iRmbCountNeed)
                        {
                            for (int i = 0; i < mLeftBtns.Count; ++i)
                            {
                                if (mLeftBtns[i].GetComponent<TopUpLeftBtn>().mBtnType == TopUpType.eVIP)
                                {
                                    bNeedDefaultSetting = false;
                                    OnLeftBtnClick(mLeftBtns[i], false);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Only considered if the VIP tab was not chosen; the fund tab wins when CheckFundShow
            // finds an unclaimed fund row.
            if (bNeedDefaultSetting && CheckFundShow())
            {
                for (int i = 0; i < mLeftBtns.Count; ++i)
                {
                    if (mLeftBtns[i].GetComponent<TopUpLeftBtn>().mBtnType == TopUpType.eFund)
                    {
                        bNeedDefaultSetting = false;
                        OnLeftBtnClick(mLeftBtns[i], false);
                        break;
                    }
                }
            }

            // Fallback to the first created tab; this needs at least one open top-up type.
            if (bNeedDefaultSetting)
            {
                OnLeftBtnClick(mLeftBtns[0], false);
            }
        }

        // Adds a loader only when no Show method already added one.
        AddPanelLoader();
        // Paired with RecoverListener in OnDestroy.
        GameInputEx.HoldListener();
    }

    /// <summary>
    /// Returns true at the first fund row whose level requirement the player meets and whose
    /// per-row value is not 1. If the global growth-fund param is zero, every row is skipped and
    /// the result is false, as it is for an empty table.
    /// </summary>
    bool CheckFundShow()
    {
        foreach (GrowUpFundField tField in Table<GrowUpFundField>.GetElemAt())
        {
            if (tField.muNeedLv > Player.PlayerBase.muLevel ||
                Player.PlayerBase.GetPlayerParam(GameMD.MD_GROWUPFUND_FLAG) == 0)
                continue;

            if (Player.GetGrowUpFundMD(tField.mIndex) != 1)
                return true;
        }

        return false;
    }

    void OnDestroy()
    {
        // Unregistering here matches the registration in Start, so no handler outlives the window.
        UnRegEvents();
        // Hides any equipment or item tooltip still open, so none remains after the window closes.
        if (UIMgr.GetInstence().GetUIObject(PathConfig.EquipToolTipDir) != null)
        {
            EquipToolTip.HideToolTip();
            UIMgr.GetInstence().HideUI(PathConfig.EquipToolTipDir);
        }
        if (UIMgr.GetInstence().GetUIObject(PathConfig.ItemToolTipDir) != null)
        {
            ItemToolTip.HideToolTip();
            UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
        }

        GameInputEx.RecoverListener();
    }

    void RegEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnTopUpDataReady, OnTopUpDataReady);
    }
    void UnRegEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnTopUpDataReady, OnTopUpDataReady);
    }
    /// <summary>
    /// The reply to RequestData; it shows the panel for the manager's CurPageType, not a type kept
    /// by this class.
    /// </summary>
    void OnTopUpDataReady(EventArgEx arg)
    {
        HandleClickEvent(Singleton<TopUpMgr>.Ins.CurPageType);
    }

    //======================================================================================
    // UI Events
    bool bPanelLoading = false;
    /// <summary>
    /// Callback handed to the PanelLoader in AddPanelLoader; it clears the flag so tab clicks are
    /// accepted again.
    /// </summary>
    void PanelLoadDone()
    {
        bPanelLoading = false;
    }
    void OnCloseBtn(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.TopUpUI);
    }

    /// <summary>
    /// Created tabs in increasing type order, with closed types skipped; Start relies on positions
    /// 0 and mVIPUIIndex.
    /// </summary>
    List<GameObject> mLeftBtns = new List<GameObject>();
    /// <summary>
    /// Clears first, so repeated calls rebuild the column instead of duplicating it. mVIPUIIndex
    /// changes only when the VIP type is open, so it keeps its previous value otherwise.
    /// </summary>
    public void UpdateLeftBtns()
    {
        ClearLeftList();
        for (int i=0; i<(int)TopUpType.eTopUpNum; ++i)
        {
            if (Singleton<TopUpMgr>.Ins.CheckFunOpen(i))
            {
                string sBtnName = "" + BtnNames[i];
                GameObject goBtn = NGUITools.AddChild(LeftBtnListRoot, BtnModel);
                goBtn.name = sBtnName;
                UIEventListener.Get(goBtn).onClick = OnLeftBtnClick;
                goBtn.SetActive(true);

                if (goBtn.GetComponent<UIPanel>() != null)
                {
                    GameObject.Destroy(goBtn.GetComponent<UIPanel>());
                }
                TopUpLeftBtn tTopUpBtn = goBtn.GetComponent<TopUpLeftBtn>();
                tTopUpBtn.SetUp(i);

                SetLabel((TopUpType)i, goBtn.GetComponent<UIImageButton>());

                mLeftBtns.Add(goBtn);

                // Records the list position rather than the type value. For example, if two types
                // before VIP are closed, the position is two less than (int)eVIP.
                if (i == (int)TopUpType.eVIP)
                    mVIPUIIndex = mLeftBtns.Count - 1;
            }
        }
        // Asks the UITable to lay out the new children.
        LeftBtnTable.repositionNow = true;
    }
    /// <summary>
    /// Each tab is detached before Destroy because Unity destroys objects only at the end of the
    /// frame; detaching keeps the dying tabs out of the table's next layout.
    /// </summary>
    void ClearLeftList()
    {
        foreach (GameObject go in mLeftBtns)
        {
            go.transform.parent = null;
            GameObject.Destroy(go);
        }
        mLeftBtns.Clear();
    }
    /// <summary>
    /// Ignored entirely while a panel is loading, so the selection does not change. bNeedReq is
    /// true for user clicks, which wait for the data reply. It is false for the selection made in
    /// Start, which shows the panel from the data already held.
    /// </summary>
    void OnLeftBtnClick(GameObject go, bool bNeedReq)
    {        
        if (bPanelLoading)
            return;

        TopUpType mClickedType = GetClickedType(go);
        SetBtnState(mClickedType);

        if (bNeedReq)
        {
            Singleton<TopUpMgr>.Ins.RequestData(mClickedType);
        }
        else
        {
            HandleClickEvent(mClickedType);
        }
    }
    void OnLeftBtnClick(GameObject go)
    {
        OnLeftBtnClick(go, true);
    }
    /// <summary>
    /// Sets every tab's button to enabled, except the one matching the clicked type, which is
    /// disabled to mark it as current. UpdateImage then refreshes each sprite.
    /// </summary>
    void SetBtnState(TopUpType mClickedType)
    {
        foreach (GameObject go in mLeftBtns)
        {    
            go.GetComponent<UIImageButton>().isEnabled = true;
            TopUpLeftBtn tTopUpBtn = go.GetComponent<TopUpLeftBtn>();
            if (tTopUpBtn.mBtnType == mClickedType)
            {
                go.GetComponent<UIImageButton>().isEnabled = false;
            }
            else
            {
                go.GetComponent<UIImageButton>().isEnabled = true;
            }
            go.GetComponent<UIImageButton>().UpdateImage();
        }
    }
    void HandleClickEvent(TopUpType mClickedType)
    {
        ShowPanelUI(mClickedType);
    }

    /// <summary>
    /// Hides everything first, so at most one panel is active; a type not listed in the switch
    /// leaves all panels hidden.
    /// </summary>
    void ShowPanelUI(TopUpType mClickedType)
    {
        HideAllPanelUI();
        switch (mClickedType)
        {
            case TopUpType.eAccountOnce:
                {                      
                    ShowAccountOnce();
                } break;
            case TopUpType.eMonthsCard:
                {
                    ShowMonthsCard();
                }break;
            case TopUpType.eAddUp:
                {
                    ShowAddUp();

                } break;
            case TopUpType.eOneSpend:
                {
                    ShowOneSpend();
                } break;
            case TopUpType.eDailyFirst:
                {
                    ShowDailyFirst();
                } break;
            case TopUpType.eVIP:
                {
                    ShowVIP();
                } break;
            case TopUpType.eFund:
                {
                    ShowFund();
                } break;
        }
    }

    void HideAllPanelUI()
    {
        foreach (GameObject go in PanelUIs)
        {
            if (go.activeSelf)
            {
                go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Does nothing if the slot for this type is empty.
    /// </summary>
    void ShowAccountOnce()
    {
        GameObject goPanel = PanelUIs[(int)TopUpType.eAccountOnce];
        if (goPanel == null)
            return;
        
        goPanel.SetActive(true);
        AddPanelLoader();
    }

    void ShowMonthsCard()
    {
        GameObject goPanel = PanelUIs[(int)TopUpType.eMonthsCard];
        if (goPanel == null)
            return;

        goPanel.SetActive(true);
        AddPanelLoader();
    }

    void ShowAddUp()
    {
        GameObject goPanel = PanelUIs[(int)TopUpType.eAddUp];
        if (goPanel == null)
            return;

        goPanel.SetActive(true);
        AddPanelLoader();
    }

    void ShowOneSpend()
    {
        GameObject goPanel = PanelUIs[(int)TopUpType.eOneSpend];
        if (goPanel == null)
            return;

        goPanel.SetActive(true);
        AddPanelLoader();
    }

    void ShowDailyFirst()
    {
        GameObject goPanel = PanelUIs[(int)TopUpType.eDailyFirst];
        if (goPanel == null)
            return;
        
        goPanel.SetActive(true);
        AddPanelLoader();
    }

    /// <summary>
    /// Besides the shared show steps, hands this object's PanelLoader to the VIP panel's
    /// RechargeUI.
    /// </summary>
    void ShowVIP()
    {
        GameObject goPanel = PanelUIs[(int)TopUpType.eVIP];
        if (goPanel == null)
            return;

        goPanel.SetActive(true);
        AddPanelLoader();

        goPanel.GetComponent<RechargeUI>().SetPanelLoader(GetComponent<PanelLoader>());
    }

    void ShowFund()
    {
        GameObject goPanel = PanelUIs[(int)TopUpType.eFund];
        if (goPanel == null)
            return;

        goPanel.SetActive(true);
        AddPanelLoader();
    }

    /// <summary>
    /// Keeps at most one loader on this object. The loading flag is set only when a new loader is
    /// created, and that loader's callback clears it.
    /// </summary>
    public void AddPanelLoader()
    {
        if (GetComponent<PanelLoader>() == null)
        {
            bPanelLoading = true;
            gameObject.AddComponent<PanelLoader>().onCallback = PanelLoadDone;
        }
    }

    /// <summary>
    /// Objects without a TopUpLeftBtn are treated as the eAccountOnce tab.
    /// </summary>
    TopUpType GetClickedType(GameObject go)
    {
        TopUpLeftBtn tBtn = go.GetComponent<TopUpLeftBtn>();
        if (tBtn != null)
        {
            return tBtn.mBtnType;
        }
        else
        {
            return TopUpType.eAccountOnce;
        }
    }

    /// <summary>
    /// A button without a child UILabel keeps its label unchanged.
    /// </summary>
    void SetLabel(TopUpType mType, UIImageButton imgButton)
    {
        int index = (int)mType;
        UILabel tLabel = imgButton.GetComponentInChildren<UILabel>();
        if (tLabel != null)
            tLabel.key = ImgBtnTxtKeys[index];
    }

    /// <summary>
    /// Position of the VIP tab inside mLeftBtns; it stays 0 until UpdateLeftBtns finds the VIP type
    /// open.
    /// </summary>
    int mVIPUIIndex = 0;
}
