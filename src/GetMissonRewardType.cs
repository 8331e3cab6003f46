/// <summary>
/// How a mission is handed out (MissionField.mnGetType): 0 by level, 1 taken directly, 2 given
/// by the reward of another mission (its mGetIdList).
/// </summary>
public enum GetMissonRewardType
{
    eRewardType_Default = 0,
    eRewardType_ByReward = 2,
}
