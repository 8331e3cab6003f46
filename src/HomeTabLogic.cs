/*
 * Static lookups over the game's config tables (Table<T>) and the player's building list. Most
 * finders walk a table in order and return the first row matching a build index, type, troop id or
 * time, or null when none matches. GetStorageCount and the finish-icon finders chain these
 * lookups: they first resolve a building archive's m_uBuildType to its BulidField row, then match
 * that row's big type and type against another table. Nothing is cached between calls, and because
 * the first match wins, the order of rows in each table decides the result.
 */
using UnityEngine;

public class HomeTabLogic : MonoBehaviour 
{
    public static ResMineField GetResMineTabByBuild(int nBuildTab)
    {
        // A linear scan, so if several rows share a build index, the first one in table order is
        // returned.
        foreach (ResMineField tab in Table<ResMineField>.GetElemAt())
        {
            if (tab.mBuildIndex == nBuildTab)
            {
                return tab;
            }
        }
        return null;
    }
    public static ResStorageField GetResStorageTabByBuild(int nBuildTab)
    {
        foreach (ResStorageField tab in Table<ResStorageField>.GetElemAt())
        {
            if (tab.mBuildIndex == nBuildTab)
            {
                return tab;
            }
        }
        return null;
    }

    public static BulidField GetBuildTab(int nIndex)
    {
        // Indexes the table directly instead of scanning; callers pass an archive's m_uBuildType
        // as this index.
        return Table<BulidField>.GetField(nIndex);
    }
    
    public static BulidField GetBuildTabByType(BuildType nType)
    {
        // Matches on mType only, so the first row of that type in table order wins.
        foreach (BulidField tab in Table<BulidField>.GetElemAt())
        {
            if (tab.mType == (int)nType)
            {
                return tab;
            }
        }
        return null;
    }

    public static int GetStorageCount(BuildType Type)
    {
        int nCount = 0;
        foreach (BuildingArchive build in Player.Buildings)
        {
            BulidField tab = GetBuildTab((int)build.m_uBuildType);
            if (tab.mType == (int)BuildType.ResStorage && Type == BuildType.ResStorage || tab.mType == (int)BuildType.OreStorage && Type == BuildType.OreStorage)
            {
                 // Each counted building needs a ResStorageField row for its index, because the
                 // lookup result is used without a null check.
                 nCount += GetResStorageTabByBuild(tab.mIndex).mResMaxValue;
            }
        }
        return nCount;
    }
    public static TechOpenUpField GetTechOpenByTroopsId(int TroopsId)
    {
        foreach (TechTroopsMapField tab in Table<TechTroopsMapField>.GetElemAt())
        {
            if (tab.TroopsID == TroopsId)
            {
                // The matching map row's ID is used as the row index into TechOpenUpField, which
                // links a troop to the tech that unlocks it.
                return Table<TechOpenUpField>.GetField(tab.ID);
            }
        }
        return null;
    }
    #region BuildFinishIcon
    /// <summary>
    /// Picks the icon row whose big type and type match the building's BulidField row and whose
    /// mBuildState fits the archive's current state. If the archive is in a state not handled
    /// below, no row matches and the result is null.
    /// </summary>
    public static BuildFinishIconField GetFinishIconTab(BuildingArchive build)
    {
        BulidField tabBuild = GetBuildTab((int)build.m_uBuildType);
        foreach (BuildFinishIconField tab in Table<BuildFinishIconField>.GetElemAt())
        {
            if (tabBuild.mBigType == tab.mBuildBigType && tabBuild.mType == tab.mBuildType)
            {
                // A level-up shares the icon row of the matching build state (timed out or in
                // progress), so upgrading buildings reuse those rows.
                if (build.m_nBuildState == (sbyte)BuildState.BUILD_BUILDINGTIMEOUT || build.m_nBuildState == (sbyte)BuildState.BUILD_BUILD_LEVELUPINGIMEOUT)
                {
                    if (tab.mBuildState == (byte)BuildState.BUILD_BUILDINGTIMEOUT)
                    {
                        return tab;
                    }
                }
                else if (build.m_nBuildState == (sbyte)BuildState.BUILD_BUILDING || build.m_nBuildState == (sbyte)BuildState.BUILD_LEVELUPING)
                {
                    if (tab.mBuildState == (byte)BuildState.BUILD_BUILDING)
                    {
                        return tab;
                    }
                }
                else if(build.m_nBuildState == (sbyte)BuildState.BUILD_FINISH)
                {
                    // Only resource collectors pick an icon by busy state: busy ones show
                    // BUILD_FINISH, idle ones show BS_RESCOL.
                    if (tabBuild.mType == (byte)BuildType.ResFactory)
                    {
                        // Whether a collector is busy is judged against the current server time,
                        // so the chosen icon can change between calls.
                        if (HomeData.IsBuildBusy(build.m_uBuildGUID, Player.GetCurServerTime()))
                        {
                            if (tab.mBuildState == (byte)BuildState.BUILD_FINISH)
                            {
                                return tab;
                            }
                        }
                        else
                        {
                            if (tab.mBuildState == (byte)BuildState.BS_RESCOL)
                            {
                                return tab;
                            }
                        }
                    }
                    else
                    {
                        if (tab.mBuildState == (byte)BuildState.BUILD_FINISH)
                        {
                            return tab;
                        }
                    }
                }
            }
        }
        return null;
    }
    public static BuildFinishIconField GetFinishIconTabByType(BuildingArchive build, byte uType)
    {
        BulidField tab = GetBuildTab((int)build.m_uBuildType);
        foreach (BuildFinishIconField tabFinish in Table<BuildFinishIconField>.GetElemAt())
        {
            if (tab.mBigType == tabFinish.mBuildBigType && tab.mType == tabFinish.mBuildType && tabFinish.mBuildState == uType)
            {
                return tabFinish;
            }
        }
        return null;
    }
    public static BuildFinishIconField GetFinishIconTabByType(BuildingArchive build, BulidField tab)
    {
        // Matches on big type and type only, so the first such row in table order is returned
        // whatever its state.
        foreach (BuildFinishIconField tabFinish in Table<BuildFinishIconField>.GetElemAt())
        {
            if (tab.mBigType == tabFinish.mBuildBigType && tab.mType == tabFinish.mBuildType)
            {
                return tabFinish;
            }
        }
        return null;
    }
    #endregion
    #region FlyTime
    /// <summary>
    /// Returns the nIndex-th row (counting from zero) among the rows whose mTime equals nTime.
    /// Example: with rows timed 5, 3, 5, 5, a call with nTime 5 and nIndex 1 returns the third row.
    /// An index at or past GetFlyBuildQueueCount(nTime) gives null.
    /// </summary>
    public static FlyBuildQueueField GetFlyBuildQueueTab(int nTime, int nIndex)
    {
        int nCount = 0;
        foreach (FlyBuildQueueField tab in Table<FlyBuildQueueField>.GetElemAt())
        {
            if (tab.mTime == nTime)
            {
                if (nIndex == nCount)
                {
                    return tab;
                }
                nCount++;
            }
        }
        return null;
    }
    public static int GetFlyBuildQueueCount(int nTime)
    {
        int nCount = 0;
        foreach (FlyBuildQueueField tab in Table<FlyBuildQueueField>.GetElemAt())
        {
            if (tab.mTime == nTime)
            {
                nCount++;
            }
        }
        return nCount;
    }
    #endregion
}
