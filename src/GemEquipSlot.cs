/*
 * Shows one piece of equipment on the gem inlay screen. ShowEquip stores its GUID, table ID and
 * origin, then loads its icon and a potential sprite chosen from the equipment's upgrade
 * capability. Clicking hands the equipment to EquipInlay.FlushInlayEquip and greys and disables
 * the slot. Flush undoes that, and UpdateState sets it again.
 */
using System;
using UnityEngine;

public class GemEquipSlot : MonoBehaviour 
{
    public EquipInlay parentui;
    public UISprite icon;
    public UISprite potential;

    long mEquipGUID;
    uint mEquipTabID;
    /// <summary>
    /// Chooses the archive lookup in LoadEquipIcon: package equipment when true, ship equipment
    /// when false.
    /// </summary>
    bool mIsPackage = true;

    public long EquipGUID
    {
        get
        {
            return mEquipGUID;
        }
    }

    public void ShowEquip(long EquipGUID, uint EquipTabID, bool IsPackage)
    {
        mEquipGUID = EquipGUID;
        mIsPackage = IsPackage;
        mEquipTabID = EquipTabID;
        LoadEquipIcon(EquipTabID);
    }

    void LoadEquipIcon(uint EquipTabID)
    {
        EquipField equipField = Table<EquipField>.GetField(EquipTabID);
        // Any SpriteLoader left from an earlier call is removed first, so every call loads the
        // icon and potential sprites of the current equipment.
        SpriteLoader oldIconLoader = icon.gameObject.GetComponent<SpriteLoader>();
        if (null != oldIconLoader)
        {
            DestroyImmediate(oldIconLoader);
        }
        {
            SpriteLoader sl = icon.gameObject.AddComponent<SpriteLoader>();
            sl.atlasPath = equipField.mEquipAltasName;
            sl.spriteName = equipField.mImageName;
        }
        // Ungreys the icon, since an earlier OnClick or UpdateState may have greyed it.
        GameTool.SetImgGray(icon, false);

        SpriteLoader oldPotentialLoader = potential.GetComponent<SpriteLoader>();
        if (null != oldPotentialLoader)
        {
            DestroyImmediate(oldPotentialLoader);
        }
        {
            EquipArchive earchieve = null;
            if (mIsPackage)
            {
                earchieve = ItemOperate.GetEquipArchiveByGUID(mEquipGUID);
            }
            else
            {
                earchieve = ItemOperate.GetShipEquipArchiveByGUID(mEquipGUID);
            }
            // The capability value from the archive selects the potential atlas and sprite through
            // GetEquipCapableAtlas.
            int nTurn = ItemOperate.GetEquipLvUpCapable(earchieve);
            string atlasPath = string.Empty;
            string sprName = string.Empty;
            string sprSec = string.Empty;
            ItemOperate.GetEquipCapableAtlas(nTurn, out atlasPath, out sprName, out sprSec);

            SpriteLoader sl = potential.gameObject.AddComponent<SpriteLoader>();
            sl.atlasPath = atlasPath;
            sl.spriteName = sprName;
        }
        ((BoxCollider)(this.gameObject.GetComponent<BoxCollider>())).enabled = true;
    }

    /// <summary>
    /// Resets the stored data and blanks both sprites. The SpriteLoader components stay attached.
    /// </summary>
    public void Clear()
    {
        mEquipGUID = 0;
        mIsPackage = true;
        mEquipTabID = 0;

        icon.atlas = null;
        icon.spriteName = null;
        potential.atlas = null;
        potential.spriteName = null;
    }

    /// <summary>
    /// Ignores empty slots, meaning a GUID of 0 or less, or a table ID of 0 or UInt32.MaxValue.
    /// Otherwise it greys the icon and turns off the collider, so the slot cannot be clicked again
    /// until Flush runs.
    /// </summary>
    public void OnClick()
    {
        if (mEquipGUID <= 0)
        {
            return;
        }

        if (mEquipTabID == 0 || mEquipTabID == UInt32.MaxValue)
        {
            return;
        }

        parentui.FlushInlayEquip(mEquipGUID, mEquipTabID, mIsPackage);
        GameTool.SetImgGray(icon, true);
        ((BoxCollider)(this.gameObject.GetComponent<BoxCollider>())).enabled = false;
    }

    /// <summary>
    /// Makes the slot clickable and normally coloured again.
    /// </summary>
    public void Flush()
    {
        GameTool.SetImgGray(icon, false);
        ((BoxCollider)(this.gameObject.GetComponent<BoxCollider>())).enabled = true;
    }

    /// <summary>
    /// Marks the slot as in use: grey icon, no clicks.
    /// </summary>
    public void UpdateState()
    {
        GameTool.SetImgGray(icon, true);
        ((BoxCollider)(this.gameObject.GetComponent<BoxCollider>())).enabled = false;
    }
}
