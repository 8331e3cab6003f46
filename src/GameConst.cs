/// <summary>
/// Shared constants of the stage and dungeon screens.
/// </summary>
public class GameConst
{
    public const int SECOND_IN_MINUTE = 60;

    /// <summary>
    /// Negative first arguments of StageBuffUI that pick a mode instead of a stage id (StageBuffUIMain).
    /// </summary>
    public enum BattleTypeValue
    {
        AllianceFuben = -3,
    }
}
