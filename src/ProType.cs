/// <summary>
/// 舰船属性类型, the slots of BodyProperty (BasePropertyType order)
/// </summary>
public enum ProType
{
    ATTACK = 1,         // 攻击
    DEFENCE = 2,        // 防御
    HP = 3,
    MAX_HP = 4,
    HIT = 5,            // 命中
    MISS = 6,           // 闪避
    SHIELD = 7,         // 护盾(舰船耐久)
    CRIT = 9,           // 暴击
    MOVE_SPEED = 12,    // 速度
    CRIT_DAMAGE = 13,   // 暴击伤害
    VAMPIRE = 15,       // 吸血
    MAX = 18,
}
