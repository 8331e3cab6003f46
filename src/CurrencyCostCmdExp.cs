/// <summary>
/// Cost entry reporting CMDEXP; everything else comes from CurrencyCost.
/// </summary>
public class CurrencyCostCmdExp : CurrencyCost
{
	public override CurrencyType GetCurrencyType()
	{
		return CurrencyType.CMDEXP;
	}
}
