/*
 * Shows one activity's detail: picture, name, description, time, required level and reward slots,
 * plus a go button when the activity has lead info. SetInfo stores the activity and the return
 * callback before redrawing. The return button calls that callback, and a successful go closes the
 * whole activity window.
 */
using UnityEngine;


public class ActivityUI_ActivityDetail : MonoBehaviour
{
	public delegate void OnClk();

	public GameObject objBtnRet;

	public UISprite spriteBg;

	public UILabel labelName;

	public UILabel labelContent;

	public UILabel labelTime;

	public UILabel labelOpenLv;

	public CommonAwardItemInfo[] itemScripts;

	public GameObject objBtnGo;

	private ActivityUI_ActivityDetail.OnClk onClk;

	private ActivityField mField;

	private bool mbFirst = true;

	public void SetInfo(ActivityField aField, ActivityUI_ActivityDetail.OnClk aFun)
	{
		this.mField = aField;
		this.onClk = aFun;
		this.mbFirst = true;
		this.RefreshUI();
	}

	private void OnEnable()
	{
		if (!this.mbFirst)
		{
			return;
		}
		this.mbFirst = !this.mbFirst;
	}

	private void Awake()
	{
		UIEventListener.Get(this.objBtnRet).onClick += new UIEventListener.VoidDelegate(this.OnClickRet);
		UIEventListener.Get(this.objBtnGo).onClick += new UIEventListener.VoidDelegate(this.OnClkGo);
	}

	private void OnClkGo(GameObject obj)
	{
		if (ActivityMgr.ProcessGoLead(this.mField))
		{
			UIMgr.GetInstence().HideUI(PathConfig.ActivityUI);
		}
	}

	private void OnClickRet(GameObject obj)
	{
		this.onClk();
	}

	private void RefreshUI()
	{
		this.objBtnGo.SetActive(this.mField.mLeadInfo != null);
		this.spriteBg.atlas = null;
		UIResHelper.SetSpriteImg(this.spriteBg, this.mField.mstrImgSet, this.mField.mstrImg);
		this.labelName.text = this.mField.mstrName;
		this.labelContent.text = this.mField.mstrDes;
		this.labelTime.text = ActivityMgr.Activity_FormatTime(this.mField);
		string s = string.Format(StrDicField.GetStr(STRDIC_TYPE.LvString), this.mField.miOpenLv);
		// The level text is red when the player is below the opening level (for example, level 20
		// against 25) and green otherwise, using NGUI colour tags.
		if ((int)Player.PlayerBase.muLevel < this.mField.miOpenLv)
		{
			this.labelOpenLv.text = "[FF4C4C]" + s;
		}
		else
		{
			this.labelOpenLv.text = "[00FF00]" + s;
		}
		// Every slot is hidden first so that slots left over from a previous activity don't show.
		CommonAwardItemInfo[] array = this.itemScripts;
		for (int i = 0; i < array.Length; i++)
		{
			CommonAwardItemInfo commonAwardItemInfo = array[i];
			commonAwardItemInfo.SetShowAndHideAll(false);
			commonAwardItemInfo.ShowUI(false);
		}
		// Slots fill in the order money, items, then equipment, skipping entries with a negative
		// type or count and dropping any past the last slot. For example, 2 money and 3 items with
		// 4 slots put money in slots 0-1 and items in 2-3, and the third item is not shown.
		int slotIdx = 0;
		for (int j = 0; j < this.mField.marrMoneyType.Length; j++)
		{
			if (this.mField.marrMoneyType[j] >= 0)
			{
				if (this.mField.marrMoneyNum[j] >= 0)
				{
					if (slotIdx < this.itemScripts.Length)
					{
						this.itemScripts[slotIdx].SetAwardMoney(this.mField.marrMoneyType[j], this.mField.marrMoneyNum[j]);
						slotIdx++;
					}
				}
			}
		}
		for (int k = 0; k < this.mField.marrItemType.Length; k++)
		{
			if (this.mField.marrItemType[k] >= 0)
			{
				if (this.mField.marrItemNum[k] >= 0)
				{
					if (slotIdx < this.itemScripts.Length)
					{
						this.itemScripts[slotIdx].SetAwardItem(this.mField.marrItemType[k], this.mField.marrItemNum[k]);
						slotIdx++;
					}
				}
			}
		}
		for (int l = 0; l < this.mField.marrEquipType.Length; l++)
		{
			if (this.mField.marrEquipType[l] >= 0)
			{
				if (slotIdx < this.itemScripts.Length)
				{
					// Equipment has no count array, so each entry shows a count of 1.
					this.itemScripts[slotIdx].SetAwardEquip(this.mField.marrEquipType[l], 1);
					slotIdx++;
				}
			}
		}
	}
}
