/*
 * Builds a popup list of item rows from a template, picking the rows by a mode read from the UI
 * arguments each time the panel is enabled. In common mode, OnEnable copies a passed item list and
 * shows items or equipment. In the other modes it reads a table ID, and commander upgrade also
 * reads a level. Each Show method creates rows under the list panel and then lays them out as a
 * one-column table. Closing plays the position tween in reverse, and only when it finishes does it
 * fire the close event and hide the UI.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

#region 弹出提示信息面板脚本
public class StuffUIMain : MonoBehaviour
{
    public GameObject uiClose;
    public UIPanel uiListPanel;
    public GameObject uiItemTemplete;
    public bool uibClickClose = false;
    private StuffOperType mStuffType;
    /// <summary>
    /// uint.MaxValue marks "no table ID"; ShowShipUpgrade and ShowCommander return at once on it or
    /// on 0.
    /// </summary>
    private uint mTabID = uint.MaxValue;
    private int mCommanderLv;
    /// <summary>
    /// Holds this panel's own copy of the passed list, filled by Copy in OnEnable for common mode
    /// only.
    /// </summary>
    private StuffItemList mShowItemList = new StuffItemList();

    //用于不改之前代码, 提供公用表现 保留mTabID, Show[type]函数用mShowItemList
    //init
    void Start()
    {
        // The close button goes through CloseUI, so the closing tween plays before the panel
        // hides.
        UIEventListener.Get(uiClose).onClick = CloseUI;
    }

    
    void OnEnable()
    {
        gameObject.transform.localPosition = new Vector3(0, 0, 500);

        // Argument 0 is the mode, argument 1 is the item list in common mode and the table ID
        // otherwise, and argument 2 is read only in CommanderUpgrade mode.
        mStuffType = UIMgr.GetInstence().GetUIArg<StuffOperType>(PathConfig.StuffUIPath, 0);

        //show
        if (mStuffType == StuffOperType.common)
        {
            StuffItemList commondata = UIMgr.GetInstence().GetUIArg<StuffItemList>(PathConfig.StuffUIPath, 1);
            // Copy clears mShowItemList before adding, so entries from an earlier enable do not
            // pile up in the list.
            mShowItemList.Copy(commondata);
            ShowCommon();
        }
        else
        {
            mTabID = UIMgr.GetInstence().GetUIArg<uint>(PathConfig.StuffUIPath, 1);
        }

        if (mStuffType == StuffOperType.CommanderUpgrade)
        {
            mCommanderLv = UIMgr.GetInstence().GetUIArg<int>(PathConfig.StuffUIPath, 2);
        }


        // A mode other than common, CommanderUpgrade and ShipUpgrade reads a table ID but builds
        // no rows.
        if (mStuffType == StuffOperType.CommanderUpgrade)
        {
            ShowCommander();
        }
        else if (mStuffType == StuffOperType.ShipUpgrade)
        {
            ShowShipUpgrade();
        }

        

        // OnEnable runs on every re-enable, so the loader is added only the first time.
        if(gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
    }

    /// <summary>
    /// go is never read; the default lets callers such as OnClick and OnBaseDlgClick pass anything.
    /// </summary>
    public void CloseUI(GameObject go = null)
    {
        TweenPosition tween = GetComponent<TweenPosition>();
        tween.Play(false);
        // The hide happens only when the reverse tween reports finished, through OnTweenEnd.
        tween.onFinished = OnTweenEnd;
    }

    void OnTweenEnd(UITweener tweener)
    {
        EventMgr.FireEvent(EventEnum.OnStuffClose);
        // The close event fires before the UI is hidden.
        UIMgr.GetInstence().HideUI(PathConfig.StuffUIPath);
    }

    void OnClick()
    {
        // Clicking the panel itself closes it only when uibClickClose is set.
        if (uibClickClose == true)
        {
            CloseUI(uiClose);
        }
    }

    private void ShowShipUpgrade()
    {
        if (mTabID == uint.MaxValue
            || mTabID == 0)
        {
            return;
        }

        LeadShipField field = Table<LeadShipField>.GetField(mTabID);

        // Reads at most five stage item IDs; e.g. {101, 102, 0, 104, 105} yields two rows.
        for (int i = 0; i < 5; i++)
        {
            int itemid = field.mStageLvItemID[i];
            if (itemid <= 0)
            {
                // This ends the loop, and the items added before it are still laid out below.
                break;
            }

            GameObject obj = Instantiate(uiItemTemplete) as GameObject;
            obj.transform.parent = uiListPanel.transform;
            // Each new row is reset to the origin and unit scale under its new parent; UITable
            // places it afterwards.
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);
            
            StuffUIItemTemplete stuffItem = obj.GetComponent<StuffUIItemTemplete>();
            stuffItem.ShowItem(itemid);

            obj.SetActive(true);
        }

        UITable table = uiListPanel.GetComponent<UITable>();
        table.columns = 1;
        table.repositionNow = true;
        // Lays out all child rows in one column at once rather than on a later frame.
        table.Reposition();
    }

    private void ShowCommon()
    {
        foreach (StuffItem item in mShowItemList.GetData())
        {
            GameObject obj = Instantiate(uiItemTemplete) as GameObject;
            obj.transform.parent = uiListPanel.transform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);

            StuffUIItemTemplete stuffItem = obj.GetComponent<StuffUIItemTemplete>();
            // mbEquip picks ShowEquip over ShowItem for the same ID field.
            if (item.mbEquip)
            {
                stuffItem.ShowEquip(item.miItemID);
            }
            else
            {
                stuffItem.ShowItem(item.miItemID);
            }
            obj.SetActive(true);
        }

        UITable table = uiListPanel.GetComponent<UITable>();
        table.columns = 1;
        table.repositionNow = true;
        table.Reposition();
    }

    private void ShowCommander()
    {
        if( mTabID == uint.MaxValue
            || mTabID == 0)
        {
            return;
        }

        ComUpGradeCostField field = Table<ComUpGradeCostField>.GetField(mTabID);

        // mCommanderLv indexes the cost list directly. Unlike the ship loop, an ID of 0 or less is
        // skipped, so {0, 201, 202} still yields two rows.
        foreach (int itemid in field.mUpGradeCostList[mCommanderLv].mItemID)
        {
            if (itemid <= 0)
            {
                continue;
            }

            GameObject obj = Instantiate(uiItemTemplete) as GameObject;
            obj.transform.parent = uiListPanel.transform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);

            StuffUIItemTemplete stuffItem = obj.GetComponent<StuffUIItemTemplete>();
            stuffItem.ShowItem(itemid);
            obj.SetActive(true);
        }

        UITable table = uiListPanel.GetComponent<UITable>();
        table.columns = 1;
        table.repositionNow = true;
        table.Reposition();
    }

    private void OnBaseDlgClick(EventArgEx arg)
    {
        // Returns if the game object is gone; otherwise closes just as the close button would.
        if (null == this.gameObject)
        {
            return;
        }

        CloseUI(uiClose);
    }

    /// <summary>
    /// An ordered list of item or equipment entries; duplicates are kept.
    /// </summary>
    public class StuffItemList
    {
        private List<StuffItem> mData = new List<StuffItem>();

        public void Clear()
        {
            mData.Clear();
        }

        public void AddItem(int aiItemTabID)
        {
            Add(aiItemTabID, false);
        }

        public void AddEquip(int aiEquipTabID)
        {
            Add(aiEquipTabID, true);
        }
        
        /// <summary>
        /// Yields entries lazily from the live list, so adding to it during enumeration makes List
        /// throw.
        /// </summary>
        public IEnumerable<StuffItem> GetData()
        {
            foreach (StuffItem it in mData)
            {
                yield return it;
            }
        }

        public void Copy(StuffItemList aSrc)
        {
            Clear();
            foreach (StuffItem item in aSrc.mData)
            {
                Add(item.miItemID, item.mbEquip);
            }
        }

        public void Add(int aitabid, bool abEquip)
        {
            // StuffItem is a struct, so both fields must be set before it can be added, and it is
            // stored by value.
            StuffItem addItem;
            addItem.miItemID = aitabid;
            addItem.mbEquip = abEquip;

            mData.Add(addItem);
        }
    }

    public struct StuffItem
    {
        public int miItemID;
        public bool mbEquip;
    }
}
#endregion
