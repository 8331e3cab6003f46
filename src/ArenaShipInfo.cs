/*
 * Shows one ship slot: a sprite and level from the lead-ship or child-ship table, plus one
 * attribute line that InitEye colours and formats.
 */
using UnityEngine;

public class ArenaShipInfo : MonoBehaviour {

    public UISprite ShipSprite;
    public UILabel EyeText;
    public UILabel ShipLvText;
    public GameObject LVTitle;
	public int Slot;
	
    // Use this for initialization
    void Start () {
	}

    public void Clear()
    {
        ShipSprite.atlas = null;
        EyeText.text = string.Empty;
        ShipLvText.text = string.Empty;
    }

    public void ShowMainShip(uint nShipTabID, AttrValue attr)
    {
        LeadShipField info = Table<LeadShipField>.GetField(nShipTabID);
        // The atlas is cleared before SetSpriteImg assigns the new image.
        ShipSprite.atlas = null;
        UIResHelper.SetSpriteImg(ShipSprite, info.AtlasDir, info.spriteName);
        ShipLvText.text = info.mShipLevel.ToString();

        InitEye(attr);
    }

    public void ShowTroops(uint nTroopID, AttrValue attr)
    {
        ChildShipField info = Table<ChildShipField>.GetField(nTroopID);
        ShipSprite.atlas = null;
        UIResHelper.SetSpriteImg(ShipSprite, info.AtlasDir, info.spriteName);
        ShipLvText.text = info.mLv.ToString();

        InitEye(attr);
    }

    void InitEye(AttrValue attr)
    {
        EyeText.color = PlayerInterface.GetAttrColorByID((BasePropertyType)attr.mAttrID);
        // IDs 5 and 6 show value/10 with %, IDs 9, 13 and 15 the raw value with %, and other IDs
        // under 100 the raw value without %. IDs of 100 or more show the raw value with %.
        if (attr.mAttrID < 100)
        {
            //有%号的属性
            if (attr.mAttrID == 5 || attr.mAttrID == 6)
            {
                EyeText.text = PlayerInterface.GetAttrNameByID((BasePropertyType)attr.mAttrID)
                    + ""
                    + (attr.mValue / 10)
                    + "%";
            }
            else if (attr.mAttrID == 9 || attr.mAttrID == 13 || attr.mAttrID == 15)
            {
                EyeText.text = PlayerInterface.GetAttrNameByID((BasePropertyType)attr.mAttrID)
                    + ""
                    + attr.mValue
                    + "%";
            }
            else
            {
                //无%号的属性
                EyeText.text = PlayerInterface.GetAttrNameByID((BasePropertyType)attr.mAttrID) + "" + attr.mValue;
            }
        }
        else
        {
            //返回有%号的属性
            EyeText.text = PlayerInterface.GetAttrNameByID((BasePropertyType)attr.mAttrID) + "" + attr.mValue + "%";
        }
    }
}
