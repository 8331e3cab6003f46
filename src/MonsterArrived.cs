/*
 * Fills the monster-encounter dialog for a deploy point. It shows the point's name, the summed
 * battle force of its monster team, the physical cost, the drop icons and a model taken from the
 * matching scene object. Start shows Player.TargetID, and SailArriveDialogs can call Show with
 * another ID. BattleStart launches a navigate battle and hides the dialog through UIMgr. OnDestroy
 * also hides the equipment and item tooltips.
 */
using UnityEngine;

public class MonsterArrived : MonoBehaviour 
{
	public UILabel nameLabel;
	public UILabel forceLabel;
	public UILabel costLabel;
    public UISprite monModel;
    public GameObject[] dropIcons;

    public UIModelLoader modelScript;

	private int mDeployID;
	public int DeployID
	{
		get { return mDeployID; }
	}

	void Start()
	{
		Show((int)Player.TargetID);
        UIResHelper.LoadSpriteRes(gameObject);
	}

    void OnDestroy()
    {
        UIMgr.GetInstence().HideUI(PathConfig.EquipToolTipDir);
        UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
    }

	public void Show(int id)
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		MapDeployField iField = Table<MapDeployField>.GetField(id);
		if (null != iField)
		{
			mDeployID = id;
			nameLabel.text = iField.DeployName;

			MonsterTeamField teamField = Table<MonsterTeamField>.GetField(iField.MonsterTeamID);
			if (null != teamField)
			{
                // The cost row is keyed by the deploy row's ID and must exist whenever the team
                // row does.
                BattleCostField bcfield = Table<BattleCostField>.GetField(iField.ID);
				int nforce = GetMonsterTeamBattleForce((int)iField.MonsterTeamID);
				forceLabel.text = nforce.ToString();
				costLabel.text = bcfield.CostPhysics.ToString();
			}

			// index runs on across both loops, so items fill the slots after the equipment: two
			// equips and three items use slots 0 to 4. dropIcons needs at least as many slots as
			// both arrays together.
			int index = 0;
			if (null != iField.mShowEquips)
			{
				for (int i = 0; i < iField.mShowEquips.Length; ++i, ++index)
				{
					dropIcons[index].GetComponent<ItemSlot>().ShowEquip(iField.mShowEquips[i], ItemSlot.ItemShowType.Type_Equip);
				}
			}

			if (null != iField.mShowItems)
			{
				for (int i = 0; i < iField.mShowItems.Length; ++i, ++index)
				{
					dropIcons[index].GetComponent<ItemSlot>().ShowItem(iField.mShowItems[i], ItemSlot.ItemShowType.Type_Item);
				}
			}

            // 显示怪物模型
            GameObject monster = SpaceFlight.GetDeployObject((uint)id);
            // The model is shown only when the deploy object exists in the scene and names a
            // bundle; otherwise modelScript keeps whatever state it had.
            if (monster != null)
            {
                SpaceObj spaceObj = monster.GetComponent<SpaceObj>();
                if (spaceObj != null && !string.IsNullOrEmpty(spaceObj.bundleDir))
                {
                    modelScript.gameObject.SetActive(true);
                    modelScript.SetUIModelPath(spaceObj.bundleDir);
                }
            }
		}
	}

	public void Hide()
	{
		// Clearing the ID makes DeployID read 0 until the next Show; Close leaves it unchanged.
		mDeployID = 0;
		UIMgr.GetInstence().HideUI(PathConfig.SpaceFlight_MonArriveDlg);
	}

	public void Close()
	{
		UIMgr.GetInstence().HideUI(PathConfig.SpaceFlight_MonArriveDlg);
	}

	public void BattleStart()
	{
		NavigateBattleCondition iNavigateBattleCondition = new NavigateBattleCondition();
		NavigateBattleCommand iNavigateBattleCommand = new NavigateBattleCommand
		{
			Condition = iNavigateBattleCondition
		};

		BattleDelegate.BattleStart(iNavigateBattleCommand);

		Close();
	}

	int GetMonsterTeamBattleForce(int monsterTeamID)
	{
		int tempForce = 0;
		MonsterTeamField iMonsterTeamField = Table<MonsterTeamField>.GetField(monsterTeamID);
		// Team entries of zero or below are skipped. For example, IDs {5, 0, 7} with forces 100
		// and 250 sum to 350.
		foreach (int monsterID in iMonsterTeamField.MonsterIDs)
		{
			if (monsterID <= 0)
				continue;
			MonsterField monster = Table<MonsterField>.GetField(monsterID);
			tempForce += monster.battleForce;
		}

		return tempForce;
	}
}
