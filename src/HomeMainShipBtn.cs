/*
 * Opens the ship factory UI if the factory exists, or shows a tip about the required level or the
 * missing building.
 */
using UnityEngine;
	
public class HomeMainShipBtn : MonoBehaviour 
{
	void OnClick ()
	{
		BuildingArchive arch = HomeData.GetBuildByType(BuildType.ShipFactory);
		if(arch == null)
		{
			//战士工厂没有建造
			BulidField buildTab = HomeTabLogic.GetBuildTabByType(BuildType.ShipFactory);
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
	        // The UI gets 1 when the factory is busy with its function or its own work, and 0
	        // otherwise.
	        if (HomeData.IsBuildFunBusy(arch, 0) || HomeData.IsBuildSelfBusy(arch, 0))
	        {
	            bUpdState = 1;
	        }
	        // The GUID is stored before ShowUI so the opened UI knows which factory it shows.
	        HomeUIBase.BuildGUID = arch.m_uBuildGUID;
	        UIMgr.GetInstence().ShowUI(PathConfig.ShipFactoryUI, new object[] { bUpdState});
		}
	}
}
