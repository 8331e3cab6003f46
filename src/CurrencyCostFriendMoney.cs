/// <summary>
/// Cost entry reporting FRIENDMONEY; everything else comes from CurrencyCost.
/// </summary>
public class CurrencyCostFriendMoney : CurrencyCost
{
	public override CurrencyType GetCurrencyType()
	{
		return CurrencyType.FRIENDMONEY;
	}
}
