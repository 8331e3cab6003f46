/*
 * Draws one row of the activity list and tracks its new-flag. A click on the row goes to the
 * list's callback and marks the activity viewed only if that callback opened the detail. The go
 * button runs the activity's lead and, on success, closes the activity window and marks the
 * activity viewed. While enabled, the row redraws its flag on activity-view events.
 */
using UnityEngine;


public class ActivityUI_ActivityItem : MonoBehaviour
{
	public delegate bool OnClk(ActivityField aField);

	public UISprite spriteBg;

	public UILabel labelName;

	public UILabel labelTime;

	public UILabel labelLv;

	public CommonAwardItemInfo[] itemScripts;

	public UISprite spriteNewFlag;

	public GameObject objGo;

	private ActivityUI_ActivityItem.OnClk onClk;

	private ActivityField mField;

	private bool mbFirst = true;

	public void SetInfo(ActivityField aField, ActivityUI_ActivityItem.OnClk aFun)
	{
		this.mField = aField;
		this.onClk = aFun;
		this.RefreshUI();
	}

	private void OnEnable()
	{
		EventMgr.RegisterEvent(EventEnum.OnActivityViewChg, new EventMgr.Fun(this.RefreshNewFlag));
		if (!this.mbFirst)
		{
			return;
		}
		this.mbFirst = false;
	}

	private void OnDisable()
	{
		EventMgr.UnRegisterEvent(EventEnum.OnActivityViewChg, new EventMgr.Fun(this.RefreshNewFlag));
	}

	/// <summary>
	/// NGUI calls this when the row's collider is clicked; a false return from the callback, such
	/// as while sprites load, leaves the activity unviewed.
	/// </summary>
	private void OnClick()
	{
		if (!this.onClk(this.mField))
		{
			return;
		}
		ActivityMgr.Activity_SetViewFlag(this.mField);
		this.spriteNewFlag.gameObject.SetActive(false);
	}

	private void Start()
	{
		// Assigns rather than adds, so this replaces any click handler already on objGo.
		UIEventListener.Get(this.objGo).onClick = new UIEventListener.VoidDelegate(this.OnClkGo);
	}

	private void OnClkGo(GameObject obj)
	{
		if (ActivityMgr.ProcessGoLead(this.mField))
		{
			UIMgr.GetInstence().HideUI(PathConfig.ActivityUI);
			ActivityMgr.Activity_SetViewFlag(this.mField);
		}
	}

	/// <summary>
	/// Shows the flag while ActivityMgr reports the activity as not viewed, and hides it otherwise.
	/// </summary>
	private void RefreshNewFlag(EventArgEx arg)
	{
		if (ActivityMgr.Activity_IsNotView(this.mField))
		{
			this.spriteNewFlag.gameObject.SetActive(true);
		}
		else
		{
			this.spriteNewFlag.gameObject.SetActive(false);
		}
	}

	private void RefreshUI()
	{
		this.objGo.SetActive(this.mField.mLeadInfo != null);
		this.labelName.text = this.mField.mstrName;
		this.RefreshNewFlag(null);
		this.labelTime.text = ActivityMgr.Activity_FormatTime(this.mField);
		// Uses the same colour rule as the detail panel: red below the opening level, green at or
		// above it.
		string lvText = string.Format(StrDicField.GetStr(STRDIC_TYPE.OpenLv), this.mField.miOpenLv);
		if ((int)Player.PlayerBase.muLevel < this.mField.miOpenLv)
		{
			lvText = "[FF4C4C]" + lvText;
		}
		else
		{
			lvText = "[00FF00]" + lvText;
		}
		this.labelLv.text = lvText;
		UIResHelper.SetSpriteImg(this.spriteBg, this.mField.mstrImgSet, this.mField.mstrImg);
		CommonAwardItemInfo[] array = this.itemScripts;
		for (int i = 0; i < array.Length; i++)
		{
			CommonAwardItemInfo commonAwardItemInfo = array[i];
			commonAwardItemInfo.SetShowAndHideAll(false);
			commonAwardItemInfo.ShowUI(false);
		}
		// Fills reward slots in money, item, equipment order, skipping negative types or counts
		// and stopping at the last slot; equipment always shows a count of 1.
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
					this.itemScripts[slotIdx].SetAwardEquip(this.mField.marrEquipType[l], 1);
					slotIdx++;
				}
			}
		}
	}
}
