/*
 * Shows a confirmation panel listing the currencies and items returned by destroying a set of
 * equipment, and runs a caller-supplied callback when OK is clicked. On the first call,
 * ShowDestoryEquipTip stores the GUID list and callback in static fields and opens the UI; the
 * panel's Awake then binds the buttons and builds the rows. Later calls on the live instance
 * rebind OK, remove the old rows and rebuild them. ShowInfo reads the static list to fill the
 * scrollable table.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestoryEquipTip : MonoBehaviour
{
    /// <summary>
    /// Static so the entry point can hand over the list before the panel instance exists and Awake
    /// reads it.
    /// </summary>
    static List<long> mEquipGUIDList = new List<long>();
	public GameObject OKButton;
    public GameObject CancelButton;
    public GameObject Template;
    public GameObject DragPanel;
    public UITable table;

    public int limitCount = 12;
    static DestoryEquipTip mInstance = null;
    static UIEventListener.VoidDelegate ProcFunc = null;
	/// <summary>
	/// Relies on ShowDestoryEquipTip having set ProcFunc and mEquipGUIDList before ShowUI creates
	/// this panel.
	/// </summary>
	void Awake () 
    {
        mInstance = this;
        UIEventListener.Get(CancelButton).onClick = OnClickCancelBtn;
        UIEventListener.Get(OKButton).onClick = ProcFunc;
        ShowInfo();
	}

    void OnClickCancelBtn(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.DestoryEquipTip);
    }
	
    public static void ShowDestoryEquipTip(List<long> EquipGUIDList, UIEventListener.VoidDelegate Func)
    {
        if (null == mInstance)
        {
            ProcFunc = Func;
            mEquipGUIDList = EquipGUIDList;
            UIMgr.GetInstence().ShowUI(PathConfig.DestoryEquipTip);
        }
        else
        {
            mEquipGUIDList = EquipGUIDList;
            UIEventListener.Get(mInstance.OKButton).onClick = Func;
            // Walks the children backwards and keeps Template, because every new row is cloned
            // from it.
            for (int i = mInstance.DragPanel.transform.childCount - 1; i >= 0; --i)
            {
                GameObject child = mInstance.DragPanel.transform.GetChild(i).gameObject;
                if (child != mInstance.Template)
                    NGUITools.Destroy(child);
            }
            mInstance.ShowInfo();
        }
    }

    void ShowInfo()
    {
        int[] currencyReturn;
        Dictionary<uint, uint> itemReturn;
        ItemOperate.GetVolumeDelAllReturn(mEquipGUIDList, out currencyReturn, out itemReturn);

        //整理出货币的变化
        int count = 0;
        table.repositionNow = true;
        // Assumes currencyReturn holds at least 17 entries. Only currencies with a positive return
        // get a row.
        for(int i = 0; i < 17; ++i)
        {
            int changeNum = currencyReturn[i];
            if (changeNum <= 0)
                continue;

            CurrencyField field = Table<CurrencyField>.GetField(i);
            // Rows are added here; on a live panel the earlier rows are removed before this runs.
            GameObject go = NGUITools.AddChild(DragPanel, Template);
            go.SetActive(true);

            go.GetComponentInChildren<UILabel>().text = field.mMoneyName + " x " + changeNum;
            count += 1;
        }

        //整理出道具的变化
        foreach (var kv in itemReturn)
        {
            ItemField field = Table<ItemField>.GetField(kv.Key);

            GameObject go = NGUITools.AddChild(DragPanel, Template);
            go.SetActive(true);
            go.GetComponentInChildren<UILabel>().text = field.mItemName + " x " + kv.Value;
            count += 1;
        }

        //设置滑动条的样式
        if (limitCount > count)
        {
            DragPanel.GetComponent<UIDraggablePanel>().scale.y = 0f;
        }
        else
        {
            DragPanel.GetComponent<UIDraggablePanel>().scale.y = 1f;
        }
        
        table.Reposition();
    }
    
  
}
