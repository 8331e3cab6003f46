/// <summary>
/// Ready state of a world cup player (PvpWorldCupEnemyDataMsg.m_nReady).
/// </summary>
public enum WordlCupPlayerState
{
    WordlCupPlayerState_UnReady = 0,
    WordlCupPlayerState_Ready = 1,
}
