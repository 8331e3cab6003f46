/*
 * Switches to the Navigate state on click once the player reaches PlayerLevel. A lower-level
 * player gets a tip that names that level.
 */
using UnityEngine;

public class HomeToNavigateBtn : MonoBehaviour
{
	private bool bChange = false;
    private int PlayerLevel = 3;

	void OnClick()
	{
        if (Player.PlayerBase.muLevel < PlayerLevel)
        {
            string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.LevelOpenFunction).mStrContent;
            str = string.Format(str, PlayerLevel);
            CommonTip.PushMsg(str);
            return;
        }

		// bChange lets only the first accepted click request the state change.
		if (!bChange)
		{
			bChange = true;
			GameState.ChangeState("Navigate");
		}
	}
}
