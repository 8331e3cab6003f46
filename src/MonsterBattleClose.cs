/*
 * Hides the monster-arrival dialog, then fires OnAttackMonsterCancel.
 */
using UnityEngine;

public class MonsterBattleClose : MonoBehaviour 
{
	public GameObject target;

	void OnClick()
	{
		UIMgr.GetInstence().HideUI(PathConfig.SpaceFlight_MonArriveDlg);

		// 取消选中怪物
		EventMgr.FireEvent(EventEnum.OnAttackMonsterCancel);
	}
}
