/// <summary>
/// Kind of a map (MapConfigField.DeployType). 1 is a dungeon (FubenMgr.IsFubenMap); 3, 4 and 5
/// are the endless march, the pvp defence and the alliance dungeon maps, which take the stage
/// buff (BG_PlayerPropEnvironmentFactor).
/// </summary>
public enum MapType
{
    MT_ENDLESS = 3,
}
