/*
 * One reward slot on the victory panel, showing an item or equipment name, a count and an icon.
 * Clicking it opens the tooltip that matches the stored drop type and IDs.
 */
using UnityEngine;
using System.Collections;

public class BattleVictoryItemBar : MonoBehaviour {
	public UILabel nameLb;
	public UILabel numberLb;
	public UISprite itemIcon;
	public long mEquipGUID;
    public int mItemID;
    public DROP_TYPE mDropType;

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The count label reads "x" plus the number but is only visible above one, so 1 shows no count
	/// and 3 shows "x3". The icon is set by attaching a SpriteLoader with the atlas path and sprite
	/// name.
	/// </summary>
	public void SetInfo(string strName, int nNum, string iconAtlasName, string iconName, int ItemID, long EquipGUID, DROP_TYPE type)
	{
        mItemID = ItemID;
		mEquipGUID = EquipGUID;
		nameLb.text = strName;
		numberLb.text = "x" + nNum.ToString();
		if(nNum > 1)
			numberLb.gameObject.SetActive( true );
		else
			numberLb.gameObject.SetActive( false );

        SpriteLoader i = itemIcon.gameObject.AddComponent<SpriteLoader>();
        i.atlasPath = iconAtlasName;
        i.spriteName = iconName;

        mDropType = type;
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
	}
	
    IEnumerator LoadSprite(string iconAtlasName, string iconName)
    {
        AssetLoader al = new AssetLoader();
        yield return StartCoroutine(al.Load(iconAtlasName));
        itemIcon.atlas = (al.obj as GameObject).GetComponent<UIAtlas>();
        itemIcon.spriteName = iconName;
    }

	/// <summary>
	/// Equipment prefers the instance GUID when it is positive, then falls back to the item ID.
	/// Other drops need a positive item ID; when the IDs are zero nothing opens.
	/// </summary>
	void OnClick()
	{
        if (mDropType == DROP_TYPE.DROP_EQUIP)
        {
            if (mEquipGUID > 0)
            {
                EquipToolTip.ShowToolTipEx(mEquipGUID, true);
            }
            else if(mItemID > 0)
            {
                EquipToolTip.ShowToolTip(mItemID);
            }
        }
        else
        {
            if (mItemID > 0)
            {
                ItemToolTip.ShowToolTip(mItemID);
            }
        }
	}
    
}
