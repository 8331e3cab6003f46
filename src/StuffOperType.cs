/// <summary>
/// Operation kinds: commander upgrade, ship upgrade, and a common case.
/// </summary>
public enum StuffOperType
{
    CommanderUpgrade,
    ShipUpgrade,
    common,
}
