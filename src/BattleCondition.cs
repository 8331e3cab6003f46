/// <summary>
/// CheckCondition forwards to the virtual DoCheck, which the base class and most subclasses answer
/// with true, either by overriding it or by inheriting it. CommonBattleCondition and
/// NavigateBattleCondition look up the BattleCostField for Player.TargetID and fail if no row
/// exists. They then call CheckPhysical with its physical cost. CheckPhysical returns null when
/// GetPhy covers the cost. Otherwise it returns a token whose Count is the cost minus
/// PhysicalInterface.Physical, for example 10 - 6 = 4. A zero Count still passes; any other
/// shortfall token is added to ExToken and the check fails.
/// </summary>
public class BattleCondition
{
    private CurrencyExTokenList mTokenList = new CurrencyExTokenList();

    public CurrencyExTokenList ExToken { get { return mTokenList; } }

    public bool CheckCondition()
    {
        return DoCheck();
    }

    protected virtual bool DoCheck()
    {
        return true;
    }

    /// <summary>
    /// 返回为null表示成功，否则返回非null
    /// </summary>
    /// <returns></returns>
    protected CurrencyCostPhysical CheckPhysical(uint nPhysical)
    {
        if (PhysicalInterface.GetPhy() < nPhysical)
        {
            return new CurrencyCostPhysical() { Count = nPhysical - PhysicalInterface.Physical };
        }

        return null;
    }
}

/// <summary>
/// 带出征判断的战斗判断
/// </summary>
public class CommonBattleCondition : BattleCondition
{
    protected override bool DoCheck()
    {
        //出征条件判断
        //1、体力判断
        BattleCostField field = Table<BattleCostField>.GetField(Player.TargetID);
        if (field == null)
        {
            return false;
        }

        CurrencyCostPhysical ret = CheckPhysical(field.CostPhysics);
        if (ret == null)
        {
            return true;
        }
        else
        {
            if (ret.Count == 0)
            {
                return true;
            }
            else
            {
                ExToken.Add(ret);
                return false;
            }
        }
    }
}

/// <summary>
/// 无尽行军的判断
/// </summary>
public class EndlessMarchCondition : BattleCondition
{
    protected override bool DoCheck()
    {
        return true;
    }
}

public class PvpFubenDefendCondition : BattleCondition
{
    protected override bool DoCheck()
    {
        return true;
    }
}

/// <summary>
/// 学习高手战斗判断
/// </summary>
public class BattleLearnFromCondition : BattleCondition
{
    protected override bool DoCheck()
    {
        return true;
    }
}

/// <summary>
/// 污染星球战斗判断
/// </summary>
public class StarRsBattleCondition : BattleCondition
{
    protected override bool DoCheck()
    {
        return true;
    }
}

public class AllianceFubenBattleCondition : BattleCondition
{
    protected override bool DoCheck()
    {
        return true;
    }
}

/// <summary>
/// 消耗行动力监测
/// </summary>
public class NavigateBattleCondition : BattleCondition
{
    protected override bool DoCheck()
    {
        //出征条件判断
        //1、体力判断
        BattleCostField field = Table<BattleCostField>.GetField(Player.TargetID);
        if (field == null)
        {
            return false;
        }

        CurrencyCostPhysical ret = CheckPhysical(field.CostPhysics);
        if (ret == null)
        {
            return true;
        }
        else
        {
            if (ret.Count == 0)
            {
                return true;
            }
            else
            {
                ExToken.Add(ret);
                return false;
            }
        }
    }
}

/// <summary>
/// 星域攻防战队伍检测
/// </summary>
public class StarCaptureBtCondition : BattleCondition
{ }

/// <summary>
/// 星际远征战斗检查条件
/// </summary>
public class WorldCupSimulateBattleCondition : BattleCondition
{ }
