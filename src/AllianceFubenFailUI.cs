/*
 * Fills a battle result popup from the battle award the manager cached, showing zeros when none is
 * cached, and its exit button hides the stage reward UI.
 */
using UnityEngine;

public class AllianceFubenFailUI : MonoBehaviour
{
	public UILabel labelHurt;
	public UILabel labelAllianceMoney;
	public GameObject objExit;

	void Start()
	{
		UIEventListener.Get(objExit).onClick += Exit;
		AllianceFubenMgr.BattleAward data = AllianceFubenMgr.Instance().GetBattleAward();
		if(null == data)
		{
			labelHurt.text = "0";
			labelAllianceMoney.text = "x0";
		}
		else
		{
			labelHurt.text = "" + data.muHp;
			uint skillValue = CommanderOpeater.GetCommanderSKillEffect(CommanderSkillLogicID.CSL_ALLIANCE);
			// This is the manager's bonus formula: base 200 with skill 15 gives 200 + 3000/100 =
			// 230, and integer division drops any fraction.
			uint allianceMoney = data.muAllianceMoney + skillValue * data.muAllianceMoney / 100;
			labelAllianceMoney.text = "x" + allianceMoney;
		}
	}

	void Exit(GameObject obj)
	{
		UIMgr.GetInstence().HideUI(PathConfig.AillianceStageRewardUI);
	}
}
