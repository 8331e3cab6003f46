/*
 * Holds one gem chosen as material for random compose. Show loads its icon and level. Clicking a
 * filled slot sends the gem back to the parent's bag through FlushBag and empties the slot.
 */
using UnityEngine;

public class GemRandNeedSlot : MonoBehaviour 
{
    public UISprite Icon;
    public GameObject LvObj;
    public UILabel LvText;
    public GemRandomComp parentui;

    uint mGemTabID;

    public uint GemTabID
    {
        get
        {
            return mGemTabID;
        }
    }

    public void Show(uint nGemTabID) 
	{
        mGemTabID = nGemTabID;

        ItemField itemField = Table<ItemField>.GetField(nGemTabID);

        // A single SpriteLoader is kept and pointed at each new gem's image.
        SpriteLoader sl = Icon.gameObject.GetComponent<SpriteLoader>();
        if (null == sl)
        {
            sl = Icon.gameObject.AddComponent<SpriteLoader>();
        }
        sl.atlasPath = itemField.mItemAltasName;
        sl.spriteName = itemField.mImageName;

        LvObj.SetActive(true);
        GemInfoField ginfo = Table<GemInfoField>.GetField(mGemTabID);
        LvText.text = "" + ginfo.mLevel;
    }

    /// <summary>
    /// The SpriteLoader stays attached, and the next Show reuses it.
    /// </summary>
    public void Clear()
    {
        Icon.atlas = null;
        Icon.spriteName = null;
        LvObj.SetActive(false);
        mGemTabID = 0;
    }

    public void OnClick()
    {
        if (mGemTabID <= 0)
        {
            return;//there are no gem
        }

        parentui.FlushBag(mGemTabID);
        Clear();
    }	
}
