/*
 * Drives the tech center window. On Start it picks the first tab from GoToDestination.mUIFlag or
 * from the count of techs that can be upgraded, registers its handlers once, and shows content for
 * the building GUID held in HomeUIBase. ShowTabContent switches between the level-up, open and
 * strengthen panels, and fills each grid tab only once, cloning a template per table row into a
 * UITable and configuring each clone's TechCenterTmplPanel. mCurType is the state that
 * GetMainPanel, GetCurDymList, GetCurTempelete, GetMaxColum and the scroolbar property all read,
 * so it must be set before they are called. Tab clicks are ignored while the sprite load started
 * by each switch is pending.
 */
using System.Collections.Generic;
using UnityEngine;
using static Player;
/// <summary>
/// 科技中心主界面
/// </summary>
public class TechCenterMain : TechUIEventDispatch
{
    /// <summary>
    /// Selects the active tab. Strengthen has no grid, template or scrollbar, so the list, template
    /// and scrollbar getters return null for it.
    /// </summary>
    private enum EnumTabType { LvUp, Open, Strengthen }
    private const int TabType_LevelUp = 0;
    private const int TabType_Open = 1;
    private const int UI_Row_Num = 2;
    /// <summary>
    /// Used both as the number of items stacked per table column and as the number of columns
    /// visible at once, in index mapping and scroll step math.
    /// </summary>
    private const int UIColumNum = 2;
    public GameObject templeteOpen;
    public GameObject templeteLvUp;
    public GameObject panelOpenObj;
    public GameObject panelLvupObj;
    public GameObject panelStrengthenobj;
    public GameObject panelLvupObjEx;
    public UILabel moneyLabel1;
    public UILabel moneyLabel2;
    public UILabel moneyLabel3;
    public UILabel moneyLabel4;
    public UIScrollBar scroolbar1;
    public UIScrollBar scroolbar2;
    public GameObject scrollLeftBtn;
    public GameObject scrollRightBtn;
    public UIImageButton tabBtnLv;
    public UIImageButton tabBtnOpen;
    public GameObject objTabOpenFlag;
    public UILabel labelTabOpenFlag;
    public GameObject TroopTopLvBtn;

    /// <summary>
    /// Content shown for the strengthen tab by OnClickTroopTopLvBtn.
    /// </summary>
    public TroopTopLvUI ToplvDataUI;
    /// <summary>
    /// Passed to every created item panel; set only by SetShow.
    /// </summary>
    private ulong mBuildGuid;

    private int mCurEleCount;
    /// <summary>
    /// Column count of the most recently built grid, set in CreateDynUIElem and read by the left
    /// and right scroll handlers.
    /// </summary>
    private int mCurColum;
    private List<GameObject> mDynUIObjList1;
    /// <summary>
    /// The first list holds the Open tab's clones and the second the LvUp tab's; a non-empty list
    /// means that tab's grid is already built and is reused.
    /// </summary>
    private List<GameObject> mDynUIObjList2; //动态创建的UI，用于 重复利用 销毁与创建的UI的
    private EnumTabType mCurType;

    private bool mbInit;

    /// <summary>
    /// Starts true so the first tab click works; LoadRes clears it until OnLoadResOk runs.
    /// </summary>
    private bool mbLoadResOk = true;
    /// <summary>
    /// Binds named UI events to handlers; Init's mbInit guard makes this run once.
    /// </summary>
    protected override void RegisterUIEvent()
    {
        RegEvent("TabLvUp_OnClk", OnClick_TabTechLvUp);
        RegEvent("TabOpen_OnClk", OnClick_TabTechOpen);
        RegEvent("Close_OnClk", OnClick_Close);
        RegEvent("Left_OnClk", OnClickLeft);
        RegEvent("Right_OnClk", OnClickRight);

    }

    /// <summary>
    /// RefreshTabInfo must choose mCurType and Init must create the lists before SetShow, because
    /// ShowTabContent adds clones to the list for mCurType.
    /// </summary>
    void Start()
    {
        BlinkTipCollect.ToggleTroop = false;

        RefreshTabInfo();
        Init();
        //将前绑定的GUID进行刷新
        //此处在判断是否响应科技生成界面的按钮是根据BlindGUID 而判断
        //但是现有置于科技中心建筑物的地图上的物体没有检测GUID而产生的变化
        //导致第一次正确显示后，后续点击显示均不正确，所以此处加入GUID刷新一次
        SetShow(HomeUIBase.BuildGUID);

        BlinkTipCollect.ToggleTechCenter = false;
        BuildFinishUI_List.ClearBuildUpUI(HomeUIBase.BuildGUID);

        // The strengthen button is wired directly rather than through RegEvent.
        UIEventListener.Get(TroopTopLvBtn).onClick = OnClickTroopTopLvBtn;
    }

    void OnEnable()
    {
        // Paired with RecoverListener in OnDisable, and the currency registration is paired with
        // its removal, so a hidden window gets no updates.
        GameInputEx.HoldListener();
        EventMgr.RegisterEvent(EventEnum.OnCurrencyChange, RefreshMoney);
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();

        EventMgr.UnRegisterEvent(EventEnum.OnCurrencyChange, RefreshMoney);
        UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
    }

    /// <summary>
    /// Forces ShowTabContent past its same-tab check; existing grid items are kept, since content
    /// is created only for an empty list.
    /// </summary>
    public void SetShow(ulong varGuid)
    {
        mBuildGuid = varGuid;
        OnShow();
    }

    /// <summary>
    /// Closes the window and sends CG_Idle for the current building and position.
    /// </summary>
    public void Hide()
    {
        UIMgr.GetInstence().HideUI(PathConfig.TechnologyUI);

        CGHomeType eType = CGHomeType.CG_Idle;
        HomeLogic.BuildMsgBaseHandle(eType, HomeUIBase.BuildGUID, HomeUIBase.BuildPos);

    }

    /// <summary>
    /// Tab choice: mUIFlag 2 gives Strengthen, 1 gives Open; otherwise a count of 3 gives Open with
    /// a badge of 3, and a count of 0 gives LvUp with the badge hidden.
    /// </summary>
    void RefreshTabInfo()
    {
        int i = TechCenterDelegate.GetCanUpTechCount();
        objTabOpenFlag.SetActive(i > 0);
        labelTabOpenFlag.gameObject.SetActive(i > 0);
        labelTabOpenFlag.text = "" + i;

        if (GoToDestination.mUIFlag == 2)
        {
            mCurType = EnumTabType.Strengthen;
        }
        else if (GoToDestination.mUIFlag == 1)
        {
            mCurType = EnumTabType.Open;
        }
        else
        {
            mCurType = (i > 0) ? EnumTabType.Open : EnumTabType.LvUp;
        }
    }

    List<GameObject> GetCurDymList()
    {
        if (mCurType == EnumTabType.Open)
        {
            return mDynUIObjList1;
        }
        if (mCurType == EnumTabType.LvUp)
        {
            return mDynUIObjList2;
        }
        return null;
    }

    /// <summary>
    /// Runs once per instance because mbInit is set after the lists are created.
    /// </summary>
    void Init()
    {
        if (mbInit)
        {
            return;
        }
        RegisterUIEvent();
        mDynUIObjList1 = new List<GameObject>();
        mDynUIObjList2 = new List<GameObject>();
        mCurEleCount = 0;
        mCurColum = 0;

        mbInit = true;

        // Both scrollbars report to RefreshScrollBtn, so the arrows track dragging as well as
        // button clicks.
        scroolbar1.onChange += RefreshScrollBtn;
        scroolbar2.onChange += RefreshScrollBtn;
    }


    void OnClick_TabTechLvUp(params object[] varObj)
    {
        if (!mbLoadResOk)
        {
            return;
        }
        ShowTabContent(EnumTabType.LvUp);
    }

    void OnClick_TabTechOpen(params object[] varObj)
    {
        if (!mbLoadResOk)
        {
            return;
        }

        ShowTabContent(EnumTabType.Open);
    }

    GameObject GetMainPanel()
    {
        if (mCurType == EnumTabType.Open)
        {
            return panelOpenObj;
        }
        if (mCurType == EnumTabType.LvUp)
        {
            return panelLvupObj;
        }
        if (mCurType == EnumTabType.Strengthen)
        {
            return panelStrengthenobj;
        }
        return null;
    }

    /// <summary>
    /// Columns visible without scrolling: 4 on LvUp, 2 otherwise. RefreshScrollBtn compares this
    /// with the table's column count.
    /// </summary>
    int GetMaxColum()
    {
        if (mCurType == EnumTabType.Open)
        {
            return UIColumNum;
        }
        if (mCurType == EnumTabType.LvUp)
        {
            return 4;
        }

        return UIColumNum;
    }

    GameObject GetCurTempelete()
    {
        if (mCurType == EnumTabType.Open)
        {
            return templeteOpen;
        }
        if (mCurType == EnumTabType.LvUp)
        {
            return templeteLvUp;
        }

        return null;
    }

    void InitDymUIData()
    {

    }

    /// <summary>
    /// Also hides the stuff UI and resets mUIFlag to 0, so the next opening picks its tab from the
    /// upgradable count.
    /// </summary>
    void OnClick_Close(params object[] varObj)
    {
        Hide();
        UIMgr.GetInstence().HideUI(PathConfig.TechnologyUI);
        UIMgr.GetInstence().HideUI(PathConfig.StuffUIPath);

        GoToDestination.mUIFlag = 0;
    }

    /// <summary>
    /// Switches tabs. With bForceReflash true, the switch runs even when the tab is already
    /// selected.
    /// </summary>
    void ShowTabContent(EnumTabType varType, bool bForceReflash = false)
    {
        // Deactivates the panel of the tab still held in mCurType, before it changes.
        GetMainPanel().SetActive(false);
        if (mCurType == varType && !bForceReflash)
        {//已经在此界面
            return;
        }

        InitDymUIData();

        mCurType = varType;

        // The extra level-up panel is visible only on the LvUp tab.
        panelLvupObjEx.SetActive(mCurType == EnumTabType.LvUp);

        GetMainPanel().SetActive(true);

        // Both tabs are enabled, and then the selected one is disabled to mark it as active.
        tabBtnLv.isEnabled = true;
        tabBtnOpen.isEnabled = true;

        TroopTopLvBtn.GetComponent<UIImageButton>().Enable(true);
        if (mCurType == EnumTabType.LvUp)
        {
            // The grid is built on the first visit only; later visits reuse the clones.
            if (GetCurDymList().Count <= 0)
            {
                CreateLvUpContent();
            }

            tabBtnLv.isEnabled = false;
        }
        else if (mCurType == EnumTabType.Open)
        {
            if (GetCurDymList().Count <= 0)
            {
                CreateOpenContent();
            }

            tabBtnOpen.isEnabled = false;
        }
        else if (mCurType == EnumTabType.Strengthen)
        {
            // Strengthen goes through OnClickTroopTopLvBtn, which applies the player-level gate.
            OnClickTroopTopLvBtn(null);
        }
        // Null on the strengthen tab; otherwise the grid is scrolled back to its start.
        if (scroolbar != null)
        {
            scroolbar.scrollValue = 0;
            RefreshScrollBtn(scroolbar);
        }
        tabBtnLv.UpdateImage();
        tabBtnOpen.UpdateImage();

        // Blocks further tab clicks until the sprite load reports back.
        LoadRes();
    }

    private void LoadRes()
    {
        mbLoadResOk = false;
        UIResHelper.LoadSpriteRes(PathConfig.TechnologyUI, OnLoadResOk);

    }
    private void OnLoadResOk()
    {
        mbLoadResOk = true;
    }

    /// <summary>
    /// Maps the current tab to its scrollbar: scroolbar1 for Open, scroolbar2 for LvUp.
    /// </summary>
    UIScrollBar scroolbar
    {
        get
        {
            if (mCurType == EnumTabType.Open)
            {
                return scroolbar1;
            }
            if (mCurType == EnumTabType.LvUp)
            {
                return scroolbar2;
            }
            return null;
        }
    }

    /// <summary>
    /// The GUID is not used; this returns the highest level among TechCenter buildings.
    /// </summary>
    int GetBuildLvByGuid()
    {
        return HomeData.GetBuildHighestLvByType((int)BuildType.TechCenter); //2
    }

    /// <summary>
    /// Keeps shown rows that have no item cost, creates one clone per row, and fills the clones in
    /// column order.
    /// </summary>
    void CreateLvUpContent()
    {
        List<TechOpenUpField> mTabList = new List<TechOpenUpField>();

        foreach (TechOpenUpField element in Table<TechOpenUpField>.GetElemAt())
        {
            if (!element.mbShow)
            {
                continue;
            }
            if ((element.ItemType1 > 0 && element.ItemNum1 > 0) || (element.ItemType2 > 0 && element.ItemNum2 > 0))
            { //道具升级 不放于此界面显示
                continue;
            }
            mTabList.Add(element);
        }
        int iNum = mTabList.Count;
        CreateDynUIElem(iNum);

        int bulidlv = GetBuildLvByGuid();
        int iIndex = 0;
        // For example, 5 rows give 5/2 + 5%2 = 3 per column.
        int iCountPerColum = iNum / UIColumNum + (iNum % UIColumNum);
        foreach (TechOpenUpField element in mTabList)
        {
            int iRealIndex = 0;
            // Turns list order into a child index. With 3 per column, items 0 to 4 go to indices
            // 0, 3, 1, 4, 2.
            iRealIndex = iIndex / UIColumNum + (iIndex % UIColumNum) * iCountPerColum;


            TechCenterTmplPanel panel = GetCurDymList()[iRealIndex].GetComponent<TechCenterTmplPanel>();
            panel.SetInfo(mBuildGuid, bulidlv, element.TechID);
            iIndex++;
        }


    }
    /// <summary>
    /// Makes two passes over the table with the same filter, first to count and then to configure,
    /// so both filters must stay identical or the indices will not line up.
    /// </summary>
    void CreateOpenContent()
    {
        int Num = 0;
        foreach (TechOpenUpField element in Table<TechOpenUpField>.GetElemAt())
        {
            if (!element.mbShow)
            {
                continue;
            }
            if (element.NeedTime <= 0)
            {//不放于此界面显示
                continue;
            }
            Num++;
        }

        int iNum = Num;
        // The same column-order mapping as CreateLvUpContent is used below.
        CreateDynUIElem(iNum);

        int bulidlv = GetBuildLvByGuid();
        int iIndex = 0;
        int iCountPerColum = iNum / UIColumNum + (iNum % UIColumNum);
        foreach (TechOpenUpField element in Table<TechOpenUpField>.GetElemAt())
        {
            if (!element.mbShow)
            {
                continue;
            }
            if (element.NeedTime <= 0)
            {//不放于此界面显示
                continue;
            }
            int iRealIndex = 0;
            iRealIndex = iIndex / UIColumNum + (iIndex % UIColumNum) * iCountPerColum;


            TechCenterTmplPanel panel = GetCurDymList()[iRealIndex].GetComponent<TechCenterTmplPanel>();
            panel.SetInfo(mBuildGuid, bulidlv, element.TechID);
            iIndex++;
        }
    }

    /// <summary>
    /// Sets the table to ceil(varNum/2) columns, so 5 items give 3. It then clones the current
    /// template varNum times under the main panel, appends the clones to the current list, resets
    /// scrolling and lays them out.
    /// </summary>
    void CreateDynUIElem(int varNum)
    {

        mCurEleCount = varNum;
        UITable table = GetMainPanel().GetComponent<UITable>();

        mCurColum = ((mCurEleCount % UIColumNum) > 0) ? (mCurEleCount / UIColumNum + 1) : (mCurEleCount / UIColumNum);
        table.columns = mCurColum;

        int curCreateNum = varNum / UIColumNum;
        if ((varNum) % UIColumNum > 0)
        {
            curCreateNum++;
        }

        for (int i = 0; i < mCurEleCount; i++)
        {
            GameObject oneinfo = GetCurTempelete();
            GameObject oneobj = Instantiate(oneinfo) as GameObject;
            oneobj.transform.parent = GetMainPanel().transform;
            oneobj.transform.localPosition = new Vector3(10, 0, 0);
            oneobj.transform.localScale = new Vector3(1, 1, 1);
            oneobj.name = "TechCenterDynUIElem" + i;
            oneobj.SetActive(true);

            GetCurDymList().Add(oneobj);
        }

        // The scroll is reset before Reposition, and the arrows are refreshed after it, so they
        // reflect the new column count.
        scroolbar.scrollValue = 0;
        table.repositionNow = true;

        table.Reposition();

        RefreshScrollBtn(scroolbar);
    }

    void OnShow()
    {
        ShowTabContent(mCurType, true);
        RefreshMoney(null);
    }

    void RefreshMoney(EventArgEx arg)
    {
        // The argument is ignored, so OnShow can call this with null.
        moneyLabel1.text = "" + PlayerBase.GetCurrencyCount(CurrencyType.MONEY);
        moneyLabel2.text = "" + PlayerBase.GetCurrencyCount(CurrencyType.ORE);
        moneyLabel3.text = "" + PlayerBase.GetCurrencyCount(CurrencyType.SENIORORE);
        moneyLabel4.text = "" + PlayerBase.GetCurrencyCount(CurrencyType.TOKEN);
    }

    /// <summary>
    /// Each click moves the scroll by 1/(mCurColum-2) of its range; with 5 columns that is 1/3.
    /// Nothing happens at the start of the range or with fewer than 2 columns.
    /// </summary>
    void OnClickLeft(params object[] varObj)
    {
        int MaxView = UIColumNum; //一眼能看见的两个列

        if (mCurColum < MaxView)
        {
            return;
        }
        if (scroolbar.scrollValue <= 0)
        {
            return;
        }
        scroolbar.scrollValue -= 1f / (mCurColum - MaxView);


    }

    /// <summary>
    /// The mirror of OnClickLeft, stopping at the end of the range.
    /// </summary>
    void OnClickRight(params object[] varObj)
    {
        int MaxView = UIColumNum; //一眼能看见的两个列

        if (mCurColum < MaxView)
        {
            return;
        }
        if (scroolbar.scrollValue >= 1)
        {
            return;
        }
        scroolbar.scrollValue += 1f / (mCurColum - MaxView);

    }

    /// <summary>
    /// Disables this object's BoxCollider and closes the stuff UI if it is open and has a
    /// StuffUIMain.
    /// </summary>
    void OnClick()
    {
        BoxCollider bc = gameObject.GetComponent<BoxCollider>();
        bc.enabled = false;

        GameObject go = UIMgr.GetInstence().GetUIObject(PathConfig.StuffUIPath);
        if (go != null)
        {
            StuffUIMain stuff = go.GetComponent<StuffUIMain>();
            if (stuff != null)
            {
                stuff.CloseUI();
            }
        }
    }

    /// <summary>
    /// Hides both arrows when all columns fit. Otherwise it hides the left arrow at the start and
    /// the right arrow at the end, with a tolerance of 0.0001.
    /// </summary>
    void RefreshScrollBtn(UIScrollBar sb)
    {
        UITable table = GetMainPanel().GetComponent<UITable>();
        if (GetMaxColum() >= table.columns)
        {
            scrollLeftBtn.SetActive(false);
            scrollRightBtn.SetActive(false);
            return;
        }
        else
        {
            scrollLeftBtn.SetActive(true);
            scrollRightBtn.SetActive(true);
        }
        if (sb.scrollValue <= 0.0001)
        {
            scrollLeftBtn.SetActive(false);
        }
        if (sb.scrollValue >= 0.9999)
        {
            scrollRightBtn.SetActive(false);
        }

    }

    /// <summary>
    /// Below the configured level, this only shows a formatted tip and changes nothing. Otherwise
    /// it hides the outgoing grid panel before mCurType becomes Strengthen, re-enables both tabs,
    /// disables its own button and shows ToplvDataUI.
    /// </summary>
    void OnClickTroopTopLvBtn(GameObject go)
    {
        uint uOpenLevel = GameConfigField.GetValue(GameConfigKeys.TroopStrengthenOpenLv);
        if (Player.PlayerBase.muLevel < uOpenLevel)
        {
            string tip = StrDicField.GetStr(STRDIC_TYPE.LevelOpenFunction);
            CommonTip.PushMsg(string.Format(tip, uOpenLevel));
            return;
        }

        GetMainPanel().SetActive(false);
        panelLvupObjEx.SetActive(false);
        mCurType = EnumTabType.Strengthen;
        tabBtnLv.Enable(true);
        tabBtnOpen.Enable(true);

        TroopTopLvBtn.GetComponent<UIImageButton>().Enable(false);
        ToplvDataUI.Show();
    }
}
