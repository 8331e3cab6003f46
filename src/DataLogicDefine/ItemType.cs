/*
 * Three item categories with explicit codes: common, material and gem.
 */
using UnityEngine;

namespace DataLogicDefine
{
    public enum ItemType
    {
        Item_Type_Common = 0,
        Item_Type_Material = 1,         // 关卡相关道具
        Item_Type_Gem = 2,              // 装备相关道具
    }
}
