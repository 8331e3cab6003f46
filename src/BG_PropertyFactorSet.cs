/// <summary>
/// 属性系数集合
/// </summary>
public class BG_PropertyFactorSet
{
    /// <summary>
    /// 自身属性系数
    /// </summary>
    private BG_SelfPropFactor m_pSelfFactor;

    /// <summary>
    /// 环境属性系数
    /// </summary>
    private BG_PropEnvironmentFactor m_pEvnFactor;

    /// <summary>
    /// 玩家信息系数
    /// </summary>
    private BG_PlayerPropFactor m_pPlayerFactor;

    /// <summary>
    /// Holds references to the factor objects only. SetFactor has to be called before the getters
    /// return anything useful.
    /// </summary>
    public BG_PropertyFactorSet()
    {

    }

    /// <summary>
    /// 设置属性系数
    /// </summary>
    public void SetFactor(BG_PropertyBodyInfo bodyInfo, BG_SelfPropFactor pSelfFactor,
        BG_PropEnvironmentFactor pEvnFactor, BG_PlayerPropFactor pPlayerFactor)
    {
        // The self factor is required, while the environment and player factors may be null.
        Validatable.Assert(pSelfFactor != null);

        m_pSelfFactor = pSelfFactor;
        m_pSelfFactor.SetBodyInfo(bodyInfo);

        // Passing null replaces any earlier factor, so a reused set never keeps a stale
        // environment or player factor.
        m_pEvnFactor = pEvnFactor;
        if (m_pEvnFactor != null)
        {
            // Every non-null factor receives the same bodyInfo, so all three calculate for one
            // position.
            m_pEvnFactor.SetBodyInfo(bodyInfo);
        }

        m_pPlayerFactor = pPlayerFactor;
        if (m_pPlayerFactor != null)
        {
            m_pPlayerFactor.SetBodyInfo(bodyInfo);
        }
    }

    /// <summary>
    /// Drops all three references. The getters return null until SetFactor is called again.
    /// </summary>
    public void Clear()
    {
        m_pSelfFactor = null;
        m_pEvnFactor = null;
        m_pPlayerFactor = null;
    }

    public BG_SelfPropFactor GetSelfFactor()
    {
        return m_pSelfFactor;
    }

    public BG_PropEnvironmentFactor GetEvnFactor()
    {
        return m_pEvnFactor;
    }

    public BG_PlayerPropFactor GetPlayerFactor()
    {
        return m_pPlayerFactor;
    }
}
