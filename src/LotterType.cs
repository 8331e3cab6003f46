/// <summary>
/// Lottery kinds, the keys of the LotterType table: the money (poor) lottery and the token
/// (rich) lottery.
/// </summary>
public enum LotterType
{
    ELT_POOR_UGLY = 1,
    ELT_RICH_HANDSOME = 2,
}
