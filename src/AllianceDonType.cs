/// <summary>
/// A member's donation kind (AllianceMemberBaseData.m_uDonType). GCAlliance stores the donated
/// currency kind there, so the values are the donation kinds: token 1, money 2, item 10.
/// </summary>
public enum AllianceDonType
{
    SENIOR = 1,     //晶石捐献
    BAGPAY = 2,     //资源捐献
    PERSON = 10,    //道具捐献
}
