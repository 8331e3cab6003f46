/// <summary>
/// Base for target selection. Each subclass reports the SkillTargetMode it serves, which
/// BG_SkillLogicManager uses as its slot, and implements SelectTarget, which Select forwards to.
/// Callers pass an output array with its usable length nArrayNum, and each selector shown clears
/// those slots before filling them and returns how many it wrote. Apart from the self selector,
/// every subclass picks a team from the camp parameter, then skips null, inactive and dead bodies,
/// bodies rejected by IsStateFilter, and bodies whose CanSkillSelect is false. The accessors here
/// read the camp, the requested count, and at most one required and one excluded state from
/// SelectParam.
/// </summary>
public abstract class BG_TargetSelector
{
    /// <summary>
    /// Indexes into SelectParam.m_aParams. Slot 0 holds the camp and slot 1 the number of targets
    /// wanted.
    /// </summary>
    public enum SelectParamIndex
    {
        SELECT_CAMP = 0,               // 根据SelectCamp
        SELECT_NUM = 1,                // 根据选择器进行选择，如果有选择个数的限制，通过这个参数获得。

    };

    // 选择编组
    public enum SelectCamp
    {
        /// <summary>
        /// The selectors compare only against CAMP_FRIEND (0), so any other camp value picks the
        /// enemy team.
        /// </summary>
        CAMP_FRIEND = 0,   // 己方
        CAMP_ENEMY = 1,   // 对方
    };

    // public:
    public abstract SkillTargetMode GetSelectMode();
    /// <summary>
    /// Implementations write into arraySelected from index 0 and return the count written. The
    /// teams are enumerated as key/value pairs whose values are the bodies.
    /// </summary>
    public abstract uint SelectTarget(SelectParam rParam, BG_CharacterBody pSelfBody, BG_BodyTeam pSelfTeam, BG_BodyTeam pEnemyTeam, BG_CharacterBody[] arraySelected, uint nArrayNum);

    protected BG_TargetSelector()
    {
    }

    /// <summary>
    /// Public entry point. It only forwards to SelectTarget and adds no checks.
    /// </summary>
    public uint Select(SelectParam rParam, BG_CharacterBody pSelfBody, BG_BodyTeam pSelfTeam, BG_BodyTeam pEnemyTeam, BG_CharacterBody[] arraySelected, uint nArrayNum)
    {
        return SelectTarget(rParam, pSelfBody, pSelfTeam, pEnemyTeam, arraySelected, nArrayNum);
    }

    // 取得选择的Camp
    public int GetParamCamp(SelectParam rParam)
    {
        // m_aParams holds uint values. The cast gives the int that selectors compare against
        // SelectCamp.
        return (int)rParam.m_aParams[(int)SelectParamIndex.SELECT_CAMP];
    }
    // 取得参数
    public uint GetParamSelectNum(SelectParam rParam)
    {
        return rParam.m_aParams[(int)SelectParamIndex.SELECT_NUM];
    }

    // 取得被选目标必须满足的状态
    public uint GetHaveState(SelectParam rParam, uint[] pStateArray, uint nStateNum)
    {
        // The loop bound is 1, so at most one state is copied whatever nStateNum is. IDs of 0 or
        // uint.MaxValue mean no state and give a count of 0.
        uint nCount = 0;
        for (int i = 0; i < 1; ++i)
        {
            if (i >= nStateNum)
            {
                break;
            }
            uint nStateID = rParam.m_HaveState[i];
            if (nStateID <= 0 || nStateID == uint.MaxValue)
            {
                continue;
            }
            pStateArray[nCount++] = nStateID;
        }
        return nCount;
    }
    // 取得反向的状态
    public uint GetRevertState(SelectParam rParam, uint[] pStateArray, uint nStateNum)
    {
        // Same rules as GetHaveState, reading m_RevertState: at most one entry, and 0 or
        // uint.MaxValue count as empty.
        uint nCount = 0;
        for (int i = 0; i < 1; ++i)
        {
            if (i >= nStateNum)
            {
                break;
            }
            uint nStateID = rParam.m_RevertState[i];
            if (nStateID <= 0 || nStateID == uint.MaxValue)
            {
                continue;
            }
            pStateArray[nCount++] = nStateID;
        }
        return nCount;
    }

    // 判断状态满足
    public virtual bool IsStateFilter(BG_CharacterBody pBody, uint[] pStateArray, uint nStateNum, uint[] pRevertArray, uint nRevertNum)
    {
        // Returns true when the body must be excluded. Example: with required state 5 and revert
        // state 7, a body without 5 is excluded at once, a body with both 5 and 7 is excluded by
        // the second loop, and a body with 5 but not 7 passes. With both counts 0, nothing is
        // excluded.
        bool bHaveState = true;
        for (int i = 0; i < nStateNum; ++i)
        {
            if (!pBody.IsHaveBodyState(pStateArray[i]))
            {
                bHaveState = false;
                break;
            }
        }
        if (!bHaveState)
        {
            return true;
        }

        bHaveState = false;
        for (int i = 0; i < nRevertNum; ++i)
        {
            if (pBody.IsHaveBodyState(pRevertArray[i]))
            {
                bHaveState = true;
                break;
            }
        }
        if (bHaveState)
        {
            return true;
        }

        return false;
    }
}

/// <summary>
/// Weighted random pick, where each candidate's chance grows with its GetPropertyBeFuckRate value.
/// </summary>
public class BG_TargetSelector000 : BG_TargetSelector
{
    public BG_TargetSelector000()
    {
    }
    public override SkillTargetMode GetSelectMode()
    {
        return SkillTargetMode.SP_TARGET_SELECT_FUCKRATE_RANDOM;
    }

    // 描述    ：虚函数，输入集合BG_TargetPool，基于猛击率权重筛选出SelectParam的指定数目的目标
    // 输入    ：SelectParam& rParam,
    //			 BG_CharacterBody* pSelfBody, BG_BodyTeam* pSelfTeam, BG_BodyTeam* pEnemyTeam, BG_CharacterBody* arraySelected[], uint nArrayNum
    // 输出    ：uint nSucceedCount
    //			 true - 筛选成功
    //			 false - 筛选失败
    // 修改历史：2011-10-10
    public override uint SelectTarget(SelectParam rParam, BG_CharacterBody pSelfBody, BG_BodyTeam pSelfTeam, BG_BodyTeam pEnemyTeam, BG_CharacterBody[] arraySelected, uint nArrayNum)
    {
        // Only asserted. arraySelected must hold at least nArrayNum slots, because the loop below
        // writes each of them.
        Validatable.Assert(pSelfBody != null && pSelfTeam != null && pEnemyTeam != null && arraySelected != null);

        for (uint i = 0; i < nArrayNum; ++i)
        {
            arraySelected[i] = null;
        }

        BG_BodyTeam pTeam = null;
        int nCamp = GetParamCamp(rParam);
        if (nCamp == (int)SelectCamp.CAMP_FRIEND)
        {
            pTeam = pSelfTeam;
        }
        else
        {
            pTeam = pEnemyTeam;
        }

        // 获得候选目标集
        BG_CharacterBody[] possibleArray = new BG_CharacterBody[8];
        uint[] aHaveState = new uint[1];
        uint[] aRevertState = new uint[1];
        uint nHaveNum = (uint)GetHaveState(rParam, aHaveState, 1);
        uint nRevertNum = GetRevertState(rParam, aRevertState, 1);
        // Sum of the rate values of accepted candidates. It serves as the upper end of each
        // weighted roll.
        uint possibleFuckRateTotal = 0;
        uint acceptCount = 0;
        {
            // Team order decides which bodies reach the 8-slot candidate buffer, and the scan
            // stops once 8 have been accepted.
            foreach (var kv in pTeam)
            {
                BG_CharacterBody pBody = kv.Value;
                if (pBody == null)
                {
                    continue;
                }
                bool isactive = pBody.IsActive();
                if (!isactive)
                {
                    continue;
                }

                if (!pBody.IsAlive())
                {
                    continue;
                }

                // A true result means the body lacks the required state or has the revert state.
                if (IsStateFilter(pBody, aHaveState, nHaveNum, aRevertState, nRevertNum))
                {
                    continue;
                }

                if (!pBody.CanSkillSelect())
                {
                    continue;
                }

                // The rate is added only for accepted bodies, so the roll range covers exactly the
                // buffer contents.
                possibleArray[acceptCount++] = pBody;

                uint nFuckRate = (uint)pBody.GetPropertyBeFuckRate();
                possibleFuckRateTotal += nFuckRate;

                if (acceptCount >= 8)
                {
                    break;
                }
            }
        }

        uint nSelectNum = GetParamSelectNum(rParam);
        // When the request covers every candidate, all of them are returned in team order,
        // truncated to nArrayNum, with no roll.
        if (acceptCount <= nSelectNum)
        {
            uint nCount = 0;
            for (uint i = 0; i < acceptCount; i++)
            {
                arraySelected[nCount++] = possibleArray[i];
                if (nCount >= nArrayNum)
                {
                    break;
                }
            }
            return nCount;
        }

        // acceptCount exceeds nSelectNum on this path, so it is at least 1 and this subtraction
        // stays in range.
        uint maxPossibleIndex = acceptCount - 1;

        // 记录有多少个可供选择
        uint nArraySelectedNum = 0;
        for (uint i = 0; i < nSelectNum; ++i)
        {
            // Example: rates 10, 20 and 30 give a total of 60. For a roll of 25, the running sum
            // is 10 after the first candidate and 30 after the second, which reaches 25, so index
            // 1 is picked.
            uint nRandFuckRateTotal = (uint)BG_BattleRand.Instance.GetRand(0, (int)possibleFuckRateTotal);

            // 根据猛击率筛选出目标
            uint nFuckRateTotal = 0;
            // Stays at uint.MaxValue if no running sum reaches the roll, and that ends the
            // selection early.
            uint possibleIndex = uint.MaxValue;
            for (uint j = 0; j < acceptCount; j++)
            {
                nFuckRateTotal += (uint)possibleArray[j].GetPropertyBeFuckRate();
                if (nFuckRateTotal >= nRandFuckRateTotal)
                {
                    possibleIndex = j;
                    break;
                }
            }

            // 未获得目标
            if (possibleIndex == uint.MaxValue)
            {
                break;
            }

            // 将该目标加入集合
            arraySelected[nArraySelectedNum++] = possibleArray[possibleIndex];

            // 如果集合已满，则返回
            if (nArraySelectedNum >= nArrayNum)
            {
                break;
            }

            // 将猛击率减去
            possibleFuckRateTotal -= (uint)possibleArray[possibleIndex].GetPropertyBeFuckRate();

            // 将该目标替换
            possibleArray[possibleIndex] = possibleArray[maxPossibleIndex];

            // 更新序号
            maxPossibleIndex--;

            // 如果候选集合中的数量小于选取的数量，则认为候选集合已空，返回
            if (maxPossibleIndex < 0)
            {
                break;
            }
        }

        // The number of picks written, never more than nSelectNum or nArrayNum.
        return nArraySelectedNum;
    }
}

/// <summary>
/// Deterministic pick of the candidates with the highest GetPropertyBeFuckRate values.
/// </summary>
public class BG_TargetSelector001 : BG_TargetSelector
{
    public BG_TargetSelector001()
    {
    }
    public override SkillTargetMode GetSelectMode()
    {
        return SkillTargetMode.SP_TARGET_SELECT_FUCKRATE_ORDER;
    }

    // 描述    ：虚函数，输入集合BG_TargetPool，基于猛击率顺序筛选出SelectParam的指定数目的目标
    // 输入    ：SelectParam& rParam,
    //			 BG_CharacterBody* pSelfBody, BG_BodyTeam* pSelfTeam, BG_BodyTeam* pEnemyTeam, BG_CharacterBody* arraySelected[], uint nArrayNum
    // 输出    ：uint nSucceedCount
    //			 true - 筛选成功
    //			 false - 筛选失败
    // 修改历史：2011-10-10
    public override uint SelectTarget(SelectParam rParam, BG_CharacterBody pSelfBody, BG_BodyTeam pSelfTeam, BG_BodyTeam pEnemyTeam, BG_CharacterBody[] arraySelected, uint nArrayNum)
    {
        Validatable.Assert(pSelfBody != null && pSelfTeam != null && pEnemyTeam != null && arraySelected != null);

        for (uint i = 0; i < nArrayNum; ++i)
        {
            arraySelected[i] = null;
        }

        BG_BodyTeam pTeam = null;
        int nCamp = GetParamCamp(rParam);
        if (nCamp == (int)SelectCamp.CAMP_FRIEND)
        {
            pTeam = pSelfTeam;
        }
        else
        {
            pTeam = pEnemyTeam;
        }

        // 获得候选目标集
        uint nSelectNum = GetParamSelectNum(rParam);
        BG_CharacterBody[] possibleArray = new BG_CharacterBody[8];
        uint[] possibleHPRateArray = new uint[8];

        for (int i = 0; i < possibleHPRateArray.Length; ++i)
        {
            // Unused slots start at 9999999, but only the first acceptCount slots are ever
            // compared.
            possibleHPRateArray[i] = 9999999;
        }

        uint acceptCount = 0;

        uint[] aHaveState = new uint[1];
        uint[] aRevertState = new uint[1];
        uint nHaveNum = (uint)GetHaveState(rParam, aHaveState, 1);
        uint nRevertNum = GetRevertState(rParam, aRevertState, 1);

        {
            // Unlike the random selectors, this scan never stops early. Every team member is
            // considered, and only the best nSelectNum are kept.
            foreach (var kv in pTeam)
            {
                BG_CharacterBody pBody = kv.Value;
                if (pBody == null)
                {
                    continue;
                }

                if (!pBody.IsActive())
                {
                    continue;
                }

                if (!pBody.IsAlive())
                {
                    continue;
                }

                if (IsStateFilter(pBody, aHaveState, nHaveNum, aRevertState, nRevertNum))
                {
                    continue;
                }

                if (!pBody.CanSkillSelect())
                {
                    continue;
                }

                // In this selector, possibleHPRateArray holds these rate values.
                uint nFuckRatePerMax = (uint)pBody.GetPropertyBeFuckRate();
                // The first nSelectNum accepted bodies fill the slots directly, up to the 8 slots of
                // the candidate buffer.
                if (acceptCount < nSelectNum && acceptCount < possibleArray.Length)
                {
                    possibleArray[acceptCount] = pBody;
                    possibleHPRateArray[acceptCount] = nFuckRatePerMax;
                    acceptCount++;
                }
                else
                {
                    // Finds the kept candidate with the smallest rate, and a newcomer with a
                    // strictly larger rate replaces it. Example: with nSelectNum 2 and rates 5, 9,
                    // 7 in team order, 5 and 9 are kept first, then 7 beats 5, leaving 7 and 9. On
                    // a tie, the earlier body stays.
                    uint nHPRateMax = 9999999;
                    uint nSelect = uint.MaxValue;
                    for (uint i = 0; i < acceptCount; i++)
                    {
                        if (possibleHPRateArray[i] < nHPRateMax)
                        {
                            nSelect = i;
                            nHPRateMax = possibleHPRateArray[i];
                        }
                    }

                    if (nFuckRatePerMax > nHPRateMax && nSelect != uint.MaxValue)
                    {
                        possibleArray[nSelect] = pBody;
                        possibleHPRateArray[nSelect] = nFuckRatePerMax;
                    }
                }
            }
        }

        // Kept candidates come out in slot order, not sorted by rate, truncated to nArrayNum.
        uint nArraySelectedNum = 0;
        for (uint i = 0; i < acceptCount; ++i)
        {
            // 将该目标加入集合
            arraySelected[nArraySelectedNum++] = possibleArray[i];

            // 如果集合已满，则返回
            if (nArraySelectedNum >= nArrayNum)
            {
                break;
            }
        }

        return nArraySelectedNum;
    }
}

/// <summary>
/// Uniform random pick, with no weighting.
/// </summary>
public class BG_TargetSelector002 : BG_TargetSelector
{
    public BG_TargetSelector002()
    {
    }
    public override SkillTargetMode GetSelectMode()
    {
        return SkillTargetMode.SP_TARGET_SELECT_RANDOM;
    }

    // 描述    ：虚函数，输入集合BG_TargetPool，基于随机筛选出SelectParam的指定数目的目标
    // 输入    ：SelectParam& rParam,
    //			 BG_CharacterBody* pSelfBody, BG_BodyTeam* pSelfTeam, BG_BodyTeam* pEnemyTeam, BG_CharacterBody* arraySelected[], uint nArrayNum
    // 输出    ：uint nSucceedCount
    //			 true - 筛选成功
    //			 false - 筛选失败
    // 修改历史：2012-09-26
    public override uint SelectTarget(SelectParam rParam, BG_CharacterBody pSelfBody, BG_BodyTeam pSelfTeam, BG_BodyTeam pEnemyTeam, BG_CharacterBody[] arraySelected, uint nArrayNum)
    {
        Validatable.Assert(pSelfBody != null && pSelfTeam != null && pEnemyTeam != null && arraySelected != null);

        for (uint i = 0; i < nArrayNum; ++i)
        {
            arraySelected[i] = null;
        }

        // 获得候选目标集
        BG_CharacterBody[] possibleArray = new BG_CharacterBody[8];
        uint acceptCount = 0;

        BG_BodyTeam pTeam = null;
        #region
        uint[] aHaveState = new uint[1];
        uint[] aRevertState = new uint[1];
        uint nHaveNum = (uint)GetHaveState(rParam, aHaveState, 1);
        uint nRevertNum = GetRevertState(rParam, aRevertState, 1);
        int nCamp = GetParamCamp(rParam);
        if (nCamp == (int)SelectCamp.CAMP_FRIEND)
        {
            pTeam = pSelfTeam;
        }
        else
        {
            pTeam = pEnemyTeam;
        }

        {
            foreach (var kv in pTeam)
            {
                BG_CharacterBody pBody = kv.Value;
                if (pBody == null)
                {
                    continue;
                }

                if (!pBody.IsActive())
                {
                    continue;
                }

                if (!pBody.IsAlive())
                {
                    continue;
                }

                if (IsStateFilter(pBody, aHaveState, nHaveNum, aRevertState, nRevertNum))
                {
                    continue;
                }

                if (!pBody.CanSkillSelect())
                {
                    continue;
                }
                // As in the weighted selector, the team scan stops after 8 accepted bodies, so
                // later team members are never candidates.
                possibleArray[acceptCount++] = pBody;
                if (acceptCount >= 8)
                {
                    break;
                }
            }
        }
        #endregion

        // 获得被攻击的个数
        uint nSelectNum = GetParamSelectNum(rParam);

        // 可被选择的集合不足
        if (acceptCount <= nSelectNum)
        {
            uint nCount = 0;
            for (uint i = 0; i < acceptCount; i++)
            {
                arraySelected[nCount++] = possibleArray[i];
                if (nCount >= nArrayNum)
                {
                    break;
                }
            }
            return nCount;
        }

        // acceptCount exceeds nSelectNum on this path, so it is at least 1.
        uint maxPossibleIndex = acceptCount - 1;

        // 记录有多少个可供选择
        uint nArraySelectedNum = 0;
        // Each round draws an index between 0 and maxPossibleIndex from BG_BattleRand and records
        // that body. It then moves the last live candidate into the drawn slot and shrinks the
        // range, so the drawn body falls outside the range used by later rounds.
        for (uint i = 0; i < nSelectNum; ++i)
        {
            // 随机筛选目标
            uint nRandPossible = (uint)BG_BattleRand.Instance.GetRand(0, (int)maxPossibleIndex);

            // 将该目标加入集合
            arraySelected[nArraySelectedNum++] = possibleArray[nRandPossible];

            // 如果集合已满，则返回
            if (nArraySelectedNum >= nArrayNum)
            {
                break;
            }

            // 将该目标替换
            possibleArray[nRandPossible] = possibleArray[maxPossibleIndex];

            // 更新序号
            maxPossibleIndex--;

            // 如果候选集合中的数量小于选取的数量，则认为候选集合已空，返回
            if (maxPossibleIndex < 0)
            {
                break;
            }
        }

        // The number of picks written, bounded by nSelectNum and nArrayNum.
        return nArraySelectedNum;
    }
}

/// <summary>
/// Returns every body that passes the filters, in team order and up to nArrayNum. The count
/// parameter is ignored.
/// </summary>
public class BG_TargetSelector003 : BG_TargetSelector
{
    public BG_TargetSelector003()
    {
    }
    public override SkillTargetMode GetSelectMode()
    {
        return SkillTargetMode.SP_TARGET_SELECT_ALL;
    }

    // 描述    ：虚函数，输入集合BG_TargetPool，筛选出所有的目标
    // 输入    ：SelectParam& rParam,
    //			 BG_CharacterBody* pSelfBody, BG_BodyTeam* pSelfTeam, BG_BodyTeam* pEnemyTeam, BG_CharacterBody* arraySelected[], uint nArrayNum
    // 输出    ：uint
    //			 true - 筛选成功
    //			 false - 筛选失败
    // 修改历史：2011-10-10
    public override uint SelectTarget(SelectParam rParam, BG_CharacterBody pSelfBody, BG_BodyTeam pSelfTeam, BG_BodyTeam pEnemyTeam, BG_CharacterBody[] arraySelected, uint nArrayNum)
    {
        Validatable.Assert(pSelfBody != null && pSelfTeam != null && pEnemyTeam != null && arraySelected != null);

        for (uint i = 0; i < nArrayNum; ++i)
        {
            arraySelected[i] = null;
        }

        BG_BodyTeam pTeam = null;

        uint[] aHaveState = new uint[1];
        uint[] aRevertState = new uint[1];
        uint nHaveNum = (uint)GetHaveState(rParam, aHaveState, 1);
        uint nRevertNum = GetRevertState(rParam, aRevertState, 1);
        int nCamp = GetParamCamp(rParam);
        if (nCamp == (int)SelectCamp.CAMP_FRIEND)
        {
            pTeam = pSelfTeam;
        }
        else
        {
            pTeam = pEnemyTeam;
        }

        // 获得候选目标集
        uint nArraySelectedNum = 0;
        {
            foreach (var kv in pTeam)
            {
                BG_CharacterBody pBody = kv.Value;
                if (pBody == null)
                {
                    continue;
                }

                if (!pBody.IsActive())
                {
                    continue;
                }

                if (!pBody.IsAlive())
                {
                    continue;
                }

                if (IsStateFilter(pBody, aHaveState, nHaveNum, aRevertState, nRevertNum))
                {
                    continue;
                }

                if (!pBody.CanSkillSelect())
                {
                    continue;
                }

                // There is no 8-slot buffer here, so the output size is bounded only by nArrayNum.
                arraySelected[nArraySelectedNum++] = pBody;
                if (nArraySelectedNum >= nArrayNum)
                {
                    break;
                }
            }
        }

        return nArraySelectedNum;
    }
}

/// <summary>
/// Keeps the candidates with the lowest ratio of current to maximum HP.
/// </summary>
public class BG_TargetSelector004 : BG_TargetSelector
{
    public BG_TargetSelector004()
    {
    }
    // public:
    public override SkillTargetMode GetSelectMode()
    {
        return SkillTargetMode.SP_TARGET_SELECT_LOWHP;
    }

    public override uint SelectTarget(SelectParam rParam, BG_CharacterBody pSelfBody, BG_BodyTeam pSelfTeam, BG_BodyTeam pEnemyTeam, BG_CharacterBody[] arraySelected, uint nArrayNum)
    {
        Validatable.Assert(pSelfBody != null && pSelfTeam != null && pEnemyTeam != null && arraySelected != null);

        for (uint i = 0; i < nArrayNum; ++i)
        {
            arraySelected[i] = null;
        }

        BG_BodyTeam pTeam = null;
        int nCamp = GetParamCamp(rParam);
        if (nCamp == (int)SelectCamp.CAMP_FRIEND)
        {
            pTeam = pSelfTeam;
        }
        else
        {
            pTeam = pEnemyTeam;
        }

        // 获得候选目标集
        uint nSelectNum = GetParamSelectNum(rParam);
        BG_CharacterBody[] possibleArray = new BG_CharacterBody[8];
        // Slots start at 9999999, but only filled slots are compared.
        float[] possibleHPRateArray = new float[8];

        for (int i = 0; i < possibleHPRateArray.Length; ++i)
        {
            possibleHPRateArray[i] = 9999999;
        }

        uint acceptCount = 0;

        uint[] aHaveState = new uint[1];
        uint[] aRevertState = new uint[1];
        uint nHaveNum = (uint)GetHaveState(rParam, aHaveState, 1);
        uint nRevertNum = GetRevertState(rParam, aRevertState, 1);

        {
            foreach (var kv in pTeam)
            {
                BG_CharacterBody pBody = kv.Value;
                if (pBody == null)
                {
                    continue;
                }

                if (!pBody.IsActive())
                {
                    continue;
                }

                if (!pBody.IsAlive())
                {
                    continue;
                }

                if (IsStateFilter(pBody, aHaveState, nHaveNum, aRevertState, nRevertNum))
                {
                    continue;
                }

                if (!pBody.CanSkillSelect())
                {
                    continue;
                }

                uint nHp = pBody.GetHp();
                uint nHpMax = pBody.GetMaxHp();

                // The ratio is computed as a float. For example, 300 of 1200 HP gives 0.25.
                float fHPRate = nHp * 1.0f / nHpMax;

                // The first nSelectNum accepted bodies fill the slots directly, up to 8. Later
                // bodies only compete for replacement, so the whole team is scanned.
                if (acceptCount < nSelectNum && acceptCount < possibleArray.Length)
                {
                    possibleArray[acceptCount] = pBody;
                    possibleHPRateArray[acceptCount] = fHPRate;
                    acceptCount++;
                }
                else
                {
                    // Finds the kept candidate with the highest ratio, and a newcomer with a
                    // strictly lower ratio replaces it. Example: with nSelectNum 2 and ratios 0.5,
                    // 0.8, 0.3, the selector keeps 0.5 and 0.8, then 0.3 replaces 0.8. If every
                    // kept ratio is 0, nSelect stays at uint.MaxValue and nothing is replaced.
                    float fHPRateMax = 0;
                    uint nSelect = uint.MaxValue;
                    for (uint i = 0; i < acceptCount; i++)
                    {
                        if (possibleHPRateArray[i] > fHPRateMax)
                        {
                            nSelect = i;
                            fHPRateMax = possibleHPRateArray[i];
                        }
                    }

                    if (fHPRate < fHPRateMax && nSelect != uint.MaxValue)
                    {
                        possibleArray[nSelect] = pBody;
                        possibleHPRateArray[nSelect] = fHPRate;
                    }
                }
            }
        }

        // As in the rate-ordered selector, output follows slot order, not ratio order.
        uint nArraySelectedNum = 0;
        for (uint i = 0; i < acceptCount; ++i)
        {
            arraySelected[nArraySelectedNum++] = possibleArray[i];
            if (nArraySelectedNum >= nArrayNum)
            {
                break;
            }
        }
        return nArraySelectedNum;
    }
}
/// <summary>
/// Ignores teams, states and the count parameter, and returns only the caster.
/// </summary>
public class BG_TargetSelector005 : BG_TargetSelector
{
    // public:
    public BG_TargetSelector005()
    {
    }

    public override SkillTargetMode GetSelectMode()
    {
        return SkillTargetMode.SP_TARGET_SELECT_SELF;
    }

    // 描述    ：虚函数，输入集合BG_TargetPool，筛选出SelectParam中指定状态的目标
    // 输入    ：SelectParam& rParam,
    //			 BG_CharacterBody* pSelfBody, BG_BodyTeam* pSelfTeam, BG_BodyTeam* pEnemyTeam, BG_CharacterBody* arraySelected[], uint nArrayNum
    // 输出    ：uint
    //			 true - 筛选成功
    //			 false - 筛选失败
    // 修改历史：2012-09-26
    public override uint SelectTarget(SelectParam rParam, BG_CharacterBody pSelfBody, BG_BodyTeam pSelfTeam, BG_BodyTeam pEnemyTeam, BG_CharacterBody[] arraySelected, uint nArrayNum)
    {
        Validatable.Assert(pSelfBody != null && pSelfTeam != null && pEnemyTeam != null && arraySelected != null);

        for (uint i = 0; i < nArrayNum; ++i)
        {
            arraySelected[i] = null;
        }

        // Slot 0 is written even when nArrayNum is 0, so the array needs at least one element. The
        // return value is always 1.
        arraySelected[0] = pSelfBody;

        return 1;
    }
}
