/*
 * Result codes for item operations, each with an explicit value from 0 to 12. There is one failure
 * code and one bag-full code; every other code reports a success: use, sale, equipping, battery
 * insertion and upgrade, star upgrade, gather count, batch dismantle or adding to a ship.
 */
using UnityEngine;
namespace DataLogicDefine
{
    /// <summary>
    /// 道具操作返回的枚举
    /// </summary>
    public enum ItemOperateResult
    {
        RESULT_USE_ITEM_SUCCEED = 0,       // 物品使用成功 
        RESULT_FAILE = 1,                  //物品使用失败

        RESULT_SELL_ITEM_SUCCEED = 2,      // 卖物品成功
        RESULT_SELL_EQUIP_SUCCEED = 3,     // 卖装备成功

        RESULT_WEAR_EQUIP_SUCCEED = 4,     // 装备装备成功
        RESULT_UNWEAR_EQUIP_SUCCEED = 5,   // 装备卸载成功

        RESULT_EQUIPMAGICADD_SUCCEED = 6,  // 装备电池插入成功
        RESULT_MAGICADDLVUP_SUCCEED = 7,   // 科技电池升级成功

        RESULT_USE_ITEM_BAGFULL = 8,       // 背包满了

        RESULT_EQUIP_GRADE_SUCCEED = 9,    // 成功升星

        RESULT_CAPTURE_ROB_COUNT_SUCCEED = 10,    // 成功增加采集次数道具

        RESULT_VOLUME_DEL_EQUIP_SUCCEED = 11, // 批量分解装备成功

        /// <summary>
        /// This code lacks the RESULT_ prefix but continues the sequence at 12.
        /// </summary>
        ADD_TO_SHIP_SUCCESS = 12,
    }
}
