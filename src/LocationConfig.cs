/// <summary>
/// Where the player is.
/// </summary>
public class LocationConfig
{
    /// <summary>
    /// Map ids that no MapConfig row holds: 0 is the world map (AllianceFubenMgr takes 0 and -1
    /// as no map).
    /// </summary>
    public enum PlayerMapEnum
    {
        WorldMap = 0,
    }
}
