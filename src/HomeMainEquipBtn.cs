/*
 * Opens the equipment upgrade UI if the equip building exists. If not, it shows a tip with the
 * building name, plus the required level when the player is too low.
 */
using UnityEngine;
	
public class HomeMainEquipBtn : MonoBehaviour 
{
	void OnClick ()
	{
		BuildingArchive arch = HomeData.GetBuildByType(BuildType.BUILD_Equip);
		if(arch == null)
		{
			BulidField buildTab = HomeTabLogic.GetBuildTabByType(BuildType.BUILD_Equip);
			string mStr = string.Empty;
			if (Player.PlayerBase.muLevel < buildTab.mPlayerLevel)	
			{
				// The level tip takes the building name and the required level; the not-built tip
				// takes only the name.
				mStr = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuildOpenByPlayerLv).mStrContent;
				mStr = string.Format(mStr, buildTab.mName, buildTab.mPlayerLevel);
			}
			else
			{
				mStr = Table<StrDicField>.GetField((int)STRDIC_TYPE.NotBuild).mStrContent;
				mStr = string.Format(mStr, buildTab.mName);
			}
			
			CommonTip.PushMsg(mStr);
		}
		else
		{
			UIMgr.GetInstence().ShowUI(PathConfig.EquipGradeUI);
		}
	}
}
