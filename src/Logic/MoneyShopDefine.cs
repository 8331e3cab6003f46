
namespace Logic
{
    /// <summary>
    /// 商品类型
    /// </summary>
    public enum MONEYSHOP_TYPE :int
    {
        /// <summary>
        /// Starts at 1, so ITEM is 4.
        /// </summary>
        TOKEN     = 1,		//钻石
        RESOURCE,			//资源
        GIFTPACK,			//礼包
        ITEM,				//道具     
    }

    /// <summary>
    /// 道具出售分类
    /// </summary>
    public enum MoneyShopSaleType
    {
        /// <summary>
        /// eNormal is 0, so a zero value means the item is at its original price.
        /// </summary>
        eNormal = 0,    //原价
        eRecommand,     //推荐
        eSales,         //打折
        eNew,           //新品
        eHot,           //热销
    }

    /// <summary>
    /// 货币商店的道具状态
    /// </summary>
    public enum MoneyShopItemCondition
    {
        /// <summary>
        /// eNotYet is 2.
        /// </summary>
        eNormal = 0,    //正常状态
        eNew,           //新产品
        eNotYet,        //未开放
    }
}
