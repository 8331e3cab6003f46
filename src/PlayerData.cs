/// <summary>
/// Named flags of CSReqPlayerData, in the same bit space as PlayerArchType (the sections of
/// SCRetPlayerData). Friends are the relation section; the other requests have no section this
/// client reads, so they take the bits after the last one.
/// </summary>
public enum PlayerData
{
    PlayerData_Friend = PlayerArchType.elArchRelation,
    PlayerData_BattleIntel = 0x2000,
    PlayerData_PlatSeasonRankFF = 0x4000,
    PlayerData_FriendRaid = 0x8000,
    PlayerData_Cosmetics = 0x10000,
    PlayerData_JPush = 0x20000,
}
