/*
 * Lays out a scrolling bag grid of cells cloned from `template`. Cells move between a free list
 * and a data list. A cell in the data list is bound to an item table id or to an equip GUID.
 * `FlushBag` picks the equipment path or the item path from `UIType`. On each path, cells whose
 * item or equipment is gone are freed first. Then each held entry reuses its bound cell or takes
 * the first free one, and the cell is placed at the next grid index. Free cells are placed after
 * the data cells. In the equipment view, extra placeholder cells are created lazily and fill the
 * grid when it is filtered by type.
 */
using UnityEngine;
using System.Collections.Generic;
public class UISlotPanel : MonoBehaviour
{
    /// <summary>
    /// Upper bound on cells created by `InitBagGrid` and on placeholders shown by
    /// `FlushComplement`. With the defaults of 4 by 4 and 8, only 8 cells are made.
    /// </summary>
    public int maxItemCount = 8;
    public int maxRows = 4;
    public int maxColumns = 4;
    /// <summary>
    /// Cell pitch in local units. Cell index n sits at x = padding + (n % maxColumns + 0.5) *
    /// spacing and y = -padding - (n / maxColumns + 0.5) * spacing. For n = 5 with the defaults
    /// this gives (202, -202).
    /// </summary>
    public int spacing = 128;
    public int padding = 10;

    public enum BagType { Bag_Equip, Bag_CommonItem, Bag_MaterialItem, Bag_GemItem}
    //背包类型，可以是装备，公共物品栏，材料物品栏
    public BagType UIType;
    public GameObject template;

    private int mCount = 0;
    /// <summary>
    /// Cells bound to an item or an equip piece. The lookups search it in order and return the
    /// first match.
    /// </summary>
    private List<GameObject> mDataList = new List<GameObject>();
    private List<GameObject> mFreeList = new List<GameObject>();
    /// <summary>
    /// Placeholder cells for the equipment view, created once when the list is first empty and
    /// never moved into the data or free lists.
    /// </summary>
    private List<GameObject> mComplementlist = new List<GameObject>();
    /// <summary>
    /// Equipment grouped by table equip type and sorted by use level, rebuilt on each equipment
    /// flush.
    /// </summary>
    private Dictionary<int, List<EquipArchive>> mEquipData = new Dictionary<int, List<EquipArchive>>();

    public int Count
    {
        get
        {
            return mCount;
        }
        set
        {
            mCount = value;
        }
    }

    void Awake()
    {
        InitBagGrid();
    }

    //初始化背包
    public void InitBagGrid()
    {
        if (template == null) 
            return;

        // `Count` ends up as the number of cells created, which is at most maxItemCount and at
        // most maxRows * maxColumns.
        Count = 0;

        for (int i = 0; i < maxRows; i++)
        {
            for (int j = 0; j < maxColumns; j++)
            {
                GameObject child = NGUITools.AddChild(gameObject, template);
                child.SetActive(true);
                mFreeList.Add(child);

                // Stops as soon as the count reaches maxItemCount, even in the middle of a row.
                if (++Count >= maxItemCount)
                    return;
            }
        }
    }

    public void FlushBag(int nType)
    {
        switch (UIType)
        {
            case BagType.Bag_Equip:
                FlushEquipPackage(nType);
                break;
            case BagType.Bag_CommonItem:
            case BagType.Bag_MaterialItem:
            case BagType.Bag_GemItem:
                {
                    // Common, material and gem bags map to item types. Only gems take the sorted
                    // path, and the other two keep the source dictionary's order.
                    ItemType type = ItemType.Item_Type_Common;
                    if (UIType == BagType.Bag_MaterialItem)
                    {
                        type = ItemType.Item_Type_Material;
                    }
                    else if (UIType == BagType.Bag_GemItem)
                    {
                        type = ItemType.Item_Type_Gem;
                    }

                    switch (type)
                    {
                        case ItemType.Item_Type_Gem:
                            FlushGemPackage(type);
                            break;
                        default:
                            FlushComPackage(type);
                            break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 刷新宝石
    /// </summary>
    private void FlushGemPackage(ItemType type)
    {
        if (type != ItemType.Item_Type_Gem)
            return;
        
        int count = 0;
        List<ItemArchive> items = new List<ItemArchive>();
        // Copies the gem values so they can be sorted without touching the source dictionary.
        foreach (var itemDic in ItemOperate.GemItems)
        {
            items.Add(itemDic.Value);
        }

        items.Sort(GemItemCompare);

        // Freeing stale cells first lets their cells be reused in the loop below.
        FreeStaleItemCells(type);

        foreach (var itemD in items)
        {
            GameObject obj = GetItemDataObj(itemD.mItemId);
            if (null == obj)
            {
                // When no free cell is left, the item is skipped.
                if (mFreeList.Count <= 0)
                    continue;
                obj = mFreeList[0];
                obj.GetComponent<UIBagSlot>().ItemTabID = itemD.mItemId;
                obj.GetComponent<UIBagSlot>().Flush(type);
                mDataList.Add(obj);
                mFreeList.Remove(obj);
            }
            else
            {
                // A cell already bound to this item only refreshes its count and keeps its image.
                obj.GetComponent<UIBagSlot>().FlushItemNum(type);
            }

            // Cells are placed by their rank in the sorted list, so a removed gem moves the later
            // ones one index back.
            obj.GetComponent<UIBagSlot>().CheckHide(itemD.mUseing);
            Transform t = obj.transform;
            t.localPosition = new Vector3(padding + ((count % maxColumns) + 0.5f) * spacing, -padding - ((count / maxColumns) + 0.5f) * spacing, 0);
            
            count++;
        }
        // Free cells go after the last placed item, so empty cells follow the items.
        ResetFreeObjPos(count);
    }

    /// <summary>
    /// Frees the cells whose item is no longer held, before the cells are handed out again.
    /// </summary>
    private void FreeStaleItemCells(ItemType type)
    {
        List<GameObject> delList = new List<GameObject>();
        for (int i = 0; i < mDataList.Count; i++)
        {
            uint itemTabId = mDataList[i].GetComponent<UIBagSlot>().ItemTabID;
            // A cell is stale when its table id no longer resolves in that item type's collection.
            if (null == ItemOperate.GetItemByTabID(type, itemTabId))
            {
                mFreeList.Add(mDataList[i]);
                delList.Add(mDataList[i]);
            }
        }

        foreach (var d in delList)
        {
            d.GetComponent<UIBagSlot>().Clear();
            mDataList.Remove(d);
        }
    }

    private int GemItemCompare(ItemArchive item_1, ItemArchive item_2)
    {
        // Null entries sort after every real one. Otherwise items are ordered by ascending item
        // id.
        if (item_1 == null)
            return 1;
        if (item_2 == null)
            return -1;

        if (item_1.mItemId < item_2.mItemId)
            return -1;
        else if (item_1.mItemId > item_2.mItemId)
            return 1;

        return 0;
    }

    //刷新装备栏位
    public void FlushEquipPackage(int nType)
    {
        // 初始化装备栏
        if (mComplementlist.Count == 0)
        {
            // Placeholders are built on the first equipment flush and are hidden or shown
            // afterwards.
            InitComplementObj();
        }

        List<GameObject> delList = new List<GameObject> ();
        foreach (GameObject go in mDataList)
        {
            long guid = go.GetComponent<UIEquipSlot>().EquipGUID;
            // An equip cell is freed when its GUID no longer resolves to an archive, and it is
            // cleared as it goes back to the free list.
            if (null == ItemOperate.GetEquipArchiveByGUID(guid))
            {
                mFreeList.Add(go);
                go.GetComponent<UIEquipSlot>().Clear();
                delList.Add(go);
            }
        }

        foreach (GameObject go in delList)
        {
            mDataList.Remove(go);
        }

        //先整理下数据
        InitEquipList();

        // Type 0 shows every group. Any other value n shows only equip type n - 1.
        if (nType == 0)
        {
            FlushAllEquip();
        }
        else
        {
            FlushEquipByType(nType);
        }
    }

    //刷新公共物品栏以及材料栏
    public void FlushComPackage(ItemType type)
    {
        int count = 0;
        Dictionary<uint, ItemArchive> itemList = null;
        if (type == ItemType.Item_Type_Common)
        {
             itemList = ItemOperate.ItemList;
        }
        else if (type == ItemType.Item_Type_Material)
        {
            itemList = ItemOperate.MaterialItems;
        }
        else if (type == ItemType.Item_Type_Gem)
        {
            itemList = ItemOperate.GemItems;
        }
        

        FreeStaleItemCells(type);

        // The cells follow the dictionary's enumeration order, not a sorted order.
        foreach (var itemD in itemList.Values)
        {
            GameObject obj = GetItemDataObj(itemD.mItemId);
            if (null == obj)
            {
                if (mFreeList.Count <= 0)
                    continue;
                obj = mFreeList[0];
                obj.GetComponent<UIBagSlot>().ItemTabID = itemD.mItemId;
                obj.GetComponent<UIBagSlot>().Flush(type);
                mDataList.Add(obj);
                mFreeList.Remove(obj);
            }
            else
            {
                obj.GetComponent<UIBagSlot>().FlushItemNum(type);
            }

            obj.GetComponent<UIBagSlot>().CheckHide(itemD.mUseing);
            Transform t = obj.transform;
            t.localPosition = new Vector3(padding + ((count % maxColumns) + 0.5f) * spacing, -padding - ((count / maxColumns) + 0.5f) * spacing, 0);
            count++;
        }

        ResetFreeObjPos(count);
    }

    //查找装备背包界面中是否存在装备，存在直接刷新
    public GameObject GetEquipDataObj(long EquipGUID)
    {
        foreach (var d in mDataList)
        {
            if (d.GetComponent<UIEquipSlot>().EquipGUID == EquipGUID)
                return d;
        }
        return null;
    }

    //查找背包界面中是否存在物品
    public GameObject GetItemDataObj(uint ItemID)
    {
        foreach (var d in mDataList)
        {
            if (d.GetComponent<UIBagSlot>().ItemTabID == ItemID)
                return d;
        }
        return null;
    }

    //重整空闲列表位置
    public void ResetFreeObjPos(int nCount)
    {
        int count = nCount;
        foreach (var d in mFreeList)
        {
            if (!d.activeSelf)
            {
                d.SetActive(true);
            }
            Transform t = d.transform;
            // Free cells are reactivated here, which undoes the hiding done by the filtered
            // equipment view.
            t.localPosition = new Vector3(padding + ((count % maxColumns) + 0.5f) * spacing, -padding - ((count / maxColumns) + 0.5f) * spacing, 0);
            count++;
        }
    }

    public void ClearDataList()
    {
        foreach(var d in mDataList)
        {
            // `UIType` decides which slot component clears each cell before it returns to the free
            // list.
            if(UIType == BagType.Bag_Equip) 
            {
                d.GetComponent<UIEquipSlot>().Clear();
            }
            else
            {
                d.GetComponent<UIBagSlot>().Clear();
            }
            mFreeList.Add(d);
        }
        mDataList.Clear();
    }

    /// <summary>
    /// 初始化装备列表
    /// </summary>
    public void InitEquipList()
    {
        mEquipData.Clear();

        foreach (EquipArchive archive in ItemOperate.Equips.Values)
        {
            //获取装备信息
            EquipField field = Table<EquipField>.GetField(archive.mEquipTabID);
            // `GetField` is called without a null check, so every archive needs a table row here.
            if (mEquipData.ContainsKey(field.mEquipType))
            {
                mEquipData[field.mEquipType].Add(archive);
            }
            else
            {
                var list = new List<EquipArchive>();
                list.Add(archive);
                mEquipData.Add(field.mEquipType, list);
            }
        }

        foreach (var value in mEquipData.Values)
        {
            // Each group is sorted ascending by the table use level, with a table lookup on every
            // comparison.
            value.Sort((EquipArchive a, EquipArchive b) =>
            {
                EquipField Af = Table<EquipField>.GetField(a.mEquipTabID);
                EquipField Bf = Table<EquipField>.GetField(b.mEquipTabID);
                return Af.mUseLevel.CompareTo(Bf.mUseLevel);
            });
        }
    }

    /// <summary>
    /// 装备空位
    /// </summary>
    private void InitComplementObj()
    {
        for (int i = 0; i < maxItemCount; i++)
        {
            // Placeholders are children of this panel, like the bag cells, but they are not
            // activated here.
            GameObject child = NGUITools.AddChild(gameObject, template);
            mComplementlist.Add(child);
        }
    }

    /// <summary>
    /// 刷新类型为全部的装备
    /// </summary>
    private void FlushAllEquip()
    {
        int count = 0;
        // The groups come in the dictionary's enumeration order, and within each group the order
        // is by use level, so a single running index lays out all groups back to back.
        foreach (var list in mEquipData.Values)
        {
            foreach (EquipArchive archive in list)
            {
                GameObject obj = GetEquipDataObj(archive.mEquipGUID.Value);
                //获取装备信息
                if (null == obj)
                {
                    if (mFreeList.Count <= 0)
                        continue;
                    obj = mFreeList[0];
                    // A cell taken from the free list may have been hidden by a filtered view, so
                    // it is activated before being flushed.
                    if (!obj.activeSelf)
                    {
                        obj.SetActive(true);
                    }
                    obj.GetComponent<UIEquipSlot>().Flush(archive);
                    mDataList.Add(obj);
                    mFreeList.Remove(obj);
                }

                if (!obj.activeSelf)
                {
                    obj.SetActive(true);
                }
                // Both the newly bound and the reused cells refresh their in-use flag and lose any
                // selection.
                obj.GetComponent<UIEquipSlot>().FlushUseFlg();
                obj.GetComponent<UIEquipSlot>().HideSelect();
                Transform t = obj.transform;
                t.localPosition = new Vector3(padding + ((count % maxColumns) + 0.5f) * spacing, -padding - ((count / maxColumns) + 0.5f) * spacing, 0);
                count++;
            }
        }
        ResetFreeObjPos(count);
        // The full view uses the free cells as empty slots, so the placeholders are hidden.
        HideAllComplement();
    }

    private void HideAllEquip()
    {
        foreach(var d in mDataList)
        {
            d.SetActive(false);
        }
        foreach (var d in mFreeList)
        {
            d.SetActive(false);
        }
    }

    private void HideAllComplement()
    {
        foreach (var d in mComplementlist)
        {
            d.SetActive(false);
        }
    }

    //根据类型刷新装备背包数据
    private void FlushEquipByType(int nType)
    {
        // All data and free cells are hidden first. Only the cells for this type are activated
        // again below, and the free cells stay hidden.
        HideAllEquip();
        // The type code is one-based while the group keys are table equip types. For example,
        // nType 3 shows group 2.
        int t = nType - 1;
        List<EquipArchive> list = null;
        if (mEquipData.ContainsKey(t))
        {
            list = mEquipData[t];
        }

        int count = 0;

        if (list != null)
        {
            foreach (EquipArchive archive in list)
            {
                GameObject obj = GetEquipDataObj(archive.mEquipGUID.Value);
                //获取装备信息
                if (null == obj)
                {
                    if (mFreeList.Count <= 0)
                        continue;
                    obj = mFreeList[0];
                    if (!obj.activeSelf)
                    {
                        obj.SetActive(true);
                    }
                    obj.GetComponent<UIEquipSlot>().Flush(archive);
                    mDataList.Add(obj);
                    mFreeList.Remove(obj);
                }

                if (!obj.activeSelf)
                {
                    obj.SetActive(true);
                }
                
                obj.GetComponent<UIEquipSlot>().FlushUseFlg();
                obj.GetComponent<UIEquipSlot>().HideSelect();

                Transform tr = obj.transform;
                tr.localPosition = new Vector3(padding + ((count % maxColumns) + 0.5f) * spacing, -padding - ((count / maxColumns) + 0.5f) * spacing, 0);
                count++;
            }
        }

        // Placeholders take the grid indices after the matching equipment.
        FlushComplement(count);
    }

    //刷新装备栏背包
    private void FlushComplement(int nCount)
    {
        int count = nCount;
        foreach (var d in mComplementlist)
        {
            // Placeholders stop at maxItemCount in total. With 3 matching pieces and 8 as the
            // limit, 5 placeholders are shown at indices 3 to 7 and the other 3 are hidden.
            if (count >= maxItemCount)
            {
                d.SetActive(false);
                continue;
            }
            if (!d.activeSelf)
            {
                d.SetActive(true);
            }
            Transform t = d.transform;
            t.localPosition = new Vector3(padding + ((count % maxColumns) + 0.5f) * spacing, -padding - ((count / maxColumns) + 0.5f) * spacing, 0);
            count++;
        }
    }

    /// <summary>
    /// 重置所有装备格子
    /// </summary>
    public void ResetPostion()
    {
        if (gameObject != null)
        {
            // Needs a `UIDraggablePanel` on this same object and returns the scroll to its start.
            gameObject.GetComponent<UIDraggablePanel>().ResetPosition();
        }
    }

    /// <summary>
    /// 隐藏装备格子的选中框
    /// </summary>
    public void HideEquipSlotSelect(int nType)
    {
        foreach (var d in mDataList)
        {
            // Clears the selection frame on every bound equip cell.
            d.GetComponent<UIEquipSlot>().HideSelect();
        }
    }

    /// <summary>
    /// 获取所有辅助装备栏选中装备的GUID
    /// </summary>
    public void GetSelectEquipGUID(out List<long> EquipGuidList)
    {
        EquipGuidList = new List<long>();
        foreach (var d in mDataList)
        {
            UIEquipSlot slot = d.GetComponent<UIEquipSlot>();
            // Collects the GUIDs of bound cells whose `Select` object is active, in data-list
            // order. Free cells and placeholders are not checked.
            if (slot.Select.activeSelf)
                EquipGuidList.Add(slot.EquipGUID);
        }
    }
}
