/*
 * Displays the random-compose result slot. Fush swaps the placeholder NormalIcon for the gem icon
 * and level, Clear swaps back, and a click on a filled slot opens the item tooltip.
 */
using UnityEngine;

public class GemRandSlot : MonoBehaviour 
{
    public UISprite Icon;
    public GameObject NormalIcon;
    public GameObject LvObj;
    public UILabel LvText;
    uint mGemTabID;

    public void Fush(uint nGemID)
    {
        NormalIcon.SetActive(false);
        Icon.gameObject.SetActive(true);
        mGemTabID = nGemID;

        ItemField itemField = Table<ItemField>.GetField(nGemID);

        // The slot keeps one sprite loader and points it at the current gem's image each time.
        SpriteLoader sl = Icon.gameObject.GetComponent<SpriteLoader>();
        if (null == sl)
        {
            sl = Icon.gameObject.AddComponent<SpriteLoader>();
        }
        sl.atlasPath = itemField.mItemAltasName;
        sl.spriteName = itemField.mImageName;

        LvObj.SetActive(true);
        GemInfoField ginfo = Table<GemInfoField>.GetField(nGemID);
        LvText.text = ginfo.mLevel.ToString();
    }

    /// <summary>
    /// Restores the placeholder; after this, clicks do nothing.
    /// </summary>
    public void Clear()
    {
        mGemTabID = 0;
        Icon.gameObject.SetActive(false);
        LvObj.SetActive(false);
        NormalIcon.SetActive(true);
    }

    /// <summary>
    /// Empty slots ignore clicks; otherwise the tooltip opens with the table ID cast to int.
    /// </summary>
    public void OnClick()
    {
        if (mGemTabID <= 0)
        {
            return;//there are no gem
        }

        ItemToolTip.ShowToolTip((int)mGemTabID);
    }	
}
