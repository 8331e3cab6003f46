/// <summary>
/// 战斗对象数据池
/// <remarks>
/// 搜集战斗所需的几种类型战斗对象并统一管理
/// 通过提供的接口可以获取战斗中可用的对象
/// 当战斗结束后可以对它们进行统一的清空
/// 如果没有实例化所需的数量，则需要地方手动添加
/// </remarks>
/// </summary>
public class BG_BattleBodyCache
{
    private int mMonsterIndex;
    private int mShipIndex;
    private int mTroopIndex;

    /// <summary>
    /// Three fixed pools of 16 bodies each. The ship pool is filled with BG_PlayerBody instances,
    /// while monsters and troops get their own body types.
    /// </summary>
    private BG_CharacterBody[] m_apMonsterBody = new BG_CharacterBody[16];
    private BG_CharacterBody[] m_apShipBody = new BG_CharacterBody[16];
    private BG_CharacterBody[] m_apTroopBody = new BG_CharacterBody[16];

    public BG_BattleBodyCache()
    {
        Clean();
    }

    public void Clean()
    {
        mMonsterIndex = 0;
        mShipIndex = 0;
        mTroopIndex = 0;

        // Clean builds new body objects on every call rather than resetting the old ones, so
        // bodies handed out earlier are no longer in the pool, and all three indexes restart at 0.
        for (int i = 0; i < 16; i++)
        {
            m_apMonsterBody[i] = new BG_MonsterBody();
        }

        for (int i = 0; i < 16; i++)
        {
            m_apShipBody[i] = new BG_PlayerBody();
        }

        for (int i = 0; i < 16; i++)
        {
            m_apTroopBody[i] = new BG_TroopBody();
        }
    }

    public BG_CharacterBody GetNextMonster()
    {
        // After the 16th call it returns null until Clean runs, so callers must handle null. The
        // ship and troop getters follow the same rule.
        if (mMonsterIndex >= 16)
            return null;

        return m_apMonsterBody[mMonsterIndex++];
    }

    public BG_CharacterBody GetNextShip()
    {
        if (mShipIndex >= 16)
            return null;

        return m_apShipBody[mShipIndex++];
    }

    public BG_CharacterBody GetNextTroop()
    {
        if (mTroopIndex >= 16)
            return null;

        return m_apTroopBody[mTroopIndex++];
    }
}
