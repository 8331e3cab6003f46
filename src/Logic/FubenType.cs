/*
 * Dungeon kinds with codes 0 to 4, plus -1 for an unknown kind.
 */
using UnityEngine;

namespace Logic
{
    #region FubenType
    public enum FubenType
    {
        FB_UNKNOW = -1,
        FB_STORY = 0,				//剧情副本
        FB_TOWER = 1,				//爬塔副本
        FB_BOSS = 2,				//Boss副本
        FB_TRIAL = 3,				//试炼副本
        FB_SEAL = 4,                // 封印副本
    }
    #endregion
}
