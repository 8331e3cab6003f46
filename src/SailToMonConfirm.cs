/*
 * Fills the monster sail dialog for the clicked deploy: name, total monster battle force,
 * CostPhysics, drop preview slots, and a sail time refreshed every second. Start picks the target
 * ID and calls Show to fill the widgets. Sail confirms through SpaceFlight in the space scene or
 * through NavigateMap elsewhere. Hide then cancels the refresh and closes the dialog and the item
 * tooltips.
 */
using UnityEngine;

public class SailToMonConfirm : MonoBehaviour
{
	public UILabel title;

	public UILabel battleForce;

	public UILabel battleCost;

	public UILabel sailTime;

	public UISprite monsterModel;

	public GameObject CloseBtn;

	public GameObject[] dropItem;

	private uint mTargetID;


	private void OnEnable()
	{
	}


	private void Start()
	{
		UIEventListener.Get(this.CloseBtn).onClick = new UIEventListener.VoidDelegate(this.OnClickCloseBtn);
		if (SpaceFlight.IsSpaceScene)
		{
			// NavigateMap.ClickedID reads SpaceFlight.ClickedID, so both branches give the clicked
			// ID.
			this.mTargetID = SpaceFlight.ClickedID;
		}
		else
		{
			this.mTargetID = NavigateMap.ClickedID;
		}
		this.Show(this.mTargetID);
		UIResHelper.LoadSpriteRes(base.gameObject);
	}


	public void Show(uint id)
	{
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(true);
		}
		MapDeployField field = Table<MapDeployField>.GetField(id);
		// An ID with no table row leaves the widgets unchanged.
		if (field != null)
		{
			this.mTargetID = id;
			this.title.text = field.DeployName;
			int arriveTime = 0;
			this.sailTime.text = GameTool.GetStrTimeBySecond(arriveTime);
			// Refreshes the sail time every second, starting now. Each Show call adds another
			// repeat, and Hide's CancelInvoke stops them all.
			base.InvokeRepeating("UpdateArriveTime", 0f, 1f);
			MonsterTeamField teamField = Table<MonsterTeamField>.GetField(field.MonsterTeamID);
			if (teamField != null)
			{
				// costField is read without a null check, so a monster deploy needs a BattleCostField
				// row with the same id.
				BattleCostField costField = Table<BattleCostField>.GetField(field.ID);
				this.battleForce.text = this.GetMonsterTeamBattleForce((int)field.MonsterTeamID).ToString();
				this.battleCost.text = costField.CostPhysics.ToString();
				this.UpdateArriveTime();
			}
			int slotIndex = 0;
			if (field.mShowEquips != null)
			{
				// Equipment fills the first slots and items follow, so dropItem needs at least as
				// many entries as both lists together.
				for (int i = 0; i < field.mShowEquips.Length; i++)
				{
					this.dropItem[slotIndex].GetComponent<ItemSlot>().ShowEquip(field.mShowEquips[i], ItemSlot.ItemShowType.Type_Equip);
					slotIndex++;
				}
			}
			if (field.mShowItems != null)
			{
				for (int j = 0; j < field.mShowItems.Length; j++)
				{
					this.dropItem[slotIndex].GetComponent<ItemSlot>().ShowItem(field.mShowItems[j], ItemSlot.ItemShowType.Type_Item);
					slotIndex++;
				}
			}
			// Slots past the filled count are hidden.
			for (int k = 0; k < this.dropItem.Length; k++)
			{
				this.dropItem[k].SetActive(k < slotIndex);
			}
		}
	}


	public void Hide()
	{
		base.CancelInvoke();
		UIMgr.GetInstence().HideUI(PathConfig.SpaceFlight_MonsterDlg);
		UIMgr.GetInstence().HideUI(PathConfig.EquipToolTipDir);
		UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
	}


	public void Sail()
	{
		if (SpaceFlight.IsSpaceScene)
		{
			SpaceFlight.SailConfirm();
		}
		else
		{
			NavigateMap.SailConfirm();
		}
		// Hide runs after the confirm, which also cancels the arrive-time repeat.
		this.Hide();
	}


	private void UpdateArriveTime()
	{
		int arriveTime = SpaceFlight.CalcToTargetTime((int)this.mTargetID);
		this.sailTime.text = GameTool.GetStrTimeBySecond(arriveTime);
	}


	private int GetMonsterTeamBattleForce(int monsterTeamID)
	{
		int totalForce = 0;
		MonsterTeamField field = Table<MonsterTeamField>.GetField((uint)monsterTeamID);
		int[] monsterIDs = field.MonsterIDs;
		// Sums the battleForce of each monster and skips IDs of 0 or less; IDs 101, 0 and 102 with
		// forces 500 and 300 give 800.
		for (int i = 0; i < monsterIDs.Length; i++)
		{
			int monsterID = monsterIDs[i];
			if (0 < monsterID)
			{
				MonsterField monsterField = Table<MonsterField>.GetField(monsterID);
				totalForce += monsterField.battleForce;
			}
		}
		return totalForce;
	}


	private void OnClickCloseBtn(GameObject go)
	{
		this.Hide();
	}
}
