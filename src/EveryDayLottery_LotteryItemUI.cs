/*
 * Shows one reward from an EveryDayLotteryField row as an icon with a count, and opens the
 * matching tooltip on click. Init and OnClick test the row in the same order: currency, then item,
 * then equipment. A row that fills in several of these is treated as the first one that applies.
 */
using UnityEngine;

public class EveryDayLottery_LotteryItemUI : MonoBehaviour
{
    public GameObject mSprite;
    public GameObject mBackground;
    public UILabel mCountLable; 

    private EveryDayLotteryField pTab = null;

    public void Init(int nTab)
    {
        pTab = Table<EveryDayLotteryField>.GetField(nTab);
        mCountLable.text = string.Empty;

        string strAtlasPath = string.Empty;
        string strAtlasName = string.Empty;

        // Currency type 0 counts as valid, while item and equipment IDs must be positive, and each
        // one also needs a count above 0. If none applies, the label and the sprite names stay
        // empty.
        if (pTab.m_nCurrencyType >= 0 && pTab.m_nCurrencyCount > 0)
        {
            strAtlasPath = CurrencyField.GetMoneyIconAssetPath(false, pTab.m_nCurrencyType);
            strAtlasName = CurrencyField.GetMoneyIconImgName(false, pTab.m_nCurrencyType);

            mCountLable.text = string.Empty + pTab.m_nCurrencyCount;
        }
        else if (pTab.m_nItemID > 0 && pTab.m_nItemCount > 0)
        {
            ItemField item = Table<ItemField>.GetField(pTab.m_nItemID);

            strAtlasPath = item.mItemAltasName;
            strAtlasName = item.mImageName;

            mCountLable.text = string.Empty + pTab.m_nItemCount;
        }
        else if (pTab.m_nEquipID > 0 && pTab.m_nEquipCount > 0)
        {
            EquipField equip = Table<EquipField>.GetField(pTab.m_nEquipID);

            strAtlasPath = equip.mEquipAltasName;
            strAtlasName = equip.mImageName;

            mCountLable.text = string.Empty + pTab.m_nEquipCount;
        }


        mSprite.AddComponent<SpriteLoader>();
        mSprite.GetComponent<SpriteLoader>().atlasPath = strAtlasPath;
        mSprite.GetComponent<SpriteLoader>().spriteName = strAtlasName;
    }
	
	void OnClick()
	{
        // This uses pTab from Init, so Init must run before any click.
        if (pTab.m_nCurrencyType >= 0 && pTab.m_nCurrencyCount > 0)
        {
            ItemToolTip.ShowCurrencyTip(pTab.m_nCurrencyType, pTab.m_nCurrencyCount);
        }
        else if (pTab.m_nItemID > 0 && pTab.m_nItemCount > 0)
        {
            ItemToolTip.ShowToolTip(pTab.m_nItemID);
        }
        else if (pTab.m_nEquipID > 0 && pTab.m_nEquipCount > 0)
        {
            EquipToolTip.ShowToolTip(pTab.m_nEquipID);
        }
    }
}
