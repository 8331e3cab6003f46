/// <summary>
/// Reads the star research tuning values. Refresh time and gap come from game config, along with a
/// rate for each trigger section; the trigger count is fixed at four and the progress bar length at
/// eight seconds.
/// </summary>
public class StarResearchCfg
{
    /// <summary>
    /// 事件刷新的总时间
    /// </summary>
    public static uint GetEvtFreshTime()
    {
        uint uFreshTime = GameConfigField.GetValue(GameConfigKeys.StarRsFreshTime);
        return uFreshTime;
    }
    /// <summary>
    /// 两次触发的总时间差
    /// </summary>
    public static uint GetEvtGaps()
    {
        uint uFreshTime = GameConfigField.GetValue(GameConfigKeys.StarRsFreshGap); 
        return uFreshTime;
    }
    /// <summary>
    /// 触发次数
    /// </summary>
    public static uint GetRateTimes()
    {
        return 4;
    }
    /// <summary>
    /// 第几次触发的概率
    /// </summary>
    /// <param name="nEventIndex">第几次</param>
    public static int GetEventRate(uint nEventIndex)
    {
        GameConfigKeys eKey = GameConfigKeys.StarRsProSection0;
        // Indices 0 to 3 pick their own section key; any other index keeps the section 0 key.
        switch (nEventIndex)
        {
            case 0: eKey = GameConfigKeys.StarRsProSection0; break;
            case 1: eKey = GameConfigKeys.StarRsProSection1; break;
            case 2: eKey = GameConfigKeys.StarRsProSection2; break;
            case 3: eKey = GameConfigKeys.StarRsProSection3; break;
        }
        int uProbility = (int)GameConfigField.GetValue(eKey);
        return uProbility;
    }
    /// <summary>
    /// 进度条的时间
    /// </summary>
    public static float GetPorgrassTime()
    {
        // Researching divides this by GetRateTimes, giving 2-second sections.
        return 8f;
    }
}
