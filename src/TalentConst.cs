/// <summary>
/// Talent constants.
/// </summary>
public class TalentConst
{
    /// <summary>
    /// Ship kind a talent bonus is taken for (last argument of
    /// TalentOperator.GetTalentRefixProperty): 2 is the troops, as in TroopInterface.CalcBaseProp.
    /// </summary>
    public enum Calculate
    {
        Add = 2,
    }
}
