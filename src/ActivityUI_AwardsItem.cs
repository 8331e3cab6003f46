/*
 * Shows one award type's title, countdown and reward items, and requests the claim when its award
 * button is clicked.
 */
using UnityEngine;


public class ActivityUI_AwardsItem : MonoBehaviour
{
	public UILabel labelName;

	public TimeLabel labelTime;

	public GameObject objAward;

	public CommonAwardItemInfo[] mItem;

	/// <summary>
	/// True while this row's content is built, so repeated refreshes of a visible row don't refill
	/// it.
	/// </summary>
	private bool mbShow;

	/// <summary>
	/// Holds eMax until UpdateAward assigns the real type, which ClkAward then sends.
	/// </summary>
	private ActivityUI_AwardsLogic.AwardTypeEnum mType = ActivityUI_AwardsLogic.AwardTypeEnum.eMax;

	private void Start()
	{
		UIEventListener.Get(this.objAward).onClick += new UIEventListener.VoidDelegate(this.ClkAward);
		this.labelTime.mstrTemp = StrDicField.GetStr(STRDIC_TYPE.ActivityAward_TimeStr);
	}

	/// <summary>
	/// Hides the row when the award isn't to be shown and resets mbShow so that its next showing
	/// rebuilds the content. Returns true only when content was built in this call; a row that is
	/// already visible returns false unchanged.
	/// </summary>
	public bool UpdateAward(ActivityUI_AwardsLogic.AwardTypeEnum ltype)
	{
		this.mType = ltype;
		ActivityUI_AwardsLogic.AwardInfo awardInfo = Singleton<ActivityUI_AwardsLogic>.Instance().GetAwardInfo(this.mType);
		base.gameObject.SetActive(awardInfo.IsShow);
		if (!awardInfo.IsShow)
		{
			this.mbShow = false;
			return false;
		}
		if (this.mbShow)
		{
			return false;
		}
		this.mbShow = true;
		this.labelName.text = Singleton<ActivityUI_AwardsLogic>.Instance().GetAwardTitleStr(this.mType);
		this.labelTime.SetTimer(awardInfo.GetOverTime());
		int slotIndex = 0;
		// Non-null items take consecutive slots in list order; for example, money, null, item
		// fills slots 0 and 1. The remaining slots are then hidden.
		foreach (ActivityUI_AwardsLogic.AwardItem awardItem in awardInfo.GetItemList())
		{
			if (awardItem.mTypeEnum != ActivityUI_AwardsLogic.AwardItem.ItemTypeEnum.eNull)
			{
				switch (awardItem.mTypeEnum)
				{
				case ActivityUI_AwardsLogic.AwardItem.ItemTypeEnum.eMoney:
					this.mItem[slotIndex].SetAwardMoney((int)awardItem.mlItemType, (int)awardItem.mlItemValue);
					break;
				case ActivityUI_AwardsLogic.AwardItem.ItemTypeEnum.eItem:
					this.mItem[slotIndex].SetAwardItem((int)awardItem.mlItemType, (int)awardItem.mlItemValue);
					break;
				case ActivityUI_AwardsLogic.AwardItem.ItemTypeEnum.eEquip:
					this.mItem[slotIndex].SetAwardEquip((int)awardItem.mlItemType, (int)awardItem.mlItemValue);
					break;
				case ActivityUI_AwardsLogic.AwardItem.ItemTypeEnum.eAllianceMoney:
					this.mItem[slotIndex].SetAllianceMoney((int)awardItem.mlItemValue);
					break;
				}
				slotIndex++;
			}
		}
		for (int i = slotIndex; i < this.mItem.Length; i++)
		{
			this.mItem[i].gameObject.SetActive(false);
		}
		return true;
	}

	private void ClkAward(GameObject obj)
	{
		Singleton<ActivityUI_AwardsLogic>.Instance().GetAwardDispatch(this.mType);
	}
}
