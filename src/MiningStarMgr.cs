/// <summary>
/// Alliance stronghold stars of the player.
/// </summary>
public class MiningStarMgr
{
    /// <summary>
    /// Count of star ids the player data carries (SCRetEnter reads one, as the alliance battle
    /// messages do).
    /// </summary>
    public const int MAX_STAR_SIZE = 1;
}
