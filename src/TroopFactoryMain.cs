/*
 * Drives the troop-making panel of a factory building. OnEnable resolves the factory from the
 * current building GUID, works out which troop types tech and building level allow, builds the
 * selectable troop grid and resets the queued-make list. AddMake, DelMake and CancelMake keep the
 * make-panel UI entries and mProduceList in step, and after each change the volume and time labels
 * are refreshed from mProduceList. EnsureMake reads the queued entries back from the UI and
 * records their order, and Produce totals each currency cost and submits it as one
 * TroopMakeCurrencyCmd. A PanelLoader callback flips mIsLoadFinish, and several methods refuse to
 * act while it is false.
 */
using System.Collections.Generic;
using static Player;
using UnityEngine;

#region 兵种制造左侧主界面
public partial class TroopFactoryMain : MonoBehaviour
{
    /// <summary>
    /// 工厂操作器
    /// </summary>
    public GameObject scFactoryOper;

    /// <summary>
    /// Prototypes cloned for each selectable troop entry and each queued-make entry; clones are
    /// parented under uiTroopPanel and uiMakePanel respectively, whose UITable components lay them
    /// out.
    /// </summary>
    public GameObject uiTroopTemplete;
    public GameObject uiMakeTemplete;
    public GameObject uiTroopPanel;
    public GameObject uiMakePanel;

    // 当前货币量
    public UILabel uiCurrencyToken;
    public UILabel uiCurrencyMoney;
    public UILabel uiCurrencyOre;
    public UILabel uiCurrencySeniorore;

    // 开始生产按钮
    public UIImageButton uiStartMake;

    // 左右箭头
    public GameObject uiLeft;
    public GameObject uiRight;

    /// <summary>
    /// Local z given to every cloned entry in both the troop list and the make list.
    /// </summary>
    public float uiTroopTmpZpos = -10;

    // 整体位置
    public Vector3 mPos = new Vector3(0, 0, -110);

    // 确认建造
    public GameObject uibtEnsure;

    // 兵种列表滚动条
    public UIScrollBar uiTroopListScrollBar;

    public UILabel uiAllMakeTime;       // 预计建造时间
    public UILabel uiHertVloume;        // 消耗心智

    // 建造兵种类型
    public UIImageButton uiNoramlCreate;
    public UIImageButton uiFragCreate;

    // 新建标识
    public UILabel uiNormalMakeCount;
    public UILabel uiFragMakeCount;
    public GameObject uiNormalMakeObj;
    public GameObject uiFragMakeObj;

    // 心智达到上限提示
    public GameObject uiMaxHingeInfo;
    public GameObject uiNormalHingeInfo;

    #region 变量

    /// <summary>
    /// Cloned GameObjects owned by this panel; ClearUI, ClearTroopList and CancelMake destroy them
    /// and remove them from these lists.
    /// </summary>
    private List<GameObject> mTroopUIList;        // 兵种列表
    private List<GameObject> mMakeUIList;         // 制造列表
    /// <summary>
    /// Type and count per queued type, kept parallel to the entries in mMakeUIList; the volume and
    /// time labels are computed from this list, while EnsureMake reads counts from the UI entries
    /// instead.
    /// </summary>
    private List<MakeProduce> mProduceList = new List<MakeProduce>();    // 制造数据

    // 工厂建造表单
    private uint mFactoryType;
    private uint mFactoryTabID;
    /// <summary>
    /// Set from HomeUIBase.BuildGUID in Start and again on each OnEnable, so the panel works on the
    /// building open at that moment; ShowMake refuses to run while its value is 0.
    /// </summary>
    public GUID mFacBuildGUID = new GUID(0);

    /// <summary>
    /// 记录可以建造的兵种ID(已点科技)
    /// </summary>
    private List<uint> mCanMakeNormalTypeList = new List<uint>();
    private List<uint> mCanMakeFragTypeList = new List<uint>();

    /// <summary>
    /// 新建兵种
    /// </summary>
    private List<int> mNewMake = new List<int>();

    /// <summary>
    /// 是否加载完成
    /// </summary>
    private bool mIsLoadFinish = true;

    #endregion

    #region 继承

    /// <summary>
    /// Runs after the first OnEnable, so the arrows hidden here are later overwritten every frame
    /// by UpdateArrowUI.
    /// </summary>
    void Start()
    {
        uiLeft.SetActive(false);
        uiRight.SetActive(false);
        uibtEnsure.SetActive(false);

        gameObject.transform.localPosition = mPos;

        mFacBuildGUID.Value = (long)HomeUIBase.BuildGUID;
    }

    /// <summary>
    /// Unity calls Awake before the first OnEnable, so these lists exist before ClearUI and
    /// ShowMake iterate them.
    /// </summary>
    void Awake()
    {
        mTroopUIList = new List<GameObject>();
        mMakeUIList = new List<GameObject>();
    }

    /// <summary>
    /// The GUID is refreshed first because MakeGlobal reads the building archive through it, and
    /// MakeGlobal must precede CheckShowNewTag and ShowMake, which read mFactoryType and the
    /// can-make lists it fills. ShowMake also calls LoadRes; the later call here only attaches a
    /// loader if none is present.
    /// </summary>
    void OnEnable()
    {
        mFacBuildGUID.Value = (long)HomeUIBase.BuildGUID;

        ClearUI();

        ShowDefault();

        MakeGlobal();

        CheckShowNewTag();

        ShowMake(TroopMakeType.Normal);

        //摄像机和输入屏蔽
        LoadRes();

        // Paired with RecoverListener in OnDisable, so input stays held for as long as the panel
        // is enabled.
        GameInputEx.HoldListener();
    }
    void OnDisable()
    {
        Clear();

        //摄像机和输入恢复
        GameInputEx.RecoverListener();
    }

    /// <summary>
    /// Re-evaluates arrow visibility every frame from the scroll bar, overriding the arrow state
    /// set in Start and ShowMake.
    /// </summary>
    void Update()
    {
        UpdateArrowUI();
    }
    #endregion

    #region 对外接口

    /// <summary>
    /// 获得建筑guid
    /// </summary>
    /// <returns></returns>
    public GUID GetGUID()
    {
        return mFacBuildGUID;
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void Close()
    {
        UIMgr.GetInstence().HideUI(PathConfig.TroopFactoryUI);
    }

    /// <summary>
    /// 清理
    /// </summary>
    private void Clear()
    {
    }
    /// <summary>
    /// 添加兵种制造
    /// </summary>
    /// <param name="nOrgType"></param>
    public void AddMake(uint nOrgType)
    {
        // Shortcut for a single-unit increment.
        AddMake(nOrgType, 1, true);
    }

    /// <summary>
    /// 添加兵种制造
    /// </summary>
    /// <param name="nOrgType"></param>
    /// <param name="nCount"></param>
    public void AddMake(uint nOrgType, int nCount, bool bAdd)
    {
        // nCount is added to the existing amount when bAdd is true and replaces it when false. IDs
        // 0 and uint.MaxValue are ignored.
        if (nOrgType == uint.MaxValue || nOrgType == 0)
        {
            return;
        }

        // 工厂信息
        WarShipFactoryField tFactory = Table<WarShipFactoryField>.GetField(mFactoryTabID);

        // 判断是否已经添加
        bool bExist = false;
        // The per-type cap comes from the factory's mMakeTypes row for this warship ID. A type
        // absent from the table gets cap 0, so any request on an existing entry of that type is
        // rejected.
        foreach (GameObject uiObj in mMakeUIList)
        {
            TroopFactoryMakeListTemplete make = uiObj.GetComponent<TroopFactoryMakeListTemplete>();
            if (null == make)
            {
                continue;
            }

            /// <summary>
            /// 如果有存在，则在该条目上累加
            /// </summary>
            if (make.GetMakeType() == nOrgType)
            {
                // 最大建造数量
                int nMax = 0;
                foreach (WarShipMakeInfo info in tFactory.mMakeTypes)
                {
                    if (nOrgType == info.mWarShipID)
                    {
                        nMax = info.mCount;
                        break;
                    }
                }

                // 最大数量判断
                if ((bAdd ? (int)make.GetCount() + nCount : nCount) > nMax)
                {
                    OnMaxMakeCount(nOrgType, nMax);
                    return;
                }

                // 从该项UI上加
                if (bAdd)
                {
                    make.AddCount((ushort)nCount);
                }
                else
                {
                    make.SetCount((ushort)nCount);
                }
                bExist = true;
                break;
            }
        }

        // 排队
        foreach (MakeProduce tem in mProduceList)
        {
            if (tem.mType == nOrgType)
            {
                tem.mCount = bAdd ? tem.mCount + (uint)nCount : (uint)nCount;
                break;
            }
        }

        /// <summary>
        /// 如果没有则创建UI并加入
        /// </summary>
        if (!bExist)
        {
            /// <summary>
            /// 检查种类的个数已经超过上限
            /// </summary>
            int nMaxType = tFactory.mMaxMakeTypeCount;
            // Limits the number of distinct queued types to mMaxMakeTypeCount; the limit value is
            // passed to OnMaxMakeCount in place of a unit count.
            if (mMakeUIList.Count >= nMaxType)
            {
                OnMaxMakeCount(nOrgType, nMaxType);
                return;
            }

            // 最大数量判断
            int nMax = 0;
            foreach (WarShipMakeInfo info in tFactory.mMakeTypes)
            {
                if (nOrgType == info.mWarShipID)
                {
                    nMax = info.mCount;
                    break;
                }
            }
            // A type with no positive cap in this factory is dropped without any callback.
            if (nMax <= 0)
            {
                return;
            }

            // 创建
            GameObject obj = Object.Instantiate(uiMakeTemplete) as GameObject;
            obj.transform.parent = uiMakePanel.transform;
            obj.transform.localPosition = new Vector3(0, 0, uiTroopTmpZpos);
            obj.transform.localScale = new Vector3(1, 1, 1);

            TroopFactoryMakeListTemplete make = obj.GetComponent<TroopFactoryMakeListTemplete>();
            obj.SetActive(true);
            make.AddMake(nOrgType, (ushort)nCount);

            // 添加
            mMakeUIList.Add(obj);

            // 更新总容量
            UITable tUITable = uiMakePanel.GetComponent<UITable>();
            tUITable.columns++;
            tUITable.repositionNow = true;
            tUITable.Reposition();
            MakeProduce produce = new MakeProduce();
            produce.mType = nOrgType;
            produce.mCount = (uint)nCount;
            mProduceList.Add(produce);
        }

        // 添加之后的操作
        OnAddMake(nOrgType);


        // 重绘兵种容量
        LoadRes();
    }

    /// <summary>
    /// Removes one unit of a type from mProduceList only; the make-panel entry is not touched here.
    /// When the count reaches 0 the data entry is removed, and the break right after it ends the
    /// enumeration.
    /// </summary>
    public void DelMake(uint nID)
    {
        // 数据列表操作
        foreach (MakeProduce tem in mProduceList)
        {
            if (tem.mType == nID)
            {
                tem.mCount--;
                if (tem.mCount == 0)
                {
                    mProduceList.Remove(tem);
                }
                break;
            }
        }
        /// <summary>
        /// 排队列表中已无兵种排队
        /// </summary>
        if (mProduceList.Count <= 0)
        {
            MakeState(false);
        }
        else
        {
            MakeState(true);
            UpdateShowVolume();
            UpdateShowMakeTime();
        }
    }
    /// <summary>
    /// 取消制造
    /// </summary>
    /// <param name="nID"></param>
    public void CancelMake(uint nID)
    {
        // Ignored while the panel loader is pending.
        if (!mIsLoadFinish)
        {
            return;
        }
        if (nID < 0)
        {
            return;
        }

        // 数据列表操作
        foreach (MakeProduce tem in mProduceList)
        {
            if (tem.mType == nID)
            {
                mProduceList.Remove(tem);
                break;
            }
        }

        // UI操作
        foreach (GameObject uiObj in mMakeUIList)
        {
            TroopFactoryMakeListTemplete make = uiObj.GetComponent<TroopFactoryMakeListTemplete>();
            if (null == make)
            {
                continue;
            }

            if (make.GetMakeType() == nID)
            {
                mMakeUIList.Remove(uiObj);

                // 更新总容量
                UITable tUITable = uiMakePanel.GetComponent<UITable>();
                tUITable.columns--;
                tUITable.repositionNow = true;
                tUITable.Reposition();

                Object.Destroy(uiObj);
                break;
            }
        }

        OnCancelMake(nID);
    }
    /// <summary>
    /// 确认制造
    /// </summary>
    public void EnsureMake()
    {
        // The panel is hidden before any check, so it closes even when nothing is submitted. If
        // the building's produce archive is missing, or its control type is already TroopMake,
        // nothing is sent.
        UIMgr.GetInstence().HideUI(PathConfig.TroopFactoryUI);

        BuildingProduceArchive build = ProduceInterface.GetProduceArchive(mFacBuildGUID, true);
        if (null == build)
        {
            return;
        }

        if (build.GetCtrlType() == BuildFunCtrlEnum.TroopMake)
        {
            return;
        }

        // The command list is rebuilt from the UI entries in make-panel order, with counts read
        // from each entry. That same order is recorded in TroopBarSortID and saved once after the
        // loop.
        List<MakeProduce> tMakes = new List<MakeProduce>();
        foreach (GameObject uiObj in mMakeUIList)
        {
            TroopFactoryMakeListTemplete make = uiObj.GetComponent<TroopFactoryMakeListTemplete>();
            if (make == null)
            {
                continue;
            }
            MakeProduce tMake = new MakeProduce();
            tMake.mType = make.GetMakeType();
            tMake.mCount = make.GetCount();

            tMakes.Add(tMake);

            //保存兵种顺序
            Singleton<TroopBarSortID>.Ins.UpdateSortID((int)tMake.mType);
        }
        Singleton<TroopBarSortID>.Ins.SaveData();

		// Produce returns false for an empty list or a missing building archive; in both cases no
		// currency command is sent.
		if(!Produce(mFacBuildGUID, tMakes))
		{
			return ;
		}
    }
    #endregion

    #region 操作

    /// <summary>
    /// 清理UI
    /// </summary>
    private void ClearUI()
    {
        // Skipped entirely while loading, which leaves the previous entries in place. Otherwise it
        // destroys the queued entries and the troop grid, empties the data list, and hides the
        // confirm button and the new-tag badges.
        if (!mIsLoadFinish)
        {
            return;
        }
        //左侧
        foreach (GameObject obj in mMakeUIList)
        {
            Object.Destroy(obj);
        }
        mMakeUIList.Clear();

        //右侧
        ClearTroopList();

        mProduceList.Clear();
        MakeState(false);
        uibtEnsure.SetActive(false);

        //new 标记
        uiNormalMakeObj.SetActive(false);
        uiFragMakeObj.SetActive(false);
    }

    /// <summary>
    /// Switches the troop grid between Normal and Frag troops and rebuilds it. Returns false and
    /// leaves the grid untouched while loading, when the GUID is 0, or when Frag is requested with
    /// no Frag type available. The button of the shown tab is disabled and the other one enabled.
    /// </summary>
    public bool ShowMake(TroopMakeType makeType)
    {
        // 检测面板是否加载完
        if(!mIsLoadFinish)
        {
            return false;
        }

        // guid无效
        if (mFacBuildGUID.Value == 0)
        {
            return false;
        }

        if(makeType == TroopMakeType.Normal)
        {
            uiFragCreate.Enable(true);
            uiNoramlCreate.Enable(false);
        }
        else if(makeType == TroopMakeType.Frag)
        {
            // An empty Frag list pushes a tip from the text table and leaves the buttons and grid
            // as they were.
            if (mCanMakeFragTypeList.Count == 0)
            {
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.TroopFactoryNoFrag).mStrContent);
				
                return false;
            }
            uiFragCreate.Enable(false);
            uiNoramlCreate.Enable(true);
        }

        ClearTroopList();

        UITable tUITable = uiTroopPanel.GetComponent<UITable>();

        // 准备数据
        List<int> canMakeTab = new List<int>();
        List<int> canMakeTabOrder = new List<int>();
        int nOrder = 0;
        // The Normal tab lists every factory warship ID whose level-1 child row (ID * 100 + 1, so
        // 12 gives 1201) has make type Normal, drawn straight from the factory table. The Frag tab
        // uses the tech- and level-filtered mCanMakeFragTypeList.
        if (makeType == TroopMakeType.Normal)
        {
            WarShipFactoryField tFactory = Table<WarShipFactoryField>.GetField(mFactoryTabID);
            foreach (WarShipMakeInfo info in tFactory.mMakeTypes)
            {
                if (info.mWarShipID < 0)
                {
                    continue;
                }

                int nTabID = info.mWarShipID;
                int nChildTabID = (int)nTabID * 100 + 1;
                ChildShipField tShip = Table<ChildShipField>.GetField(nChildTabID);
                if (tShip.mMakeType == makeType)
                {
                    canMakeTab.Add(nTabID);
                    canMakeTabOrder.Add(nOrder);
                    nOrder++;
                }
            }
        }
        else if (makeType == TroopMakeType.Frag)
        {
            foreach (uint nTabID in mCanMakeFragTypeList)
            {
                int nFrag = (int)nTabID;
                canMakeTab.Add(nFrag);
                canMakeTabOrder.Add(nOrder);
                nOrder++;
            }
        }
        
        // 分排
        List<int> canMakeOrgType = GameTool.ListToCol(canMakeTab, 2);
        List<int> canMakeSortTypeOrder = GameTool.ListToCol(canMakeTabOrder, 2);

        // 创建UI
        int nIdx = 0;
        foreach (int orderType in canMakeOrgType)
        {
            uint nType = (uint)orderType;

            // 创建
            GameObject obj = Object.Instantiate(uiTroopTemplete) as GameObject;
            obj.transform.parent = uiTroopPanel.transform;
            obj.transform.localPosition = new Vector3(0, 0, uiTroopTmpZpos);
            obj.transform.localScale = new Vector3(1, 1, 1);

            TroopFactoryTroopListTemplete troopUI = obj.GetComponent<TroopFactoryTroopListTemplete>();
            // Each entry receives its order index from canMakeSortTypeOrder together with the type
            // ID.
            troopUI.Show(canMakeSortTypeOrder[nIdx], nType);
            obj.SetActive(true);

            // 添加
            mTroopUIList.Add(obj);

            nIdx++;
        }

        // 更新容量
        int nRow = nIdx / 2;
        if (nIdx % 2 != 0)
        {
            nRow++;
        }
        tUITable.columns = nRow;
        tUITable.repositionNow = true;
        tUITable.Reposition();
        
        // 箭头
        if (nRow <= 2)
        {
            uiLeft.SetActive(false);
            uiRight.SetActive(false);
        }
        else
        {
            uiLeft.SetActive(true);
            uiRight.SetActive(true);
        }

        // 重置滚动条
        uiTroopListScrollBar.scrollValue = 0;

        //摄像机和输入屏蔽
        LoadRes();

        return true;
    }

    /// <summary>
    /// Asks each troop entry to recheck its image state.
    /// </summary>
    private void PanelLoadDone()
    {
        foreach (GameObject uiObj in mTroopUIList)
        {
            uiObj.GetComponent<TroopFactoryTroopListTemplete>().CheckImgState();
        }
    }

    /// <summary>
    /// True when CheckShowNewTag recorded this troop ID.
    /// </summary>
    public bool IsNewMake(int id)
    {
        return mNewMake.Contains(id);
    }


    /// <summary>
    /// 清理兵种UI
    /// </summary>
    private void ClearTroopList()
    {
        // Destroys every troop grid entry; skipped while loading.
        if (!mIsLoadFinish)
        {
            return;
        }
        foreach (GameObject obj in mTroopUIList)
        {
            Object.Destroy(obj);
        }
        mTroopUIList.Clear();
    }

    /// <summary>
    /// 达到最大制造数量
    /// </summary>
    /// <param name="nType"></param>
    /// <param name="nCount"></param>
    private void OnMaxMakeCount(uint nType, int nCount)
    {
    }

    /// <summary>
    /// 达到最大制造种类
    /// </summary>
    /// <param name="nType"></param>
    /// <param name="nCount"></param>
    private void OnMaxMakeTypes(uint nType, int nCount)
    {
    }

    /// <summary>
    /// 添加制造兵种的回调
    /// </summary>
    private void OnAddMake(uint nID)
    {
        // Every troop entry refreshes after an add. The confirm button appears when the first
        // queued type exists, and later adds leave it as it is.
        foreach (GameObject uiObj in mTroopUIList)
        {
            TroopFactoryTroopListTemplete troop = uiObj.GetComponent<TroopFactoryTroopListTemplete>();
            troop.Refresh();
        }
        if (mMakeUIList.Count == 1)
        {
            uibtEnsure.SetActive(true);
        }

        // 前面是空的，停->动
        if (mProduceList.Count <= 0)
        {
            MakeState(false);
        }
        else
        {
            MakeState(true);
            UpdateShowVolume();
            UpdateShowMakeTime();
        }
    }

    /// <summary>
    /// 取消制造兵种的回调
    /// </summary>
    private void OnCancelMake(uint nID)
    {
        // Ignored while loading. Otherwise it refreshes the troop entries and hides the confirm
        // button once no queued type remains.
        if (!mIsLoadFinish)
        {
            return;
        }

        foreach (GameObject uiObj in mTroopUIList)
        {
            TroopFactoryTroopListTemplete troop = uiObj.GetComponent<TroopFactoryTroopListTemplete>();
            troop.Refresh();
        }
        if (mMakeUIList.Count == 0)
        {
            uibtEnsure.SetActive(false);
        }
        UpdateShowVolume();
        UpdateShowMakeTime();
    }

    /// <summary>
    /// 根据兵种数量计算所需时间
    /// </summary>
    /// <param name="make"></param>
    /// <returns></returns>
    private uint CaclNeedTime(MakeProduce make)
    {
        // Time is the child row's per-unit make time multiplied by the count, for example 30 s × 4
        // = 120 s. The child row ID comes from TroopInterface.GetTabIDByTroopType.
        ChildShipField tChild = Table<ChildShipField>.GetField(
            TroopInterface.GetTabIDByTroopType(make.mType));
        uint nNeedSec = tChild.mMakeNeedTime;
        uint allSec = nNeedSec * make.mCount;

        return allSec;
    }

    /// <summary>
    /// 显示默认文字
    /// </summary>
    private void ShowDefault()
    {
        // Fills the currency, volume and time labels. The max hint replaces the normal hint when
        // the current troop volume already meets storage capacity, for example 100 of 100.
        SetMoenyShow();
        UpdateShowVolume();
        UpdateShowMakeTime();

        int curVolume = TroopInterface.GetAllTroopVolume();
        int maxVolume = ProduceInterface.GetStorageMaxCount();
        if (curVolume >= maxVolume)
        {
            uiMaxHingeInfo.SetActive(true);
            uiNormalHingeInfo.SetActive(false);
        }
        else
        {
            uiMaxHingeInfo.SetActive(false);
            uiNormalHingeInfo.SetActive(true);

        }
    }

    /// <summary>
    /// 资源量显示
    /// </summary>
    private void SetMoenyShow()
    {
        // Each label shows the raw amount, turned into text by concatenation with string.Empty.
        uiCurrencyToken.text = string.Empty + PlayerBaseInfoInterface.GetCurrency(CurrencyType.TOKEN);

        // 资源
        uiCurrencyMoney.text = string.Empty + PlayerBaseInfoInterface.GetCurrency(CurrencyType.MONEY);
        uiCurrencyOre.text = string.Empty + PlayerBaseInfoInterface.GetCurrency(CurrencyType.ORE);
        uiCurrencySeniorore.text = string.Empty + PlayerBaseInfoInterface.GetCurrency(CurrencyType.SENIORORE);
    }

    /// <summary>
    /// 更新箭头显示
    /// </summary>
    private void UpdateArrowUI()
    {
        // With four or fewer troop entries both arrows hide. Otherwise the scroll value decides:
        // below 0.01 only the right arrow shows, above 0.99 only the left, and in between both.
        bool bShowLeft = false;
        bool bShowRight = false;

        if (mTroopUIList.Count <= 4)
        {
            bShowLeft = false;
            bShowRight = false;
        }
        else if (uiTroopListScrollBar.scrollValue < 0.01f)
        {
            bShowRight = true;
            bShowLeft = false;
        }
        else if (uiTroopListScrollBar.scrollValue > 0.99f)
        {
            bShowRight = false;
            bShowLeft = true;
        }
        else
        {
            bShowRight = true;
            bShowLeft = true;
        }
        uiRight.SetActive(bShowRight);
        uiLeft.SetActive(bShowLeft);
    }

    /// <summary>
    /// 确定建造发送信息
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    private bool Produce(GUID guid, List<MakeProduce> produceList)
    {
        // An empty list or a missing building archive returns false before any command is built.
        if(produceList.Count <= 0)
        {
            return false;
        }

        BuildingArchive build = BuildInterface.GetBuildArchive(guid);
        if(null == build)
        {
            return false;
        }

        TroopMakeCurrencyCmd cmd = new TroopMakeCurrencyCmd();
        cmd.mMakeList = produceList;
        cmd.mGUID = guid;
        // Costs are summed per currency over all entries, so a 50-money row for 4 units adds 200
        // money. Entries without a child table row and non-positive cost rows are skipped.
        foreach (MakeProduce make in produceList)
        {
            // 获取子舰船
            uint nChildTabID = TroopInterface.GetTabIDByTroopType(make.mType);
            ChildShipField tChild = Table<ChildShipField>.GetField(nChildTabID);
            if (null == tChild)
            {
                continue;
            }
            foreach (OperNeedRes need in tChild.mMakeNeedMoney)
            {
                if (need.mCount <= 0)
                {
                    continue;
                }
                uint cost = need.mCount * make.mCount;
                cmd.AddCost((CurrencyType)need.mType, (uint)cost);
            }
        }
        // After the command is handed to CurrencyExProxy, the tech new-markers are cleared and
        // BuildStateChange is fired; true is returned once these calls are made.
        CurrencyExProxy.UseCurrency(cmd);

        CloseNewTag();

        EventMgr.FireEvent(EventEnum.BuildStateChange);

        return true;
    }

    /// <summary>
    /// 显示心智容量
    /// </summary>
    private void UpdateShowVolume()
    {
        // The label shows existing troop volume plus the volume planned in mProduceList, over
        // storage capacity: 80 existing and 6 planned with capacity 100 reads 86/100.
        int curTroop = TroopInterface.GetAllTroopVolume();

        // 规划中
        int willTroop = TroopFactoryOperator.GetMakeVolume(mProduceList);
        int allVoulume = willTroop + curTroop;
        int maxVolume = ProduceInterface.GetStorageMaxCount();

        uiHertVloume.text = string.Empty + allVoulume + @"/" + maxVolume;
    }

    /// <summary>
    /// 预计建造时间
    /// </summary>
    private void UpdateShowMakeTime()
    {
        // Total time comes from TroopFactoryOperator for this building and the planned list, and
        // is formatted by GameTool.
        uint nSecond = TroopFactoryOperator.GetMakeTime(mFacBuildGUID, mProduceList);

        uiAllMakeTime.text = string.Empty
            + GameTool.GetStrTimeBySecond((int)nSecond);
    }

    /// <summary>
    /// Resolves the factory from the building archive: its build type is the table ID, and the
    /// BulidField row's type is stored as mFactoryType. Must run before CheckShowNewTag and
    /// ShowMake, which read its results.
    /// </summary>
    private void MakeGlobal()
    {
        // 记录工厂formID
        BuildingArchive build = BuildInterface.GetBuildArchive(mFacBuildGUID);
        mFactoryTabID = build.m_uBuildType;
        // 获取详细数据
        BulidField tBuild = Table<BulidField>.GetField(mFactoryTabID);
        mFactoryType = (uint)tBuild.mType;

        // 获取制造类型
        GetCanMakeList(mCanMakeNormalTypeList, mCanMakeFragTypeList);
    }

    private void CheckShowNewTag()
    {
        // Each new tech ID maps to a troop ID through TechTroopsMapField. A match in the Normal or
        // Frag can-make list increments that tab's badge count and records the ID. A badge whose
        // count stays 0 remains hidden, as ClearUI left it.
        List<int> techIds = GetNewTecID();
        if (techIds.Count <= 0)
        {
            return;
        }
        uint nNormalCount = 0;
        uint nFragCount = 0;
        foreach (int id in techIds)
        {
            TechTroopsMapField tMap = Table<TechTroopsMapField>.GetField(id);
            int nType = (int)tMap.TroopsID;
            foreach (uint uType in mCanMakeNormalTypeList)
            {
                if (nType == uType)
                {
                    nNormalCount++;
                    mNewMake.Add(nType);
                }
            }
            foreach (uint uType in mCanMakeFragTypeList)
            {
                if (nType == uType)
                {
                    nFragCount++;
                    mNewMake.Add(nType);
                }
            }
        }
        if (nNormalCount > 0)
        {
            uiNormalMakeObj.SetActive(true);
            uiNormalMakeCount.text = string.Empty + nNormalCount;
        }
        if (nFragCount > 0)
        {
            uiFragMakeObj.SetActive(true);
            uiFragMakeCount.text = string.Empty + nFragCount;
        }
    }

    private List<int> GetNewTecID()
    {
        List<int> lIDS = new List<int>();
        // One marker slot is chosen by the factory's BuildType, plus the shared NORELAY slot. A
        // value of 0 means no marker, so the list holds zero to two tech IDs.
        BuildType type = (BuildType)mFactoryType;
        int nMakeTec = 0;
        switch (type)
        {
            case BuildType.TroopFactory:
                nMakeTec = PlayerBase.GetPlayerMD(GameMD.MD_TROOP_TEC_LEVELUP_0);
                break;
            case BuildType.TroopFactory1:
                nMakeTec = PlayerBase.GetPlayerMD(GameMD.MD_TROOP_TEC_LEVELUP_1);
                break;
            case BuildType.TroopFactory2:
                nMakeTec = PlayerBase.GetPlayerMD(GameMD.MD_TROOP_TEC_LEVELUP_2);
                break;
            case BuildType.TroopFactory3:
                nMakeTec = PlayerBase.GetPlayerMD(GameMD.MD_TROOP_TEC_LEVELUP_3);
                break;
        }
        if (nMakeTec > 0)
        {
            lIDS.Add(nMakeTec);
        }
        nMakeTec = PlayerBase.GetPlayerMD(GameMD.MD_TROOP_TEC_LEVELUP_NORELAY);
        if (nMakeTec > 0)
        {
            lIDS.Add(nMakeTec);
        }
        return lIDS;
    }

    private void CloseNewTag()
    {
        // Resets the same slots that GetNewTecID reads, so the next CheckShowNewTag finds no ID in
        // them.
        switch ((BuildType)(int)mFactoryType)
        {
            case BuildType.TroopFactory:
                PlayerBase.SetPlayerMD(GameMD.MD_TROOP_TEC_LEVELUP_0, 0);
                break;
            case BuildType.TroopFactory1:
                PlayerBase.SetPlayerMD(GameMD.MD_TROOP_TEC_LEVELUP_1, 0);
                break;
            case BuildType.TroopFactory2:
                PlayerBase.SetPlayerMD(GameMD.MD_TROOP_TEC_LEVELUP_2, 0);
                break;
            case BuildType.TroopFactory3:
                PlayerBase.SetPlayerMD(GameMD.MD_TROOP_TEC_LEVELUP_3, 0);
                break;
        }
        PlayerBase.SetPlayerMD(GameMD.MD_TROOP_TEC_LEVELUP_NORELAY, 0);
    }


    /// <summary>
    /// 获取该工厂可以制造的种类
    /// </summary>
    /// <returns></returns>    
    private void GetCanMakeList(List<uint> lCanMakeNormalList, List<uint> lCanMakeFragList)
    {
        // Both lists are cleared first, so repeated calls replace their contents instead of
        // appending.
        lCanMakeNormalList.Clear();
        lCanMakeFragList.Clear();

        // 根据当前科技等级获取列表
        WarShipFactoryField tFactory = Table<WarShipFactoryField>.GetField(mFactoryTabID);

        int nBuildLv = BuildInterface.GetBuildLv(mFacBuildGUID);

        foreach (WarShipMakeInfo info in tFactory.mMakeTypes)
        {
            if (info.mWarShipID < 0)
            {
                continue;
            }
            int nTabID = info.mWarShipID;

            // 战机-科技-建造等级条件
            TroopsTechMapField tTecMap = Table<TroopsTechMapField>.GetField(nTabID);
            int nTecID = tTecMap.mTecID;
            TechOpenUpField tTecOpen = Table<TechOpenUpField>.GetField(nTecID);
            // 科技archive
            TechnologyArchive tTecArv = TecInterface.GetTechnologyArchive(nTecID, false);
            if (null == tTecArv)
            {
                continue;
            }

            // 制造-建造等级
            if (nBuildLv < tTecOpen.BuildLvEx)
            {
                continue;
            }


            // 战机
            int nChildTabID = (int)(nTabID * 100 + tTecArv.muTechnologyLevel);
            ChildShipField tShip = Table<ChildShipField>.GetField(nChildTabID);

            if (tShip.mMakeType == TroopMakeType.Normal)
            {
                lCanMakeNormalList.Add((uint)nTabID);
            }
            else if (tShip.mMakeType == TroopMakeType.Frag)
            {
                lCanMakeFragList.Add((uint)nTabID);
            }
        }
    }

    /// <summary>
    /// 改变兵种制造状态
    /// </summary>
    /// <param name="bMake"></param>
    private void MakeState(bool bMake)
    {
    }


    /// <summary>
    /// 获取最大可制造数量
    /// </summary>
    /// <returns></returns>
    public int GetMaxCanMakeCount(uint nTabID)
    {
        // 最大数量判断
        int nFactoryMax = GetFactoryMaxMakeCount(nTabID);

        // nTabID is a child row ID; the factory cap and queued count are looked up by its type,
        // nTabID / 100. The result is the smaller of the remaining factory cap and the units the
        // free volume allows, floored at 0. Example: cap 10 with 3 queued leaves 7; capacity 100
        // with 80 used leaves 20, which at 3 per unit gives 6; the result is 6.
        int nPlayerMax = int.MaxValue;

        // 已有兵种数量
        int curVolume = GetCurHeartCount();
        int maxVolume = ProduceInterface.GetStorageMaxCount();
        // 最大数量判断
        int nHeartMax = maxVolume - curVolume;
        ChildShipField tChild = Table<ChildShipField>.GetField(nTabID);
        int costHeartCount = tChild.mStarHingCoint;
        nHeartMax = nHeartMax / costHeartCount;

        // 已有数量
        int nHasCount = GetMakeListCount(nTabID / 100);
        // 可用数量
        nFactoryMax -= nHasCount;

        /// <summary>
        /// 可建造数量取小
        /// </summary>
        if (nPlayerMax > nHeartMax)
        {
            nPlayerMax = nHeartMax;
        }
        if (nPlayerMax > nFactoryMax)
        {
            nPlayerMax = nFactoryMax;
        }
        if (nPlayerMax <= 0)
        {
            return 0;
        }
        if (nPlayerMax < 0)
        {
            nPlayerMax = 0;
        }

        return nPlayerMax;
    }
    /// <summary>
    /// 获取建造列表该类型数量
    /// </summary>
    /// <param name="nOrgType"></param>
    /// <returns></returns>
    public int GetMakeListCount(uint nOrgType)
    {
        // Returns the count of the first make entry with this type, or 0 if none is queued.
        int nNum = 0;
        foreach (GameObject uiObj in mMakeUIList)
        {
            TroopFactoryMakeListTemplete temp = uiObj.GetComponent<TroopFactoryMakeListTemplete>();
            if (null == temp)
            {
                continue;
            }
            if (temp.GetMakeType() == nOrgType)
            {
                nNum = (int)temp.GetCount();
                break;
            }
        }
        return nNum;
    }
    /// <summary>
    /// 获取当前心智最大数
    /// </summary>
    /// <returns></returns>
    public int GetCurHeartCount()
    {
        // Sums four volumes: existing troops, those planned in mProduceList, those in production,
        // and those being collected.
        int curTroop = TroopInterface.GetAllTroopVolume();
        // 规划中
        int willTroop = TroopFactoryOperator.GetMakeVolume(mProduceList);
        // 生产中
        int produceTroop = TroopInterface.GetProduceVolume();
        int allVoulume = willTroop + curTroop;

        // 领取中
        int gainTroop = TroopInterface.GetGainTroopVolume();

        return allVoulume + produceTroop + gainTroop;

    }
    /// <summary>
    /// 获取工厂最大制造类型数
    /// </summary>
    /// <returns></returns>
    private int GetFactoryMaxMakeCount(uint nTabID)
    {
        // Converts a child row ID to a type by dropping the last two digits, so 1203 becomes 12.
        // Returns 0 when the factory table has no row for that type.
        uint nOrgType = nTabID / 100;
        WarShipFactoryField tField = Table<WarShipFactoryField>.GetField(mFactoryTabID);
        int nFactoryMax = 0;
        foreach (WarShipMakeInfo info in tField.mMakeTypes)
        {
            if (nOrgType == info.mWarShipID)
            {
                nFactoryMax = info.mCount;
                break;
            }
        }
        return nFactoryMax;
    }
    /// <summary>
    /// 获取心智最大制造类型数
    /// </summary>
    /// <returns></returns>
    private int GetHeartMaxMakeCount(uint nTabID)
    {
        // 最大数量判断
        int maxVolume = ProduceInterface.GetStorageMaxCount();
        // 已有兵种数量
        int curTroop = TroopInterface.GetAllTroopVolume();
        // 规划中容量
        int nMakeTroop = TroopFactoryOperator.GetMakeVolume(mProduceList);

        // Unlike GetCurHeartCount, only existing and planned volume are subtracted, and a negative
        // remainder is clamped to 0. Example: 100 - 80 - 6 = 14, which at 4 per unit gives 3.
        int nHemilExisit = maxVolume - curTroop - nMakeTroop;

        /// <summary>
        /// 兜底
        /// </summary>
        if (nHemilExisit < 0)
        {
            nHemilExisit = 0;
        }

        // 需要心智
        ChildShipField tChild = Table<ChildShipField>.GetField(nTabID);
        int nCostHemil = tChild.mStarHingCoint;
        // 心智充足的情况下最大数
        int nMaxHemilArmy = nHemilExisit / nCostHemil;

        return nMaxHemilArmy;
    }





    /// <summary>
    /// Attaches a PanelLoader only when none is present, clearing mIsLoadFinish until its callback
    /// fires; when one is already attached, the flag is left as it is.
    /// </summary>
    private void LoadRes()
    {
        //摄像机和输入屏蔽
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
            mIsLoadFinish = false;
            gameObject.GetComponent<PanelLoader>().onCallback = OnResLoad;
        }
    }

    /// <summary>
    /// 加载完成
    /// </summary>
    private void OnResLoad()
    {
        // Reopens the gates in ClearUI, ShowMake, ClearTroopList, CancelMake and OnCancelMake.
        mIsLoadFinish = true;
    }

    #endregion
}

#endregion
