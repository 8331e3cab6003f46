/*
 * One pooled gem row shared by two panels: mType decides whether a click offers the gem to
 * EquipInlay for a hole or to GemRandomComp. ShowItem sets the icon, level and a count; a click
 * spends one from the count only when the parent panel accepts the gem, and Flush or DecreaseCout
 * move the count afterwards. A count of 0 grays the icon and disables the BoxCollider so the row
 * takes no clicks.
 */
using System;
using UnityEngine;

public class GemBagSlot : MonoBehaviour
{
    public UILabel Num;
    public UISprite icon;
    public GameObject parentUI;
    public GameObject lvObj;
    public UILabel lvText;
    public enum Type
    {
        Type_Inlay,  
        Type_Rand,
    }
    public GemBagSlot.Type mType;

    /// <summary>
    /// Gem table id shown; 0 after Clear, which makes OnClick ignore the row.
    /// </summary>
    private uint mItemTabID;
    /// <summary>
    /// Displayed count, changed locally by clicks, Flush and DecreaseCout without rereading the
    /// bag.
    /// </summary>
    private int mGemCount;
    public uint GemTabID
    {
        get
        {
            return mItemTabID;
        }
    }

    /// <summary>
    /// nNum may be 0 or negative when EquipInlay subtracted pending holes; such rows are grayed
    /// with their collider off.
    /// </summary>
    public void ShowItem( uint ItemTabID , int nNum)
    {
        mItemTabID = ItemTabID;
        ItemField pItemFeild = Table<ItemField>.GetField(ItemTabID);

        // The loader is replaced on each call, so a reused slot shows the atlas and sprite of the
        // item it is given now.
        SpriteLoader oldLoader = icon.gameObject.GetComponent<SpriteLoader>();
        if ( null != oldLoader )
        {
            DestroyImmediate(oldLoader);
        }
        {
            SpriteLoader loader = icon.gameObject.AddComponent<SpriteLoader>();
            loader.atlasPath = pItemFeild.mItemAltasName;
            loader.spriteName = pItemFeild.mImageName;
        }

        mGemCount = nNum;
        // When nNum is not positive the Num label is not written, so it keeps what the row last
        // showed, empty after Clear.
        if (mGemCount > 0)
        {
            Num.text = mGemCount.ToString();
            GameTool.SetImgGray(icon, false);
            gameObject.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            GameTool.SetImgGray(icon, true);
            gameObject.GetComponent<BoxCollider>().enabled = false;
        }

        lvObj.SetActive(true);
        GemInfoField pInfo = Table<GemInfoField>.GetField(mItemTabID);
        lvText.text = "" + pInfo.mLevel;
    }

    public void Clear()
    {
        Num.text = "";
        icon.atlas = null;
        icon.spriteName = null;
        lvObj.SetActive(false);
        lvText.text = "";
        mItemTabID = 0;
        mGemCount = 0;
    }

    /// <summary>
    /// In EquipInlay removal mode (CurPlayType 2) clicks are refused with a tip; otherwise the
    /// parent's FlushInlayGem or FlushNeedGem must return true before the count drops.
    /// </summary>
    void OnClick()
    {
        if (mItemTabID <= 0 || mGemCount <= 0)
        {
            return;
        }

        //宝石镶嵌
        if (mType == Type.Type_Inlay)
        {
            EquipInlay mParent = parentUI.GetComponent<EquipInlay>();
            if (mParent.CurPlayType == 2)
            {
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.GemRemoveClickGemBagError));
                return;
            }
            if (!mParent.FlushInlayGem(mItemTabID))
            {
                return;
            }
        }
            //宝石提升
        else if (mType == Type.Type_Rand)
        {
            GemRandomComp mParent = parentUI.GetComponent<GemRandomComp>();
            if (!mParent.FlushNeedGem(mItemTabID))
            {
                return;
            }
        }

        //刷新
        mGemCount--;
        // A count of 1 drops to 0, clearing the label and disabling the row; a count of 3 drops to
        // 2 and only the label changes.
        if (mGemCount <= 0)
        {
            mGemCount = 0;
            Num.text = "";
            GameTool.SetImgGray(icon, true);
            gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        else if (mGemCount > 0)
        {
            Num.text = mGemCount.ToString();
        }
    }

    /// <summary>
    /// Returns one gem to the row: the count rises by one and the row is re-enabled on every call,
    /// whatever value the count reaches.
    /// </summary>
    public void Flush()
    {
        mGemCount++;
        if (mGemCount > 0)
        {
            Num.text = mGemCount.ToString();
        }
        GameTool.SetImgGray(icon, false);
        gameObject.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Repeats the tail of OnClick without asking a parent panel, clamping the count at 0.
    /// </summary>
    public void DecreaseCout()
    {
        mGemCount--;
        if (mGemCount <= 0)
        {
            mGemCount = 0;
            Num.text = "";
            GameTool.SetImgGray(icon, true);
            gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        else 
        {
            Num.text = mGemCount.ToString();
        }
    }
}
