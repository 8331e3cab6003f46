/*
 * Drives a gem replace panel: the player moves gems from a bag list into the NeedGemSlot slots,
 * pays a currency cost and receives a new gem. The bag list is drawn into a pool of GemBagSlot
 * objects. It is filtered either to all eligible gems or to one level picked with the level
 * buttons. mShowBagType and mCurLevel keep that choice so the same view is rebuilt after a
 * replace. The Replace button checks the slots and bag space and asks CurrencyExProxy to take the
 * cost; OnGemReplaceOk then applies the result, messages the server and refreshes the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GemRandomComp : MonoBehaviour
{
    public GameObject[] GemLevelBtn;
    public GameObject AllGemBtn;

    public GemRandNeedSlot[] NeedGemSlot;
    public GemRandSlot NewGemSlot;

    public UILabel CostCurrency;
    public GameObject ReplaceBtn;

    public GemBagSlot SlotTemplate;
    public GameObject ParentObj;

    public GameObject Effect;

    private List<GemBagSlot> mGemObjList = new List<GemBagSlot>();
    private List<ItemArchive> mItemList = new List<ItemArchive>();
    /// <summary>
    /// One-based level of the level view: the first level button gives 1, and the all-gems view
    /// sets it back to 0.
    /// </summary>
    private int mCurLevel = 0;
    /// <summary>
    /// 0 selects the all-gems view and 1 the single-level view. OnGemReplaceOk reads it to rebuild
    /// the same view.
    /// </summary>
    private int mShowBagType = 0;

    void Awake()
    {
        // Pool of 48 bag slots made once; FlushItemList indexes it by list position and adds
        // slots when more gems are listed.
        for (int i = 0; i < 48; ++i)
        {
            GameObject SlotObj = NGUITools.AddChild(ParentObj, SlotTemplate.gameObject);
            SlotObj.SetActive(true);
            GemBagSlot GemSlot = SlotObj.GetComponent<GemBagSlot>();
            mGemObjList.Add(GemSlot);
        }
    }
    
    void Start()
    {
        UIEventListener.Get(AllGemBtn).onClick = OnAllGemBtnClick;
        UIEventListener.Get(ReplaceBtn).onClick = OnReplaceBtnClick;

        foreach (GameObject obj in GemLevelBtn)
        {
            UIEventListener.Get(obj).onClick = OnLvBtnClick;
        }
    }

    public void Show()
    {
        foreach (GemRandNeedSlot slot in NeedGemSlot)
        {
            slot.Clear();
        }

        NewGemSlot.Clear();

        // With no gem placed there is no cost, so the label starts as a green "0".
        CostCurrency.color = GameTool.StringToColor("00FF00");
        CostCurrency.text = "0";

        if (Effect.activeSelf)
        {
            Effect.SetActive(false);
        }

        // Passing null is fine because OnAllGemBtnClick ignores its argument. Show always ends in
        // the all-gems view.
        OnAllGemBtnClick(null);
    }

    void OnAllGemBtnClick(GameObject go)
    {
        mShowBagType = 0;
        mCurLevel = 0;

        foreach (GameObject obj in GemLevelBtn)
        {
            obj.GetComponent<UIImageButton>().Enable(true);
        }

        // The button for the current view is disabled and all others enabled, so the disabled one
        // marks the active filter.
        AllGemBtn.GetComponent<UIImageButton>().Enable(false);

        FlushAllGem();

        AddPanelLoader();
    }

    void OnLvBtnClick(GameObject go)
    {
        mShowBagType = 1;

        AllGemBtn.GetComponent<UIImageButton>().Enable(true);

        foreach (GameObject obj in GemLevelBtn)
        {
            if (go == obj)
            {
                obj.GetComponent<UIImageButton>().Enable(false);
            }
            else
            {
                obj.GetComponent<UIImageButton>().Enable(true);
            }
        }

        // The level is the button's array position plus one: clicking GemLevelBtn[2] filters to
        // level 3.
        for (int i = 0; i < GemLevelBtn.Length; ++i)
        {
            if (go == GemLevelBtn[i])
            {
                mCurLevel = i + 1;
                FlushGemBagByLv(i + 1);
            }
        }

        AddPanelLoader();
    }

    public void FlushGemBagByLv(int nLv)
    {
        mItemList.Clear();

        foreach (ItemArchive item in ItemOperate.GemItems.Values)
        {
            // Gems with no GemInfoField row, level 10 or above, or gem type 10 are never listed.
            // FlushAllGem applies the same three filters.
            if (!Table<GemInfoField>.IsHaveField((int)item.mItemId))
            {
                continue;
            }

            GemInfoField pInfo = Table<GemInfoField>.GetField(item.mItemId);

            if (pInfo.mLevel >= 10)
            {
                continue;
            }

            if (pInfo.mGemType == 10)
            {
                continue;
            }

            if (pInfo.mLevel == nLv)
            {
                mItemList.Add(item);
            }
        }

        // Sorts by descending item id, so ids 30, 12 and 25 are shown as 30, 25, 12.
        mItemList.Sort(delegate(ItemArchive a, ItemArchive b)
        {
            return b.mItemId.CompareTo(a.mItemId);
        });

        FlushItemList();
    }

    void FlushItemList()
    {
        // Every pooled slot is cleared first, so slots past the end of the new list show nothing.
        foreach (GemBagSlot slot in mGemObjList)
        {
            slot.Clear();
        }

        int index = 0;

        UITable uiTable = ParentObj.GetComponent<UITable>();

        foreach (ItemArchive item in mItemList)
        {
            // The pool grows by one slot whenever the list is longer than it. The new slot is
            // switched on by the SetActive call just below.
            if (index >= mGemObjList.Count)
            {
                mGemObjList.Add(NGUITools.AddChild(ParentObj, SlotTemplate.gameObject).GetComponent<GemBagSlot>());
            }

            mGemObjList[index].gameObject.SetActive(true);

            // The shown count leaves out copies already placed in need slots. With 5 owned and two
            // need slots holding the same id, 3 is shown.
            int iNum = (int)item.mItemNum;

            foreach (GemRandNeedSlot Otherslot in NeedGemSlot)
            {
                if (Otherslot.GemTabID <= 0)
                {
                    continue;
                }

                if (Otherslot.GemTabID == item.mItemId)
                {
                    --iNum;
                }
            }

            mGemObjList[index].GetComponent<GemBagSlot>().ShowItem(item.mItemId, iNum);

            index += 1;
        }

        // After the content changes, the table is laid out again and the drag panel is reset to
        // its start.
        uiTable.repositionNow = true;
        ParentObj.GetComponent<UIDraggablePanel>().ResetPosition();
    }

    public void FlushAllGem()
    {
        mItemList.Clear();

        foreach (ItemArchive item in ItemOperate.GemItems.Values)
        {
            if (!Table<GemInfoField>.IsHaveField((int)item.mItemId))
            {
                continue;
            }

            GemInfoField pInfo = Table<GemInfoField>.GetField(item.mItemId);

            if (pInfo.mLevel >= 10)
            {
                continue;
            }

            if (pInfo.mGemType == 10)
            {
                continue;
            }

            mItemList.Add(item);
        }

        mItemList.Sort(delegate(ItemArchive a, ItemArchive b)
        {
            return b.mItemId.CompareTo(a.mItemId);
        });

        FlushItemList();
    }

    /// <summary>
    /// Places the gem in the first empty need slot and clears the result slot. When every slot is
    /// filled, it shows a full tip and returns false, so the caller can tell whether the gem was
    /// taken.
    /// </summary>
    public bool FlushNeedGem(uint uTabID)
    {
        NewGemSlot.Clear();

        GemRandNeedSlot targetSlot = null;

        for (int i = 0; i < NeedGemSlot.Length; ++i)
        {
            if (NeedGemSlot[i].GemTabID <= 0)
            {
                targetSlot = NeedGemSlot[i];
                break;
            }
        }

        if (null == targetSlot)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.GemReplaceGemPushFull));
            return false;
        }

        targetSlot.Show(uTabID);

        // Only the first slot's gem sets the cost. The label turns red when the player holds less
        // of mCurrencyID1 than mCurrencyNum1, and green otherwise.
        if (targetSlot == NeedGemSlot[0])
        {
            GemInfoField pInfo = Table<GemInfoField>.GetField(uTabID);
            uint nCurrency = Player.PlayerBase.GetCurrencyCount((CurrencyType)pInfo.mCurrencyID1);

            if (pInfo.mCurrencyNum1 > nCurrency)
            {
                CostCurrency.color = GameTool.StringToColor("FF4C4C");
            }
            else
            {
                CostCurrency.color = GameTool.StringToColor("00FF00");
            }

            CostCurrency.text = string.Empty + pInfo.mCurrencyNum1;
        }

        if (Effect.activeSelf)
        {
            Effect.SetActive(false);
        }

        AddPanelLoader();

        return true;
    }

    /// <summary>
    /// An id of 0 is ignored. Otherwise, only the first bag slot showing this gem id is refreshed.
    /// </summary>
    public void FlushBag(uint nGemTabID)
    {
        if (nGemTabID <= 0)
        {
            return;
        }

        foreach (GemBagSlot slot in mGemObjList)
        {
            if (slot.GemTabID == nGemTabID)
            {
                slot.Flush();
                break;
            }
        }

        int iNum = 0;
        foreach (GemRandNeedSlot slot in NeedGemSlot)
        {
            if (slot.GemTabID <= 0)
            {
                iNum++;
            }
        }
           
        // Once at least three need slots are empty, the cost label goes back to a green "0".
        if (iNum >= 3)
        {
            CostCurrency.color = GameTool.StringToColor("00FF00");
            CostCurrency.text = "0";
        }
    }

    /// <summary>
    /// Adds a PanelLoader only when the object has none, so repeated refreshes leave at most one on
    /// it.
    /// </summary>
    public void AddPanelLoader()
    {
        if (null != gameObject.GetComponent<PanelLoader>())
        {
            return;
        }

        gameObject.AddComponent<PanelLoader>();
    }

    void OnReplaceBtnClick(GameObject go)
    {
        // Every need slot must hold a gem; one empty slot stops the replace with a not-enough tip.
        foreach (GemRandNeedSlot slot in NeedGemSlot)
        {
            if (slot.GemTabID <= 0)
            {
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.GemReplaceGemNotEnough));
                return;
            }
        }

        // Every gem must match the first slot's level. The cost also comes from the first slot's
        // row, matching what FlushNeedGem displayed.
        GemInfoField FirstInfo = Table<GemInfoField>.GetField(NeedGemSlot[0].GemTabID);

        foreach (GemRandNeedSlot slot in NeedGemSlot)
        {
            GemInfoField tempInfo = Table<GemInfoField>.GetField(slot.GemTabID);
            if (FirstInfo.mLevel != tempInfo.mLevel)
            {
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.GemRepalceGemLevelError));
                return;
            }
        }

        // The new gem needs one free gem bag space.
        if (ItemOperate.GetPackageSpace((int)UISlotPanel.BagType.Bag_GemItem) < 1)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.BagFull));
            return;
        }

        CommonCurrencyCmd cmd = new CommonCurrencyCmd();

        cmd.SetType(CurrencyLogicType.CULOGIC_GEM_REPLACE);

        // OnGemReplaceOk is the callback for the currency request; the gem replace itself is only
        // applied there.
        cmd.SetArgs(OnGemReplaceOk, null);

        cmd.AddCost((CurrencyType)FirstInfo.mCurrencyID1, (uint)FirstInfo.mCurrencyNum1);

        CurrencyExProxy.UseCurrency(cmd);

        return;
    }

    /// <summary>
    /// Builds the gem id list in slot order. Only if ItemOperate.GemReplace succeeds does it send
    /// CGGemReplace with those ids and the logic message. It then clears the slots, shows the new
    /// gem and the effect, and rebuilds the bag in the recorded view.
    /// </summary>
    void OnGemReplaceOk(CommonCurrencyCmd cmd)
    {
        List<uint> NeedTabID = new List<uint>();

        foreach (GemRandNeedSlot slot in NeedGemSlot)
        {
            NeedTabID.Add(slot.GemTabID);
        }

        uint iNewGemTabID = 0;
        if (ItemOperate.GemReplace(NeedTabID, out iNewGemTabID))
        {
            Player.SendMessage(
                        new CGGemReplace()
                        {
                            GemID = NeedTabID
                        });

            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_GEM_REPLACE);

            foreach (GemRandNeedSlot slot in NeedGemSlot)
            {
                slot.Clear();
            }

            NewGemSlot.Fush(iNewGemTabID);
            CostCurrency.color = GameTool.StringToColor("00FF00");
            CostCurrency.text = "0";

            Effect.SetActive(true);

            if (0 == mShowBagType)
            {
                FlushAllGem();
            }
            else
            {
                FlushGemBagByLv(mCurLevel);
            }

            AddPanelLoader();

            string strGemReplaceSucc = StrDicField.GetStr(STRDIC_TYPE.GemRepalceSucc);
            // The localized success text gets the new gem's item name put into its format
            // placeholder.
            string strGemName = Table<ItemField>.GetField(iNewGemTabID).mItemName;

            strGemReplaceSucc = string.Format(strGemReplaceSucc, strGemName);

            CommonTip.PushMsg(strGemReplaceSucc);
        }
    }
}
