/*
 * On click, shows the result panel filled with the current calculate info, then hides the button
 * itself.
 */
using UnityEngine;

public class SkipBattleBtn : MonoBehaviour {

	public BattlePlayer mBP;
    public BattleCalculate mBC;

	void OnClick () 
	{
        mBC.gameObject.SetActive(true);

        mBC.ShowInfo( BattleManager.GetBattleCalculateInfo() );

        gameObject.SetActive(false);
	}
}
