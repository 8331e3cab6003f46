/*
 * Shows one equipment piece as a selectable list entry. SetInfo stores the piece's GUID and a
 * callback, clears the selection and fills the entry from the equipment archive and its EquipField
 * row. The entry shows the icon, the potential bar, the position name, the required level, a lock
 * when that level is above the player's, and the grade. A click passes the stored GUID to the
 * callback, and SetSel switches between the selected and unselected backgrounds.
 */
using UnityEngine;

/// <summary>
/// @brief	续接装备
/// Prefab
///		*MagicAddTAddEquip
/// </summary>
public class MagicAddTAddEquip : MonoBehaviour
{
	public UISprite spriteIcon;			// 物品图标
	public UILabel labelName;			// 物品名称
	public UILabel labelLv;				// 等级
	public GameObject potential;		// 潜力槽
	public GameObject objLock;			// 装备不能装配时
	public UILabel labelGradeLv;		// 阶数
	public GameObject objBgSel;			// 选中背景
	public GameObject objBgNoSel;		// 未选中
	
	private long mlEuqipGuid;			// 装备唯一GUID
	public delegate void CallBackFun(  long alGuid);	// 回调来通知选中的GUID
	/// <summary>
	/// Stored only by SetInfo, so SetInfo must run before the entry can be clicked.
	/// </summary>
	private CallBackFun mFun;									// 回调函数
	
	// 设置装备续接项
	public void SetInfo(long alGuid, CallBackFun fun)
	{
		mlEuqipGuid = alGuid;
		mFun = fun;
		SetSel(false);
		
		RefreshUI();
	}
	
	// 设置装备续接项选中状态
	public void SetSel(bool abSel)
	{
		if(objBgSel != null)
			objBgSel.SetActive(abSel);
		
		if(objBgNoSel != null)
			objBgNoSel.SetActive(!abSel);
	}
	
	// 点击-包含了控件事件
	void OnClick()
	{
		// Reports this entry's GUID, leaving the reaction to whoever supplied the callback.
		mFun.Invoke(mlEuqipGuid);
	}
	
	// 刷新装备显示
	private void RefreshUI()
	{
		// 1. 装备所有数据
		EquipArchive equipArchive = GetEquipArchive(mlEuqipGuid);
		// 2. 装备表格
		EquipField equipField = Table<EquipField>.GetField((int)(equipArchive.mEquipTabID));
		// 3. 刷新基础信息(名称/类型)
		UIResHelper.SetSpriteImg(spriteIcon, equipField.mEquipAltasName, equipField.mImageName);
		// 4. 刷新潜力和星级,背景色
		int equipPotential = ItemOperate.GetEquipLvUpCapable(equipArchive);
		string outSpriteName = string.Empty;
		string lowLevelName = string.Empty;
		string upLevelName = string.Empty;
		// Only the atlas and the low-level sprite name are used for the potential bar.
		ItemOperate.GetEquipCapableAtlas(equipPotential, out outSpriteName, out lowLevelName, out upLevelName);
		
		// 潜力槽
		UIResHelper.SetSpriteImg(potential.GetComponent<UISprite>(), outSpriteName, lowLevelName);
		
		// 等级
		labelName.text = Table<StrDicField>.GetField((int)(STRDIC_TYPE.EquipPos1 + equipField.mEquipType)).mStrContent;
		labelLv.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.LvString), equipField.mUseLevel);
		// The lock shows while the piece's use level is above the player's level.
		objLock.SetActive( (equipField.mUseLevel > Player.PlayerBase.muLevel) );
		
		// 阶
		labelGradeLv.text = equipField.mEquipGradeLv;
	}
	
	// 获取装备-唯一ID
	private EquipArchive GetEquipArchive(long alGuid)
	{
		// The bag store is tried first, then the ship store. The result is null when neither holds
		// the GUID.
		EquipArchive equipArchive = null;
		if (equipArchive == null)
		{
			equipArchive = ItemOperate.GetEquipArchiveByGUID(alGuid);
		}
		if (equipArchive == null)
		{
			equipArchive = ItemOperate.GetShipEquipArchiveByGUID(alGuid);
		}
		return equipArchive;
	}
}
