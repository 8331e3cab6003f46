/// <summary>
/// Cost entry reporting GAMBLINGMONEY1; everything else comes from CurrencyCost.
/// </summary>
public class CurrencyCostGamblingMoney1 : CurrencyCost
{
	public override CurrencyType GetCurrencyType()
	{
		return CurrencyType.GAMBLINGMONEY1;
	}
}
