/*
 * Opens the alliance building when it exists. If not, it tells the player either the level needed
 * or that the building is missing.
 */
using UnityEngine;
	
public class HomeMainAllianceBtn : MonoBehaviour 
{
    void OnClick()
    {
        //获得联盟建筑，赋值GUID。如果有联盟建筑，则直接联盟
		BuildingArchive buildArch = HomeData.GetBuildByType(BuildType.BUILD_ALLIANCE);
		
		if (buildArch != null)
		{
			// With the building present, the method refreshes the alliance message, turns off
			// BuildTrends and clears that building's build-finished UI.
			AllianceMsg.UpdateAllianceMse(0);
            AllianceMsg.BuildTrends = false;
            BuildFinishUI_List.ClearBuildUpUI(buildArch.m_uBuildGUID);
		}
		else
		{
			string mStr = string.Empty;
			
			BulidField bftab = HomeTabLogic.GetBuildTabByType(BuildType.BUILD_ALLIANCE);
			
			if (Player.PlayerBase.muLevel < bftab.mPlayerLevel) 
			{
				mStr = Table<StrDicField>.GetField((int)STRDIC_TYPE.OpenBuildingAlliance).mStrContent;
				// The message is formatted with the level the building table requires.
				mStr = string.Format(mStr, bftab.mPlayerLevel);
			}
			else
			{
				mStr = Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAllianceBuild).mStrContent;
			}
			
			CommonTip.PushMsg(mStr);
		}
    }
}
