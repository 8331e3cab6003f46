/*
 * Finds the player's building record by GUID with a linear scan of Player.Buildings, then looks up
 * its type id in the BulidField table to get a level; if either lookup fails, the level is 0.
 */
using UnityEngine;


public class  BuildInterface : MonoBehaviour
{
    // 通过GUID来获取建筑数据
    public static BuildingArchive GetBuildArchive(GUID guid)
    {
        foreach (var buildData in Player.Buildings)
        {
            if (buildData.m_uBuildGUID == (ulong)guid.Value)
            {
                return buildData;
            }
        }

        return null;
    }
    
    
    // 获取建筑等级
    public static int GetBuildLv(GUID guid)
    {
        BuildingArchive archive = GetBuildArchive(guid);

		if( archive == null )
		{
			return 0;
		}

		uint tabID = archive.m_uBuildType;
		BulidField field = Table<BulidField>.GetField( tabID );

		if( field == null )
		{
			return 0;
		}

		return field.mLevel;
    }
}
