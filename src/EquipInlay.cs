/*
 * Drives the gem inlay and removal panel. It lists equipment from either the bag or the main ship,
 * and lists bag gems either unfiltered or filtered by the chosen equipment's type, then shows that
 * equipment's holes in InlayGemList. Show sets the mode and the first lists. Row clicks from
 * GemEquipSlot and GemBagSlot call back into FlushInlayEquip, FlushInlayGem and RemoveGemFlush to
 * fill the holes and the cost. The inlay and remove buttons apply the change through ItemOperate,
 * send a CGEquipInlay message and rebuild the lists, using pooled rows that are cleared and
 * refilled rather than destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipInlay : MonoBehaviour
{
    public GameObject EquipTemplate;
    public GameObject EquipListRoot;
    public GameObject GemTemplate;
    public GameObject GemListRoot;
    public GameObject AllGemBtn;
    public GameObject FitGemBtn;
    public GameObject PackageEquipBtn;
    public GameObject ShipEquipBtn;
    /// <summary>
    /// Index i of this array is hole i of the shown equipment; the five-entry gems arrays built by
    /// the inlay and remove handlers use the same index, so entry i carries slot i's gem table id
    /// and unused holes stay 0.
    /// </summary>
    public GemInlaySlot[] InlayGemList;
    public InlaySlot InlayEquip;
    public GameObject InlayBtn;
    public GameObject GemRemoveBtn;
    public RewardCurrency CostCurrency;
    public GameObject GemRemoveObj;
    public UILabel Explaintext;
    public GameObject EquipDetailBtn;

    /// <summary>
    /// Pooled equipment rows under EquipListRoot; refresh methods fill them from index 0 upward and
    /// ClearEquip empties every row, so rows past the current count stay cleared rather than
    /// removed.
    /// </summary>
    private List<GameObject> mEquipObjList = new List<GameObject>();
    /// <summary>
    /// Pooled gem rows under GemListRoot; unlike the equipment pool this one grows on demand when a
    /// gem list is longer than the pool.
    /// </summary>
    private List<GameObject> mGemObjList = new List<GameObject>();
    /// <summary>
    /// Scratch list reused by FlushAllGem and FlushFitGem to filter and sort bag gems before they
    /// are copied into rows.
    /// </summary>
    private List<ItemArchive> mItemList = new List<ItemArchive>();
    private int mPlayType = 0;                      // 1:镶嵌          2:拆除
    /// <summary>
    /// Read by GemBagSlot.OnClick, which refuses bag clicks when this is 2; Show treats any value
    /// other than 1 as removal mode.
    /// </summary>
    public int CurPlayType
    {
        get 
        { 
            return mPlayType; 
        }
    }

    private int mGemBagShowType = 0;                // 0:可镶嵌所有宝石      1:当前容可镶嵌的宝石           
    /// <summary>
    /// Row matching the equipment shown in InlayEquip; FlushInlayEquip calls Flush on it before
    /// choosing a new row, and FlushEquipBag drops it.
    /// </summary>
    private GemEquipSlot mLastEquipObj;
    /// <summary>
    /// Set by InitInlayUI and consumed once by onPanelLoadDone, so the target equipment is
    /// auto-selected at most once per Show with a target.
    /// </summary>
    private bool mNeedDefaultSelect = false;

    // Use this for initialization
    void Awake()
    {
        // 48 equipment rows and 48 gem rows are built once; gem rows are added when more gems are
        // listed, but more than 48 equipment entries would throw.
        for (int i = 0; i < 48; ++i)
        {
            GameObject obj = NGUITools.AddChild(EquipListRoot, EquipTemplate);
            obj.SetActive(true);
            mEquipObjList.Add(obj);

            GameObject gem = NGUITools.AddChild(GemListRoot, GemTemplate);
            gem.SetActive(true);
            mGemObjList.Add(gem);
        }
    }

    void Start()
    {
        UIEventListener.Get(AllGemBtn).onClick = OnAllGemBtnClick;
        UIEventListener.Get(FitGemBtn).onClick = OnFitGemBtnClick;
        UIEventListener.Get(PackageEquipBtn).onClick = OnPackageEquipBtnClick;
        UIEventListener.Get(ShipEquipBtn).onClick = OnShipEquipBtnClick;
        UIEventListener.Get(InlayBtn).onClick = OnInlayBtnClick;
        UIEventListener.Get(GemRemoveBtn).onClick = OnGemRemoveBtnClick;
        UIEventListener.Get(EquipDetailBtn).onClick = OnDetailBtnCilck;
    }

    /// <summary>
    /// nType 1 selects inlay mode; any other value gives removal mode with the cost display reset.
    /// Every hole and the inlay equipment are cleared first, then either the target from GemMainUI
    /// is located and its list opened, or the default view is built.
    /// </summary>
    public void Show(int nType)
    {
        mPlayType = nType;
        if(mPlayType == 1)
        {
            GemRemoveObj.SetActive(false);
            InlayBtn.SetActive(true);
            Explaintext.text = StrDicField.GetStr(STRDIC_TYPE.GemInlayExplain);
        }
        else
        {
            GemRemoveObj.SetActive(true);
            InlayBtn.SetActive(false);
            Explaintext.text = StrDicField.GetStr(STRDIC_TYPE.GemRemoveExplain);
            CostCurrency.Init(0, 3);
        }
        
        foreach(var info in InlayGemList)
        {
            info.Clear();
            info.gameObject.SetActive(false);
        }
        InlayEquip.Clear();

        if (GemMainUI.TargetEquipGUID > 0)
        {
            InitInlayUI(GemMainUI.TargetEquipGUID);
        }
        else
        {
            // With no target, the default view is the ship's equipment with the fitting-gem
            // filter; FlushFitGem lists nothing while InlayEquip has no equipment table id.
            OnShipEquipBtnClick(ShipEquipBtn);
            OnFitGemBtnClick(FitGemBtn);
        }      
    }

    /// <summary>
    /// Only decides which equipment list to open: it scans the main ship's slots, skipping empty
    /// GUIDs and ones ItemOperate cannot resolve, and opens the ship list on a match or the bag
    /// list otherwise. The row itself is clicked later by DoDefaultSelect.
    /// </summary>
    void InitInlayUI(long targetEquipGUID)
    {
        if (targetEquipGUID <= 0)
        {
            return;
        }

        bool foundInShip = false;
        ShipArchive mainShip = Player.GetMainShip(Player.MainShipGuid);
        foreach (GUID shipEquipGuid in mainShip.mEquipGUID)
        {
            if (shipEquipGuid.Value <= 0)
            {
                continue;
            }

            EquipArchive equip = ItemOperate.GetShipEquipArchiveByGUID(shipEquipGuid.Value);
            if (equip == null)
            {
                continue;
            }

            if (equip.mEquipGUID.Value == targetEquipGUID)
            {
                //showShip
                foundInShip = true;
                break;
            }
        }

        // The gem filter is switched before the equipment list, and mNeedDefaultSelect is set
        // last; onPanelLoadDone reads it when the loader's callback runs.
        OnFitGemBtnClick(FitGemBtn);
        if (foundInShip)
        {
            OnShipEquipBtnClick(ShipEquipBtn);
        }
        else
        {
            OnPackageEquipBtnClick(PackageEquipBtn);
        }

        mNeedDefaultSelect = true;
    }

    /// <summary>
    /// Fills rows in the order ItemOperate.Equips enumerates bag equipment, passing true as
    /// ShowEquip's third argument where FlushShipEquip passes false. The row matching the equipment
    /// already in InlayEquip gets UpdateState. repositionNow is set before filling and Reposition
    /// is called after, so the UITable lays out the new rows.
    /// </summary>
    public void FlushAllEquip()
    {
        int nIncr = 0;
        UITable ListTable = EquipListRoot.GetComponent<UITable>();
        ListTable.repositionNow = true;
        foreach (var equip in ItemOperate.Equips)
        {
            mEquipObjList[nIncr].SetActive(true);
            mEquipObjList[nIncr].GetComponent<GemEquipSlot>().ShowEquip(equip.Value.mEquipGUID.Value, equip.Value.mEquipTabID, true);
            if (equip.Value.mEquipGUID.Value == InlayEquip.EquipGUID)
            {
                mEquipObjList[nIncr].GetComponent<GemEquipSlot>().UpdateState();
            }
            ++nIncr;
        }
        ListTable.Reposition();
    }

    /// <summary>
    /// Same as FlushAllEquip but over the main ship's slots; empty GUIDs and unresolved archives
    /// are skipped without using a row, so rows stay packed from index 0. It does not call
    /// Reposition on the table.
    /// </summary>
    public void FlushShipEquip()
    {
        ShipArchive mainShip = Player.GetMainShip(Player.MainShipGuid);
        int nIncr = 0;
        foreach (var equipGUID in mainShip.mEquipGUID)
        {
            if (equipGUID.Value <= 0)
            {
                continue;
            }

            EquipArchive equip = ItemOperate.GetShipEquipArchiveByGUID(equipGUID.Value);
            if (null == equip)
            {
                continue;
            }

            mEquipObjList[nIncr].SetActive(true);
            mEquipObjList[nIncr].GetComponent<GemEquipSlot>().ShowEquip(equip.mEquipGUID.Value, equip.mEquipTabID, false);
            if (equip.mEquipGUID.Value == InlayEquip.EquipGUID)
            {
                mEquipObjList[nIncr].GetComponent<GemEquipSlot>().UpdateState();
            }
            ++nIncr;
        }
    }

    /// <summary>
    /// Lists every bag gem that has a GemInfoField entry, sorted by item id from high to low: ids
    /// 2003, 2001, 2002 come out as 2003, 2002, 2001.
    /// </summary>
    public void FlushAllGem()
    {
        mGemBagShowType = 0;
        int nIncr = 0;
        UITable ListTable = EquipListRoot.GetComponent<UITable>();
        mItemList.Clear();
        ListTable.repositionNow = true;

        foreach(var item in ItemOperate.GemItems)
        {
            if (!Table<GemInfoField>.IsHaveField((int)item.Value.mItemId))
            {
                continue;
            }
            mItemList.Add(item.Value);
        }
        mItemList.Sort((ItemArchive a, ItemArchive b) =>
        {
            return b.mItemId.CompareTo(a.mItemId);
        }
        );

        foreach (var item in mItemList)
        {
            if (nIncr >= mGemObjList.Count)
            {
                // Rows added here are filled by ShowItem below like pooled ones.
                mGemObjList.Add(NGUITools.AddChild(GemListRoot, GemTemplate));
            }
            mGemObjList[nIncr].SetActive(true);
            // The shown count subtracts one for each hole holding this gem that is not IsEquipGem,
            // the holes OnInlayBtnClick would inlay: 3 owned with two such holes shows 1, and a
            // result of 0 or less leaves the row grayed and unclickable in GemBagSlot.ShowItem.
            int itemNum = (int)item.mItemNum;
            foreach(var inlay in InlayGemList)
            {
                if(inlay.GemTabID <=0 )
                {
                    continue;
                }

                if(inlay.GemTabID == item.mItemId && !inlay.IsEquipGem)
                {
                    itemNum--;
                }
            }
            mGemObjList[nIncr].GetComponent<GemBagSlot>().ShowItem(item.mItemId, itemNum);
            ++nIncr;
        }

        GemListRoot.GetComponent<UIDraggablePanel>().ResetPosition();
    }

    /// <summary>
    /// Like FlushAllGem but keeps only gems whose IsHavePos accepts the equipment type of
    /// InlayEquip. mGemBagShowType is set to 1 before the early return, so later refreshes still
    /// treat the view as filtered even when nothing is listed.
    /// </summary>
    public void FlushFitGem()
    {
        mGemBagShowType = 1;
        int nIncr = 0;
        UITable ListTable = EquipListRoot.GetComponent<UITable>();
        ListTable.repositionNow = true;

        uint EquipTabID = InlayEquip.EquipTabID;
        if(EquipTabID <= 0)
        {
            return ;
        }
        mItemList.Clear();
        EquipField EquipInfo = Table<EquipField>.GetField(EquipTabID);
        foreach (var item in ItemOperate.GemItems)
        {
            if (!Table<GemInfoField>.IsHaveField((int)item.Value.mItemId))
            {
                continue;
            }
            GemInfoField pGemInfo = Table<GemInfoField>.GetField(item.Value.mItemId);
            if(!pGemInfo.IsHavePos(EquipInfo.mEquipType))
            {
                continue;
            }
            mItemList.Add(item.Value);
        }
        mItemList.Sort((ItemArchive a, ItemArchive b) =>
        {
            return b.mItemId.CompareTo(a.mItemId);
        }
        );

        foreach (var item in mItemList)
        {
            if (nIncr >= mGemObjList.Count)
            {
                mGemObjList.Add(NGUITools.AddChild(GemListRoot, GemTemplate));
            }
            mGemObjList[nIncr].SetActive(true);
            int itemNum = (int)item.mItemNum;
            foreach (var inlay in InlayGemList)
            {
                if (inlay.GemTabID <= 0)
                {
                    continue;
                }

                if (inlay.GemTabID == item.mItemId && !inlay.IsEquipGem)
                {
                    itemNum--;
                }
            }
            mGemObjList[nIncr].GetComponent<GemBagSlot>().ShowItem(item.mItemId, itemNum);
            ++nIncr;

        }

        GemListRoot.GetComponent<UIDraggablePanel>().ResetPosition();
    }

    /// <summary>
    /// The two gem filter buttons act as a toggle: the pressed one is disabled and the other
    /// enabled, and rows are cleared before refilling because the fill methods only overwrite the
    /// rows they use.
    /// </summary>
    void OnAllGemBtnClick(GameObject go)
    {
        go.GetComponent<UIImageButton>().Enable(false);
        FitGemBtn.GetComponent<UIImageButton>().Enable(true);
        GemListRoot.GetComponent<UIDraggablePanel>().ResetPosition();
        ClearGem();
        FlushAllGem();
        AddPanelLoader();
    }
    void OnFitGemBtnClick(GameObject go)
    {
        go.GetComponent<UIImageButton>().Enable(false);
        AllGemBtn.GetComponent<UIImageButton>().Enable(true);
        GemListRoot.GetComponent<UIDraggablePanel>().ResetPosition();
        ClearGem();
        FlushFitGem();
        AddPanelLoader();
    }

    /// <summary>
    /// Same toggle pattern for the bag and ship equipment lists.
    /// </summary>
    void OnPackageEquipBtnClick(GameObject go)
    {
        go.GetComponent<UIImageButton>().Enable(false);
        ShipEquipBtn.GetComponent<UIImageButton>().Enable(true);
        EquipListRoot.GetComponent<UIDraggablePanel>().ResetPosition();
        ClearEquip();
        FlushAllEquip();
        AddPanelLoader();
    }

    void OnShipEquipBtnClick(GameObject go)
    {
        go.GetComponent<UIImageButton>().Enable(false);
        PackageEquipBtn.GetComponent<UIImageButton>().Enable(true);
        EquipListRoot.GetComponent<UIDraggablePanel>().ResetPosition();
        ClearEquip();
        FlushShipEquip();
        AddPanelLoader();
    }

    /// <summary>
    /// Inlays every hole holding a gem not marked IsEquipGem. Refuses with a tip when no equipment
    /// is shown or no such hole exists; ItemOperate.EquipInlay must return true before the
    /// CGEquipInlay message is sent and the views are rebuilt.
    /// </summary>
    void OnInlayBtnClick(GameObject go)
    {
        if(InlayEquip.EquipGUID <=0)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.GemInlayNotEquip));
            return;
        }

        bool isOutInlay = true;
        for(int i = 0; i < InlayGemList.Length; ++i)
        {
            if (InlayGemList[i].GemTabID > 0 && !InlayGemList[i].IsEquipGem)
            {
                isOutInlay = false;
            }
        }
        if(isOutInlay)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.GemInlayFull));
            return;
        }

        // Five entries indexed by hole; holes with already-inlaid gems or no gem stay 0 in the
        // sent list.
        uint[] gems = new uint[5];
        bool isHaveGem = false;
        for(int i = 0; i < InlayGemList.Length; ++i)
        {
            if (InlayGemList[i].GemTabID > 0 && !InlayGemList[i].IsEquipGem)
            {
                gems[i] = InlayGemList[i].GemTabID;
                isHaveGem = true;
            }
        }

        if(!isHaveGem)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.GemInlayNotGem));
            return;
        }

        if (ItemOperate.EquipInlay(InlayEquip.EquipGUID, InlayEquip.IsPackage, gems))
        {
            //构造消息包体 发送消息
            CGEquipInlay pMessage = new CGEquipInlay();
            // OpearteType 0 marks inlay; OnGemRemoveOk sends 1 for removal.
            pMessage.OpearteType = 0;
            pMessage.EquipGUID = InlayEquip.EquipGUID;
            pMessage.Inlaylist = gems;
            Player.SendMessage(pMessage);

            GameObject PackageUI = UIMgr.GetInstence().GetUIObject(PathConfig.PackageUIDir);
            if(null != PackageUI)
            {
                PackageUI.GetComponent<PackageMainUI>().FlushEquipInfo(InlayEquip.EquipGUID);
            }

            // Holes are cleared and hidden before InlayEquip.OnClick, and the gem list is refilled
            // only in all-gems mode; in fit mode it is left cleared here.
            foreach(var info in InlayGemList)
            {
                info.Clear();
                info.gameObject.SetActive(false);
            }
            InlayEquip.OnClick();

            ClearGem();
            if(mGemBagShowType == 0)
            {
                FlushAllGem();
            }

            AddPanelLoader();
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EquipInlaySucc));
        }
    }

    /// <summary>
    /// Removal runs in two steps: this handler validates the selected holes, checks that
    /// GetPackageSpace(3) has room for one item per selected gem, and asks CurrencyExProxy to
    /// charge the summed removal cost, registering OnGemRemoveOk as the callback that performs the
    /// removal.
    /// </summary>
    void OnGemRemoveBtnClick(GameObject go)
    {
        if (InlayEquip.EquipGUID <= 0)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.GemInlayNotEquip));
            return;
        }

        uint[] gems = new uint[5];
        bool isHaveGem = false;
        int nHaveGemCount = 0;
        for (int i = 0; i < InlayGemList.Length; ++i)
        {
            if (InlayGemList[i].GemTabID > 0 && InlayGemList[i].IsSelect())
            {
                gems[i] = InlayGemList[i].GemTabID;
                nHaveGemCount++;
                isHaveGem = true;
            }
        }

        if (!isHaveGem)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.GemRemoveNotGem));
            return;
        }
        if (ItemOperate.GetPackageSpace(3) < nHaveGemCount)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.BagFull));
            return;
        }

        CommonCurrencyCmd cmd = new CommonCurrencyCmd();
        cmd.SetType(CurrencyLogicType.CULOGIC_GEM_REMOVE);
        cmd.SetArgs(OnGemRemoveOk, null);
        // Loops over all five entries of gems, skipping zeros; each selected gem adds its own
        // currency id and amount to the command.
        for (int i = 0; i < 5; i++)
        {
            if (gems[i] <= 0)
            {
                continue;
            }
            GemInfoField pGemInfo = Table<GemInfoField>.GetField(gems[i]);
            cmd.AddCost((CurrencyType)pGemInfo.mCurrencyID, (uint)pGemInfo.mCurrencyNum);
        }
        CurrencyExProxy.UseCurrency(cmd);
    }

    /// <summary>
    /// The gems array is rebuilt from the holes selected when this callback runs; cmd itself is not
    /// read.
    /// </summary>
    void OnGemRemoveOk(CommonCurrencyCmd cmd)
    {
        uint[] gems = new uint[5];
        for (int i = 0; i < InlayGemList.Length; ++i)
        {
            if (InlayGemList[i].GemTabID > 0 && InlayGemList[i].IsSelect())
            {
                gems[i] = InlayGemList[i].GemTabID;
            }
        }

        if (ItemOperate.EquipGemRemove(InlayEquip.EquipGUID, InlayEquip.IsPackage, gems))
        {
            //构造消息包体 发送消息
            CGEquipInlay pMessage = new CGEquipInlay();
            pMessage.OpearteType = 1;
            pMessage.EquipGUID = InlayEquip.EquipGUID;
            pMessage.Inlaylist = gems;
            Player.SendMessage(pMessage);

            GameObject PackageUI = UIMgr.GetInstence().GetUIObject(PathConfig.PackageUIDir);
            if (null != PackageUI)
            {
                PackageUI.GetComponent<PackageMainUI>().FlushEquipInfo(InlayEquip.EquipGUID);
            }

            foreach (var info in InlayGemList)
            {
                info.Clear();
                info.gameObject.SetActive(false);
            }
            InlayEquip.OnClick();

            ClearGem();
            if (mGemBagShowType == 0)
            {
                FlushAllGem();
            }
            // Cost display goes back to zero after removal, as Show sets it for removal mode.
            CostCurrency.Init(0, 3);

            AddPanelLoader();
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_GEM_REMOVE);
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.GemRemoveSucc));
        }
    }

    void ClearEquip()
    {
        foreach (var go in mEquipObjList)
        {
            go.GetComponent<GemEquipSlot>().Clear();
        }
    }

    void ClearGem()
    {
        foreach(var go in mGemObjList)
        {
            go.GetComponent<GemBagSlot>().Clear();
        }
    }

    /// <summary>
    /// Unlike the clearing loops in Show and the button handlers, this also calls RemoveGem on each
    /// hole before Clear.
    /// </summary>
    void ClearInlayGem()
    {
        foreach(var info in InlayGemList)
        {
            info.RemoveGem();
            info.Clear();
            info.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called when equipment is chosen: it resets the holes, shows the equipment in InlayEquip,
    /// moves mLastEquipObj to the matching row, then shows one hole per mHoleNum from the equipment
    /// table and fills them with gems the archive already carries.
    /// </summary>
    public void FlushInlayEquip(long lEquipGUID, uint uTabID, bool IsPackage)
    {
        ClearInlayGem();

        //镶嵌位置界面刷新
        InlayEquip.ShowEquip(lEquipGUID, uTabID, IsPackage);

        // The previous row is flushed before the reference moves; if no pooled row matches the new
        // GUID, mLastEquipObj keeps the old row.
        if (null != mLastEquipObj )
        {
            mLastEquipObj.Flush();
        }

        foreach (var go in mEquipObjList)
        {
            GemEquipSlot info = go.GetComponent<GemEquipSlot>();
            if (info.EquipGUID == lEquipGUID)
            {
                mLastEquipObj = info;
            }
        }

        //镶嵌装备已有宝石信息显示
        EquipArchive equipAch = null;
        // IsPackage picks the bag archive or the ship archive lookup.
        if (IsPackage)
        {
            equipAch = ItemOperate.GetEquipArchiveByGUID(lEquipGUID);
        }
        else
        {
            equipAch = ItemOperate.GetShipEquipArchiveByGUID(lEquipGUID);
        }

        EquipField pEquipInfo = Table<EquipField>.GetField(equipAch.mEquipTabID);

        for (int i = 0 ; i < InlayGemList.Length ; i++)
        {
            if(i < pEquipInfo.mHoleNum)
            {
                InlayGemList[i].gameObject.SetActive(true);
            }
            else
            {
                InlayGemList[i].gameObject.SetActive(false);
            }
        }

        // mGemID entries of 0 or uint.MaxValue count as empty holes; others are shown with true,
        // while FlushInlayGem shows bag picks with false.
        for(int i = 0; i < equipAch.mGemID.Length; i++)
        {
            if(equipAch.mGemID[i] > 0 && equipAch.mGemID[i] != uint.MaxValue)
            {
                InlayGemList[i].ShowGem(equipAch.mGemID[i], true);
            }
        }

        //宝石背包界面刷新
        if (mGemBagShowType == 1)
        {
            // Only fit mode is refilled, because its filter depends on the newly chosen equipment
            // type.
            ClearGem();
            FlushFitGem();
        }

        // Cost text starts at 0 for the new equipment; RemoveGemFlush sets it from the selected
        // holes.
        CostCurrency.CurrencyText.text = "" + 0;
        
        //背包ScrollView补偿
        AddPanelLoader();
    }
    
    /// <summary>
    /// Refreshes the row for lEquipGUID, forgets mLastEquipObj, empties the holes and zeroes the
    /// cost; in fit mode the gem rows are cleared and not refilled.
    /// </summary>
    public void FlushEquipBag(long lEquipGUID)
    {
        foreach (var go in mEquipObjList)
        {
            GemEquipSlot info = go.GetComponent<GemEquipSlot>();
            if (info.EquipGUID == lEquipGUID)
            {
                info.Flush();
            }
        }
        mLastEquipObj = null;
        //宝石背包刷新
        ClearInlayGem();
        CostCurrency.CurrencyText.text = "" + 0;
        if (mGemBagShowType == 1)
        {
            ClearGem();
        }
    }

    /// <summary>
    /// Called from GemBagSlot.OnClick; the returned bool decides whether that row decrements its
    /// count. It rejects when no equipment is shown, a table row is missing, or IsHavePos refuses
    /// the type, then puts the gem in the first empty hole below mHoleNum. With mHoleNum 3 and
    /// holes 0 and 1 filled, the gem goes into hole 2; with all three filled it shows the full tip
    /// and returns false.
    /// </summary>
    public bool FlushInlayGem(uint uTabID)
    {
        uint equipID = InlayEquip.EquipTabID;
        if (equipID <= 0)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.GemInlayNotEquip));
            return false;
        }

        EquipField pEquipInfo = Table<EquipField>.GetField(equipID);
        if(null == pEquipInfo)
        {
            return false;
        }

        GemInfoField pGemInfo = Table<GemInfoField>.GetField(uTabID);
        if(null == pGemInfo)
        {
            return false;
        }

        if (!pGemInfo.IsHavePos(pEquipInfo.mEquipType))
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.GemInlayTypeError));
            return false;
        }

        bool isOutInlay = true;
        for (int i = 0 ; i < pEquipInfo.mHoleNum; ++i)
        {
            if (InlayGemList[i].GemTabID <= 0)
            {
                InlayGemList[i].ShowGem(uTabID, false);
                isOutInlay = false;
                break;
            }
        }

        if (isOutInlay)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.GemInlayFull));
            return false;
        }

        AddPanelLoader();
        return true;
    }

    /// <summary>
    /// Gives one gem back to the first row showing nGemTabID through GemBagSlot.Flush, which raises
    /// its count and re-enables it; an id of 0 is ignored.
    /// </summary>
    public void FlushGemBag(uint nGemTabID)
    {
        if(nGemTabID <= 0)
        {
            return ;
        }

        foreach(var go in mGemObjList)
        {
            GemBagSlot info = go.GetComponent<GemBagSlot>();
            if (info.GemTabID == nGemTabID)
            {
                info.Flush();
                break;
            }
        }
    }

    /// <summary>
    /// nCount holds the currency id of the first selected gem, not a count, and nCost sums every
    /// selected gem's amount under that one id. Selected gems costing 100 and 50 give nCost 150
    /// shown with the first gem's currency; with none selected the display resets.
    /// </summary>
    public void RemoveGemFlush()
    {
        int nCount = 0;
        int nCost = 0;
        for (int i = 0; i < InlayGemList.Length; ++i)
        {
            if (InlayGemList[i].GemTabID > 0 && InlayGemList[i].IsSelect())
            {
                GemInfoField pGemInfo = Table<GemInfoField>.GetField(InlayGemList[i].GemTabID);
                if (nCount <= 0)
                {
                    nCount = pGemInfo.mCurrencyID;
                }
                nCost += pGemInfo.mCurrencyNum;
            }
        }

        if (nCount <= 0)
        {
            CostCurrency.Init(0, 3);
        }
        else
        {
            CostCurrency.InitColor((uint)nCost, nCount);
        }
        AddPanelLoader();    
    }

    //添加panelLoader 让prefab创建的UIScrollView初始化
    public void AddPanelLoader()
    {
        // A loader is added only when none is attached, so repeated calls attach no second one;
        // its callback is onPanelLoadDone.
        PanelLoader loader = gameObject.GetComponent<PanelLoader>();
        if (null != loader)
        {
            return;
        }

        loader = gameObject.AddComponent<PanelLoader>();
        loader.onCallback = onPanelLoadDone;
    }

    /// <summary>
    /// Opens the tooltip only when equipment is shown, passing whether it came from the bag.
    /// </summary>
    void OnDetailBtnCilck(GameObject go)
    {
        long guid = InlayEquip.EquipGUID;
        if (guid <= 0)
        {
            return;
        }

        EquipToolTip.ShowToolTipEx(guid, InlayEquip.IsPackage);
    }

    void onPanelLoadDone()
    {
        if (mNeedDefaultSelect)
        {
            mNeedDefaultSelect = false;
            // Invoke finds the method by its name string, so renaming DoDefaultSelect leaves this
            // call with nothing to run; the 0.1 second delay runs it after this callback has
            // returned.
            Invoke("DoDefaultSelect", 0.1f);
        }
    }

    /// <summary>
    /// Clicks the first pooled equipment row whose GUID matches GemMainUI.TargetEquipGUID, as if
    /// the user had clicked it; null rows and rows without GemEquipSlot are skipped.
    /// </summary>
    void DoDefaultSelect()
    {
        if (GemMainUI.TargetEquipGUID <= 0)
        {
            return;
        }

        foreach (var go in mEquipObjList)
        {
            if (go == null)
            {
                continue;
            }
            GemEquipSlot info = go.GetComponent<GemEquipSlot>();
            if (null == info)
            {
                continue;
            }

            if (info.EquipGUID == GemMainUI.TargetEquipGUID)
            {
                info.OnClick();
                break;
            }			
        }
    }
}
