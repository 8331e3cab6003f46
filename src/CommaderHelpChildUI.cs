/*
 * Fills one commander list entry from a CommanderField row. It stores the row id, shows the name
 * and attaches SpriteLoaders for the portrait and the selected background. Both sprites are grayed
 * unless the player's handbook value is nonzero, so a negative mHandBookId always shows gray.
 * Clicking the entry opens the handbook panel with the stored id.
 */
using UnityEngine;

public class CommaderHelpChildUI : MonoBehaviour 
{
    public UISprite mBackground;
    public UISprite mSprite;
    public UILabel mName;
    public int mTabID;

    public void Init(CommanderField pTab)
    {
        mTabID = pTab.mID;

        mName.text = pTab.mCommanderName;

        SpriteLoader mBrandLoad1 = mSprite.gameObject.AddComponent<SpriteLoader>();
        mBrandLoad1.atlasPath = pTab.mAltas;
        mBrandLoad1.spriteName = pTab.mImageName;

        SpriteLoader mBrandLoad2 = mBackground.gameObject.AddComponent<SpriteLoader>();
        mBrandLoad2.atlasPath = pTab.mSelectAltas;
        mBrandLoad2.spriteName = pTab.mSelectImageName;


        //置灰显示
        byte bActive = 0;
        if (pTab.mHandBookId >= 0)
        {
            bActive = Player.GetCommanderHandBook(pTab.mHandBookId);
        }
        if (bActive == 0)
        {
            mBackground.SetGray(true);
            mSprite.SetGray(true);
        }
        
    }

    void OnClick()
    {
        UIMgr.GetInstence().ShowUI(PathConfig.CommanderhandbookUI, mTabID);
    }
}
