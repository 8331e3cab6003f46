/// <summary>
/// Mode of the ship tip (argument 0 of PathConfig.ShipTips, see FormationTip.Start).
/// </summary>
public enum ShipTipsType
{
    /// <summary>
    /// A world cup troop: troop table id, then false for not the lead ship.
    /// </summary>
    WorldCupTroopAward = 6,
}
