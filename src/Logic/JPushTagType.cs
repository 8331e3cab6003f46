/*
 * Tag kinds start at 2, and the trailing eTagTypeMax equals 4.
 */
namespace Logic
{
    public enum JPushTagType
    {
        eWorldBoss = 2,
        eAllianceBattle,
        eTagTypeMax,
    }

}
