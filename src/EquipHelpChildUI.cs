/*
 * Fills one equipment list entry from an EquipField row: id, name, level text and an icon
 * SpriteLoader. The extra sprite shows only for arena equipment (mIsArenaequip == 1). Both sprites
 * are grayed unless the player's equip handbook value is nonzero, so a negative mHandBookId always
 * shows gray. Clicking opens the equip handbook panel with the stored id.
 */
using UnityEngine;

public class EquipHelpChildUI : MonoBehaviour 
{
    public UISprite mSprite;
    public UISprite mSpriteEx;
    public UILabel mNameLabel;
    public UILabel mLevelLabel;
    private int mTabID = -1;

    public void Init(EquipField pTab)
    {
        mTabID = pTab.mEquipID;
        mNameLabel.text = pTab.mEquipName;
        mLevelLabel.text = StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + ":" + pTab.mUseLevel;

        SpriteLoader mBrandLoad1 = mSprite.gameObject.AddComponent<SpriteLoader>();
        mBrandLoad1.atlasPath = pTab.mEquipAltasName;
        mBrandLoad1.spriteName = pTab.mImageName;
        mSpriteEx.gameObject.SetActive(pTab.mIsArenaequip == 1 ? true : false); 

        byte bActive = 0;
        if (pTab.mHandBookId >= 0)
        {
            bActive = Player.GetEquipHandBook(pTab.mHandBookId);
        }
        if (bActive == 0)
        {
            mSprite.SetGray(true);
            mSpriteEx.SetGray(true);
        }
    }

    void OnClick()
    {
        UIMgr.GetInstence().ShowUI(PathConfig.EquiphandbookUI, mTabID);
    }
}
