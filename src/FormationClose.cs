/*
 * Click handler that sets ShipOperate.mIsCalcEffect, cancels the battle and disables FubenMgr auto
 * execution.
 */
using UnityEngine;

public class FormationClose : MonoBehaviour {
	public Formation mForm;
	void OnClick(){
		ShipOperate.mIsCalcEffect = true;

		BattleDelegate.OnBattleCancel ();
		FubenMgr.SetAutoExec(false);
	}
}
