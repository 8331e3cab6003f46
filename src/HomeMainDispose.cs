/*
 * Starts a battle using the HomeUIDispose setup, only after the player reaches the configured
 * opening level.
 */
using UnityEngine;
	
public class HomeMainDispose : MonoBehaviour 
{
    void OnClick()
    {
        if (Player.PlayerBase.muLevel < GameConfigField.GetValue(GameConfigKeys.BattleDisposeOpenLv))
        {
            // The tip is formatted with that configured opening level.
            string mStr = string.Format(StrDicField.GetStr(STRDIC_TYPE.LevelOpenFunction), GameConfigField.GetValue(GameConfigKeys.BattleDisposeOpenLv));
			CommonTip.PushMsg(mStr);
			return ;
        }
		
        HomeUIDispose mMatch = new HomeUIDispose();
        BattleDelegate.BattleStart(mMatch);
    }
}
