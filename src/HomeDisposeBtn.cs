/*
 * Clicking starts a BattleDelegate flow with a new HomeUIDispose.
 */
using UnityEngine;

public class HomeDisposeBtn : MonoBehaviour {

	void OnClick()
	{
		HomeUIDispose Dispose = new HomeUIDispose();
		BattleDelegate.BattleStart(Dispose);
	}
}
