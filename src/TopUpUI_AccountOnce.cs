/*
 * Fills a fixed set of ItemSlots with the one-time top-up rewards from the first award page of
 * TopUpMgr's current page data, each time the panel is enabled. Its shop button closes the whole
 * top-up window and then opens the money shop.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopUpUI_AccountOnce : MonoBehaviour
{
    public GameObject BuyBtn;
    public ItemSlot[] Items;

    public GameObject MoneyShopBtn;

    void Start()
    {
        if (MoneyShopBtn != null)
        {
            UIEventListener.Get(MoneyShopBtn).onClick = onMoneyShop;
        }
    }

    void onMoneyShop(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.TopUpUI);
        Singleton<TimeShopMgr>.Ins.TryShopMoneyShopUI();
    }

    /// <summary>
    /// Refreshes on every enable, so the slots follow whatever page data the manager holds at that
    /// moment.
    /// </summary>
    void OnEnable()
    {
        InitFrame();
    }

    void OnDisable()
    {
        ResetPanel();
    }

    /// <summary>
    /// Leaves the panel transparent and disabled while hidden.
    /// </summary>
    void ResetPanel()
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.alpha = 0;
            panel.enabled = false;
        }
    }

    /// <summary>
    /// Awards with a type of 0 or less are skipped without using a slot, so the shown rewards are
    /// packed to the front. Filling stops when the slots run out, and leftover slots are hidden.
    /// For example, five awards with one zero-type entry and three slots show the first three valid
    /// rewards.
    /// </summary>
    void InitFrame()
    {
        int uiIndex = 0;
        List<TopUpOpenAward> tList = Singleton<TopUpMgr>.Ins.CurPageData.mAwardPage[0].mAwardList;
        for (int i = 0; i < Singleton<TopUpMgr>.Ins.CurPageData.mAwardPage[0].mAwardCount; ++i)
        {
            TopUpOpenAward tData = tList[i];
            if (tData.mAwardType <= 0) continue;

            if (uiIndex >= Items.Length) break;

            switch ((TopUpAwardType)tData.mAwardType)
            {
                case TopUpAwardType.eItem:
                case TopUpAwardType.eGem:
                    Items[uiIndex].ShowItem((int)tData.mItemType, (int)tData.mItemNum, ItemSlot.ItemShowType.Type_Item);
                    break;
                case TopUpAwardType.eMoney:
                    Items[uiIndex].ShowMoney((CurrencyType)(int)tData.mItemType, tData.mItemNum, ItemSlot.ItemShowType.Type_Currency);
                    break;
                case TopUpAwardType.eEquip:
                    Items[uiIndex].ShowEquip((int)tData.mItemType, ItemSlot.ItemShowType.Type_Equip);
                    break;
            }
            uiIndex++;
        }
        if (uiIndex < Items.Length)
        {
            for (int i = uiIndex; i < Items.Length; i++)
            {
                Items[i].gameObject.SetActive(false);
            }
        }
    }
}
