/*
 * Opens the navigation map on click. Players below PlayerLevel, which defaults to 3, and players
 * inside a fuben get a tip instead.
 */
using UnityEngine;

public class NavigateMapOpen : MonoBehaviour
{
	public int PlayerLevel = 3;


	private void OnClick()
	{
		// A player exactly at PlayerLevel passes.
		if (Player.PlayerBase.muLevel < this.PlayerLevel)
		{
			string text = Table<StrDicField>.GetField((int)STRDIC_TYPE.LevelOpenFunction).mStrContent;
			text = string.Format(text, this.PlayerLevel);
			CommonTip.PushMsg(text);
			return;
		}
		if (FubenMgr.IsPlayerInFuben())
		{
			string msg = Table<StrDicField>.GetField((int)STRDIC_TYPE.NoNavigateInFuben).mStrContent;
			CommonTip.PushMsg(msg);
			return;
		}
		UIMgr.GetInstence().ShowUI(PathConfig.SuperBigMapDir);
	}
}
