/*
 * Runs the fleet formation screen, where the player drags troop ships from a scrolling bar list
 * into numbered formation slots around a fixed commander (main) ship, within the commander's
 * command budget. Start waits for every ship atlas to load and then calls UpdateFormation, which
 * rebuilds the ship list, collects the slots, places the main ship and replays the layout saved in
 * PlayerPrefs. Positions lost in the last battle are refilled by fly-in animations that report
 * back through FlayArrived. Slots and bars share the same ShipData objects, whose mOut counts
 * placements, while mCurCommand caches the command total in use. Bar rebuilds are deferred to
 * Update, and auto-execution starts only once the panel has loaded and every flight has arrived.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;


/// <summary>
/// 组队信息
/// </summary>
public class Formation : MonoBehaviour
{
    /// <summary>
    /// Current instance for the static accessors; set in Start and cleared in OnDestroy, so those
    /// accessors only see a live screen between those two calls.
    /// </summary>
    private static Formation mForm = null;

    public GameObject CommanderTextObj;
    public GameObject EyeListTextObj;
    public GameObject mBarList;             // 桌面左下角的bar，负责排版
    public List<UILabel> BattleEyeAttrText = new List<UILabel>();  // 阵眼属性
    public GameObject mSlotTable;           // 桌面右边的阵位,负责排版

    public FormationPreBtn mPrePageBtn;
    public FormationNextBtn mNextPageBtn;

    public UISprite CommanderHead;          // 统帅头像
    public UILabel CommanderNameText;       // 统帅名称
    public UILabel CommandText;             // 统帅带兵数量
    public GameObject CommanderheadBtn;     // 统帅头像按钮 let it is a btn
    /// <summary>
    /// Page index runs from 0 to mMaxPage - 1; mMaxPage is recomputed from the show list in
    /// UpdateShowList.
    /// </summary>
    private int mCurrentPage;
    private int mMaxPage;
    /// <summary>
    /// Slot index boundaries for GetSuitableShip: indices below mWeightSepIdx1 use posWeight[0],
    /// those below mWeightSepIdx2 use posWeight[1], and the rest use posWeight[2].
    /// </summary>
    public int mWeightSepIdx1 = 3;
    public int mWeightSepIdx2 = 6;
    public UILabel TeamForceText;           // 战斗力，显示buff的话，显示在这里
    /// <summary>
    /// Working copy of Player.Team. It is created once, then overwritten on each UpdateShipList,
    /// and SwapSlot writes the main ship index back into it.
    /// </summary>
    private PlayerTeamData mTeamInfo;
    /// <summary>
    /// Cached command total of every placed ship. A value of 0 makes the Command getter recompute
    /// it from the slots.
    /// </summary>
    private int mCurCommand;

    /// <summary>
    /// Atlases keyed by the file name of their bundle directory; every slot and bar icon lookup
    /// indexes this dictionary by an atlasName field.
    /// </summary>
    private Dictionary<string, UIAtlas> mAtlasDic = new Dictionary<string, UIAtlas>();

    private List<FormationBar> mBars = new List<FormationBar>();
    private List<FormationSlot> mSlots = new List<FormationSlot>();
    private List<ShipData> mShipList = new List<ShipData>();
    /// <summary>
    /// Subset of mShipList with ships still left to place; it is what the bar list displays.
    /// </summary>
    private List<ShipData> mShowList = new List<ShipData>();

    public GameObject flyObj;
    public Vector3 flySource = new Vector3();
    public GameObject objLeftImg;
    public GameObject objRightImg;

    public StarBuffInfos AlnBuffWidget;
    public TweenAlpha AutoBtnShine;

    /// <summary>
    /// Number of bars that fit in view; it decides page counts, drag enabling and the scroll
    /// arrows.
    /// </summary>
    [SerializeField] int PageVolume = 5;

    [SerializeField] GameObject battleBtn;
    [SerializeField] GameObject saveBtn;
    [SerializeField] GameObject BarMoudle;
    [SerializeField] GameObject BarRoot;

    UITable mCacheBarTable;
    /// <summary>
    /// Lazily fetched table on BarRoot that lays out the bars; cached after the first lookup.
    /// </summary>
    UITable BarTable
    {
        get
        {
            if (mCacheBarTable == null)
            {
                mCacheBarTable = BarRoot.GetComponent<UITable>();
            }
            return mCacheBarTable;
        }
    }

    UIDraggablePanel mCacheBarDragPanel;
    UIDraggablePanel BarDragPanel
    {
        get
        {
            if (mCacheBarDragPanel == null)
            {
                mCacheBarDragPanel = BarRoot.GetComponent<UIDraggablePanel>();
            }
            return mCacheBarDragPanel;
        }
    }

    /// <summary>
    /// Returns null when no Formation is alive, so callers must check it before using it.
    /// </summary>
    public static Dictionary<string, UIAtlas> AtlasDic
    {
        get
        {
            if(mForm!=null)
            {
                return mForm.mAtlasDic;
            }
            return null;
        }
    }

    /// <summary>
    /// Reads through mForm with no null check, so it is only usable while the screen exists.
    /// </summary>
    static public uint[] GetTeamData()
    {
        return mForm.Team;
    }

    static public int GetMainPos()
    {
        return mForm.MainShipPos;
    }

    /// <summary>
    /// Drops the static reference so the accessors above stop returning a destroyed screen.
    /// </summary>
    private void OnDestroy()
    {
        mForm = null;
    }

    /// <summary>
    /// Reused buffer returned by Team; every read overwrites it, so callers holding the array see
    /// later changes.
    /// </summary>
    private uint[] mTeam = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM];
    // 获取阵法队列
    public uint[] Team
    {
        // Fills the buffer in slot order with each placed ship's table ID, or uint.MaxValue for an
        // empty slot; SaveForm and GetTeamForce both rely on this encoding.
        get 
        {
            int idx=0;
            foreach (var item in mSlots)
            {
                if (item != null)
                {
                    if(item.Ship!=null)
                        mTeam[idx] = (uint)item.Ship.mTableID;
                    else
                        mTeam[idx] = uint.MaxValue;
                }
                else
                {
                    mTeam[idx] = uint.MaxValue;
                }
                idx++;
            }
            return mTeam;
        }
    }

    // 统帅舰
    ShipData mainShip = new ShipData();
    /// <summary>
    /// The single shared ShipData for the commander ship; UpdateFormation sets it to mMain with a
    /// count of 1, and it is the only object placed on the main position.
    /// </summary>
    public ShipData MainShip
    {
        get 
        {
            return mainShip;
        }
    }
    /// <summary>
    /// Returns the index of the first slot holding the main ship, or 0 if none is found.
    /// </summary>
    public int MainShipPos
    {
        get 
        {
            for (int i=0;i<mSlots.Count;i++)
            {
                if (mSlots[i].Ship!=null&&mSlots[i].Ship.mMain)
                {
                    return i;
                }
            }
            return 0;
        }
    }
    // 统帅舰等级  xx/xx
    public int Command
    {
        // Returns the cached total if it is nonzero. Otherwise it adds the lead ship's mCommand
        // for the main ship and the troop command of every other ship. The setter is used for
        // incremental updates, so SetSlot and DeleteSlot must always add or subtract each ship's
        // cost to keep the cache in step.
        get 
        {
            if (mCurCommand != 0)
                return mCurCommand;

            for (int i = 0; i < mSlots.Count; i++)
            {
                if (mSlots[i].Ship == null)
                    continue;

                if (mSlots[i].Ship.mMain)
                {
                    LeadShipField ls = Table<LeadShipField>.GetField(mSlots[i].Ship.mTableID);
                    mCurCommand += ls.mCommand;
                }
                else
                {
                    uint tabid = TroopInterface.GetTabIDByTroopType((uint)mSlots[i].Ship.mTableID);
                    ChildShipField cs = Table<ChildShipField>.GetField(tabid);
                    mCurCommand += ShipOperate.GetTroopCommand(cs.ID);
                }
            }

            return mCurCommand;
            
        } 

        set
        {
            mCurCommand = value;
        }
    }

    /// <summary>
    /// Click handlers are wired here, before Start, so the buttons respond as soon as the object is
    /// enabled.
    /// </summary>
    void Awake()
    {
        UIEventListener.Get(CommanderheadBtn).onClick = OnClickCommander;

        UIEventListener.Get(CancelDispose).onClick = OnClickCancelDispose;
    }

	// Use this for initialization
	IEnumerator Start () 
    {
        // The panel stays hidden until loading finishes and PanelLoaded runs.
        GetComponent<UIPanel>().enabled = false;
        mForm = this;
        // A pure formation-editing session shows Save instead of Battle.
        if (BattleDispose.PureDispose)
        {
            battleBtn.SetActive(false);
            saveBtn.SetActive(true);
        }
        else
        {
            battleBtn.SetActive(true);
            saveBtn.SetActive(false);
        }
        // Atlases must be in mAtlasDic before UpdateFormation, because slot icons are read from it
        // by atlas name.
        yield return StartCoroutine(LoadAtlases());

        // The alliance buff widget is shown only when the current alliance star ID is positive.
        int alnStarID = AllianceBattleDataBase.Instance.CurrentAllianceStarID();
        if (alnStarID > 0)
        {
            AlnBuffWidget.gameObject.SetActive(true);
            AlnBuffWidget.SetStarInfo(alnStarID);
        }
        else
        {
            AlnBuffWidget.gameObject.SetActive(false);
        }
		
        UpdateFormation();

        // PanelLoaded is the only path that sets mbLoadResOk to true, which CheckAutoExec
        // requires.
        if (GetComponent<PanelLoader>() == null)
            gameObject.AddComponent<PanelLoader>().onCallback = PanelLoaded;

        // Keeps the left and right scroll arrows in step with the bar scroll position.
        BarDragPanel.horizontalScrollBar.onChange += RefreshScrollBtn;

        mbLoadResOk = false;

        // The commander and eye-list captions appear only above player level 2.
        CommanderTextObj.SetActive(Player.PlayerBase.muLevel > 2);
        EyeListTextObj.SetActive(Player.PlayerBase.muLevel > 2);  
    }

    /// <summary>
    /// Enables the delayed-show effects that were held back during loading, then marks resources
    /// ready. Auto-execution may fire here if every flight has already landed; otherwise the last
    /// FlayArrived triggers it.
    /// </summary>
    private void PanelLoaded()
    {
        foreach(UIDelayShow show in GetComponentsInChildren<UIDelayShow>())
        {
            show.enabled = true;
        }

        mbLoadResOk = true;
        CheckAutoExec();

        ClearAllScaleAnim();
        TryBattleEyeFirstOpen();
    }
    

    /// <summary>
    /// Both gates must pass: resources loaded, and every started flight arrived. PanelLoaded and
    /// FlayArrived each call this, so whichever of them happens last proceeds.
    /// </summary>
    private void CheckAutoExec()
    {
        if (!mbLoadResOk)
            return;
        if (mFlyArrivedCount != mDoFlyCount)
            return;

        // Auto-execution fills the formation and clicks the confirm button, but only in battle
        // mode and when the dungeon manager reports auto execution.
        if (!BattleDispose.PureDispose&&FubenMgr.IsAutoExec())
        {
            AutoForm();
            TeamConfirm cf = gameObject.GetComponentInChildren<TeamConfirm>();
            if (cf != null)
            {
                cf.OnClick();
            }
        }
    }

    /// <summary>
    /// Collects the atlas directory of every lead ship and troop type the player owns, then loads
    /// each distinct one as a bundle.
    /// </summary>
    private IEnumerator LoadAtlases()
    {
        AssetLoader al = new AssetLoader();

        List<string> dirList = new List<string>();
        foreach (ShipArchive sa in Player.Ships)
        {
            LeadShipField lsf = Table<LeadShipField>.GetField(sa.muShipType);
            dirList.Add(lsf.AtlasDir);
        }
        foreach (TroopsArchive ta in Player.Troops)
        {
            ChildShipField csf = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType(ta.muTroopsType));
            dirList.Add(csf.AtlasDir);
        }

        foreach (string bundleDir in dirList)
        {
            // Keying by file name avoids loading the same atlas twice when several ship types
            // share it; for example, two types under ".../ShipA" are both stored under "ShipA".
            if (!mAtlasDic.ContainsKey(Path.GetFileName(bundleDir)))
            {
                yield return StartCoroutine(al.Load(bundleDir));
                GameObject go = al.obj as GameObject;
                mAtlasDic.Add(Path.GetFileName(bundleDir), go.GetComponent<UIAtlas>());
            }
        }
    }

    /// <summary>
    /// Rebuilds the screen from player data. The order matters: the ship list is rebuilt with fresh
    /// zero mOut counts, so slots are cleared first, and the slot table is collected before the
    /// main ship is placed by index.
    /// </summary>
    public void UpdateFormation()
    {
        // Zero forces Command to recompute from the slots on its next read.
        mCurCommand = 0;
        Clear();
        UpdateShipList();
        UpdateShowList();
        UpdateSlotTable();
        CheckPageBtn();

        // The main ship's table ID comes from the player's current main ship only when the team
        // records a valid main index.
        if (Validatable.IsValid(mTeamInfo.mMainShipIndex))
        {
            ShipArchive sa = Player.GetMainShip(Player.MainShipGuid);
            mainShip.mTableID = (int)sa.muShipType;
        }
        mainShip.mMain = true;
        mainShip.mNum = 1;
        // Without a valid main index the commander falls back to slot 6.
        if (Validatable.IsValid(mTeamInfo.mMainShipIndex))
            mSlots[(int)mTeamInfo.mMainShipIndex].Ship = mainShip;	// main ship
        else
            mSlots[6].Ship = mainShip;
        UpdateCommanderInfo();
        // Replays the saved layout, which clears and re-places every slot, including the main
        // ship.
        InitSlotsFromFile();
        // Recomputed after placement, since SetSlot raised mOut on the ships it placed.
        UpdateShowList();
        // The bars are rebuilt on the next Update rather than now.
        mUpdateBarList = true;

        UpdateAutoShine();
    }

    /// <summary>
    /// Refreshes the team copy and rebuilds mShipList with one new ShipData per player troop entry,
    /// holding its count and an mOut of zero.
    /// </summary>
    private void UpdateShipList()
    {
        if (mTeamInfo == null)
        {
            mTeamInfo = new PlayerTeamData();
            Player.Team.CopyTo(mTeamInfo);
        }
        else
        {
            Player.Team.CopyTo(mTeamInfo);
        }

        Dictionary<uint, int> ysList = new Dictionary<uint, int>();
        for (int i = 0; i < mTeamInfo.Troop.Length; i++)
        {
            uint mTroop = mTeamInfo.Troop[i];
            if (!Validatable.IsValid(mTroop))
                continue;
            if (ysList.ContainsKey(mTroop))
                ysList[mTroop]++;
            else
                ysList.Add(mTroop,1);
        }

        // New ShipData objects replace the old ones, so any slot still pointing at an old object
        // would no longer match this list.
        mShipList.Clear();
        for (int i = 0; i < Player.Troops.Count; i++)
        {
            ShipData helper = new ShipData();
            helper.mTableID = (int)Player.Troops[i].muTroopsType;   // 战船类型
            helper.mNum = (int)Player.Troops[i].muTroopsNum;        // 以带兵数量赋值
            helper.mOut = 0;                                        // 已经上场的战船数量
            mShipList.Add(helper);
        }
    }

    /// <summary>
    /// Keeps only ship types with ships left and recomputes the page count with a ceiling division.
    /// </summary>
    private void UpdateShowList()
    {
        mShowList.Clear();
        foreach (ShipData sd in mShipList)
        {
            if (sd.LeftNum <= 0)
            {
                continue;
            }

            mShowList.Add(sd);
        }

        // For example, 12 shown types with PageVolume 5 give 12 / 5 = 2, and the remainder of 2
        // adds a third page.
        mMaxPage = mShowList.Count / PageVolume;
        if (mShowList.Count % PageVolume > 0)
            mMaxPage++;

        // Warns once per screen instance, the first time no troops are left to place.
        if (mShowTroopMakeTip && mShowList.Count <= 0)
        {
            mShowTroopMakeTip = false;
            string mStrID = StrDicField.GetStr(STRDIC_TYPE.BattleDispose_TroopEmpty);
            CommonTip.PushMsg(mStrID);
        }
    }

    private List<GameObject> mBarObjList = new List<GameObject>();

    /// <summary>
    /// True until the first bar rebuild, which alone plays the delayed-show effect.
    /// </summary>
    private bool mFirstShowFlag = true;

    private bool mShowTroopMakeTip = true;

    public void UpdateBarList()
    {
        mUpdateBarList = true;
    }

    /// <summary>
    /// Set by UpdateBarList so that several requests within one frame collapse into a single
    /// rebuild in Update.
    /// </summary>
    private bool mUpdateBarList;
    // 刷新左下角Bar
    private void Update()
    {
        if (mUpdateBarList)
        {
            UpdateBarListEx();
            mUpdateBarList = false;
        }
    }

    /// <summary>
    /// Destroys and recreates one bar per shown ship type and reconnects each bar to its shared
    /// ShipData.
    /// </summary>
    private void UpdateBarListEx()
    {
        ClearBarObjs();
        mBars.Clear();
        foreach (ShipData sd in mShowList)
        {
            GameObject go = NGUITools.AddChild(BarRoot, BarMoudle);
            // The sort ID leads the object name, which is what UITable compares when it sorts
            // children by name.
            go.name = "TroopBar_" + Singleton<TroopBarSortID>.Ins.SortID(sd.mTableID) + "_" + sd.mTableID;
            go.SetActive(true);

            // Only the first build fades bars in; later rebuilds remove the delay component and
            // force full alpha so bars do not flicker on every change.
            if (mFirstShowFlag)
            {
                go.GetComponent<UIDelayShow>().enabled = true;
            }
            else
            {
                UIDelayShow uds = go.GetComponent<UIDelayShow>();
                if (uds != null)
                {
                    Object.Destroy(uds);
                }

                UIPanel pl = go.GetComponent<UIPanel>();
                pl.alpha = 1f;
            }

            mBarObjList.Add(go);
            FormationBar fBar = go.GetComponent<FormationBar>();
            mBars.Add(fBar);

            fBar.Ship = sd; // the order is can't change

            fBar.Number = sd.LeftNum;
            fBar.mFormation = this;
        }
        // Asks the table to lay out the new children on its next update.
        BarTable.repositionNow = true;

        mFirstShowFlag = false;

        // Dragging is allowed only when there are at least PageVolume bars; the lock also stops
        // ActiveDragPanel from re-enabling it.
        if (mBars.Count >= PageVolume)
        {
            BarDragPanel.enabled = true;
            mDragPanelLocked = false;
        }
        else
        {
            BarDragPanel.enabled = false;
            mDragPanelLocked = true;
        }
    }

    private bool mDragPanelLocked;
    /// <summary>
    /// Lays out the bars immediately and resets the panel, optionally scrolling back to the start.
    /// </summary>
    private void RepositionDragBar(bool resetScroll)
    {
        BarTable.Reposition();
        if (resetScroll)
            BarDragPanel.horizontalScrollBar.scrollValue = 0;
        BarDragPanel.ResetPosition();
    }

    private void ClearBarObjs()
    {
        foreach (GameObject go in mBarObjList)
            Object.Destroy(go);
        mBarObjList.Clear();
    }

    /// <summary>
    /// Steps the page within 0 to mMaxPage - 1 and refreshes the bars and page buttons.
    /// </summary>
    public void NextPage()
    {
        if (mCurrentPage < mMaxPage - 1)
        {
            mCurrentPage++;
            UpdateBarList();
        }
        CheckPageBtn();
    }

    public void PrePage()
    {
        if (mCurrentPage > 0)
        {
            mCurrentPage--;
            UpdateBarList();
        }
        CheckPageBtn();
    }

    /// <summary>
    /// With an empty show list mMaxPage is 0, so page 0 hides both buttons: 0 &lt;= 0 hides
    /// Previous, and 0 &gt;= -1 hides Next.
    /// </summary>
    private void CheckPageBtn()
    {
        if (mCurrentPage <= 0)
        {
            mPrePageBtn.gameObject.SetActive(false);
        }
        else
        {
            mPrePageBtn.gameObject.SetActive(true);
        }

        if (mCurrentPage >= mMaxPage - 1)
        {
            mNextPageBtn.gameObject.SetActive(false);
        }
        else
        {
            mNextPageBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Slot indices follow the child order returned by GetComponentsInChildren, and all index-based
    /// access (saved layout, config unlock keys, main index) assumes that order.
    /// </summary>
    public void UpdateSlotTable()
    {
        mSlots.Clear();
        FormationSlot[] ts = GetComponentsInChildren<FormationSlot>();
        int i = 0;
        foreach (FormationSlot fs in ts)
        {
            mSlots.Add(fs);
            fs.mFormation = this;
            fs.mIndex = i++;
        }
    }

    /// <summary>
    /// Drag state follows the caller only when UpdateBarListEx has not locked it.
    /// </summary>
    public void ActiveDragPanel(bool b)
    {
        BarDragPanel.enabled = !mDragPanelLocked && b;
    }

    public void PressDragPanel(bool bPress)
    {
        BarDragPanel.Press(bPress);
    }

    /// <summary>
    /// Places the team's ships by index, using the lead ship's sprite for the main index and troop
    /// sprites elsewhere; troop slots are set only when a table ID and field are found.
    /// </summary>
    void InitSlots()
    {
        for (int i = 0; i < mTeamInfo.Troop.Length; i++)
        {
            uint tt = mTeamInfo.Troop[i];
            if (i == mTeamInfo.mMainShipIndex)
            {
                uint tabid = (uint)Player.MainShipTabID;
                if (tabid < 0)
                {
                    foreach (ShipArchive sf in Player.Ships)
                    {
                        if (sf.muShipGUID.Value > 0)
                            tabid = sf.muShipType;
                    }
                }

                LeadShipField lsField = Table<LeadShipField>.GetField(tabid);
                mSlots[i].Ship = mainShip;
                mSlots[i].mSlotSign.atlas = mAtlasDic[lsField.atlasName];
                mSlots[i].mSlotSign.spriteName = lsField.spriteName;
            }
            else
            {
                uint tabid = TroopInterface.GetTabIDByTroopType(tt);
                if (tabid > 0)
                {
                    ChildShipField cs = Table<ChildShipField>.GetField(tabid);
                    if(cs!=null)
                    {
                        mSlots[i].Ship = getShipData((int)tt);
                        mSlots[i].mSlotSign.atlas = mAtlasDic[cs.atlasName];
                        mSlots[i].mSlotSign.spriteName = cs.spriteName;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the ShipData for a troop type by linear search, or returns null if the player has
    /// none.
    /// </summary>
    private ShipData getShipData(int tabID)
    {
        foreach (ShipData sd in mShipList)
        {
            if (sd.mTableID == tabID)
                return sd;
        }
        return null;
    }

    /// <summary>
    /// Drag-drop placement from a bar. The slot is placed only if the ship has ships left and its
    /// cost fits the remaining budget, counting the refund from any ship it replaces. A slot
    /// holding the main ship is never replaced.
    /// </summary>
    public void SetSlot(int index, FormationBar bar)
    {
        ClearAllScaleAnim();
        ShipData ns = bar.Ship;
        // Budget is the commander's command plus the shop bonus, minus the Command already used.
        CommanderArchive ca = CommanderOpeater.GetCommanderByGUID(Player.CurCommanderGUID);
        int commandAdd = Singleton<ExpShopMgr>.Ins.GetCommandAdd();
        ChildShipField cs = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType((uint)ns.mTableID));
        int command = ShipOperate.GetTroopCommand(cs.ID);
        if (ns.LeftNum > 0)
        {
            // Example: a budget of 300, 250 in use and a 40-cost ship being replaced leave 50 + 40
            // = 90, so an 80-cost ship fits.
            int leftCommand = commandAdd + (int)ca.mCommand - Command;
            if (mSlots[index].Ship != null)
            {
                ShipData os = mSlots[index].Ship;
                if (os.mMain)
                    return;
                ChildShipField oCs = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType((uint)os.mTableID));
                leftCommand += ShipOperate.GetTroopCommand(oCs.ID);
            }

            // A failed budget check shows the not-enough-command tip and leaves the slot
            // unchanged.
            if (command > leftCommand)
            {
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.CommandNotEnough).mStrContent);
                return;
            }

            // The old ship is freed first: its mOut drops and its cost leaves the cached total
            // before the new ship is counted.
            if (mSlots[index].Ship != null)
            {
                ShipData os = mSlots[index].Ship;
                if (os.mMain)
                    return;
                if (os.LeftNum <= 0)
                {
                    os.mOut--;
                }
                else
                {
                    os.mOut--;
                } 
                ChildShipField oCs = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType((uint)os.mTableID));
                // 阵型统帅需判断
                Command = Command - ShipOperate.GetTroopCommand(oCs.ID);

                mSlots[index].Ship = null;
            }

            Command = Command + ShipOperate.GetTroopCommand(cs.ID);

            ns.mOut++; // 说明占据了一个阵位

            // The shown list is refreshed now because ns.mOut changed; the bar rebuild itself
            // waits for Update.
            UpdateShowList();
            UpdateBarList();

            // The slot icon is copied from the bar sprite rather than looked up in the atlas
            // table.
            mSlots[index].Ship = ns;
            mSlots[index].mSlotSign.atlas = bar.mShipSign.atlas;
            mSlots[index].mSlotSign.spriteName = bar.mShipSign.spriteName;

            bar.Number = ns.LeftNum;
            // A ship type that runs out leaves the show list.
            if (ns.LeftNum <= 0)
            {
                UpdateShowList();
                UpdateBarList();
            }
            UpdateCommandText();

            UpdateAutoShine();
        }
    }

    /// <summary>
    /// Same placement rules as the bar version, used by AutoForm, the saved-layout replay and fly
    /// arrival. It fails silently when over budget and takes the icon from mAtlasDic by the troop's
    /// atlas name.
    /// </summary>
    public void SetSlot(int index, ShipData sd)
    {
        ClearAllScaleAnim();
        CommanderArchive ca = CommanderOpeater.GetCommanderByGUID(Player.CurCommanderGUID);
        int commandAdd = Singleton<ExpShopMgr>.Ins.GetCommandAdd();
        ChildShipField cs = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType((uint)sd.mTableID));
        int command = ShipOperate.GetTroopCommand(cs.ID);
        if (sd.LeftNum > 0)
        {
            int leftCommand = commandAdd + (int)ca.mCommand - Command;
            if (mSlots[index].Ship != null)
            {
                ShipData os = mSlots[index].Ship;
                if (os.mMain)
                    return;
                ChildShipField oCs = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType((uint)os.mTableID));
                leftCommand += ShipOperate.GetTroopCommand(oCs.ID);
            }

            if (command > leftCommand)
                return;

            if (mSlots[index].Ship != null)
            {
                ShipData os = mSlots[index].Ship;
                if (os.mMain)
                    return;

                os.mOut--; // 说明释放了一个阵位
                UpdateBarList();
            }

            sd.mOut++; // 说明占据了一个阵位
            UpdateBarList();

            // 阵型统帅需判断
            Command = Command + ShipOperate.GetTroopCommand(cs.ID);

            // The slot holds the same ShipData object as mShipList, so later mOut changes are
            // visible from both.
            mSlots[index].Ship = sd;
            ChildShipField csf = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType((uint)sd.mTableID));
            mSlots[index].mSlotSign.atlas = mAtlasDic[csf.atlasName];
            mSlots[index].mSlotSign.spriteName = csf.spriteName;

            if (sd.LeftNum <= 0)
            {
                UpdateShowList();
                UpdateBarList();
            }
            UpdateCommandText();

            UpdateAutoShine();
        }
    }

    /// <summary>
    /// Counts slots that are either filled with a real ship (table ID above 0) or still locked at
    /// the player's level. The auto button keeps shining while fewer than 8 slots qualify, meaning
    /// an unlocked slot is still open.
    /// </summary>
    private void UpdateAutoShine()
    {
        int shipUnlockCount = 0;
        uint curLevel = Player.PlayerBase.muLevel;
        
        foreach(FormationSlot slot in mSlots)
        {
            if (slot.Ship != null)
            {
                if (slot.Ship.mTableID > 0)
                {
                    shipUnlockCount++;
                }
                else
                {
                    // Each slot's unlock level is read from the config key at DisposeLv_1 plus its
                    // index.
                    uint chk = GameConfigField.GetValue(GameConfigKeys.DisposeLv_1 + slot.mIndex);
                    if (curLevel < chk)
                    {
                        shipUnlockCount++;
                    }
                }
            }
            else
            {
                uint chk = GameConfigField.GetValue(GameConfigKeys.DisposeLv_1 + slot.mIndex);
                if (curLevel < chk)
                {
                    shipUnlockCount++;
                }
            }
        }

        if (shipUnlockCount < 8)
        {
            AutoBtnShine.enabled = true;
        }
        else
        {
            AutoBtnShine.enabled = false;
            //阵法图标透明度为1防止重置过得时候，透明度还在0
            AutoBtnShine.alpha = 1;
        }
    }

    /// <summary>
    /// Removes a placed troop ship. It ignores negative indices, empty slots, ships with table ID 0
    /// or less, and the main ship. Callers refresh the show and bar lists themselves.
    /// </summary>
    public void DeleteSlot(int index)
    {
        if (index < 0)
            return;

        ShipData sd = mSlots[index].Ship;
        if (sd == null)
            return;

        if (sd.mTableID <= 0)
            return;
        if (sd.mMain)
            return;

        // Returns one ship of this type to the pool and removes its cost from the cached total.
        sd.mOut--; // 说明释放了一个阵位
        ChildShipField cs = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType((uint)sd.mTableID));
        Command = Command - ShipOperate.GetTroopCommand(cs.ID);

        mSlots[index].Ship = null;
        UpdateCommandText();

        UpdateAutoShine();
    }

    /// <summary>
    /// Exchanges ship and icon between two slots without touching mOut or Command, since the same
    /// ships stay placed.
    /// </summary>
    public void SwapSlot(int index1, int index2)
    {
        ShipData sd = mSlots[index1].Ship;
        UIAtlas atlas = mSlots[index1].mSlotSign.atlas;
        string spriteName = mSlots[index1].mSlotSign.spriteName;

        mSlots[index1].Ship = mSlots[index2].Ship;
        mSlots[index1].mSlotSign.atlas = mSlots[index2].mSlotSign.atlas;
        mSlots[index1].mSlotSign.spriteName = mSlots[index2].mSlotSign.spriteName;

        mSlots[index2].Ship = sd;
        mSlots[index2].mSlotSign.atlas = atlas;
        mSlots[index2].mSlotSign.spriteName = spriteName;

        // If the main ship moved, its new index is recorded in the team copy, stored as a byte.
        if (mSlots[index1].Ship != null && mSlots[index1].Ship.mMain)
        {
            mTeamInfo.mMainShipIndex = (byte)index1;
        }
        if (mSlots[index2].Ship != null && mSlots[index2].Ship.mMain)
        {
            mTeamInfo.mMainShipIndex = (byte)index2;
        }

        // Team force is recomputed after the swap, since it depends on positions and the main ship
        // position.
        ShipOperate.mIsCalcEffect = true;
        TeamForceText.text = ShipOperate.GetTeamForce(Team, MainShipPos).ToString();
    }

    /// <summary>
    /// A slot dropped onto this object removes that slot's ship; a dropped bar does nothing here.
    /// </summary>
    void OnDrop(GameObject obj)
    {
        FormationBar bar = obj.GetComponent<FormationBar>();
        FormationSlot slot = obj.GetComponent<FormationSlot>();
        if (bar != null)
        {
        }
        else if (slot != null)
        {
            DeleteSlot(slot.mIndex);
            UpdateShowList();
            UpdateBarList();

            ShipOperate.mIsCalcEffect = true;
            TeamForceText.text = ShipOperate.GetTeamForce(Team, MainShipPos).ToString();
        }
    }

    /// <summary>
    /// Four arguments show full ship info; the three-argument overload shows the clean view with
    /// the last flag false.
    /// </summary>
    public void ShowTip(int tabID, bool mainShip, int Index, bool showNumber)
    {
        BattleDispose.ShowShipInfo(tabID, mainShip, Index,showNumber);
    }

    public void ShowTip(int tabID, bool mainShip, int Index)
    {
        BattleDispose.ShowCleanInfo(tabID, mainShip, Index,false);
    }

    // 自动战术
    public void AutoForm()
    {
        // Reads the saved layout for this commander (a missing key reads as 0). Then every
        // unlocked empty slot is filled with GetSuitableShip's choice, when it returns one.
        long guid = Player.CurCommanderGUID;
        int mainShipPos = PlayerPrefs.GetInt("MainShipPos" + guid.ToString());
        // 检查出战阵法是否存在英雄船/战船 、 检查是否改变过阵法 （默认0阵位置）
        uint[] teamList = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM];
        for (int i = 0; i < teamList.Length;i++)
        {
            int value = PlayerPrefs.GetInt("BattleTroops" + i + guid.ToString());
            if (value >= 0)
                teamList[i] = (uint)value;
            else
                teamList[i] = uint.MaxValue;
        }

        uint curLevel = Player.PlayerBase.muLevel;

        //优先完成未锁的阵位
        for (int i = 0; i < mSlots.Count; i++)
        {
            // A slot whose unlock level is above the player's level is skipped.
            uint iij = GameConfigField.GetValue(GameConfigKeys.DisposeLv_1+i);
            if (curLevel < iij)
                continue;
            if (mSlots[i].Ship == null)
            {
                // 优先按照上一次的阵法进行战斗
                if (i == mainShipPos)
                {
                    ShipData auto = GetSuitableShip(i);
                    if (auto != null)
                    {
                        SetSlot(i, auto);
                    }
                }
                else if (Validatable.IsValid(teamList[i]))
                {
                    ShipData exist = GetSuitableShip(i);
                    if (exist != null)
                    {
                        SetSlot(i, exist);
                    }
                }
                else // 否则按照固定的阵法规则进行相应的自动填充
                {
                    ShipData exist = GetSuitableShip(i);
                    if (exist != null)
                    {
                        SetSlot(i, exist);
                    }
                }
            }
        }

        // Bars and team force are refreshed once after all placements.
        UpdateShowList();
        UpdateBarList();

        ShipOperate.mIsCalcEffect = true;
        TeamForceText.text = ShipOperate.GetTeamForce(Team, MainShipPos).ToString();
    }

    /// <summary>
    /// Chooses, among ship types with ships left that fit the remaining budget, the one with the
    /// highest posWeight for the slot's region; ties keep the earlier type in mShipList.
    /// </summary>
    private ShipData GetSuitableShip(int tarIdx)
    {
        int whichOne = 0;
        // Example with the default boundaries 3 and 6: slot 4 is not below 3 but is below 6, so
        // whichOne is 1.
        if (tarIdx<mWeightSepIdx1)
        {
            whichOne = 0;
        }
        else if (tarIdx < mWeightSepIdx2)
        {
            whichOne = 1;
        }
        else
        {
            whichOne = 2;
        }

        int commandAdd = Singleton<ExpShopMgr>.Ins.GetCommandAdd();
        CommanderArchive ca = CommanderOpeater.GetCommanderByGUID(Player.CurCommanderGUID);

        ShipData ret = null;
        // Budget is read again on each pass because Command reflects earlier placements in the
        // same AutoForm run.
        foreach (ShipData sd in mShipList)
        {
            if (sd.LeftNum > 0)
            {
                if (ret == null)
                {
                    ChildShipField cs = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType((uint)sd.mTableID));
                    int command = ShipOperate.GetTroopCommand(cs.ID);
                    int leftCommand = commandAdd + (int)ca.mCommand - Command;
                    if (command > leftCommand)
                        continue;

                    ret = sd;
                }
                else
                {
                    ChildShipField csRet = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType((uint)ret.mTableID));
                    ChildShipField cs = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType((uint)sd.mTableID));
                    int command = ShipOperate.GetTroopCommand(cs.ID);
                    // A heavier candidate replaces the current pick only if it also fits;
                    // otherwise the current pick stays.
                    if (csRet.posWeight[whichOne] < cs.posWeight[whichOne])
                    {
                        int leftCommand = commandAdd + (int)ca.mCommand - Command;
                        if (command > leftCommand)
                            continue;

                        ret = sd;
                    }
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Saves the layout per commander GUID, one key per slot plus the main position, so each
    /// commander keeps its own formation.
    /// </summary>
    public void SaveForm()
    {
        long guid = Player.CurCommanderGUID;
        uint[] teamList = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM];
        Team.CopyTo(teamList, 0);
        for (int i = 0; i < teamList.Length; i++)
        {
            // An empty slot's uint.MaxValue casts to -1, which InitSlotsFromFile reads back as
            // negative and turns into uint.MaxValue again.
            PlayerPrefs.SetInt("BattleTroops" + i + guid.ToString(), (int)teamList[i]);
        }
        int mainShipPos = MainShipPos;// 获取统帅位置
        // The main slot's own BattleTroops entry is also written, but the replay skips the main
        // position.
        PlayerPrefs.SetInt("MainShipPos" + guid.ToString(), mainShipPos);
        PlayerPrefs.Save();
    }

    // 清除阵法
    private void Clear()
    {
        // Empties every slot and its icon without changing mOut or Command, so it is used only
        // before those are rebuilt.
        for (int i = 0; i < mSlots.Count; i++)
        {
            mSlots[i].Ship = null;
            mSlots[i].mSlotSign.atlas = null;
            mSlots[i].mSlotSign.spriteName = string.Empty;
        }
    }

    /// <summary>
    /// 客户端所有的界面，由服务器模块控制活动切换
    /// 服务器不需要的界面，客户端自己隐藏
    /// </summary>
    public void Hide()
    {
        // Deactivates the whole screen object only when it is active.
        if (this.gameObject.activeSelf)
            this.gameObject.SetActive(false);
    }

    // 更新统帅队列信息
    public void UpdateCommanderInfo()
    {
        // Does nothing when the current commander cannot be found.
        CommanderArchive ca = CommanderOpeater.GetCommanderByGUID(Player.CurCommanderGUID);
        if (ca == null)
        {
            return;
        }

        CommanderField cf = Table<CommanderField>.GetField(ca.muCommanderType);

        CommanderNameText.text = cf.mCommanderName + "(" + ca.muLevel.ToString() + ")";

        int commandAdd = Singleton<ExpShopMgr>.Ins.GetCommandAdd();
        int leftCommand = commandAdd + (int)ca.mCommand - Command;
        // Both numbers are divided by ten for display; for example, a bonus of 50, commander
        // command of 300 and 200 in use show "15/35". The total is summed as a long.
        CommandText.text = (leftCommand / 10).ToString() + "/" +  ((commandAdd + (long)(ca.mCommand)) / 10).ToString();

        int idx = 0;
        // Labels are filled in attribute order, so BattleEyeAttrText needs at least as many
        // entries as the commander has eye attributes.
        foreach (AttrValue av in ca.mBattleEyeAttr)
        {
            if (av.mAttrID < 100)
            {
                // Attributes 5 and 6 are shown divided by ten with a percent sign; 9, 13, 15 and
                // IDs of 100 or more show the raw value with a percent sign; other IDs show the
                // raw value.
                if (av.mAttrID == 5 || av.mAttrID == 6)
                {
                    BattleEyeAttrText[idx].text = PlayerInterface.GetAttrNameByID((BasePropertyType)av.mAttrID) + "+" +
                                                  (av.mValue / 10) + "%";
                }
                else if (av.mAttrID == 9 || av.mAttrID == 13 || av.mAttrID == 15)
                {
                    BattleEyeAttrText[idx].text = PlayerInterface.GetAttrNameByID((BasePropertyType)av.mAttrID) + "+" +
                                                  av.mValue + "%";
                }
                else
                {
                    BattleEyeAttrText[idx].text = PlayerInterface.GetAttrNameByID((BasePropertyType)av.mAttrID) + "+" +
                                                  av.mValue;
                }
            }
            else
            {
                BattleEyeAttrText[idx].text = PlayerInterface.GetAttrNameByID((BasePropertyType)av.mAttrID) + "+" + av.mValue + "%";
            }
            
            BattleEyeAttrText[idx].color = PlayerInterface.GetAttrColorByID((BasePropertyType)av.mAttrID);
            idx++; 
        }

        // 显示统帅头像
        StartCoroutine(LaodSpriteImage(CommanderHead, cf.mAltas, cf.mImageName));
    }

    // 初始化阵法
    private void InitSlotsFromFile()
    {
        // Rebuilds the slots from the layout saved by SaveForm for the current commander.
        long guid = Player.CurCommanderGUID;
        int mainShipPos = PlayerPrefs.GetInt("MainShipPos" + guid.ToString());
        uint[] teamList = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM];
        uint curLevel = Player.PlayerBase.muLevel;
        // A saved entry is used only if it is non-negative and its slot is unlocked at the
        // player's level; otherwise it becomes uint.MaxValue.
        for (int i = 0; i < teamList.Length; i++)
        {
            //检测是否解锁
            int chk = (int)GameConfigField.GetValue(GameConfigKeys.DisposeLv_1 + i);
            int value = PlayerPrefs.GetInt("BattleTroops" + i + guid.ToString());

            if (value >= 0 && curLevel >= chk)
                teamList[i] = (uint)value;
            else
                teamList[i] = uint.MaxValue;
        }

        //默认前方阵位解锁
        int mainChk = (int)GameConfigField.GetValue(GameConfigKeys.DisposeLv_1 + mainShipPos);
        // If the saved main position is still locked, the main ship moves to the first unlocked
        // index.
        if (curLevel < mainChk)
        { 
            for (int i = 0; i < teamList.Length; i++)
            {
                int curValue = (int) GameConfigField.GetValue(GameConfigKeys.DisposeLv_1 + i);
                if (curLevel >= curValue)
                {
                    mainShipPos = i;
                    break;
                }
            }
        }

        Clear();

        // Flight counts start fresh for each replay; ShipFly fills them.
        FlyCountDic.Clear();
        for (int i = 0; i < BattleBody.MAX_PLAYER_FIGHTING_NUM; i++)
        {
            if (i != mainShipPos)
            {
                // fly
                bool bLost = IsLost(i);
                // Positions lost in the last battle are skipped here and filled later by their
                // fly-in animation.
                if (!bLost && Validatable.IsValid(teamList[i]))
                {
                    ShipData sd = getShipData((int)teamList[i]);
                    if (sd != null && sd.LeftNum > 0)
                    {
                        SetSlot(i, sd);
                    }
                }
            }
            else
            {
                // The main position always takes the shared mainShip with the lead ship's icon.
                uint tabid = (uint)Player.MainShipTabID;
                LeadShipField lsField = Table<LeadShipField>.GetField(tabid);
                mSlots[mainShipPos].Ship = mainShip;
                mSlots[mainShipPos].mSlotSign.atlas = mAtlasDic[lsField.atlasName];
                mSlots[mainShipPos].mSlotSign.spriteName = lsField.spriteName;
            }
        }

        // Starts flights for the lost positions using the saved troop types.
        ShipFly(teamList);

        // When flights run, the effect recalculation flag is not set here; the flights set it when
        // they finish arriving.
        if (!BattleManager.NeedFly)
            ShipOperate.mIsCalcEffect = true;
        TeamForceText.text = ShipOperate.GetTeamForce(Team, MainShipPos).ToString();
        BattleDispose.mbShowTip = true;
        BattleManager.NeedFly = false;
    }

    // 更新可带兵数量，用与战斗时更新兵力，上阵后续船
    public void UpdateCommandText()
    {
        // Recomputes the remaining/total command label with the same scaling as
        // UpdateCommanderInfo.
        CommanderArchive ca = CommanderOpeater.GetCommanderByGUID(Player.CurCommanderGUID);
        int commandAdd = Singleton<ExpShopMgr>.Ins.GetCommandAdd();
        int leftCommand = commandAdd + (int)ca.mCommand - Command;
        CommandText.text = (leftCommand / 10).ToString() + "/" + ((commandAdd + (long)(ca.mCommand)) / 10).ToString();
    }

    /// <summary>
    /// Loads one sprite from the given atlas directory, then assigns the atlas and sprite name once
    /// loading completes.
    /// </summary>
    public IEnumerator LaodSpriteImage(UISprite sprite, string strdir, string imageName)
    {
        string[] str = { strdir + ":" + imageName };
        AtlasLoader assetLoader = new AtlasLoader();
        yield return StartCoroutine(assetLoader.Load(str));
        sprite.atlas = assetLoader.GetSprite(strdir);
        sprite.spriteName = imageName;
    }

    /// <summary>
    /// Same linear lookup as getShipData, exposed publicly.
    /// </summary>
    public ShipData GetShipDataByType(int shipBaseID)
    {
        foreach (ShipData sd in mShipList)
        {
            if (sd.mTableID == shipBaseID)
                return sd;
        }
        return null;
    }

    public void DropEvent(GameObject obj)
    {
        OnDrop(obj);
    }

    /// <summary>
    /// Flights started and flights landed; CheckAutoExec waits while they differ.
    /// </summary>
    private int mDoFlyCount = 0;        // 执行Fly的次数
    private int mFlyArrivedCount = 0;   // 飞行到达后的次数
    private bool mbLoadResOk;
    /// <summary>
    /// Spawns a copy of flyObj under this screen, gives it the troop's icon, and tweens it from
    /// flySource to the target slot. FlyToTarget receives the slot index, troop type and this
    /// Formation.
    /// </summary>
    private void DoFly(uint ShipOriID, int mShipPos)
    {
        ChildShipField cs = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType(ShipOriID));
        GameObject deltaTextobj = (GameObject)Instantiate(flyObj);
        FlyToTarget ft = deltaTextobj.GetComponent<FlyToTarget>();
        TweenPosition tp = deltaTextobj.GetComponent<TweenPosition>();
        UISprite us = deltaTextobj.GetComponent<UISprite>();
        deltaTextobj.transform.parent = this.transform;
        us.atlas = mAtlasDic[cs.atlasName];
        us.spriteName = cs.spriteName;
        us.MakePixelPerfect();
        ft.targetPos = mShipPos;
        ft.targetBaseID = (int)ShipOriID;
        ft.form = this;

        deltaTextobj.SetActive(true);

        tp.from = flySource;
        tp.to = mSlots[mShipPos].transform.localPosition;
        tp.Reset();
        tp.Play(true);

        // Counted at launch so CheckAutoExec waits for this flight.
        mDoFlyCount++;
    }

    /// <summary>
    /// Places a dragged bar's ship, then recomputes the team force.
    /// </summary>
    public void OnDragUp(int index, FormationBar bar)
    {
        SetSlot(index, bar);
        ShipOperate.mIsCalcEffect = true;
        TeamForceText.text = ShipOperate.GetTeamForce(Team, MainShipPos).ToString();
    }

    /// <summary>
    /// A landing flight places its ship; after the last of the started flights lands, team force is
    /// recomputed and auto-execution is checked.
    /// </summary>
    public void FlayArrived(int index, ShipData sd)
    {
        SetSlot(index, sd);
        mFlyArrivedCount++;

        if (mFlyArrivedCount == mDoFlyCount)
        {
            ShipOperate.mIsCalcEffect = true;
            TeamForceText.text = ShipOperate.GetTeamForce(Team, MainShipPos).ToString();
            CheckAutoExec();
        }
    }

    //是否在丢失的位置，且是否在飞，阵容到达时候的刷新能支持飞行，判定是否是飞行过后的刷新，能判定则代表飞了
    public bool IsLost(int nPos)
    {
        // A position counts as lost only while a fly replay is pending and the battle's lost list
        // names that position.
        if (!BattleManager.NeedFly)
            return false;
        for (int i = 0; i < BattleManager.TeamLost.Count; i++)
        {
            BattleLost.LostInfo info = BattleManager.TeamLost[i];
            if (info.mShipPos == nPos)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Restores every slot's background after a drag ends.
    /// </summary>
    public void MouseUp()
    {
        foreach (FormationSlot fs in mSlots)
        {
            fs.RecoverBgPic();//还原配方框颜色
        }
    }

    // 执行飞亡将动画
    private Dictionary<uint, int> FlyCountDic = new Dictionary<uint, int>(); // 用来存击杀了多少次船 开始飞

    /// <summary>
    /// For each lost position, starts a flight only while the troop type still has a ship left for
    /// it; FlyCountDic counts the flights per type so far.
    /// </summary>
    public void ShipFly(uint[] list)
    {
        for (int i = 0; i < BattleBody.MAX_PLAYER_FIGHTING_NUM; i++)
        {
            bool bWillFly = IsLost(i);
            if (bWillFly)
            {
                if (FlyCountDic.ContainsKey(list[i]))
                {
                    ShipData sd = getShipData((int)list[i]);
                    // Example: a type with 2 ships left and three lost positions flies twice; the
                    // third check needs 3 ships left and skips.
                    if (sd!= null && sd.LeftNum >= FlyCountDic[list[i]] + 1)
                    {
                        FlyCountDic[list[i]]++;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    ShipData sd = getShipData((int)list[i]);
                    if (sd != null && sd.LeftNum > 0)
                    {
                        FlyCountDic.Add(list[i], 1);
                    }
                    else
                    {
                        continue;
                    }
                }

                DoFly(list[i], i);
            }
        }
    }

    // 是否存在可调可用的战舰
    public bool TroopAvailable()
    {
        // Returns true only if some slot is empty (null or table ID 0) and some bar ship with
        // ships left fits the remaining budget.
        bool bFind = false;
        foreach (FormationSlot item in mSlots)
        {
            if (item.Ship == null)
            {
                bFind = true;
                break;
            }
            else if (item.Ship.mTableID == 0)
            {
                bFind = true;
                break;
            }
        }

        if (!bFind)
            return false;

        int commandAdd = Singleton<ExpShopMgr>.Ins.GetCommandAdd();
        CommanderArchive ca = CommanderOpeater.GetCommanderByGUID(Player.CurCommanderGUID);

        int leftCommand = commandAdd + (int)ca.mCommand - Command;

        bool bFind2 = false;
        // Checks the bars from the last rebuild, which can lag one frame behind the show list
        // because rebuilds wait for Update.
        foreach (FormationBar item in mBars)
        {
            if (item.Ship.LeftNum > 0)
            {
                ChildShipField cs = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType((uint)item.Ship.mTableID));
                int command = ShipOperate.GetTroopCommand(cs.ID);
                if(command <= leftCommand)
                {
                    bFind2 = true;
                    break;
                }
            }
        }

        return bFind2;
    }

    private void OnClickCommander(GameObject go)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.CommanderTipsUI);
    }

    /// <summary>
    /// Cancel button; Awake registers OnClickCancelDispose on it.
    /// </summary>
    public GameObject CancelDispose;

    //刷新左、右滚动按钮的状态
    private void RefreshScrollBtn(UIScrollBar sb)
    {
        // With PageVolume bars or fewer, neither arrow is shown; otherwise both are shown except
        // at the ends of the scroll.
        if (mBars.Count <= PageVolume)
        {
            objLeftImg.SetActive(false);
            objRightImg.SetActive(false);
        }
        else
        {
            objLeftImg.SetActive(true);
            objRightImg.SetActive(true);
            // Near 0 and near 1 are treated as the ends so small float drift does not leave an
            // arrow showing.
            if (sb.scrollValue <= 0.0001)
                objRightImg.SetActive(false);
            if (sb.scrollValue >= 0.9999)
                objLeftImg.SetActive(false);
        }
    }

    /// <summary>
    /// Seconds the unlock notice stays before it flies to its slot.
    /// </summary>
    public float EyeOpenTipTime = 3.0f;         // 开启阵眼的窗口返回时间
    public float mEyeOpenAnimFlyY = -60.0f;     // 开启阵眼动画，Y轴上移的距离
    
    // 检测解锁阵眼第一次出现的动画
    private void TryBattleEyeFirstOpen()
    {
        // Finds the first newly unlocked slot not yet animated, marks it as shown, and plays the
        // notice.
        mOpenEyeIndex = AtRightLevel();
        if(mOpenEyeIndex>=0)
        {
            NeedShowAnimation(mOpenEyeIndex);
            EyeOpen();
        }
    }

    /// <summary>
    /// Slot whose unlock animation is playing; -1 when none.
    /// </summary>
    private int mOpenEyeIndex = -1;
    public string mEyeOpenImgYellow = "Zhenyankaiqi_bj03_2";
    public string mEyeOpenImgGreen = "Zhenyankaiqi_bj03_3";

    // 开启阵眼
    private void EyeOpen()
    {
        // Slots 3 and 4 use the yellow background and 5 and 6 the green one; other slots keep the
        // sprites' current names.
        int i = mOpenEyeIndex;
        string imgName = string.Empty;
        if (i == 3 || i == 4)
        {
            // yellow
            imgName = mEyeOpenImgYellow;
        }
        if (i == 5 || i == 6)
        {
            // green
            imgName = mEyeOpenImgGreen;
        }
        if (!string.IsNullOrEmpty(imgName))
        {
            mEyeOpenSprite1.spriteName = imgName;
            mEyeOpenSprite2.spriteName = imgName;
        }
        EyeOpenObj.SetActive(true);

        // Invoke calls the method by name, so renaming BattleEyeTipClose would silently stop the
        // animation.
        Invoke("BattleEyeTipClose", EyeOpenTipTime);
    }
    
    // 阵眼开启提示关闭，执行动画
    private void BattleEyeTipClose()
    {
        int i = mOpenEyeIndex;
        // Tweens the notice from where it sits to the unlocked slot, offset vertically by
        // mEyeOpenAnimFlyY, while scaling it.
        TweenPosition tp = EyeOpenObj.GetComponent<TweenPosition>();
        tp.from = EyeOpenObj.transform.localPosition;
        Vector3 slotPos = mSlots[i].gameObject.transform.localPosition;
        tp.to = new Vector3(slotPos.x, slotPos.y + mEyeOpenAnimFlyY, slotPos.z);
        tp.enabled = true;
        // The tween calls EyeOpenAnimEnd by name on this object when it finishes.
        tp.eventReceiver = gameObject;
        tp.callWhenFinished = "EyeOpenAnimEnd";
        tp.Reset();
        tp.Play(true);

        TweenScale ts1 = EyeOpenObj.GetComponent<TweenScale>();
        ts1.enabled = true;
        ts1.Reset();
        ts1.Play(true);
    }

    // 阵眼开启飞行完成
    private void EyeOpenAnimEnd()
    {
        // Hides the notice and starts the slot's scale pulse and "new" marker, flagging the pulse
        // so ClearAllScaleAnim can stop it.
        EyeOpenObj.SetActive(false);

        int i = mOpenEyeIndex;
        TweenScale ts = mSlots[i].tweenScale;
        if (ts!=null)
        {
            ts.enabled = true;
            scaleAnimPlaying = true;
        }
        GameObject obj = mSlots[i].newSign;
        if (obj != null)
        {
            obj.SetActive(true);
        }
    }
    
    public GameObject EyeOpenObj;
    public UISprite mEyeOpenSprite1;
    public UISprite mEyeOpenSprite2;

    //清除所有格子上的动画
    private bool scaleAnimPlaying = false;
    /// <summary>
    /// Stops every slot's scale tween, restores its start scale and hides the "new" markers; runs
    /// on panel load and on each SetSlot.
    /// </summary>
    private void ClearAllScaleAnim()
    {
        if (!scaleAnimPlaying)
            return;

        foreach (FormationSlot slot in mSlots)
        {
            TweenScale ts = slot.tweenScale;
            if (ts != null)
            {
                ts.enabled = false;
                slot.tweenScale.transform.localScale = ts.from;
            }
            GameObject newObj = slot.newSign;
            if (newObj != null)
            {
                newObj.SetActive(false);
            }
        }
    }

    // 当前级别解锁，显示过阵眼动画了，客户端持久化
    private bool NeedShowAnimation(int pos)
    {
        // Sets the slot's bit in the per-player flag word stored in PlayerPrefs. The bit is saved
        // before the animation plays, so an interrupted animation is not replayed.
        var guid = Player.PlayerBase.muGUID;
        int key = PlayerPrefs.GetInt(guid.ToString() + "AnimationFlags", 0);
        BitFlag flags = new BitFlag(32);
        // The stored int is loaded into bits 0 to 31 of the flag.
        flags.SetBitValue(0, 31, key);
        
        // 存储标识
        flags.SetBit(pos, true);
        PlayerPrefs.SetInt(guid.ToString() + "AnimationFlags", flags.GetBitValue(0, 31));

        return true;
    }

    // 获得当前等级解锁了但播放阵眼动画的第一个阵位，-1表示没有需要播放的
    private int AtRightLevel()
    {
        // Returns the lowest slot index unlocked at the current level whose animation bit is
        // unset, or -1.
        uint curLevel = Player.PlayerBase.muLevel;

        int maxLivel = 0;
        // First finds the highest unlock level among the 8 slots.
        for (int i = 0; i < 8; i++)
        {
            int chkLevel = (int)GameConfigField.GetValue((GameConfigKeys)(GameConfigKeys.DisposeLv_1 + i));
            if (chkLevel > maxLivel)
            {
                maxLivel = chkLevel;
            }
        }

        // Above the highest unlock level there is nothing new to show; for example, with a maximum
        // of 30, level 31 returns -1 while level 30 still checks each slot.
        if (curLevel >= maxLivel + 1)
        {
            return -1;
        }

        int key = PlayerPrefs.GetInt(Player.PlayerBase.muGUID.ToString() + "AnimationFlags", 0);
        BitFlag flags = new BitFlag(32);
        flags.SetBitValue(0, 31, key);
        for (int i = 0; i < 8; i++)
        {
            int chkLevel = (int)GameConfigField.GetValue((GameConfigKeys)(GameConfigKeys.DisposeLv_1 + i));
            // A slot with an unlock level of 0 or less is skipped.
            if (chkLevel<=0)
            {
                continue;
            }

            if (curLevel >= chkLevel)
            {
                if (flags.IsSetBit(i)) continue;
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Removes every placed troop ship but keeps the main ship, then refreshes the lists and team
    /// force once.
    /// </summary>
    private void OnClickCancelDispose(GameObject go)
    {
        foreach (FormationSlot fs in mSlots)
        {
            if (fs.Ship == null)
            {
                continue;
            }

            if (fs.Ship.mMain)
                continue;

            DeleteSlot(fs.mIndex);
        }

        UpdateShowList();
        UpdateBarList();

        ShipOperate.mIsCalcEffect = true;
        TeamForceText.text = ShipOperate.GetTeamForce(Team, MainShipPos).ToString();
    }
}
