/*
 * Mission kinds: mainline is 0, then daily, weekly and monthly loops are 1 to 3.
 */
namespace Logic
{
    public enum MISSION_TYPE
    {
        MISSION_MAINLINE = 0,
        MISSION_LOOP_DAY,
        MISSION_LOOP_WEEK,
        MISSION_LOOP_MONTH,
    };
}
