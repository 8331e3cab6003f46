///
/// @file	Assets/GameClient/Core/BattleLogic/BG_Calformula_Pvp.cs
/// @brief	Pvp计算公式
///

public class BG_PvpNormalCalformula : BG_Calformula
{
    public override int GetFormulaType()
    {
        return (int)SkillFormulaType.eCALFORMULA_NORMAL_PVP;
    }

    /// <summary>
    /// A negative configured PvP miss limit means no limit on the target's miss.
    /// </summary>
    public override int GetTargetMaxMiss()
    {
        int nMaxMiss = (int)GameConfigField.GetValue(GameConfigKeys.MaxMissPVP);

        if (nMaxMiss < 0)
        {
            nMaxMiss = int.MaxValue;
        }

        return nMaxMiss;
    }
}
