/*
 * Shows the rewards of opening one or more chests or chest keys as a timed reveal. Awake builds a
 * pool of slot objects. Start reads the item, its use config and a count from the UI manager's
 * arguments and passes them to StartuseItem. StartuseItem sends the use request, resolves the
 * openings locally into mAwardList and starts a repeating invoke. Each tick of ProcShowItemList
 * moves one award group into the pooled slots through Flush, until ChestsOver stops the invoke,
 * enables the OK button and reports the last result code.
 */
using UnityEngine;
using System.Collections.Generic;
public class GainItemMainUI : MonoBehaviour
{
    public GameObject Item;
    public GameObject Root;
    public UILabel CountText;
    public int    DragMaxCount = 2;                   //最大可拖动数
    public int    ObjMaxCount = 80;                   //对象数量
    public UIScrollBar scrollbar;
    public GameObject OkBtn;
    public UISprite   OkBtnSpt;
    public UITable  Uitab;
    public UIDraggablePanel DragPenel;

    private List<GameObject> mObjList = new List<GameObject>();
    private List<AddAwardResultList> mAwardList = new List<AddAwardResultList>(); //奖励组的集合

    ItemField mItemFile = null;
    UseItemField mUseItemFile = null;

    ushort mMaxUseCount = 0;                 //最大使用数量
    ushort mCurUseCount = 0;                  //当前使用数量
    int    mObjIndex = 0;                      //对象索引
    ChestUseRet mUseRet = ChestUseRet.ChestUseSucc;            //使用道具返回值

    /// <summary>
    /// Static, so other code can read it without a reference. It is set by StartuseItem and cleared
    /// only in OkBtnOnClick.
    /// </summary>
    public static bool IsUseing = false;

    void Awake()
    {
        InitObj();
    }

	void Start () 
    {
        UIEventListener.Get(OkBtn).onClick = OkBtnOnClick;
        // UI arguments are read by position: 0 is the item row, 1 its use config, and 2 the number
        // of uses as a ushort.
        mItemFile = UIMgr.GetInstence().GetUIArg<ItemField>(PathConfig.GainItemUIPath, 0);
        mUseItemFile = UIMgr.GetInstence().GetUIArg<UseItemField>(PathConfig.GainItemUIPath, 1);
        mMaxUseCount = UIMgr.GetInstence().GetUIArg<ushort>(PathConfig.GainItemUIPath, 2);
        StartuseItem(mItemFile, mUseItemFile, mMaxUseCount);
    }
    
    public void StartuseItem(ItemField pItem, UseItemField pUseFile, ushort uUseCount)
    {
        IsUseing = true;
        // Clear runs before the new run so that mObjIndex restarts at 0 and slots from an earlier
        // run are hidden.
        Clear();
        mItemFile = pItem;
        mUseItemFile = pUseFile;
        mMaxUseCount = uUseCount;
        mCurUseCount = 0;
        string str = StrDicField.GetStr(STRDIC_TYPE.ChestsTip);
        // Shows group number 1 before anything is revealed. ProcShowItemList later prints the
        // incremented count, so the label reads 1, 2, 3 as groups appear.
        CountText.text = string.Format(str, (mCurUseCount + 1));
        // The OK button stays grey and unclickable until ChestsOver enables it again.
        GameTool.SetImgGray(OkBtnSpt, true);
        OkBtn.GetComponent<BoxCollider>().enabled = false;

        //先发送协议
        Player.SendMessage(new CSReqUseItem()
        {
            ItemID = (uint)(mItemFile.mItemID),
            CurTime = Player.GetCurServerTime(),
            Count = mMaxUseCount,
        });
        // Each UseItem call opens one unit and appends its result. The loop stops at the first
        // non-success: with a count of 5 and a failure on the third, mAwardList holds at most
        // three groups, and mUseRet keeps the failure code for ChestsOver.
        mAwardList.Clear();
        for (int i = 0; i < mMaxUseCount; i++)
        {
            if (!UseItem())
            {
                break;  
            }
        }

        //显示物品列表
        InvokeRepeating("ProcShowItemList", 0.5f, 1f);
    }

    void ProcShowItemList()
    {
        Uitab.repositionNow = true;							//真有意思，只能这样做，才能排列
        // Stops at whichever is smaller, the requested count or the number of groups actually
        // produced. With 5 requested and 3 produced, the fourth tick calls ChestsOver.
        if (mCurUseCount < mMaxUseCount && mCurUseCount < mAwardList.Count)
        {
            if (!gameObject.activeSelf)       //停在这个界面，容易崩
            {
                gameObject.SetActive(true);
            }
            Flush(mAwardList[mCurUseCount]);
            mCurUseCount++;
            string str = StrDicField.GetStr(STRDIC_TYPE.ChestsTip);
            CountText.text = string.Format(str, (mCurUseCount));
        }
        else
        {
            ChestsOver();
        }
        // Once more than DragMaxCount groups are shown (3 with the default of 2), the scrollbar is
        // pinned to the end so the newest group stays visible.
        if (mCurUseCount > DragMaxCount)
        { 
             scrollbar.scrollValue = 1f;
        }
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();                                //这个控件不能少,瞬间刷新
        }
    }

    /// <summary>
    /// Returns false only when the box or key operation reports a code other than success. Item
    /// types that are neither boxes nor keys add nothing and return true, so the loop in
    /// StartuseItem runs its full count without producing groups.
    /// </summary>
    bool UseItem()
    {
        AddAwardResultList pList = new AddAwardResultList();
        if (mItemFile.LogicType == ItemLogicType.eBox1 ||
            mItemFile.LogicType == ItemLogicType.eBox2)
        {
            pList.Clear();
            mUseRet = UseItemOpearte.UseItemChests(mItemFile, mUseItemFile, 1, out pList);
            // A result list is kept even when the operation failed, so the rewards of a failed
            // opening are still shown.
            if (pList != null)
            {
                mAwardList.Add(pList);
            }
            if (mUseRet != ChestUseRet.ChestUseSucc)
            {
                return false;
            }
        }
        else if (mItemFile.LogicType == ItemLogicType.eKey1 ||
            mItemFile.LogicType == ItemLogicType.eKey2)
        {
            pList.Clear();
            mUseRet = UseItemOpearte.UseChestsKey(mItemFile, mUseItemFile, 1, out pList);
            if (pList != null)
            {
                mAwardList.Add(pList);
            }
            if (mUseRet != ChestUseRet.ChestUseSucc)
            {
                return false;
            }
        }
        return true;
    }

    void OkBtnOnClick(GameObject go)
    {
        CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.PvpDefendAwardGetOk));
        this.gameObject.SetActive(false);
        IsUseing = false;
        if (AchievementMgr.IsNewAchievement)
        {
            AchievementMgr.ShowAchievementTip();
        }
    }

    /// <summary>
    /// Walks the pooled slots with mObjIndex, which is not reset between groups, so each group is
    /// laid out after the earlier ones. When the pool runs out, a new slot is created under Root
    /// and added to mObjList. Award type 0 shows as currency, 2 as an item with its count and 1 as
    /// equipment; other types leave the slot active with no Show call.
    /// </summary>
    void Flush(AddAwardResultList AwardItemList)
    {
        if (AwardItemList == null) return;
        int Num = mObjList.Count;
        foreach (AddAwardResult result in AwardItemList)
        {
            GameObject Parent = null;
            if (mObjIndex >= Num)
            {
                Parent = NGUITools.AddChild(Root, Item);
                mObjList.Add(Parent);
                mObjIndex++;
            }
            else
            {
                Parent = mObjList[mObjIndex++];
            }
            Parent.SetActive(true);
            ItemSlot slot = Parent.GetComponent<ItemSlot>();
            if (result.mAwdField.miAwardType == 0)
            {
                slot.ShowMoney((CurrencyType)result.mAwdField.miType, (uint)result.mAwdField.miNum, ItemSlot.ItemShowType.Type_Currency);
            }
            else if (result.mAwdField.miAwardType == 2)    //粉碎道具
            {
                slot.ShowItem(result.mAwdField.miType, result.mAwdField.miNum, ItemSlot.ItemShowType.Type_Item);
            }
            else if (result.mAwdField.miAwardType == 1)    //指挥官装备
            {
                slot.ShowEquip(result.mAwdField.miType, ItemSlot.ItemShowType.Type_Equip);
            }
        }
    }

    void ChestsOver()
    {
        // If nothing was revealed the screen closes at once, and the repeating invoke is also
        // cancelled on this path.
        if (mCurUseCount <= 0)
        {
            CancelInvoke("ProcShowItemList");
            UIMgr.GetInstence().HideUI(PathConfig.GainItemUIPath);
        }
        else
        {
            // Vertical drag scale is 1 only when more groups than DragMaxCount were shown; a scale
            // of 0 keeps a short list from being dragged vertically.
            if (mCurUseCount > DragMaxCount)
            {
                DragPenel.scale.y = 1f;
            }
            else
            {
                DragPenel.scale.y = 0f;
            }
            CountText.text = StrDicField.GetStr(STRDIC_TYPE.ChestsOver);
            CancelInvoke("ProcShowItemList");
            // The package view refresh and the LOGIC_USEITEM message happen only when at least one
            // group was revealed.
            PackageMainUI.FlushItem();
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_USEITEM);
            GameTool.SetImgGray(OkBtnSpt, false);
            OkBtn.GetComponent<BoxCollider>().enabled = true;
        }
        // The tip depends only on mUseRet, the code from the last UseItem call, and is pushed
        // after either branch above.
        if (mUseRet == ChestUseRet.ChestUseBagSpaceLess)
        {
            CommonTip.PushMsg(STRDIC_TYPE.BagSpaceLess);
        }
        else if (mUseRet == ChestUseRet.OpenChestsItemError)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.OpenChestsItemError));
        }
        else if (mUseRet == ChestUseRet.OpenChestsVipLvError)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.OpenChestsVipLvError));
        }
        else if (mUseRet == ChestUseRet.OpenChestVipAndItemErr)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.OpenChestVipAndItemErr));
        }
        else if (mUseRet == ChestUseRet.UseKeyNorFinChests)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.UseKeyNorFinChests));
        }
    }

    /// <summary>
    /// Creates ObjMaxCount copies of Item under Root once, in Awake. Flush reuses them and grows
    /// the list past this size when needed.
    /// </summary>
    void InitObj()           //初始化对象
    {
        for (int i = 0; i < ObjMaxCount; i++)
        {
            GameObject Parent = NGUITools.AddChild(Root, Item);
            mObjList.Add(Parent);
        }
    }

    void Clear()             //清理对象
    {
        mObjIndex = 0;
        // Restores the vertical drag and scroll position that ChestsOver and ProcShowItemList may
        // have changed during an earlier run.
        DragPenel.scale.y = 1f;
        scrollbar.scrollValue = 0f;
        DragPenel.ResetPosition();
        int Count = mObjList.Count;
        for (int i = 0; i < Count; i++)
        {
            mObjList[i].GetComponent<ItemSlot>().Clear();
            mObjList[i].SetActive(false);
        }
    }
}
