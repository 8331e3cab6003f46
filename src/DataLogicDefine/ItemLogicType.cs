/*
 * Integer codes 0 through 13 set how an item is handled: plain items, officer items, chests and
 * keys, potions, renames, gem bags, boxes, keys and transmit counts.
 */
using UnityEngine;

namespace DataLogicDefine
{
    public enum ItemLogicType
    {
        eNormal = 0,                  // 普通物品
        eCommanderItem = 1,           // 指挥官相关物品
        eChestAndKey = 2,             // 宝箱及钥匙
        eCommanderPiece = 3,          // 军官碎片
        eAddRobe = 4,                 // 护罩药剂
        eAddProtect = 5,              // 护罩药剂
        eChangeName = 6,              // 变更名称


        eGemBag = 7,                  // gem宝石口袋，统一执行后台逻辑
        eBox1 = 8,
        eBox2 = 9,
        eKey1 = 10,
        eKey2 = 11,

        eTransmitCount = 12,//增加星际传输次数
        eRan = 13,
    }
}
