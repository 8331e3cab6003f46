/// <summary>
/// Donation kind sent with CG_Alliance_Donation. Token and money donations send 1 and 2
/// (CurrencyCommand); the item donation takes 10, as AllianceTrendsType.ALLIANCE_DONATION_ITEM.
/// </summary>
public enum AlliancePointSpendType
{
    ITEM = 10,
}
