/*
 * A clickable award slot that keeps one item or equipment id taken from an AwardInfoField and
 * opens the matching tooltip on click. A null award or any other award type leaves it in Normal,
 * where clicks do nothing. Tooltips are hidden when the slot is disabled, and their UIs are closed
 * when it is destroyed.
 */
using UnityEngine;

/// <summary>
/// 奖项物品 或 装备 的宝箱
/// </summary>
public class LotterDrawUIItemBox: MonoBehaviour {

    public enum LtType
    {
        Normal = 0,
        Equip = 1,
        Item = 2,
    }

    int mItemID;
    int mEquipID;

    LtType mLtType;

	void OnDestroy() {
        UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
        UIMgr.GetInstence().HideUI(PathConfig.EquipToolTipDir);
	}

    void OnDisable()
    {
        ItemToolTip.HideToolTip();
        EquipToolTip.HideToolTip();
    }

    /// <summary>
    /// miType carries the id for both item and equipment awards. An old id may stay set, but
    /// OnClick reads only the id that matches mLtType.
    /// </summary>
    public void SetField(AwardInfoField awd)
    {
        if (awd == null)
        {
            mLtType = LtType.Normal;
            return;
        }

        if (awd.miAwardType == (int)AwardInfoField.AwardType.eItem)
        {
            mLtType = LtType.Item;
            mItemID = awd.miType;
        }
        else if (awd.miAwardType ==(int)AwardInfoField.AwardType.eEquip)
        {
            mEquipID = awd.miType;
            mLtType = LtType.Equip;
        }
        else
        {
            mLtType = LtType.Normal;
        }

    }

    void OnClick()
    {
        if (mLtType == LtType.Item)
        {
            ItemToolTip.ShowToolTip(mItemID);
        }
        else if (mLtType == LtType.Equip)
        {
            EquipToolTip.ShowToolTip(mEquipID);
        }
    }

}
