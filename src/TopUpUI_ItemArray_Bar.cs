/*
 * A base reward row that fills ItemSlots from one award page in list order and hides the slots it
 * did not use. Set is virtual; TopUpUI_Addon_Bar overrides it and calls this version.
 */
using UnityEngine;

public class TopUpUI_ItemArray_Bar : MonoBehaviour
{
    public ItemSlot[] ItemSlots;
    public GameObject AwardBtn;

    /// <summary>
    /// Unlike the panel fills, awards are not filtered by type. An award whose type matches no case
    /// still uses up a slot without calling any Show method on it. Filling stops when the slots run
    /// out.
    /// </summary>
    public virtual void Set(TopUpAwardArray tData)
    {
        int uiIndex = 0;
        for (int i = 0; i < tData.mAwardCount; ++i)
        {
            if (uiIndex >= ItemSlots.Length)
                break;
            
            TopUpOpenAward tAwardData = tData.mAwardList[i];
            switch ((TopUpAwardType)tAwardData.mAwardType)
            {
                case TopUpAwardType.eItem:
                case TopUpAwardType.eGem:
                    ItemSlots[uiIndex].ShowItem((int)tAwardData.mItemType, (int)tAwardData.mItemNum, ItemSlot.ItemShowType.Type_Item);
                    break;
                case TopUpAwardType.eMoney:
                    ItemSlots[uiIndex].ShowMoney((CurrencyType)(int)tAwardData.mItemType, tAwardData.mItemNum, ItemSlot.ItemShowType.Type_Currency);
                    break;
                case TopUpAwardType.eEquip:
                    ItemSlots[uiIndex].ShowEquip((int)tAwardData.mItemType, ItemSlot.ItemShowType.Type_Equip);
                    break;
            }
            uiIndex++;
        }
        if (uiIndex <= ItemSlots.Length)
        {
            for (int i = uiIndex; i < ItemSlots.Length; i++)
            {
                ItemSlots[i].gameObject.SetActive(false);
            }
        }
    }
}
