/*
 * Opens the gem UI if the gem building exists, or shows a tip about the level or the missing
 * building. The UI gets a flag that is 1 when the building is busy with its function or its own
 * work.
 */
using UnityEngine;
	
public class HomeMainGemBtn : MonoBehaviour 
{
	void OnClick ()
	{
		BuildingArchive arch = HomeData.GetBuildByType(BuildType.Build_Gem);
		if(arch == null)
		{
			BulidField buildTab = HomeTabLogic.GetBuildTabByType(BuildType.Build_Gem);
			string mStr = string.Empty;
			if (Player.PlayerBase.muLevel < buildTab.mPlayerLevel)	
			{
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
			byte bUpdState = 0;
	        if (HomeData.IsBuildFunBusy(arch, 0) || HomeData.IsBuildSelfBusy(arch, 0))
	        {
	            bUpdState = 1;
	        }
	        // The building GUID is stored in the shared static before ShowUI, so the gem UI can
	        // read which building it belongs to.
	        HomeUIBase.BuildGUID = arch.m_uBuildGUID;
	        UIMgr.GetInstence().ShowUI(PathConfig.GemMainUI, new object[] { bUpdState});
		}
	}
}
