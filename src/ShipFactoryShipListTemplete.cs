/*
 * One row of the ship list. Show fills in the icon, name and level, plus the lock and main-ship
 * markers, for a ship type. A click passes the stored type to ShipFactoryMain.FreshShipInfo, and
 * mShipType stays uint.MaxValue until Show stores a type.
 */
using UnityEngine;
using System.Collections;

public class ShipFactoryShipListTemplete : MonoBehaviour
{

	public UILabel uiShipLevel;
	
	public UILabel uiShipName;

	public UISprite uiShipPic;

	public GameObject uiLock;

	public GameObject uilvIcon;

	public GameObject uiMainShip;

	public ShipFactoryMain uiShipFactoryMain;

	private uint mShipType = uint.MaxValue;

	public void ShowBack()
	{
		OnClick();
	}

	public void Show(uint nShipType,bool bLock)
	{
		// Clear turns the lock marker on and the main-ship marker off before each fill, so an
		// invalid type leaves the row locked.
		Clear();
		this.gameObject.SetActive(true);
		LeadShipField field = Table<LeadShipField>.GetField(nShipType);
		if(field == null)
		{
			Debug.LogError("ShipFactoryShipListTemplete.Show: invalid ship type = " + nShipType);
			return;
		}
		StartCoroutine(SetSpriteAsync(uiShipPic, field.AtlasDir, field.spriteName));
		uiShipName.text = field.name;

		// An owned ship stores its archive's type, which carries its current level, and shows that
		// level. An unowned one stores nShipType and lets bLock choose the lock marker.
		GUID guid = ShipInterface.IsShipExist(nShipType);
		if(guid.Value != 0)
		{
			uiLock.SetActive(false);
			uilvIcon.SetActive(true);
			ShipArchive shipArchive = ShipInterface.GetShipArchive(guid);
			if(shipArchive == null)
			{
				return;
			}
			uiShipLevel.text = "" + shipArchive.GetLevel();
			mShipType = shipArchive.muShipType;
			if(guid.Value == Player.MainShipGuid.Value)
			{
				uiMainShip.SetActive(true);
			}
		}
		else
		{
			uiLock.SetActive(bLock);
			uilvIcon.SetActive(false);
			uiShipLevel.text ="";
			mShipType = nShipType;
		}
	}

	public uint GetShipType()
	{
		return mShipType;
	}

	void OnClick()
	{
		uiShipFactoryMain.FreshShipInfo(mShipType);
	}

	void Clear()
	{
		uiLock.SetActive(true);
		uiMainShip.SetActive(false);
	}

    /// <summary>
    /// Waits for the atlas asset to finish loading before it assigns the atlas and sets the sprite
    /// name.
    /// </summary>
    IEnumerator SetSpriteAsync(UISprite uiSprite, string strImgSet, string strImg)
	{
		AssetLoader al = new AssetLoader();
		yield return StartCoroutine(al.Load(strImgSet));
		uiShipPic.atlas = (al.obj as GameObject).GetComponent<UIAtlas>();
		uiSprite.spriteName = strImg;
	}
}
