/*
 * Dependency kinds start at 1 and rise implicitly to 6, so no member equals 0, the default of an
 * unset enum field.
 */
using UnityEngine;

namespace DataLogicDefine
{
    /// <summary>
    /// 物品的依赖类型，如果设置，则根据不一样的“设置”提示确认信息
    /// </summary>
    public enum ItemRelyType
    {
        RelyCommander = 1,          // 依赖指挥官，提示确认信息为“指挥官”，根据逻辑类型获取指挥官ID
        Chest1,                     // 依赖宝箱1，获取宝箱1
        Chest2,                     // 依赖宝箱2，获取宝箱2
        Chestkey1,                  // 依赖宝箱钥匙1，获取宝箱钥匙1 
        Chestkey2,                  // 依赖宝箱钥匙2，获取宝箱钥匙2
        CmdPiece,                   // 依赖指挥官碎片，比如开启免费碎片”
    }

}
