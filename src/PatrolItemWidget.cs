/*
 * One selectable slot in the patrol setup screen, either an exp-multiplier choice set by
 * SetExpInfo or a duration item set by SetInfo. It loads the item's icon from the item table,
 * shows how many the player owns and greys the icon when none are owned. A click passes the choice
 * and the slot's world position back to the owning PatrolBeforeUI, or shows an item-lack tip when
 * the required item is missing.
 */
using UnityEngine;

public class PatrolItemWidget : MonoBehaviour
{
	public UISprite itemSprite;

	public UILabel itemInfo;

	private PatrolBeforeUI mBeforeUI;

	public int mItemID;

	private int mMulType;

	private bool mExpItem;

	public void SetExpInfo(int iMul, int itemID, PatrolBeforeUI beforeUI)
	{
		// Multiplier 0 is never hidden here, even without an item row. An itemID of 0 or less then
		// loads no icon.
		if (iMul != 0 && !Table<ItemField>.IsHaveField(itemID))
		{
			base.gameObject.SetActive(false);
			return;
		}
		mExpItem = true;
		mMulType = iMul;
		mItemID = itemID;
		mBeforeUI = beforeUI;
		if (itemID > 0)
		{
			ItemField field = Table<ItemField>.GetField(itemID);
			SpriteLoader spriteLoader = itemSprite.gameObject.AddComponent<SpriteLoader>();
			spriteLoader.spriteName = field.mImageName;
			spriteLoader.atlasPath = field.mItemAltasName;
		}
	}

	public void SetInfo(int itemID, PatrolBeforeUI beforeUI)
	{
		if (!Table<ItemField>.IsHaveField(itemID))
		{
			base.gameObject.SetActive(false);
			return;
		}
		// A duration item needs both an item row and a hang row; otherwise the slot is hidden.
		if (!Table<HangField>.IsHaveField(itemID))
		{
			base.gameObject.SetActive(false);
			return;
		}
		mBeforeUI = beforeUI;
		mItemID = itemID;
		ItemField field = Table<ItemField>.GetField(itemID);
		SpriteLoader spriteLoader = itemSprite.gameObject.AddComponent<SpriteLoader>();
		spriteLoader.spriteName = field.mImageName;
		spriteLoader.atlasPath = field.mItemAltasName;
	}

	public void CheckItemEnough()
	{
		if (mItemID > 0)
		{
			int itemNumByItemId = ItemOperate.GetItemNumByItemId((uint)mItemID);
			if (itemNumByItemId <= 0)
			{
				GameTool.SetImgGray(itemSprite, true);
			}
			else
			{
				GameTool.SetImgGray(itemSprite, false);
			}
		}
		else
		{
			GameTool.SetImgGray(itemSprite, false);
		}
	}

	/// <summary>
	/// Returns true when the slot can be chosen, meaning its item count is above zero or it needs
	/// no item. mExpItem does not change the outcome, because both branches apply the same rule.
	/// </summary>
	public bool UpdateItemSprite()
	{
		bool result = false;
		if (mExpItem)
		{
			if (mItemID > 0)
			{
				int itemNumByItemId = ItemOperate.GetItemNumByItemId((uint)mItemID);
				itemInfo.text = string.Empty + itemNumByItemId;
				if (itemNumByItemId <= 0)
				{
					GameTool.SetImgGray(itemSprite, true);
					result = true;
				}
				else
				{
					GameTool.SetImgGray(itemSprite, false);
					result = false;
				}
			}
			else
			{
				itemInfo.text = string.Empty;
				GameTool.SetImgGray(itemSprite, false);
				result = false;
			}
		}
		else if (mItemID > 0)
		{
			int itemNumByItemId = ItemOperate.GetItemNumByItemId((uint)mItemID);
			itemInfo.text = string.Empty + itemNumByItemId;
			if (itemNumByItemId <= 0)
			{
				GameTool.SetImgGray(itemSprite, true);
				result = true;
			}
			else
			{
				GameTool.SetImgGray(itemSprite, false);
				result = false;
			}
		}
		else
		{
			itemInfo.text = string.Empty;
			GameTool.SetImgGray(itemSprite, false);
			result = false;
		}
		return !result;
	}

	private void OnClick()
	{
		if (mExpItem)
		{
			// Multiplier 0 is selected without checking stock.
			if (mMulType == 0)
			{
				mBeforeUI.SelectExpItem(mMulType, base.transform.position);
			}
			else if (ItemOperate.GetItemNumByItemId((uint)mItemID) <= 0)
			{
				CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ItemLack));
			}
			else
			{
				mBeforeUI.SelectExpItem(mMulType, base.transform.position);
			}
		}
		else if (ItemOperate.GetItemNumByItemId((uint)mItemID) <= 0)
		{
			CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ItemLack));
		}
		else
		{
			mBeforeUI.SelectTimeItem(mItemID, base.transform.position);
		}
	}
}
