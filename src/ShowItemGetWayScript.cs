/*
 * Opens the stuff UI for one item or piece of equipment when this object is clicked. SetItemInfo
 * or SetEquipInfo stores the id, the equipment flag and an optional callback. OnClick ignores ids
 * that are not positive; otherwise it hides and reshows the stuff UI with a one-entry list, then
 * calls the callback.
 */
using UnityEngine;

public class ShowItemGetWayScript : MonoBehaviour
{
	public int itemID;
    public bool bEquip = false;

    public delegate void OnClk(GameObject obj);
    OnClk onClk = null;

    public void SetItemInfo(int aiItemID, OnClk aCallBack)
    {
        SetInfo(aiItemID, false, aCallBack);
    }

    public void SetEquipInfo(int aiItemID, OnClk aCallBack)
    {
        SetInfo(aiItemID, true, aCallBack);
    }

    private void SetInfo(int aiItemID, bool abEquip, OnClk aCallBack)
    {
        itemID = aiItemID;
        bEquip = abEquip;
        onClk = aCallBack;
    }

	private void OnClick()
	{
        if (itemID <= 0)
        {
            return;
        }
		StuffUIMain.StuffItemList itemList = new StuffUIMain.StuffItemList();
		itemList.Add(itemID, bEquip);
		UIMgr.GetInstence().HideUI(PathConfig.StuffUIPath);
		UIMgr.GetInstence().ShowUI(PathConfig.StuffUIPath, StuffOperType.common, itemList);
        if (onClk != null)
        {
            onClk(gameObject);
        }
	}
}
