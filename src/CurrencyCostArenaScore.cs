/// <summary>
/// Cost entry reporting ARENASCORE; everything else comes from CurrencyCost.
/// </summary>
public class CurrencyCostArenaScore : CurrencyCost
{
	public override CurrencyType GetCurrencyType()
	{
		return CurrencyType.ARENASCORE;
	}
}
