/*
 * Drives the ranking screen: it builds one tab button per ranking table row, and picking a tab
 * fetches that ranking's TopListData from the singleton manager and fills a pooled list of row
 * views from it. Rows either render at once from cached pages or appear later, when AddPageData
 * fires the data-changed event that calls RefreshContent. Ending a drag at the end of the scroll
 * range requests the next page. Each refresh only appends rows beyond those already shown, so the
 * pool counter must match the rows on screen. Destroying the screen resets every ranking's page
 * counter through the manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonTopListMainUI : MonoBehaviour 
{
	public GameObject objBtnExit;
    //Class
    public GameObject objClassFather;
    public GameObject objClassTemplate;
    /// <summary>
    /// Tab buttons in the same order as the table enumeration; OnClkBtnClass and SetSelType rely on
    /// that order to map a button index to a row ID and back.
    /// </summary>
    private List<GameObject> mObjClassList = new List<GameObject>();

    //Name
    public CommonTopListUI_Item scriptSelfInfo;
    //Content
    public GameObject objContentFather;
    public GameObject ObjContentTemplate;
    /// <summary>
    /// Row views are never destroyed: the first miPoolUseNum entries are active and show rows, the
    /// rest are hidden and reused.
    /// </summary>
    private List<CommonTopListUI_Item> mScriptPool = new List<CommonTopListUI_Item>();
    private int miPoolUseNum = 0;

    //Label
    public UILabel labelKeyName;
    private int miCurTopType;
    private TopListData mCurData;

	void Start () 
    {
        InitClass();
        EventMgr.RegisterEvent(EventEnum.OnCommonTopListDataChg, OnDataUpdate);
        //UI Do
        foreach (GameObject tmpObj in mObjClassList)
        {
            UIEventListener.Get(tmpObj).onClick += OnClkBtnClass;
        }

        UIEventListener.Get(objBtnExit).onClick += OnClkBtnExit;

        objContentFather.GetComponent<UIDraggablePanel>().onDragFinished = OnDragFinished;

        // Starts on ID 0; if no table row has that ID, the tab index search runs past the last tab
        // and every tab stays enabled.
        SetSelType(0);
	}
    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnCommonTopListDataChg, OnDataUpdate);
        // Resets page counters and self entries of all rankings, so the next opening requests page
        // 0 again.
        Singleton<CommonTopListMgr>.Instance().OnUIClose();
    }
    public void OnEnable()
    {
        // Paired with GameInputEx.RecoverListener in OnDisable.
        GameInputEx.HoldListener();
    }
    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }
    void OnDataUpdate(EventArgEx arg)
    {
        RefreshContent();
    }
	void OnClkBtnExit(GameObject obj)
	{
		UIMgr.GetInstence().HideUI(PathConfig.RankList);
	}
    private void InitClass()
    {
        foreach (TopListField tmpField in Table<TopListField>.GetElemAt())
        {
            GameObject tmpClass = NGUITools.AddChild(objClassFather, objClassTemplate);
            // AddChild puts the copy at the parent's origin, so the template's own offset is
            // copied back.
            tmpClass.transform.localPosition = objClassTemplate.transform.localPosition;
			UIImageButton script = tmpClass.GetComponent<UIImageButton>();
			script.TargetLabel.text = tmpField.mstrName;
			tmpClass.SetActive(true);
            mObjClassList.Add(tmpClass);
        }
        UITable tmpUITable = objClassFather.GetComponent<UITable>();
        if (tmpUITable != null)
        {
            // Lays out the new tabs; skipped when the parent has no UITable.
            tmpUITable.Reposition();
        }
    }
    void OnClkBtnClass(GameObject obj)
    {
        int i = 0;
        // Finds the clicked tab's index; if it is not found, i ends at the tab count.
        for (i = 0; i < mObjClassList.Count; i++)
        {
            if (obj == mObjClassList[i])
            {
                break;
            }
        }

        int tmpi = 0;
        int liType = 0;
        // Walks the table in the same order InitClass did to turn the index into a row ID; an
        // unmatched index leaves liType at 0.
        foreach (TopListField tmpField in Table<TopListField>.GetElemAt())
        {
            if (tmpi == i)
            {
                liType = tmpField.ID;
                break;
            }
            tmpi++;
        }

        SetSelType(liType);
    }
    void SetSelType(int liType)
    {
        miCurTopType = liType;
        int liTabId = 0;
        // Reverse mapping from row ID to tab index.
        foreach (TopListField tmpField in Table<TopListField>.GetElemAt())
        {
            if (liType == tmpField.ID)
            {
                break;
            }
            liTabId++;
        }

        //控制类型按钮
        for (int i = 0; i < mObjClassList.Count; i++)
        {
            UIImageButton tmpBtn = mObjClassList[i].GetComponent<UIImageButton>();
            // The selected tab gets Enable(false) and every other tab Enable(true).
            tmpBtn.Enable(i != liTabId);
        }

        OnChgTab();
    }
    private void OnChgTab()
    {
        HideAllContent();
        UIDraggablePanel tmpInfoPanel = objContentFather.GetComponent<UIDraggablePanel>();
        // Puts the scroll bar at the start of its range for the new ranking.
        tmpInfoPanel.verticalScrollBar.scrollValue= 0;
        objContentFather.GetComponent<UITable>().Reposition();

        TopListField tmpField = Table<TopListField>.GetField(miCurTopType);
        labelKeyName.text = tmpField.mstrKeyName;
        
        // Empties the self row so RefreshContent fills it again for the new ranking.
        scriptSelfInfo.Clear();

        mCurData = Singleton<CommonTopListMgr>.Instance().GetTopListByType(miCurTopType);
        // With no page received yet a request is sent, and rows appear when the data-changed event
        // fires; otherwise cached rows show at once.
        if (mCurData.IsEmpty())
        {
            mCurData.RqPageData();
        }
        else
        {
            RefreshContent();
        }
    }

    private void HideAllContent()
    {
        // Only the active prefix of the pool needs hiding; resetting the counter makes
        // GetContentScript start reusing from index 0.
        for (int i = 0; i < miPoolUseNum; i++)
        {
            mScriptPool[i].gameObject.SetActive(false);
        }
        miPoolUseNum = 0;
    }

    CommonTopListUI_Item GetContentScript()
    {
        CommonTopListUI_Item tmpScrip = null;
        // Reuses the next hidden view when one exists; otherwise a new one is appended, landing
        // exactly at index miPoolUseNum because the counter never exceeds the pool size.
        if (miPoolUseNum < mScriptPool.Count)
        {
            tmpScrip = mScriptPool[miPoolUseNum];
        }

        if (tmpScrip == null)
        {
            GameObject tmpObj = NGUITools.AddChild(objContentFather, ObjContentTemplate);
            tmpObj.transform.localPosition = ObjContentTemplate.transform.localPosition;
            CommonTopListUI_Item script = tmpObj.GetComponent<CommonTopListUI_Item>();
            script.Clear();
            mScriptPool.Add(script);
        }

        tmpScrip = mScriptPool[miPoolUseNum];
        miPoolUseNum++;
        return tmpScrip;
    }
    int GetCurContentShowNum()
    {
        return miPoolUseNum;
    }
    void RefreshContent()
    {
        //Show 自身AddCell
        CommonTopListItem tmpSelfData = null;
        
        tmpSelfData = mCurData.GetSelfData();
        //Set 自身
        if (scriptSelfInfo.IsEmpty())
        {
            // The self row is filled only once per tab, after OnChgTab emptied it.
            scriptSelfInfo.SetItemData(miCurTopType, tmpSelfData);
        }
        
        //添加每个
        List<CommonTopListItem> tmpList = mCurData.GetTopList();
        // Starts at the number of rows already shown, so each event only appends new rows: with 10
        // rows shown and a list of 20 after the second page, indices 10 to 19 are added.
        for (int i = GetCurContentShowNum(); i < tmpList.Count; i++)
        {
            CommonTopListUI_Item itemUI = GetContentScript();
            itemUI.SetItemData(miCurTopType, tmpList[i]);
            itemUI.gameObject.SetActive(true);
        }

        objContentFather.GetComponent<UITable>().Reposition();
    }

    void OnDragFinished()
    {
        // Stops once the server total or the table's shown-row cap has been paged in.
        if (!mCurData.IsHasPageToRq())
        {
            return;
        }

        UIDraggablePanel tmpInfoPanel = objContentFather.GetComponent<UIDraggablePanel>();
        // Asks for the next page only when the drag ends with the scroll bar at the end of its
        // range.
        if (GameTool.Approximately(tmpInfoPanel.verticalScrollBar.scrollValue, 1))
        {
            mCurData.RqPageData();
        }
    }

}
