/*
 * Codes 0 to 3 pair Poor and Rich with Once and Muti variants.
 */
using UnityEngine;

namespace Logic
{
    /// <summary>
    /// 抽奖的类型,七天的公告显示
    /// </summary>
    public enum LotterMsgType
    {
        LotterPoorOnce = 0,
        LotterPoorMuti = 1,
        LotterRichOnce = 2,
        LotterRichMuti = 3,
    }

}
