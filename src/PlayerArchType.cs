/// <summary>
/// Sections of the player data (CSReqPlayerData flag, SCRetPlayerData), one bit each, in the
/// order the reply carries them.
/// </summary>
public enum PlayerArchType
{
    ARCH_COMMANDER = 0x0001,
    ARCH_BASICDATA = 0x0002,
    ARCH_EQUIP = 0x0004,
    ARCH_TROOPS = 0x0008,
    ARCH_TECHNOLOGY = 0x0010,
    ARCH_STAFF = 0x0020,
    ARCH_ITEM = 0x0040,
    elArchRelation = 0x0080,
    ARCH_MAIL = 0x0100,
    ARCH_MISSION_LIST = 0x0200,
    ARCH_MILITARYRANK = 0x0400,
    ARCH_END = 0x0800,
    elArchTroopStrengthen = 0x1000,
}
