/*
 * An equipment entry in an inlay view. ShowEquip records the GUID, the table id and whether the
 * item is in the package or on a ship, then loads the icon and a potential image. That image is
 * chosen from a level ItemOperate computes from the archive. Clicking a filled slot passes the
 * GUID to the parent EquipInlay's FlushEquipBag and then empties the slot.
 */
using UnityEngine;

public class InlaySlot : MonoBehaviour
{
    public UISprite icon;
    public UISprite potential;
    public EquipInlay parentui;

    private long mEquipGUID;
    private uint mEquipTabID;
    /// <summary>
    /// Picks the archive lookup in ShowEquip: package equipment by GUID when true, ship equipment
    /// otherwise.
    /// </summary>
    private bool mIsPackage = true;

    public long EquipGUID
    {
        get { return mEquipGUID; }
    }
    public uint EquipTabID
    {
        get { return mEquipTabID; }
    }
    public bool IsPackage
    {
        get { return mIsPackage; }
    }

    public void ShowEquip(long lEquipGUID, uint nEquipTabID, bool bPackage)
    {
        mEquipGUID = lEquipGUID;
        mEquipTabID = nEquipTabID;
        mIsPackage = bPackage;
        EquipField pField = Table<EquipField>.GetField(nEquipTabID);

        // Any earlier loaders are removed first, so a slot re-shown with other equipment loads
        // its new images.
        SpriteLoader oldIconLoader = icon.gameObject.GetComponent<SpriteLoader>();
        if (null != oldIconLoader)
        {
            // Destroy would leave the old loader on the object until the frame ends.
            // DestroyImmediate removes it before the new one is added.
            DestroyImmediate(oldIconLoader);
        }
        {
            SpriteLoader loader = icon.gameObject.AddComponent<SpriteLoader>();
            loader.atlasPath = pField.mEquipAltasName;
            loader.spriteName = pField.mImageName;

        }

        SpriteLoader oldPotentialLoader = potential.GetComponent<SpriteLoader>();
        if (null != oldPotentialLoader)
        {
            DestroyImmediate(oldPotentialLoader);
        }
        {
            EquipArchive pArchive = null;
            if (mIsPackage)
            {
                pArchive = ItemOperate.GetEquipArchiveByGUID(mEquipGUID);
            }
            else
            {
                pArchive = ItemOperate.GetShipEquipArchiveByGUID(mEquipGUID);
            }

            // The capability level picks the folder and image name through GetEquipCapableAtlas.
            int iLv = ItemOperate.GetEquipLvUpCapable(pArchive);

            string strDir = string.Empty;
            string imageName = string.Empty;
            string strAtlas = string.Empty;

            ItemOperate.GetEquipCapableAtlas(iLv, out strDir, out imageName, out strAtlas);

            SpriteLoader potentialLoader = potential.gameObject.AddComponent<SpriteLoader>();
            potentialLoader.atlasPath = strDir;
            potentialLoader.spriteName = imageName;
        }
    }

    /// <summary>
    /// Zeroing the GUID makes OnClick ignore the slot. mIsPackage keeps its last value.
    /// </summary>
    public void Clear()
    {
        mEquipGUID = 0;
        mEquipTabID = 0;

        icon.atlas = null;
        icon.spriteName = null;
        potential.atlas = null;
        potential.spriteName = null;
    }

    public void OnClick()
    {
        // A GUID of 0 or less marks an empty slot.
        if (mEquipGUID <= 0)
        {
            return;
        }

        parentui.FlushEquipBag(mEquipGUID);

        // The slot is cleared after the GUID is handed over, so a second click does nothing.
        Clear();
    }
}
