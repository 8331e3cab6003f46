/*
 * Clicking the button asks BattleDispose to update the dispose UI.
 */
using UnityEngine;

public class BattleStartBtn : MonoBehaviour
{
	public Formation mForm;
	void OnClick()
	{
		BattleDispose.UpdateDisposeUI();
	}
}
