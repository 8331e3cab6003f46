/*
 * Gathers item, equipment and currency counts into static per-ID totals and shows them as a list
 * of slots in a panel. Callers add counts with AddItem, AddEquip and AddCurrency, then call Show.
 * If the panel is not open, Show opens it, and its Start wires the buttons and runs Flush; if it
 * is open, Show calls Flush on it. Both buttons clear the totals and hide the panel, so the next
 * batch starts from zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class MailAutoReciveUI : MonoBehaviour
{
    public GameObject parent;
    public GameObject template;
    public UITable uitab;
    public GameObject OkBtn;
    public GameObject ExitBtn;

    /// <summary>
    /// Static, so counts added before the panel exists, or while it is closed, are kept until a
    /// button clears them; the key is the ID and the value is the summed count.
    /// </summary>
    private static Dictionary<int, int> mItems = new Dictionary<int, int>();
    private static Dictionary<int, int> mEquips = new Dictionary<int, int>();
    private static Dictionary<int, int> mCurrency = new Dictionary<int, int>();

	void Start ()
    {
        UIEventListener.Get(OkBtn).onClick = OnClickOkBtn;
        UIEventListener.Get(ExitBtn).onClick = OnClickExitBtn;

        Flush();
	}
	
    /// <summary>
    /// Removes the existing slots under parent, then adds one slot for every entry.
    /// </summary>
    public void Flush()
    {
        // Walks the children from last to first so that destroying one does not shift the indexes
        // still to visit; the template is skipped so it stays available for cloning.
        for (int i = parent.transform.childCount - 1; i >= 0; --i)
        {
            GameObject child = parent.transform.GetChild(i).gameObject;
            if (child != template)
            {
                NGUITools.Destroy(child);
            }
        }

        // Currency slots are created first, then equipment, then items; within each group the
        // order follows dictionary enumeration.
        foreach (KeyValuePair<int, int> iter in mCurrency)
        {
            GameObject obj = NGUITools.AddChild(parent, template);
            obj.SetActive(true);
            obj.GetComponent<ItemSlot>().ShowMoney((CurrencyType)iter.Key, (uint)iter.Value, ItemSlot.ItemShowType.Type_Currency);
        }

        foreach (KeyValuePair<int, int> iter in mEquips)
        {
            GameObject obj = NGUITools.AddChild(parent, template);
            obj.SetActive(true);
            obj.GetComponent<ItemSlot>().ShowEquip(iter.Key, iter.Value, ItemSlot.ItemShowType.Type_Equip);
        }

        foreach (KeyValuePair<int, int> iter in mItems)
        {
            GameObject obj = NGUITools.AddChild(parent, template);
            obj.SetActive(true);
            obj.GetComponent<ItemSlot>().ShowItem(iter.Key, iter.Value, ItemSlot.ItemShowType.Type_Item);
        }

        uitab.repositionNow = true;
        uitab.Reposition();
        gameObject.AddComponent<PanelLoader>();
    }

    /// <summary>
    /// A repeated ID adds to its total: AddItem(5, 2) then AddItem(5, 3) leaves 5 for ID 5.
    /// AddEquip and AddCurrency follow the same rule.
    /// </summary>
    public static void AddItem(int nItemID, int nNum)
    {
        if(mItems.ContainsKey(nItemID))
        {
            mItems[nItemID] += nNum;
        }
        else
        {
            mItems.Add(nItemID, nNum);
        }
    }

    public static void AddEquip(int nEquipID, int nNum)
    {
        if (mEquips.ContainsKey(nEquipID))
        {
            mEquips[nEquipID] += nNum;
        }
        else
        {
            mEquips.Add(nEquipID, nNum);
        }
    }

    public static void AddCurrency(int nCurrencyID, int nNum)
    {
        if (mCurrency.ContainsKey(nCurrencyID))
        {
            mCurrency[nCurrencyID] += nNum;
        }
        else
        {
            mCurrency.Add(nCurrencyID, nNum);
        }
    }

    public static void Show()
    {
        // Nothing opens when all three totals are empty.
        if(mItems.Count <= 0 && mEquips.Count <= 0 && mCurrency.Count <= 0)
        {
            return;
        }

        GameObject go = UIMgr.GetInstence().GetUIObject(PathConfig.MailAutoReceiveUI);
        if(null == go)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.MailAutoReceiveUI);
        }
        else
        {
            go.GetComponent<MailAutoReciveUI>().Flush();
        }
    }

    /// <summary>
    /// Clears the totals before hiding, so a later Show displays only counts added after this
    /// click.
    /// </summary>
    private void OnClickOkBtn(GameObject go)
    {
        mItems.Clear();
        mEquips.Clear();
        mCurrency.Clear();
        UIMgr.GetInstence().HideUI(PathConfig.MailAutoReceiveUI);
    }

    /// <summary>
    /// The exit button behaves exactly like the OK button.
    /// </summary>
    private void OnClickExitBtn(GameObject go)
    {
        OnClickOkBtn(null);
    }
}
