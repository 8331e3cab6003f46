/// <summary>
/// Arena outcome passed with ACHIEVEMENT_ARENA_WIN; AchievementMgr counts 1 as a win and anything
/// else resets the streak.
/// </summary>
public enum ARENA_RESULT
{
    ARENA_RESULT_LOSE = 0,
    ARENA_RESULT_WIN = 1,
}
