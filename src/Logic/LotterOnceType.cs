namespace Logic
{
    /// <summary>
    /// 奖励类型
    /// </summary>
    public enum LotterOnceType
    {
        /// <summary>
        /// Implicit values: LotterRandom is 0.
        /// </summary>
        LotterRandom,   //随机
        LotterFirst,    //首抽
        LotterGather,   //凑
    }
}
