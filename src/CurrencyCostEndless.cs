/// <summary>
/// Cost entry reporting ENDLESSMONEY; everything else comes from CurrencyCost.
/// </summary>
public class CurrencyCostEndless : CurrencyCost
{
	public override CurrencyType GetCurrencyType()
	{
		return CurrencyType.ENDLESSMONEY;
	}
}
