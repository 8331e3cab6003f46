/*
 * Saves the current battle result through BattleManager.SaveBalance when clicked.
 */
using UnityEngine;

public class SaveBattleBalance : MonoBehaviour {
	void OnClick()
	{
		BattleManager.SaveBalance();
	}
}
