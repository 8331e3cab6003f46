/*
 * Shows the equipment piece that one ship holds in one equip point, which `slotType` selects.
 * `Init` or `Flush` finds that piece in `Player.ShipEquips` for a given ship and fills the grade
 * label. When it is a new piece, they also fill the icon and the potential-grade icon. While
 * enabled, the slot listens for `OnUpdateEquip` and refreshes itself when the changed piece is the
 * one it shows. Click opens a tooltip. Dragging puts the icon on the cursor until the press is
 * released.
 */
using UnityEngine;

public class UIShipEquipSlot : MonoBehaviour
{
    public UISprite icon;
    public UILabel label;
    public UILabel gradelv;
	public GameObject potential;
    public EquipPoint slotType;
    /// <summary>
    /// GUID of the piece on display. Zero means the slot is empty, and the click, drag and
    /// update-event paths all do nothing while it is not positive.
    /// </summary>
    private long mEquipGUID = 0;
    /// <summary>
    /// Nonzero only between the first drag movement of a press and its release, so the cursor is
    /// set once per drag.
    /// </summary>
    private long mDragEquipGUID = 0;
	public long EquipGUID { get{return mEquipGUID;} }

	void OnEnable()
	{
		// Registered only while enabled, so a hidden slot receives no update events and holds no
		// handler.
		EventMgr.RegisterEvent(EventEnum.OnUpdateEquip, UpdateEquipItem);
	}

	void OnDisable()
	{
		EventMgr.UnRegisterEvent(EventEnum.OnUpdateEquip, UpdateEquipItem);
	}

	void UpdateEquipItem(EventArgEx arg)
	{
		// The first event argument carries the GUID of the changed piece, read as `ulong` and
		// compared with this slot's GUID.
		if(null == arg || arg.GetCount() <= 0 || 0 >= mEquipGUID) return;

		// find this equip's shipid and equip point, 
		if (arg.Get<ulong>(0) == (ulong)mEquipGUID)
		{
			if (Player.MainShipGuid.Value <= 0)
				return;
			// The archive is looked up again through the main ship, not through the ship given to
			// `Init`. It is flushed without images, so only the GUID and the grade label change.
			EquipArchive archive = GetShipEquip((long)Player.MainShipGuid.Value, (int)this.slotType);
            if(null == archive)return;
			FlushItemData(archive);
		}
	}

	protected EquipArchive observedItem
	{
		// Resolves the shown GUID to its archive through `ItemOperate`. While the slot is empty
		// this gives null without a lookup.
		get { return (this.EquipGUID != 0) ? ItemOperate.GetShipEquipArchiveByGUID(this.EquipGUID) : null; }
	}

    /// <summary>
    /// Returns the first archive in `Player.ShipEquips` that belongs to the ship and whose table
    /// type equals the point. If an entry on that ship has no table row, the search stops with
    /// null.
    /// </summary>
    private EquipArchive GetShipEquip(long uShipGUID, int EquipPoint)
    {
        //遍历获得装备信息
        foreach (EquipArchive archive in Player.ShipEquips)
        {
            if (archive.mShipGUID.Value == uShipGUID)
            {
                EquipField field = Table<EquipField>.GetField((uint)archive.mEquipTabID);
                if (null == field) return null;

                if (EquipPoint == field.mEquipType)
                {
                    return archive;
                }
            }
        }
        return null;
    }

	public void Init(long lShipGUID)
    {
        if (lShipGUID <= 0)
        {
            Debug.LogError("UIShipEquipSlot ShipGUID is 0");
            return;
        }
        EquipArchive archive = GetShipEquip(lShipGUID, (int)slotType);
        // A table id of 0 counts as no equipment, and the slot keeps whatever it showed before.
        if (null == archive || 0 == archive.mEquipTabID) 
			return;
        FlushItemData(archive, true);
    }

	private void FlushItemData(EquipArchive item, bool abFlushImg = false)
	{
        // The GUID is stored before the table check, so a piece with no table row still counts as
        // shown for click and drag.
        mEquipGUID = item.mEquipGUID.Value;
		
		EquipField field = Table<EquipField>.GetField((uint)item.mEquipTabID);
		if(null == field) return;
		if(field.mEquipGradeLv != string.Empty)
		{
			gradelv.gameObject.SetActive(true);
			gradelv.text = field.mEquipGradeLv;
		}
		else
		{
			gradelv.gameObject.SetActive(false);
		}

        // A SpriteLoader that no PanelLoader has applied yet is reused with the current item's
        // atlas and sprite settings.
        if (abFlushImg)
        {
            SpriteLoader iconLoader = icon.gameObject.GetComponent<SpriteLoader>();
            if (null == iconLoader)
            {

                iconLoader = icon.gameObject.AddComponent<SpriteLoader>();
                icon.depth = 0;
            }
            iconLoader.atlasPath = field.mEquipAltasName;
            iconLoader.spriteName = field.mImageName;

            // about potential grade icon
            {
                // The level-up capability value picks the atlas and sprite for the potential icon.
                int lvUpCap = ItemOperate.GetEquipLvUpCapable((EquipArchive)item);
                string potentialAtlas = string.Empty, potentialSprite = string.Empty, bgSprite = string.Empty;
                ItemOperate.GetEquipCapableAtlas(lvUpCap, out potentialAtlas, out potentialSprite, out bgSprite);
                SpriteLoader loader = potential.GetComponent<SpriteLoader>();
                if (null == loader)
                    loader = potential.AddComponent<SpriteLoader>();
                loader.atlasPath = potentialAtlas;
                loader.spriteName = potentialSprite;
            }
        }
    }

    public void Flush(long lShipGUID)
    {
        // A non-positive ship GUID clears both icon atlases and the GUID but leaves the grade
        // label as it was.
        if (lShipGUID <= 0)
        {
            icon.atlas = null;
            potential.GetComponent<UISprite>().atlas = null;
			mEquipGUID = 0;
            return;
        }

		EquipArchive archive = GetShipEquip(lShipGUID, (int)slotType);
        if (null == archive || archive.mEquipGUID.Value <= 0)
		{
            icon.atlas = null;
            potential.GetComponent<UISprite>().atlas = null;
			mEquipGUID = 0;
			gradelv.gameObject.SetActive(false);
            return;
        }
        // Only a different piece reloads its images. The same GUID keeps the current display, so
        // repeated flushes cost no sprite loading.
        if (archive.mEquipGUID.Value != mEquipGUID)
        {
			FlushItemData(archive, true);
        }
        
    }

    void OnClick()
    {
		if(mEquipGUID > 0)
		{
			EquipToolTip.ShowToolTip(mEquipGUID, false);
		}
    }

    void OnDrag(Vector2 delta)
    {
        if (mDragEquipGUID == 0 && 0 < mEquipGUID)
        {
            // If the object should support being dragged, then the drag threshold should be ignored
            UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
            mDragEquipGUID = mEquipGUID;
            UpdateCursor();
            EquipToolTip.HideToolTip();
        }
    }
    void OnPress(bool isPressed)
    {
        if (isPressed)
        {

        }
        else
        {
            UICursor.Clear();
            mDragEquipGUID = 0;
        }
    }

    void UpdateCursor()
    {
        if (mDragEquipGUID != 0)
        {
            // The cursor takes the icon's current atlas and sprite, so an empty atlas gives an
            // empty cursor image.
            UICursor.Set(icon.atlas, icon.spriteName); 
        }
        else
        {
            UICursor.Clear();
        }
    }




}
