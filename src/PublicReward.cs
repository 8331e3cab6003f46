/*
 * Shows a reward popup listing items, currency and other awards. Callers fill the shared
 * PublicRewardDataBase through the static AddBegin, SetText and AddItem, then call Show to open
 * the UI through UIMgr. Start then builds one cloned slot per stored award under ListRoot. Fewer
 * than five awards are centred in one row by table padding, and five or more use the table's
 * normal layout. Up to five awards also pin the list to a single-row height.
 */
using UnityEngine;
using System.Collections.Generic;

public class PublicReward : MonoBehaviour
{
    public UILabel textArea;

    public GameObject itemModel;

    public GameObject ListRoot;

    public GameObject CloseBtn;
    
    public float OneLineY = 0;
    
    List<GameObject> mItemSlots = new List<GameObject>();

    public UITable LeftBtnTable
    {
        get
        {
            return this.ListRoot.GetComponent<UITable>();
        }
    }

    public UIDraggablePanel LeftBtnDraggablePanel
    {
        get
        {
            return this.ListRoot.GetComponent<UIDraggablePanel>();
        }
    }

    /// <summary>
    /// Clears the entries left from any earlier popup, so each reward batch must start with
    /// AddBegin.
    /// </summary>
    public static void AddBegin()
    {
        Singleton<PublicRewardDataBase>.Ins.Clear();
    }

    public static void SetText(string desc)
    {
        Singleton<PublicRewardDataBase>.Ins.SetText(desc);
    }

    public static void AddItem(TopUpAwardType itemType, int itemID, int itemNum)
    {
        Singleton<PublicRewardDataBase>.Ins.AddItem((int)itemType, itemID, itemNum);
    }

    public static void AddEnd()
    {

    }

    public static void Show()
    {
        UIMgr.GetInstence().ShowUI(PathConfig.PublicRewardUI);
    }

    public static void Close()
    {
        UIMgr.GetInstence().HideUI(PathConfig.PublicRewardUI);
    }
    
    void Start()
    {
        UIEventListener.Get(CloseBtn).onClick += OnCloseClick;
        // The two thresholds differ: exactly five awards use the full-list layout, yet still get
        // the one-row height.
        if(Singleton<PublicRewardDataBase>.Ins.ListCount < 5)
        {
            UpdateItemLess();
        }
        else
        {
            UpdateItemList();
        }
        if(Singleton<PublicRewardDataBase>.Ins.ListCount <= 5)
        {
            SetListRootHeight(OneLineY);
        }
        UpdateLabels();
        
        if(this.GetComponent<PanelLoader>() == null)
        {
            this.gameObject.AddComponent<PanelLoader>().onCallback =  PanelLoadDone;    
        }
    }

    void UpdateLabels()
    {
        textArea.text = Singleton<PublicRewardDataBase>.Ins.AwardText;
    }

    void UpdateItemLess()
    {
        ClearItemList();
        for (int i = 0; i < Singleton<PublicRewardDataBase>.Ins.ListCount; i++)
        {
            PublicRewardDataBase.AwardData data = Singleton<PublicRewardDataBase>.Ins.GetAwardData(i);
            GameObject item = NGUITools.AddChild(ListRoot, itemModel);
            item.SetActive(true);
            if(item.GetComponent<UIPanel>() != null)
            {
                Destroy(item.GetComponent<UIPanel>());
            }
            ItemSlot slot = item.GetComponent<ItemSlot>();
            mItemSlots.Add(item);
            SetItemSlot(slot, data);
        }
        Vector2 padding = new Vector2();
        int cout = Singleton<PublicRewardDataBase>.Ins.ListCount;
        // With no awards there is no slot to measure, so the method returns before reading
        // mItemSlots[0] and the table keeps its old padding.
        if (cout == 0)
        {
            return;
        }
        int empty = LeftBtnTable.columns - cout;
        float width =  NGUIMath.CalculateRelativeWidgetBounds(mItemSlots[0].transform).size.x;
        // UITable puts padding.x on both sides of every cell, so the cout*2 gaps together fill the
        // width of the empty columns. With 5 columns, 3 awards and slots 80 wide, padding.x is
        // 2*80/6, about 26.7. The width is taken from the first slot, so all slots are assumed to
        // be equally wide.
        padding.x = empty * width / (cout * 2);
        LeftBtnTable.padding = padding;
        LeftBtnTable.Reposition();

    }

    void UpdateItemList()
    {
        ClearItemList();
        for(int i = 0; i < Singleton<PublicRewardDataBase>.Ins.ListCount; i++)
        {
            PublicRewardDataBase.AwardData data = Singleton<PublicRewardDataBase>.Ins.GetAwardData(i);
            GameObject item = NGUITools.AddChild(ListRoot, itemModel);
            item.SetActive(true);
            if (item.GetComponent<UIPanel>() != null)
            {
                Destroy(item.GetComponent<UIPanel>());
            }
            ItemSlot slot = item.GetComponent<ItemSlot>();
            mItemSlots.Add(item);
            SetItemSlot(slot, data);
        }
        // The table repositions itself on its next update instead of immediately, and any padding
        // set by the short layout is left unchanged.
        LeftBtnTable.repositionNow = true;
    }


    void SetItemSlot(ItemSlot slot , PublicRewardDataBase.AwardData awardData)
    {
        // Item and gem share ShowItem. Money casts the ID to CurrencyType and the count to uint.
        // Any other type leaves the slot as it was cloned.
        TopUpAwardType type = (TopUpAwardType)awardData.awardType;
        switch (type)
        {   
            case TopUpAwardType.eEquip:
                slot.ShowEquip(awardData.awardID, ItemSlot.ItemShowType.Type_Equip);
                break;
            case TopUpAwardType.eItem:
            case TopUpAwardType.eGem:
                slot.ShowItem(awardData.awardID, awardData.awardNum, ItemSlot.ItemShowType.Type_Item);
                break;
            case TopUpAwardType.eMoney:
                slot.ShowMoney((CurrencyType)awardData.awardID, (uint)awardData.awardNum, ItemSlot.ItemShowType.Type_Currency);
                break;
            case TopUpAwardType.eCommander:
                slot.ShowCommander(awardData.awardID, ItemSlot.ItemShowType.Type_Commander);
                break;

        }
    }

    void ClearItemList()
    {
        foreach (var item in mItemSlots)
        {
            // Destroy takes effect at the end of the frame, so detaching first keeps the old slots
            // out of the table when it repositions the new ones in the same frame.
            item.transform.parent = null;
            Destroy(item);
        }
        mItemSlots.Clear();
    }

    void OnCloseClick(GameObject go)
    {
        Close();
    }
    void PanelLoadDone()
   { 
   } 
    void OnClick()
    {
        Close();
    }
    
    void SetListRootHeight(float yValue)
    {
        Vector3 v = ListRoot.transform.localPosition;
        v.y = yValue;
        ListRoot.transform.localPosition = v;
    }
}
