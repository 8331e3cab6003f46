/*
 * Drives the star capture screen. Show fills in currency totals, the capture protection countdown,
 * remaining rob counts and one button per non-core mining area of the target star, and Update
 * refreshes the countdown and rob counts every half second. A static reference to the live
 * instance is set in Start and cleared in OnDestroy, which lets HideRoot and ShowRoot toggle its
 * panels and colliders from anywhere. The IsShow flag they set gates per-page refreshes by
 * MiningManager. Area rows, the core-area button and the rob-card button call back into
 * SelectSubArea, CoreAreaOpen and the item-use callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarCaptureMainUI : MonoBehaviour
{
    public UILabel uiStarName;
    public GameObject uiRobTimesNum;
    /// <summary>
    /// Looked up from uiRobTimesNum the first time ShowRob needs it, then reused.
    /// </summary>
    private UILabel uiRobTimesNumLabel;
    public GameObject uiRobTimesText;
    public GameObject uiRobTimesOverText;
    public UILabel uiMiningAreaName;
    public GameObject uiCaptureProtectTimes;
    /// <summary>
    /// Cached the same way from uiCaptureProtectTimes by Show or Update.
    /// </summary>
    private UILabel uiCaptureProtectLabel;
    public GameObject uiCaptureProtectText;
    public GameObject uiSubAreaList;
    public GameObject uiAreaTemplete;
    public GameObject uiAreaPanel;
    public GameObject uiCaptureNextOpen;
    public UILabel uiResMoney;
    public UILabel uiResOre;
    public UILabel uiSinOre;
    public UILabel uiToken;
    public GameObject uiDetails;
    public GameObject uiDetalsTip;
    public UILabel uiPage;
    public UILabel uiRobRecover;
    public GameObject btRecordBtn;
    public GameObject uiUseAddRobCount;
    public UILabel uiFreeTips;
    /// <summary>
    /// Passed to the explain UI by DetailsSwitch to choose which explanation to show.
    /// </summary>
    public int ExplainID;
    /// <summary>
    /// Time.time of the last refresh in Update. Because it starts at zero, the first refresh
    /// happens once half a second of game time has passed.
    /// </summary>
    float mLastUpdateTime = 0f;

    /// <summary>
    /// Rows cloned from uiAreaTemplete by UpdateStar and destroyed by Clear.
    /// </summary>
    List<GameObject> mSubAreaList = new List<GameObject>();
    /// <summary>
    /// The live instance used by the static HideRoot and ShowRoot. It is null before Start and
    /// after OnDestroy, and both methods then do nothing.
    /// </summary>
    static StarCaptureMainUI mStaticRoot = null;

    /// <summary>
    /// Read by Update to decide whether MiningManager checks the current page. HideRoot and
    /// ShowRoot change it only when an instance exists; IsShow sets it directly.
    /// </summary>
    private static bool mIsShow = true;
    // Use this for initialization
    void Start()
    {
        // Must be set before ShowRoot below, which does nothing while the static reference is
        // null.
        mStaticRoot = this;

        UIEventListener.Get(uiDetails).onClick = DetailsSwitch;
        UIEventListener.Get(btRecordBtn).onClick = OnClickBtRecordBtn;
        UIEventListener.Get(uiUseAddRobCount).onClick = OnUseAddRobCount;
        ShowRoot();
    }

    public static bool IsShow
    {
        get { return mIsShow; }
        set { mIsShow = value; }
    }

    public static void HideRoot()
    {
        if (mStaticRoot != null)
        {
            mStaticRoot.HideRootImp();
            mIsShow = false;
        }
    }

    /// <summary>
    /// Disables the root UIPanel and then every UIPanel and BoxCollider found under the object.
    /// This hides the screen and blocks clicks without deactivating it, so Update keeps running.
    /// GetComponentsInChildren includes the object itself and by default skips inactive children,
    /// so objects inactive at this moment are left untouched.
    /// </summary>
    void HideRootImp()
    {
        UIPanel panel = mStaticRoot.GetComponent<UIPanel>();
        if (null != panel)
        {
            panel.enabled = false;
        }
        foreach (UIPanel child in GetComponentsInChildren<UIPanel>())
        {
            child.enabled = false;
        }
        foreach (BoxCollider child in GetComponentsInChildren<BoxCollider>())
        {
            child.enabled = false;
        }
    }

    public static void ShowRoot()
    {
        if (mStaticRoot != null)
        {
            mStaticRoot.ShowRootImp();
            mIsShow = true;
        }
    }

    /// <summary>
    /// Reverses HideRootImp with the same searches, so it only re-enables components on objects
    /// that are active when it runs.
    /// </summary>
    void ShowRootImp()
    {
        UIPanel panel = mStaticRoot.GetComponent<UIPanel>();
        if (null != panel)
        {
            panel.enabled = true;
        }
        foreach (UIPanel child in GetComponentsInChildren<UIPanel>())
        {
            child.enabled = true;
        }
        foreach (BoxCollider child in GetComponentsInChildren<BoxCollider>())
        {
            child.enabled = true;
        }
    }

    void OnDestroy()
    {
        mStaticRoot = null;
    }

    /// <summary>
    /// Clearing on every enable removes old area rows and resets the page label before Show
    /// rebuilds them.
    /// </summary>
    void OnEnable()
    {
        Clear();
    }


    /// <summary>
    /// Multiplies the config value by 60, treating it as minutes and returning seconds; a value of
    /// 30 gives 1800.
    /// </summary>
    uint GetProtectTimePlayerCD()
    {
        return (GameConfigField.GetValue(GameConfigKeys.StarCapturePlayerCD) * 60);
    }

    public void DetailsSwitch(GameObject go)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ExplainUI, ExplainID, true);

    }

    public void CloseDetails()
    {
        uiDetalsTip.SetActive(false);
    }


    /// <summary>
    /// Rebuilds the whole screen. Clear runs first so that rows from an earlier call are destroyed
    /// before UpdateStar clones new ones.
    /// </summary>
    public void Show()
    {
        Clear();

        UpdatePlayerMoney();


        uint curTime = Player.GetCurServerTime();
        uint lastCaptureTime = Player.PlayerBase.mCapture.GetLastCaptureTime();
        uint protectTime = GetProtectTimePlayerCD();
        // Protection is active while the seconds since the last capture are at most the cooldown.
        // With an 1800 second cooldown and a capture 1000 seconds ago, the label shows 800
        // seconds; otherwise the next-open marker replaces the countdown.
        if (curTime - lastCaptureTime <= protectTime)
        {
            uiCaptureNextOpen.SetActive(false);
            uiCaptureProtectText.SetActive(true);
            uiCaptureProtectTimes.SetActive(true);
            if (null == uiCaptureProtectLabel)
            {
                uiCaptureProtectLabel = uiCaptureProtectTimes.GetComponent<UILabel>();
            }
            uint timeLeftSecond = GetProtectTimePlayerCD() - (curTime - Player.PlayerBase.mCapture.GetLastCaptureTime());
            uiCaptureProtectLabel.text = GameTool.GetStrTimeBySecond((int)timeLeftSecond);
        }
        else
        {
            uiCaptureNextOpen.SetActive(true);
            uiCaptureProtectText.SetActive(false);
            uiCaptureProtectTimes.SetActive(false);

        }

        ShowRob(curTime);


        uint curStarID = (uint)Player.TargetID;
        UpdateStar(curStarID);


        // uint.MaxValue means MiningManager has no jump point, and the area label is then left
        // unchanged.
        uint jumpPoint = Singleton<MiningManager>.Instance().mJumpPoint;
        if (jumpPoint != uint.MaxValue)
        {
            MiningPointField jumpPointField = Table<MiningPointField>.GetField(jumpPoint);
            uiMiningAreaName.text = jumpPointField.mMiningAreaName;
        }

        // Shows the free-count tip until a rob item has been used today, then the remaining-count
        // tip.
        uint item_use_count_day = (uint)Player.PlayerBase.GetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT);
        if (item_use_count_day > 0)
        {
            uiFreeTips.text = StrDicField.GetStr(STRDIC_TYPE.CaptureLeaveCountTip);
        }
        else
        {
            uiFreeTips.text = StrDicField.GetStr(STRDIC_TYPE.CaptureFreeCountTip);
        }
    }

    public void UpdatePlayerMoney()
    {
        uiResMoney.text = ((Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY))).ToString();
        uiResOre.text = ((Player.PlayerBase.GetCurrencyCount(CurrencyType.ORE))).ToString();
        uiSinOre.text = ((Player.PlayerBase.GetCurrencyCount(CurrencyType.SENIORORE))).ToString();
        uiToken.text = ((Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN))).ToString();
    }

    /// <summary>
    /// Walks every MiningPointField row and clones one button per distinct area of the given star,
    /// skipping the core area, which has its own button. Several points can share an area, so
    /// areaIDList keeps the IDs already added and a linear scan drops repeats. Rows appear in table
    /// order.
    /// </summary>
    public void UpdateStar(uint nStarID)
    {
        uint coreAreaID = Singleton<MiningManager>.Instance().GetCoreAreaID(nStarID);
        List<uint> areaIDList = new List<uint>();
        foreach (MiningPointField table in Table<MiningPointField>.GetElemAt())
        {
            if (table.mMiningStarID != nStarID)
            {
                continue;
            }
            if (table.mMiningAreaID == coreAreaID)
            {
                continue;
            }
            bool findSameAreaID = false;
            foreach (uint existAreaID in areaIDList)
            {
                if (existAreaID == table.mMiningAreaID)
                {
                    findSameAreaID = true;
                    break;
                }
            }
            if (findSameAreaID)
            {
                continue;
            }
            areaIDList.Add(table.mMiningAreaID);

            GameObject subArea = Instantiate(uiAreaTemplete) as GameObject;
            // Setting transform.parent keeps the world transform, so local position and scale are
            // reset to put the clone at the table's origin at unit scale before UITable lays it
            // out.
            subArea.transform.parent = uiAreaPanel.transform;
            subArea.transform.localPosition = new Vector3(0, 0, 0);
            subArea.transform.localScale = new Vector3(1, 1, 1);

            StarCaptureMainUISubAreaTemplete templete = subArea.GetComponent<StarCaptureMainUISubAreaTemplete>();
            // The template may be inactive, so the clone is activated before it is filled in.
            subArea.SetActive(true);
            templete.Show(table.mMiningAreaID, table.mMiningAreaName);
            mSubAreaList.Add(subArea);
            // The layout is forced after each added row, stacking rows in a single column.
            UITable tableGrid = uiAreaPanel.GetComponent<UITable>();
            tableGrid.columns = 1;
            tableGrid.repositionNow = true;
            tableGrid.Reposition();
        }

    }

    /// <summary>
    /// Closes the sub-area list and does nothing more when GetCoreAreaID returns uint.MaxValue.
    /// Otherwise, if the core area has no first point, the manager shows the area itself; if it has
    /// one, the manager jumps to that point.
    /// </summary>
    public void CoreAreaOpen()
    {
        SubAreaClose();
        uint coreAreaID = Singleton<MiningManager>.Instance().GetCoreAreaID((uint)Player.TargetID);
        if (coreAreaID != uint.MaxValue)
        {
            uint firstPtID = Singleton<MiningManager>.Instance().GetFirstPtOfArea(coreAreaID);
            if (firstPtID == uint.MaxValue)
            {
                Singleton<MiningManager>.Instance().ShowMiningArea(coreAreaID);
            }
            else
            {
                Singleton<MiningManager>.Instance().JumpPoint(coreAreaID, firstPtID);
            }
            // GetField runs even when firstPtID is uint.MaxValue; the name is set only when
            // the table returns an entry for that key.
            MiningPointField firstPtTable = Table<MiningPointField>.GetField(firstPtID);
            if (null != firstPtTable)
            {
                uiMiningAreaName.text = firstPtTable.mMiningAreaName;
            }


        }
    }

    /// <summary>
    /// Same steps as CoreAreaOpen for an area picked from the list, but without the core-area
    /// check; each row's OnClick calls it.
    /// </summary>
    public void SelectSubArea(uint nID)
    {
        SubAreaClose();
        uint firstPtID = Singleton<MiningManager>.Instance().GetFirstPtOfArea(nID);
        if (firstPtID == uint.MaxValue)
        {
            Singleton<MiningManager>.Instance().ShowMiningArea(nID);
        }
        else
        {
            Singleton<MiningManager>.Instance().JumpPoint(nID, firstPtID);
        }
        MiningPointField firstPtTable = Table<MiningPointField>.GetField(firstPtID);
        if (null != firstPtTable)
        {
            uiMiningAreaName.text = firstPtTable.mMiningAreaName;
        }
    }

    /// <summary>
    /// Chooses by the list's own activeSelf, so an inactive parent does not change which branch
    /// runs.
    /// </summary>
    public void SubAreaChange()
    {
        if (uiSubAreaList.activeSelf)
        {
            SubAreaClose();
        }
        else
        {
            SubAreaOpen();
        }
    }

    public void SubAreaOpen()
    {
        uiSubAreaList.SetActive(true);
    }

    public void SubAreaClose()
    {
        uiSubAreaList.SetActive(false);
    }


    /// <summary>
    /// Called with the page number to display; Clear resets the label to 1.
    /// </summary>
    public void UpdatePate(int nPage)
    {
        uiPage.text = nPage.ToString();
    }

    /// <summary>
    /// Runs its body at most once every 0.5 seconds of game time. It repeats Show's protection and
    /// rob display so the countdown ticks down. Then, only while IsShow is true, it asks
    /// MiningManager to check the current page against server time.
    /// </summary>
    void Update()
    {
        float curTime = Time.time;
        if (curTime - mLastUpdateTime < 0.5f)
        {
            return;
        }
        mLastUpdateTime = curTime;
        uint curServerTime = Player.GetCurServerTime();
        if (curServerTime - Player.PlayerBase.mCapture.GetLastCaptureTime() < GetProtectTimePlayerCD())
        {
            uiCaptureNextOpen.SetActive(false);
            uiCaptureProtectText.SetActive(true);
            uiCaptureProtectTimes.SetActive(true);
            if (null == uiCaptureProtectLabel)
            {
                uiCaptureProtectLabel = uiCaptureProtectTimes.GetComponent<UILabel>();
            }
            uint timeLeftSecond = GetProtectTimePlayerCD() - (curServerTime - Player.PlayerBase.mCapture.GetLastCaptureTime());
            uiCaptureProtectLabel.text = string.Empty + GameTool.GetStrTimeBySecond((int)timeLeftSecond);

        }
        else
        {
            uiCaptureNextOpen.SetActive(true);
            uiCaptureProtectText.SetActive(false);
            uiCaptureProtectTimes.SetActive(false);
        }

        ShowRob(curServerTime);

        if (IsShow)
        {
            Singleton<MiningManager>.Instance().CheckUpdateThisPage(curServerTime);
        }

    }

    /// <summary>
    /// Runs on enable and at the start of Show.
    /// </summary>
    void Clear()
    {
        uiSubAreaList.SetActive(false);
        foreach (GameObject obj in mSubAreaList)
        {
            Destroy(obj);
        }
        uiPage.text = "1";
        uiRobRecover.gameObject.SetActive(false);
    }


    /// <summary>
    /// robleft is unsigned, so the first branch is taken only at zero; it hides the count and shows
    /// the exhausted text. When robs remain, the label shows a fresh read of the same count and the
    /// free-count tip is refreshed as in Show.
    /// </summary>
    void ShowRob(uint nCurTime)
    {

        uint robleft = Player.PlayerBase.mCapture.GetRobLeaveTimesToday();
        if (robleft <= 0)
        {
            uiRobTimesNum.SetActive(false);
            uiRobTimesText.SetActive(false);
            uiRobTimesOverText.SetActive(true);
        }
        else
        {
            uiRobTimesNum.SetActive(true);
            uiRobTimesText.SetActive(true);
            if (null == uiRobTimesNumLabel)
            {
                uiRobTimesNumLabel = uiRobTimesNum.GetComponent<UILabel>();
            }
            uiRobTimesNumLabel.text = string.Empty + Player.PlayerBase.mCapture.GetRobLeaveTimesToday();
            uiRobTimesOverText.SetActive(false);


            uint item_use_count_day = (uint)Player.PlayerBase.GetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT);
            if (item_use_count_day > 0)
            {
                uiFreeTips.text = StrDicField.GetStr(STRDIC_TYPE.CaptureLeaveCountTip);
            }
            else
            {
                uiFreeTips.text = StrDicField.GetStr(STRDIC_TYPE.CaptureFreeCountTip);
            }
        }
    }

    /// <summary>
    /// Loads the mining record cache from file only when it is empty. It then opens the record
    /// screen in mining mode and shows a waiting indicator with the require-data text.
    /// </summary>
    private void OnClickBtRecordBtn(GameObject go)
    {
        if (BattleRecordOperator.BtMiningRecord.Count <= 0)
        {
            BattleRecordOperator.ReadMiningBTRFormFile();
        }

        UIMgr.GetInstence().ShowUI(PathConfig.BattleRecordUI, (int)CGReqBtRecord.ReqBtRecordType.OP_TYPE_MINING);
        WaitUpdate.ShowWaitUpdate(Table<StrDicField>.GetField((int)STRDIC_TYPE.RequireData).mStrContent);
    }


    /// <summary>
    /// Opens the adjust dialog for rob-count items after two checks, each of which pushes a tip and
    /// stops. The first fails when today's item uses already reach the daily maximum; the second
    /// fails when the player holds none of the item.
    /// </summary>
    private void OnUseAddRobCount(GameObject go)
    {
        uint itemID = GameConfigField.GetValue(GameConfigKeys.CaptureAddRobCountItemID);

        uint maxRobCount = GameConfigField.GetValue(GameConfigKeys.CaptureDayRobItemCount);

        uint robItemCount = (uint)Player.PlayerBase.GetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT);
        if (robItemCount >= maxRobCount)
        {
            string tip = Table<StrDicField>.GetField((int)STRDIC_TYPE.UsetItemCaptureRobMaxCount).mStrContent;

            string str = string.Format(tip, maxRobCount);
            CommonTip.PushMsg(str);
            return;
        }

        uint itemNumhave = (uint)ItemOperate.GetItemNumByItemId(itemID);
        if (itemNumhave <= 0)
        {
            ItemField itemField = Table<ItemField>.GetField(itemID);

            string tip = Table<StrDicField>.GetField((int)STRDIC_TYPE.UseItemCaptureRobNoItem).mStrContent;
            string str = string.Format(tip, itemField.mItemName);
            CommonTip.PushMsg(str);
            return;
        }

        // The dialog's starting amount is the smaller of the uses left today and the items held.
        // With a maximum of 5, 2 used and 1 held, canChange is 3 and minNum is 1. The earlier
        // maximum check keeps this subtraction from going below zero.
        uint canChange = maxRobCount - robItemCount;

        uint minNum = canChange;
        if (minNum > itemNumhave)
        {
            minNum = itemNumhave;
        }

        // A dialog that is already loaded gets the callback directly. Otherwise ShowUI loads it
        // with the limits, and LoadOkCallBack attaches the callback once the object exists.
        GameObject adjustUI = UIMgr.GetInstence().GetUIObject(PathConfig.AdjustUIPatch);
        if (null != adjustUI)
        {
            adjustUI.GetComponent<AdjustMain>().Show(itemID, minNum, UseAddRobItemCallBack, AdjustMain.OpType.USE_ITEM_ROB_COUNT);
        }
        else
        {
            UIMgr.GetInstence().ShowUI(PathConfig.AdjustUIPatch,
                new UIMgr.LoadOkCallBack(LoadOkCallBack), itemID, minNum, AdjustMain.OpType.USE_ITEM_ROB_COUNT, canChange, (uint)itemNumhave);

        }
    }

    void LoadOkCallBack(GameObject obj)
    {
        obj.GetComponent<AdjustMain>().SetCallBack(UseAddRobItemCallBack);
    }

    /// <summary>
    /// Receives the amount chosen in the dialog and narrows it to ushort for UseItem. The success
    /// tip is pushed only when UseItem returns true.
    /// </summary>
    void UseAddRobItemCallBack(uint nItemID, uint nItemNum)
    {
        if (!UseItemOpearte.UseItem(nItemID, (ushort)nItemNum))
        {
            return;
        }
        string str = StrDicField.GetStr(STRDIC_TYPE.UseItemCaptureUseRobCardOK);
        string tip = string.Format(str, nItemNum);
        CommonTip.PushMsg(tip);

    }



}
