/*
 * Forwards a click to the linked MonsterArrived, which starts the battle and closes the dialog.
 */
using UnityEngine;

public class MonsterBattleStart : MonoBehaviour 
{
	public MonsterArrived ma;

	void OnClick()
	{
		ma.BattleStart();
	}
}
