/// <summary>
/// Sub-type (param0) of PLAYER_EVENT.EVENT_KILLMONSTER; missions count kills of sub-type 1
/// (MissionData.Try), as a won battle reports them (BattleMsgOperator).
/// </summary>
public enum KILLMONSTER_COUNT_TYPE
{
    ALL = 1,
}
