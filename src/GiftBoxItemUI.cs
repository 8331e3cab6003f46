/*
 * Shows one reward from a FlyBuildField row: Show takes the item id at nIndex and loads its sprite
 * and name through ItemField. Clicking the sprite then opens that item's tooltip.
 */
using UnityEngine;

public class GiftBoxItemUI : MonoBehaviour {
	
	public UISprite mSprite;
	public UILabel mNameLabel;
	public UILabel mCountLabel;
	
	/// <summary>
	/// Holds -1 until Show runs, and OnClick ignores clicks while it is -1.
	/// </summary>
	private int mItemId = -1;

	void Awake()
	{
		UIEventListener.Get(mSprite.gameObject).onClick = OnClick;
	}
	
	void OnClick(GameObject obj)
	{
		if(mItemId == -1)
		{
			return;
		}
		ItemToolTip.ShowToolTip(mItemId);
    }
	
	public void Show(int nTabID, int nIndex)
	{
        gameObject.SetActive(true);
        FlyBuildField trechest = Table<FlyBuildField>.GetField((uint)nTabID);
		int itemId = trechest.mItemList[nIndex];
		ItemField itemData =  Table<ItemField>.GetField(itemId);

		mSprite.gameObject.AddComponent<SpriteLoader>();
		mSprite.gameObject.GetComponent<SpriteLoader>().atlasPath = itemData.mItemAltasName;
		mSprite.gameObject.GetComponent<SpriteLoader>().spriteName = itemData.mImageName;
		mSprite.gameObject.SetActive(true);
		mNameLabel.text = itemData.mItemName;
        mItemId = itemId;
    }
}
