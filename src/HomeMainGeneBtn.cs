/*
 * Opens the talent UI once the talent feature is unlocked.
 */
using UnityEngine;
	
public class HomeMainGeneBtn : MonoBehaviour 
{
	void OnClick ()
	{
		if (HomeData.CheckFunOPen(BuildType.Build_Talent) == false)	return ;
		
		UIMgr.GetInstence().ShowUI(PathConfig.TalentUIPath);
	}
}
