///
/// @file	Assets/GameClient/Core/BattleLogic/BG_Calformula_Pve.cs
/// @brief	Pve计算公式
///

/// <summary>
/// 队员打怪物的公式
/// </summary>
public class BG_PveCalformulaMP : BG_Calformula
{
    public override int GetFormulaType()
    {
        return (int)SkillFormulaType.eCALFORMULA_PVE_MP;
    }

    /// <summary>
    /// A negative config value means no limit on the monster target's miss.
    /// </summary>
    public override int GetTargetMaxMiss()
    {
        int nMaxMiss = (int)GameConfigField.GetValue(GameConfigKeys.MaxMissPVEPlayer);

        if (nMaxMiss < 0)
        {
            nMaxMiss = int.MaxValue;
        }

        return nMaxMiss;
    }
}

/// <summary>
/// 怪物打队员的公式
/// </summary>
public class BG_PveCalformulaPM : BG_Calformula
{
    public override int GetFormulaType()
    {
        return (int)SkillFormulaType.eCALFORMULA_PVE_PM;
    }

    /// <summary>
    /// When members are the targets, a negative configured limit likewise means unlimited.
    /// </summary>
    public override int GetTargetMaxMiss()
    {
        int nMaxMiss = (int)GameConfigField.GetValue(GameConfigKeys.MaxMissPVEMonster);

        if (nMaxMiss < 0)
        {
            nMaxMiss = int.MaxValue;
        }

        return nMaxMiss;
    }
}
