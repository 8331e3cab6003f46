/*
 * Shows one gem socket on the inlay and removal page. ShowGem fills the icon, the first attribute
 * and the level from the tables. mIsEquipGem separates a gem already on the equipment from one
 * placed from the bag. A click acts on the parent's CurPlayType: in mode 1 a bag-placed gem goes
 * back to the bag, and in mode 2 the selection marker toggles.
 */
using UnityEngine;

public class GemInlaySlot : MonoBehaviour 
{
    public UISprite icon;
    public UILabel AttrText;
    public UILabel AttrName;
    public UISprite Select;
    public EquipInlay parentui;
    public int slot;
    public GameObject lvObj;
    public UILabel lvText;

    uint mGemTabID;
    bool mIsEquipGem = false;

    public uint GemTabID
    {
        get
        {
            return mGemTabID;
        }
    }

    public bool IsEquipGem
    {
        get
        {
            return mIsEquipGem;
        }
    }

    public bool IsSelect()
    {
        return Select.gameObject.activeSelf;
    }

    public void ShowGem(uint nGemTabID, bool IsEquipGem)
    {
        mGemTabID = nGemTabID;
        mIsEquipGem = IsEquipGem;

        ItemField item = Table<ItemField>.GetField(nGemTabID);

        SpriteLoader oldLoader = icon.gameObject.GetComponent<SpriteLoader>();
        if (null != oldLoader)
        {
            DestroyImmediate(oldLoader);
        }
        {
            SpriteLoader sl = icon.gameObject.AddComponent<SpriteLoader>();
            sl.atlasPath = item.mItemAltasName;
            sl.spriteName = item.mImageName;
        }

        GemInfoField gemInfo = Table<GemInfoField>.GetField(mGemTabID);
        // Only the first entry of mAttrList is shown, so every gem record needs at least one
        // attribute.
        ItemOperate.SetGemAttrInfo(AttrName, AttrText, (BasePropertyType)gemInfo.mAttrList[0].mAttrID, gemInfo.mAttrList[0].mValue);

        lvObj.SetActive(true);
        GemInfoField ginfo = Table<GemInfoField>.GetField(mGemTabID);
        lvText.text = "" + ginfo.mLevel;
    }

    /// <summary>
    /// Also hides the selection marker, so IsSelect returns false afterwards.
    /// </summary>
    public void Clear()
    {
        icon.atlas = null;
        icon.spriteName = null;
        AttrText.text = string.Empty;
        AttrName.text = string.Empty;

        mGemTabID = 0;
        Select.gameObject.SetActive(false);
        mIsEquipGem = false;

        lvObj.SetActive(false);
        lvText.text = string.Empty;
    }

    /// <summary>
    /// Only a gem placed from the bag is returned through FlushGemBag; a gem already on the
    /// equipment is just cleared from the display.
    /// </summary>
    public void RemoveGem()
    {
        if (mGemTabID > 0 && !mIsEquipGem)
        {
            parentui.FlushGemBag(mGemTabID);
        }
        Clear();
    }

    void OnClick()
    {
        if (mGemTabID <= 0)
        {
            return;
        }

        if (parentui.CurPlayType == 1 && !mIsEquipGem)//inlay
        {
            RemoveGem();
            Select.gameObject.SetActive(false);
        }
        else if (parentui.CurPlayType == 2)//remove
        {
            // The marker is toggled before RemoveGemFlush, so the parent can read the new state
            // through IsSelect.
            bool bSelect = Select.gameObject.activeSelf;
            Select.gameObject.SetActive(!bSelect);
            parentui.RemoveGemFlush();
        }
    }
}
