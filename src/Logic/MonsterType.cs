/*
 * Internal monster kinds: normal is 0 and world boss is 1.
 */
namespace Logic
{
    internal enum MonsterType
    {
        MONSTER_NORMAL = 0,
        MONSTER_WORLDBOOS,
    }
}
