/// <summary>
/// Handbook flags of the player, one byte per commander or equip handbook id.
/// </summary>
public class PlayerHandBookData
{
    /// <summary>
    /// Sizes as SCRetEnter reads them: 100 commander flags, then 500 equip flags.
    /// </summary>
    public const int maxHandBookLength = 100;
    public const int maxEquipLength = 500;
}
