/// <summary>
/// 伤害结果(中间过程计算中使用)
/// </summary>
public class BG_DamageAccumulate
{
    public BG_DamageAccumulate()
    {
    }

    /// <summary>
    /// 清除伤害
    /// </summary>
    /// <returns>无返回值</returns>
    public void Clean()
    {
        m_Damage = 0;
    }

    /// <summary>
    /// 累计伤害
    /// </summary>
    /// <param name="nDamage">伤害值</param>
    /// <returns>无返回值</returns>
    public void AddDamage(int nDamage)
    {
        // This is a plain int sum with no clamping, so negative values lower the total. It starts
        // at 0.
        m_Damage += nDamage;
    }

    /// <summary>
    /// 获取当前累计的伤害
    /// </summary>
    /// <returns>成功返回当前累计的伤害，失败返回小于等于0的值</returns>
    public int GetDamage()
    {
        return m_Damage;
    }

    // 存放伤害的对象
    private int m_Damage;
}
