/*
 * Keeps the profile of the player being viewed in static fields shared by all callers. Plain
 * values are stored as given. The building, technology and arena setters copy the incoming data
 * into the instances already held, through CopyTo. So each getter keeps returning the same list,
 * dictionary or arena object, and a caller holding one of them sees later assignments.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 被查看的玩家数据
/// </summary>
public class OtherPlayer
{
    #region Data
    static uint muPlayerGuid = 0;         // 玩家GUID
    static byte muLv = 0;                      // 玩家等级
    static string mstrName = string.Empty;  // 玩家名字
    static uint muCreateTime = 0;              // 账号创建时间
    static byte muHeadIcon = 0;                // 头像索引
    static List<BuildingArchive> mBuildingArchive = new List<BuildingArchive>();
    static Dictionary<int, TechnologyArchive> mTechnologyArchive = new Dictionary<int, TechnologyArchive>();
    static ArenaStruct mArenaData = new ArenaStruct();

    public static uint PlayerGuid
    {
        get { return muPlayerGuid; }
        set { muPlayerGuid = value; }
    }

    public static byte Lv
    {
        get { return muLv; }
        set { muLv = value; }
    }

    public static string Name
    {
        get { return mstrName; }
        set { mstrName = value; }
    }

    public static uint CreateTime
    {
        get { return muCreateTime; }
        set { muCreateTime = value; }
    }

    public static byte HeadIcon
    {
        get { return muHeadIcon; }
        set { muHeadIcon = value; }
    }

    public static List<BuildingArchive> Buildings
    {
        get { return mBuildingArchive; }
        set
        {
            // Clearing comes first, so a null value throws in the foreach after the old buildings
            // are already gone, leaving the list empty.
            mBuildingArchive.Clear();
            foreach (BuildingArchive data in value)
            {
                BuildingArchive building = new BuildingArchive();
                data.CopyTo(building);
                mBuildingArchive.Add(building);
            }
        }
    }

    /// <summary>
    /// 被查看玩家科技的信息
    /// </summary>
    public static Dictionary<int, TechnologyArchive> Technologys
    {
        get { return mTechnologyArchive; }
        set
        {
            mTechnologyArchive.Clear();
            // 克隆值到科技里面
            foreach (TechnologyArchive data in value.Values)
            {
                TechnologyArchive technology = new TechnologyArchive();
                data.CopyTo(technology);
                // The key comes from the copied entry's muTechnologyId, not from the source
                // dictionary's key. If two entries share an id, Add throws and the dictionary is
                // left partly filled.
                mTechnologyArchive.Add((int)technology.muTechnologyId, technology);
            }
        }
    }

    public static ArenaStruct ArenaData
    {
        get { return mArenaData; }
        // The value is copied into the held object, never stored, so the reference the getter
        // returns stays the same.
        set { value.CopyTo(mArenaData); }
    }
    #endregion
}
