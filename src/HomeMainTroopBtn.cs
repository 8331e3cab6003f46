/*
 * Handles a click that opens the technology screen. If no TechCenter building exists, it shows a
 * tip saying either that a higher player level is needed or that the building is not built yet.
 * Otherwise it stores that building's GUID in HomeUIBase.BuildGUID and opens the screen.
 */
using UnityEngine;

public class HomeMainTroopBtn : MonoBehaviour
{
	void OnClick()
	{
		BuildingArchive archive = HomeData.GetBuildByType(BuildType.TechCenter);
		if (archive == null)
		{
			BulidField field = HomeTabLogic.GetBuildTabByType(BuildType.TechCenter);
			string tip = string.Empty;
			if (Player.PlayerBase.muLevel < field.mPlayerLevel)
			{
				tip = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuildOpenByPlayerLv).mStrContent;
				tip = string.Format(tip, field.mName, field.mPlayerLevel);//科技中心还没建造或等级不够
			}
			else
			{
				tip = Table<StrDicField>.GetField((int)STRDIC_TYPE.NotBuild).mStrContent;
				tip = string.Format(tip, field.mName);//科技中心还没建造
			}

			CommonTip.PushMsg(tip);
			return;
		}

		HomeUIBase.BuildGUID = archive.m_uBuildGUID;
		UIMgr.GetInstence().ShowUI(PathConfig.TechnologyUI);
	}
}
