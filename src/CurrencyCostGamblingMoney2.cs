/// <summary>
/// Cost entry reporting GAMBLINGMONEY2; everything else comes from CurrencyCost.
/// </summary>
public class CurrencyCostGamblingMoney2 : CurrencyCost
{
	public override CurrencyType GetCurrencyType()
	{
		return CurrencyType.GAMBLINGMONEY2;
	}
}
