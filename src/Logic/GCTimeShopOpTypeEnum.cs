/*
 * Timed-shop operation results in OK/error pairs, so even codes mean success.
 */
namespace Logic
{
    /// <summary>
    /// 限时商店操作返回的类型
    /// </summary>
    public enum GCTimeShopOpTypeEnum
    {
        Base_OK = 0,
        Base_Err,
        List_OK,
        List_Err,
        Buy_OK,
        Buy_Err,
    }
}
