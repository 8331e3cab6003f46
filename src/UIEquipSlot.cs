/*
 * Bag slot for one equip archive. It draws the icon, grade, potential sprite and markers, starts
 * drags that carry the equip to a ship slot, and accepts drops from UIShipEquipSlot to unequip.
 * Flush does a full refresh only when the GUID changes, while OnUpdateEquip events for this GUID
 * refresh text and markers without reloading sprites. mDragEquipGUID is set when a horizontal drag
 * starts and cleared on release or drop, and it decides whether the cursor shows the icon.
 */
using System;
using UnityEngine;

public class UIEquipSlot : MonoBehaviour
{
    public delegate void EquipInitFinish(GameObject obj);
    #region 变量
    public UISprite icon;
    public UILabel label;
    public UISprite newsprite;
    public UISprite canuse;
    public UILabel gradelv;
    public GameObject Select;
    public GameObject potential;
    public TweenScale uiscale;
    public EquipInitFinish EquipDataInitFinish;
    public UIDraggablePanel dragpanel;
    public EquipArchive mEquipArchive;

    public Int64 mDragEquipGUID = 0;

    /// <summary>
    /// Returns 0 when the slot is empty. The drop and wear code treats values of 0 or less as no
    /// equip.
    /// </summary>
    public Int64 EquipGUID
    {
        get
        {
            if (mEquipArchive == null)
            { 
                return 0;
            }
            return mEquipArchive.mEquipGUID.Value;
        }
    }

    public UInt32 EquipTabID
    {
        get 
        {
            if (mEquipArchive == null)
            { 
                return 0;
            }
            return mEquipArchive.mEquipTabID;
        }
    }
    #endregion
    #region 控件回调

    void OnEnable()
    {
        // Each enable hides the new marker, resets the tween and subscribes to OnUpdateEquip.
        // OnDisable removes the subscription, so a disabled slot gets no refreshes.
        newsprite.gameObject.SetActive(false);
        uiscale.scale = Vector3.one;
        uiscale.enabled = false;
        EventMgr.RegisterEvent(EventEnum.OnUpdateEquip, UpdateEquipItem);
    }

    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnUpdateEquip, UpdateEquipItem);
    }

    void UpdateEquipItem(EventArgEx arg)
    {
        if (arg == null || arg.GetCount() <= 0)
        {
            return;
        }
        // The event's first argument is the equip GUID as a UInt64, compared after casting to
        // Int64.
        if ((Int64)arg.Get<System.UInt64>(0) == EquipGUID)
        {
            EquipArchive item = observedItem;
            if (item == null)
            {
                return;
            }
            // The archive is re-read by GUID and refreshed with false, so the loaders and
            // EquipDataInitFinish are skipped.
            FlushItemData(item,false);
        }
    }

    protected EquipArchive observedItem
    {
        get
        {
            // Returns null when the slot is empty, so no lookup is made for GUID 0.
            return (EquipGUID != 0) ? ItemOperate.GetEquipArchiveByGUID(EquipGUID) : null;
        }
    }

    private void FlushItemData(EquipArchive item, bool abFlushImg )
    {
        // The archive is stored before the table check, so a missing EquipField leaves the slot
        // holding the new archive with the old visuals.
        mEquipArchive = item;

        EquipField Field = Table<EquipField>.GetField(item.mEquipTabID);

        if (Field == null)
        { 
            return;
        }
        // The unusable marker is hidden first. It comes back only for an item that is neither new
        // nor usable, so it never shows together with the new marker.
        canuse.gameObject.SetActive(false);
        if (item.mIsNew == true)
        {
            newsprite.gameObject.SetActive(true);
            // Clearing mIsNew on the archive makes the new marker show only once, and a usable new
            // item is flagged to scale.
            item.mIsNew = false;
            if (item.mIsCanUse == true)
            {
                item.mIsScale = true;
            }
        }
        else if (item.mIsCanUse == false)
        {
            canuse.gameObject.SetActive(true);
        }
        // Empty grade text hides the grade label.
        if (Field.mEquipGradeLv != string.Empty)
        {
            gradelv.gameObject.SetActive(true);
            gradelv.text = Field.mEquipGradeLv;
        }
        else
        {
            gradelv.gameObject.SetActive(false);
        }

        // Loaders and EquipDataInitFinish run only on a full refresh. A loader that no PanelLoader
        // has applied yet is reused with this equip's atlas and sprite.
        if( abFlushImg )
        {
            SpriteLoader iconLoader = icon.gameObject.GetComponent<SpriteLoader>();
            if (null == iconLoader)
            {
                iconLoader = icon.gameObject.AddComponent<SpriteLoader>();
            }
            iconLoader.atlasPath = Field.mEquipAltasName;
            iconLoader.spriteName = Field.mImageName;

            {
                // The upgrade capability picks the atlas and sprite for the potential marker; the
                // message text is not used here.
                int capable = ItemOperate.GetEquipLvUpCapable(item);
                string altasname = string.Empty;
                string spr = string.Empty;
                string messagebox = string.Empty;
                ItemOperate.GetEquipCapableAtlas(capable, out altasname, out spr, out messagebox);

                SpriteLoader loader = potential.GetComponent<SpriteLoader>();
                if (null == loader)
                    loader = potential.AddComponent<SpriteLoader>();

                loader.atlasPath = altasname;
                loader.spriteName = spr;
            }

            // This callback runs only after a full refresh.
            if (EquipDataInitFinish != null)
            {
                EquipDataInitFinish(gameObject);
            }
        }

        // The scale flag is consumed when the tween starts.
        if (item.mIsScale == true)
        {
            uiscale.enabled = true;
            item.mIsScale = false;
        }
        else
        {
            uiscale.enabled = false;
        }
    }

    public void Flush(EquipArchive pArchive)
    {
        // No archive, or a GUID of 0 or less, empties the slot.
        if (pArchive == null || pArchive.mEquipGUID.Value <= 0)
        {
            Clear();
            return;
        }

        // The same GUID means no refresh here, even if other fields changed; those changes arrive
        // through OnUpdateEquip.
        if (mEquipArchive == null || pArchive.mEquipGUID.Value != mEquipArchive.mEquipGUID.Value )
        {
            FlushItemData(pArchive, true);
        }
    }

    void OnClick()
    {
        if (mEquipArchive != null && mEquipArchive.mEquipGUID.Value > 0)
        {
            // While IsVolumeDestory is true, a click toggles the Select mark instead of opening
            // the tooltip.
            if (true == PackageMainUI.IsVolumeDestory())
            {
                Select.SetActive(!Select.activeSelf);
            }
            else
            {
                EquipToolTip.ShowToolTip(mEquipArchive.mEquipGUID.Value, true);
            }

            newsprite.gameObject.SetActive(false);
            // FlushUseFlg needs mEquipArchive, which this branch guarantees.
            FlushUseFlg();
            if (mEquipArchive.mIsScale == true)
            {
                mEquipArchive.mIsScale = false;
                uiscale.scale = Vector3.one;
                uiscale.enabled = false;
            }
        }
    }

    /// <summary>
    /// 容器的拖拽效果
    /// </summary>
    /// <param name="delta"></param>
    void OnDrag(Vector2 delta)
    {
        if (PackageMainUI.IsVolumeDestory() == true)
        {
            return;
        }
        // A drag starts only on a mostly horizontal move of more than 5 units. For example, a
        // delta of (8,3) starts one, while (8,10) or (4,0) does not.
        if (delta.x > 5 || delta.x < -5)
        {
            if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                // A drag GUID above 0 means a drag is already under way, so later deltas do
                // nothing.
                if (mDragEquipGUID <= 0 )
                {
                    //  当前拖动事件发生在 equipslot 中， 
                    //  而 equipslot 的父对象是：clipped panel抓手 ， 
                    //  所以  当取消了 equipslot 的 drag事件后， 事件将自动向上传递给 clipped panel抓手
                    if (mEquipArchive != null && mEquipArchive.mEquipGUID.Value > 0)
                    {
                        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
                        // Storing the GUID makes UpdateCursor put the icon on the cursor and marks
                        // the drag as belonging to this slot.
                        mDragEquipGUID = mEquipArchive.mEquipGUID.Value;
                        UpdateCursor();
                        EquipToolTip.HideToolTip();

                        //此处就是为了禁止拖动敲击之后的上下移动效果的
                        dragpanel.scale.y = 0;

                        newsprite.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 拖拽结束还原
    /// </summary>
    /// <param name="isPressed"></param>
    void OnPress(bool isPressed)
    {
        if (isPressed == false)
        {
            // Releasing the press clears the cursor and the drag state, whether or not a drag
            // started.
            UICursor.Clear();
            mDragEquipGUID = 0;

            //此处就是为了禁止拖动敲击之后的上下移动效果的,此处撤销
            dragpanel.scale.y = 1;
        }
    }

    /// <summary>
    /// 飞船-->包裹
    /// </summary>
    /// <param name="go"></param>
    void OnDrop(GameObject go)
    {
        if (PackageMainUI.IsVolumeDestory() == true)
        {
            return;
        }
        UICursor.Clear();

        UIShipEquipSlot item = go.GetComponent<UIShipEquipSlot>();
        if (null == item)
        {
            return;
        }
        // A drop from an empty ship slot just ends the drag.
        if (item.EquipGUID <= 0)
        {
            mDragEquipGUID = 0;
            return;
        }

        // With 48 or more equips in the bag, the unequip is refused with the EquipUnUseError
        // message.
        if (Player.Equips.Count >= 48)
        { 
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.EquipUnUseError).mStrContent);
            return;
        }
        Replace(item.EquipGUID);


        mDragEquipGUID = 0;
    }

    private void Replace(Int64 uEquipGUID)
    {
        if (PackageMainUI.IsVolumeDestory() == true)
        {
            return;
        }
        if (uEquipGUID <= 0)
        {
            return;
        }
        Int64 guid = PackageMainUI.GetCurShipGUID();
        CSReqUnWearEquip reqMsg = new CSReqUnWearEquip();
        reqMsg.ShipGUID = guid;
        reqMsg.EquipGUID = uEquipGUID;
        Player.SendMessage(reqMsg, Player.GameSession);
        // The unwear request is sent first, and both UIs refresh only when the local UnWearEquip
        // reports success.
        if (ItemOperate.UnWearEquip(uEquipGUID, guid) == true)
        {
            PackageMainUI.FlushItem();
            UIShipEquipMain.FlushItem(guid);
        }
    }

    /// <summary>
    /// 更新光标信息
    /// </summary>
    private void UpdateCursor()
    {
        if (mDragEquipGUID > 0)
        {
            // The cursor takes the icon's current atlas and sprite.
            UICursor.Set(icon.atlas, icon.spriteName);
        }
        else
        {
            UICursor.Clear();
        }
    }

    public void Clear()
    {
        icon.atlas = null;
        icon.spriteName = null;
        // The potential marker's UISprite is cleared as well, while its SpriteLoader stays for the
        // next full refresh to reuse.
        potential.GetComponent<UISprite>().atlas = null;
        potential.GetComponent<UISprite>().spriteName = null;

        Select.gameObject.SetActive(false);
        mEquipArchive = null;

        canuse.gameObject.SetActive(false);
        gradelv.gameObject.SetActive(false);
        uiscale.scale = Vector3.one;
        uiscale.enabled = false;
    }

    public void FlushUseFlg()
    {
        // While the new marker is visible, only the tween is started, if the item is flagged, and
        // the can-use marker is left as it is.
        if (newsprite.gameObject.activeSelf == true)
        {
            if (mEquipArchive.mIsScale == true)
            {
                uiscale.enabled = true;
            }
            return;
        }
        EquipField Field = Table<EquipField>.GetField(mEquipArchive.mEquipTabID);

        //角色等级不满足使用等级
        if (mEquipArchive.mIsCanUse == false && Field.mUseLevel > Player.PlayerBase.muLevel)
        {
            // The marker shows only when the item is unusable and its use level is above the
            // player's level. For example, use level 30 at player level 25 with mIsCanUse false
            // shows it.
            canuse.gameObject.SetActive(true);
        }
        else
        {
            // Otherwise the marker is hidden, and a flagged item starts the tween.
            canuse.gameObject.SetActive(false);
            if (mEquipArchive.mIsScale == true)
            {
                uiscale.enabled = true;
                mEquipArchive.mIsScale = true;
            }
        }
    }

    public void HideSelect()
    {
        Select.SetActive(false);
    }
    #endregion
}
