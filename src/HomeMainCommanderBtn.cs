/*
 * Opens the commander recruit UI with argument 1 once the commander feature is unlocked, and
 * clears the commander blink hint.
 */
using UnityEngine;
	
public class HomeMainCommanderBtn : MonoBehaviour 
{
	void OnClick()
	{
		if (HomeData.CheckFunOPen(BuildType.Commond) == false)	return ;
		
		UIMgr.GetInstence().ShowUI(PathConfig.CommanderRecruitUI, new object[]{(byte)1});
		
		BlinkTipCollect.ToggleCommander = false;
	}
}
