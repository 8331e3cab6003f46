/// <summary>
/// Environment factor for monsters that keeps the deploy-based lineup calculation as it is.
/// </summary>
public class BG_MonsterPropEnvironmentFactor : BG_PropEnvironmentFactor
{
    public BG_MonsterPropEnvironmentFactor()
    {
    }
}
