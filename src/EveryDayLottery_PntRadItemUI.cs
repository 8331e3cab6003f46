/*
 * Shows one point-reward entry, a troop, item or piece of equipment chosen by a type code of 0, 1
 * or 2. Init hides every visual, looks up the entry's table row, turns on the matching icon and
 * background, and attaches a SpriteLoader set to the row's atlas and sprite. A click opens the
 * tooltip for the same type and ID.
 */
using UnityEngine;

public class EveryDayLottery_PntRadItemUI : MonoBehaviour
{
    public GameObject mSprite           = null;
    public GameObject mSpriteBackground = null;
    public GameObject mTroopsSprite     = null;
    public GameObject mTroopBackground  = null;
    public GameObject mTroopBtn         = null;
    public UILabel    mNameLable        = null;
    public UILabel    mCountLable       = null;
    public UILabel    mTipsLable        = null;

    private int       mnCount           = 0;
    private int       mType             = -1;
    private int       mnId              = -1;
    /// <summary>
    /// All four visuals are hidden first, so that when Init runs again only the new type's parts
    /// show.
    /// </summary>
    public void Init(int nType, int nId, int nCount)
    {
        mType = nType;
        mnId  = nId;
        mnCount = nCount;

        mTroopBackground.SetActive(false);
        mSpriteBackground.SetActive(false);
        mSprite.SetActive(false);
        mTroopsSprite.SetActive(false);

        string  name    = string.Empty;
        string  atlas   = string.Empty;
        string  sprite  = string.Empty;
        GameObject obj      = null; 
        mTipsLable.text = string.Empty;
        if(mType == 0)  //兵
        {
            // Troop IDs are troop types, mapped here to a ChildShipField row; the click handler
            // still passes the original troop type.
            uint id = TroopInterface.GetTabIDByTroopType((uint)mnId);
            ChildShipField field = Table<ChildShipField>.GetField(id);
            
            name   = field.mName;
            atlas  = field.AtlasDir;
            sprite = field.spriteName;
            mTipsLable.text = field.mInfo;
            
            mTroopBackground.SetActive(true);

            // Both the troop icon and its button open the tip, while items and equipment share
            // mSprite.
            UIEventListener.Get(mTroopsSprite).onClick  = OnClickBtn;
            UIEventListener.Get(mTroopBtn).onClick      = OnClickBtn;
            obj = mTroopsSprite;
        }
        else if(mType == 1)  //道具
        {
            ItemField field = Table<ItemField>.GetField(mnId);

            atlas  = field.mItemAltasName;
            sprite = field.mImageName;
            name   = field.mItemName;
            
            obj    = mSprite;
            mSpriteBackground.SetActive(true);
            
            UIEventListener.Get(mSprite).onClick        = OnClickBtn;
        }
        else if(mType == 2)  //装备
        {
            EquipField field = Table<EquipField>.GetField(mnId);
            
            atlas  = field.mEquipAltasName;
            sprite = field.mImageName;
            name   = field.mEquipName;
            
            obj    = mSprite;
            mSpriteBackground.SetActive(true);
            
            UIEventListener.Get(mSprite).onClick        = OnClickBtn;
        }
        mNameLable.text  = name;
        mCountLable.text = string.Empty+nCount.ToString();
        obj.SetActive(true);
        // The SpriteLoader is attached to whichever icon was chosen above and given that row's
        // atlas path and sprite name.
        obj.AddComponent<SpriteLoader>();
        obj.GetComponent<SpriteLoader>().atlasPath  = atlas;
        obj.GetComponent<SpriteLoader>().spriteName = sprite;
    }

    /// <summary>
    /// Troops open the ship tips panel with the troop type as the ID; items and equipment use their
    /// own tooltip helpers.
    /// </summary>
    void OnClickBtn(GameObject obj)
    {
        if(mType == 0)  //兵
        {
            UIMgr.GetInstence().ShowUI(PathConfig.ShipTips, 0, mnId, false, -1);
        }
        else if(mType == 1)  //道具
        {
            ItemToolTip.ShowToolTip(mnId);
        }
        else if(mType == 2)  //装备
        {
            EquipToolTip.ShowToolTip(mnId);
        }
    }
}
