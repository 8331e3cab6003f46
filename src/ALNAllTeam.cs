using UnityEngine;
/// <summary>
/// /联盟副本前端数据结构
/// </summary>
public enum ALNAllTeamDataFlag
{
    ALLTEAMDATA_FREE = 0,				//未使用列表
    ALLTEAMDATA_HOLD = 1,				//持有列表
    ALLTEAMDATA_CHANGE = 2,			//已修改列表
    ALLTEAMDATA_DEL = 3,				//删除列表
    ALLTEAMDATA_WIRTE = 4,				//写入列表
};

/// <summary>
/// 联盟联盟组队
/// </summary>
public enum ALNBATTYPE
{
    ALN_BAT_ATT = 0,			//进攻
    ALN_BAT_DEF = 1,			//防守
    /// <summary>
    /// Marks the number of battle types, for sizing and bounds, not an actual side.
    /// </summary>
    ALN_BAT_MAX = 2,
};
