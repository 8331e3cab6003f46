/*
 * Item entry in the stuff window. ShowItem fills the name, origin text and icon from ItemField and
 * remembers the item for the goto button, while ShowEquip fills the same widgets from EquipField.
 * The goto button looks up the item's GotoField, hands a travel or open-UI lead to LeadLogic, then
 * closes the window.
 */
using UnityEngine;

public class StuffUIItemTemplete: MonoBehaviour
{
    public UILabel uiBirthTips;
    public UISprite uiPic;
    public UILabel uiName;
    public GameObject mGotoBtnObj;
    private int nItemID = -1;

    void Start()
    {
        UIEventListener.Get(mGotoBtnObj).onClick = OnGoTo;
    }

    void OnGoTo(GameObject obj)
    {
        if (nItemID == -1)
        {
            return;
        }

        ItemField itemfield = Table<ItemField>.GetField(nItemID);

        // Cleared before any check, so a second click does nothing until ShowItem runs again.
        nItemID = -1;

        // An item with no goto target returns without closing the window.
        if (itemfield.mGoToID <= 0)
        {
            return;
        }

        GotoField field = Table<GotoField>.GetField(itemfield.mGoToID);
        
        // Type 1 travels to a transfer point on a map. Type 2 opens a UI in a given game state and
        // building type.
        if (field.mType == 1)
        {
            Lead_GoTarget to = new Lead_GoTarget();
            to.Init(field.mnTransferID, field.mMapID);
            Singleton<LeadLogic>.Instance().ProcessLead(to);
        }
        else if (field.mType == 2)
        {
            Lead_OpenUI to = new Lead_OpenUI();
            to.Init(field.mGameState, field.mBuildType, field.mPathUI);
            if (Singleton<LeadLogic>.Instance().ProcessLead(to))
            {
            }
         }

        UIMgr.GetInstence().HideUI(PathConfig.StuffUIPath);
    }

    public void ShowItem(int nID)
    {
        ItemField itemfield = Table<ItemField>.GetField(nID);
        uiBirthTips.text = itemfield.mItemBirth;
        uiName.text = itemfield.mItemName;
        nItemID = nID;

        // The button is hidden for items without a goto row and for goto type 0.
        if (itemfield.mGoToID <= 0)
        {
            mGotoBtnObj.SetActive(false);
        }

        GotoField field = Table<GotoField>.GetField(itemfield.mGoToID);

        if( field != null && field.mType == 0 )
        {
            mGotoBtnObj.SetActive(false);
        }

        ((Component)uiPic).gameObject.AddComponent<SpriteLoader>();
        ((Component)uiPic).gameObject.GetComponent<SpriteLoader>().atlasPath = itemfield.mItemAltasName;
        ((Component)uiPic).gameObject.GetComponent<SpriteLoader>().spriteName = itemfield.mImageName;
    }


    public void ShowEquip(int nID)
    {
        // nItemID is not set here, so the goto button does nothing for equipment shown on a fresh
        // entry.
        EquipField equipField = Table<EquipField>.GetField(nID);
        uiBirthTips.text = equipField.mEquipName;
        uiName.text = equipField.mEquipName;
        ((Component)uiPic).gameObject.AddComponent<SpriteLoader>();
        ((Component)uiPic).gameObject.GetComponent<SpriteLoader>().atlasPath = equipField.mEquipAltasName;
        ((Component)uiPic).gameObject.GetComponent<SpriteLoader>().spriteName = equipField.mImageName;
    }
}
