/*
 * Shows one bag item, found by ItemTabID and an ItemType, with an icon, a count, a new marker and
 * a scale tween. Flush compares the looked-up item with the cached mItem. A different item ID gets
 * a full FlushItemData, while the same ID with another count only updates the label. The archive's
 * mIsNew and mIsScale flags are consumed when shown, and OnClick ends both the new marker and the
 * tween.
 */
using System;
using UnityEngine;

public class UIBagSlot : MonoBehaviour
{
    public delegate void ItemInitFinish(GameObject obj);
    #region 变量
    public UISprite icon;
    public UILabel label;
    public UISprite newsprite;
    public UISprite CanUseSp;
    public TweenScale uiscale;
    public ItemInitFinish ItemDataInitFinish;
    public ItemArchive mItem;
    public UInt32 ItemTabID;
    #endregion
    #region 控件回调

    void OnEnable()
    {
        // Both markers start hidden on every enable. The tween is reset unless the held item is
        // still flagged to scale.
        newsprite.gameObject.SetActive(false);
        CanUseSp.gameObject.SetActive(false);
        if (mItem != null && mItem.mIsScale == false)
        {
            uiscale.scale = Vector3.one;
            uiscale.enabled = false;
        }
    }

    private void FlushItemData( ItemArchive item)
    {
        // mItem is stored before the table check, so with no ItemField the slot holds the new item
        // but keeps the old visuals.
        mItem = item;

        ItemField field = Table<ItemField>.GetField(item.mItemId);
        if (field == null)
        { 
            return;
        }

        // Any previous loader is replaced, so atlas and sprite are set each time the slot is
        // filled.
        SpriteLoader oldLoader = icon.GetComponent<SpriteLoader>();
        if (null != oldLoader)
        {
            // DestroyImmediate is used instead of Destroy because a delayed destroy would leave
            // the old loader on the icon beside the new one for the rest of this frame.
            DestroyImmediate(oldLoader);
        }
        {
            SpriteLoader loader = icon.gameObject.AddComponent<SpriteLoader>();
            loader.atlasPath = field.mItemAltasName;
            loader.spriteName = field.mImageName;
        }

        // The new flag is cleared on the archive so the marker shows only once. A usable item with
        // bit 0 of mOpType set is flagged to scale; for example, mOpType 0x03 qualifies and 0x02
        // does not.
        if (item.mIsNew == true)
        {
            newsprite.gameObject.SetActive(true);
            item.mIsNew = false;
            if (item.mIsCanUse == true && (field.mOpType & 0x01) == 0x01)
            {
                mItem.mIsScale = true;
            }
        }
        else if (item.mIsCanUse == false)
        {
            CanUseSp.gameObject.SetActive(false);
        }
        // A count of 1 or less leaves the label blank, so single items show no number.
        if( mItem.mItemNum > 1)
        {
            label.text = mItem.mItemNum.ToString();   
        }
        else
        {
            label.text = string.Empty;
        }

        // mItem and item are the same object here, so the scale flag is consumed as the tween
        // starts.
        if (mItem.mIsScale == true)
        {
            uiscale.enabled = true;
            item.mIsScale = false;
        }
        else
        {
            uiscale.scale = Vector3.one;
            uiscale.enabled = false;
        }
    }

    public void CheckHide( byte useing)
    {
        bool target = true;
        float colorf = 1.0f;

        //判断是穿着的
        if (1 == useing)
        {
            // A useing value of 1 marks a worn item: the collider is turned off and the icon's red
            // channel is set to 0. Any other value restores red to 1 and turns clicks back on.
            target = false;
            colorf = 0.0f;
        }

        gameObject.GetComponent<BoxCollider>().enabled = target;

        icon.color = new Color(colorf, icon.color.g, icon.color.b, icon.color.a);
    }

    public void Flush(ItemType type)
    {
        ItemArchive item = ItemOperate.GetItemByTabID(type,ItemTabID);
        // No item, or an item ID of 0 or less, empties the slot the same way Clear does.
        if (item == null || item.mItemId <= 0)
        {
            icon.atlas = null;
            icon.spriteName = null;
            label.text = string.Empty;
            newsprite.gameObject.SetActive(false);
            CanUseSp.gameObject.SetActive(false);
            mItem = null;
            return;
        }
        // The same ID with a different count only updates the number and label, keeping mItem's
        // other fields.
        if (mItem == null || item.mItemId != mItem.mItemId)
        {
            FlushItemData(item);
        }
        else if (item.mItemNum != mItem.mItemNum)
        {
            mItem.mItemNum = item.mItemNum;
            if (mItem.mItemNum > 1)
            {
                label.text = mItem.mItemNum.ToString();   
            }
            else
            {
                label.text = string.Empty;
            }
        }
    }

    void OnClick()
    {
        // A click on a filled slot opens the tooltip for the item ID and ends both the new marker
        // and the scale tween.
        if (mItem != null && mItem.mItemId > 0)
        {
            ItemToolTip.ShowToolTipEx((int)mItem.mItemId);

            newsprite.gameObject.SetActive(false);
            if (mItem.mIsCanUse == false)
            {
                CanUseSp.gameObject.SetActive(false);
            }
            if (mItem.mIsScale == true )
            {
                mItem.mIsScale = false;
                uiscale.scale = Vector3.one;
                uiscale.enabled = false; 
            }
        }
    }
    #endregion

    public void Clear()
    {
        icon.atlas =null;
        icon.spriteName = null;
        label.text = string.Empty;
        newsprite.gameObject.SetActive(false);
        CanUseSp.gameObject.SetActive(false);
        mItem = null;
    } 

    public void FlushItemNum( ItemType type)
    {
        ItemArchive item = ItemOperate.GetItemByTabID(type,ItemTabID);

        // This requires a held item and a found archive; the count is copied onto the held
        // archive.
        mItem.mItemNum = item.mItemNum;
        if (mItem.mItemNum > 1)
        {
            label.text = mItem.mItemNum.ToString();
        }
        else
        {
            label.text = string.Empty;
        }

        ItemField itemfield = Table<ItemField>.GetField(item.mItemId);

        //角色等级不满足使用等级
        if (itemfield.mUseLevel > Player.PlayerBase.muLevel)
        {
            // The can-use marker is hidden in both branches, and only the tween depends on level.
            // It starts when the level suffices, the item is usable, bit 0 of mOpType is set and
            // the scale flag is on.
            CanUseSp.gameObject.SetActive(false);
        }
        else
        {
            CanUseSp.gameObject.SetActive(false);
            if (item.mIsCanUse == true && (itemfield.mOpType & 0x01) == 0x01 && mItem.mIsScale == true)
            {
                uiscale.enabled = true;
            }
        }
    }

    public void SetNewShow(bool isshow)
    {
        newsprite.gameObject.SetActive(isshow);
    }
}
