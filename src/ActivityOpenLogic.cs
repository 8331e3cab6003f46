/*
 * Works out from the server clock whether a table-driven activity is open and when its current or
 * next time slot starts and ends. Every time query goes through GetRecentlyStartAndEndTime. That
 * method converts server time to the server time zone and combines the ActivityOpenField row's
 * weekday bitmask, its start and end minute lists and ActivityMgr.IsInOpenTime. The public methods
 * differ only in which half of that start/end pair they return or how they compare it with now.
 */
using UnityEngine;

public class ActivityOpenLogic
{
    public static bool IsOpen(int aiActivityID)
    {
        // True only while a slot is running, since otherwise the chosen start belongs to the next
        // slot and is still in the future.
        if (GetRecentlyStartTime(aiActivityID) <= Player.GetCurServerTime())
        {
            return true;
        }
        return false;
    }

    public static bool IsOpenWeek(int aiActivityID, int aiWeek)
    {
        ActivityOpenField field = Table<ActivityOpenField>.GetField(aiActivityID);
        // aiWeek is a DayOfWeek value, so bit 0 is Sunday and bit 6 is Saturday; a flag of 0x41
        // opens on both of those days.
        if ((field.mbyWeekFlag & (1 << aiWeek)) == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    ///  获得最近的活动开启时间
    ///  当前正在运行算当前时间
    ///  返回服务器时间
    /// </summary>
    public static uint GetRecentlyStartTime(int aiActivityID)
    {
        uint startTime, endTime;
        GetRecentlyStartAndEndTime(aiActivityID, out startTime, out endTime);
        return startTime;
    }

    /// <summary>
    ///  获得最近的活动结束时间
    ///  当前正在运行算当前时间
    ///  返回服务器时间
    /// </summary>
    public static uint GetRecentlyEndTime(int aiActivityID)
    {
        uint startTime, endTime;
        GetRecentlyStartAndEndTime(aiActivityID, out startTime, out endTime);
        return endTime;
    }

    public static uint GetOverTime(int aiActivityID)
    {
        uint startTime, endTime;
        GetRecentlyStartAndEndTime(aiActivityID, out startTime, out endTime);

        // While a slot runs this gives its end, otherwise the next start, which is the moment the
        // current state changes.
        if (startTime <= Player.GetCurServerTime())
        {
            return endTime;
        }
        else
        {
            return startTime;//开始时间
        }
    }

    public static int GetMaxCount(int aiActivityID)
    {
        ActivityOpenField field = Table<ActivityOpenField>.GetField(aiActivityID);
        return field.miMaxTime;
    }

    //返回开始和结束时间
    private static void GetRecentlyStartAndEndTime(int aiActivityID, out uint aStartTime, out uint aEndTime)
    {
        uint curSerTime = Player.GetCurServerTime();
        System.DateTime curSerTimeZone = GameTool.ConvertTime(curSerTime, Player.GetCurServerTimeZone());
        ActivityOpenField field = Table<ActivityOpenField>.GetField(aiActivityID);

        // Seconds since local midnight, e.g. 37800 at 10:30; curSerTime - curTime is that midnight
        // as a server timestamp, and the slot bounds, stored in minutes, are added to it.
        int curTime = curSerTimeZone.Hour * 3600 + curSerTimeZone.Minute * 60 + curSerTimeZone.Second;

        if (IsOpenWeek(aiActivityID, (int)curSerTimeZone.DayOfWeek) && ActivityMgr.IsInOpenTime(aiActivityID, curSerTime))
        {
            int maxValue = -1;
            aEndTime = aStartTime = (uint)maxValue;
            for (int i = 0; i < field.marrEndTime.Length; ++i)
            {
                // A slot containing now wins at once: slot 600–660 at curTime 37800 gives 36000 <=
                // 37800 < 39600, so the result is today's 10:00–11:00.
                if (field.marrStartTime[i] * 60 <= curTime && field.marrEndTime[i] * 60 > curTime)
                {
                    aStartTime = curSerTime - (uint)curTime + (uint)((long)field.marrStartTime[i] * 60);
                    aEndTime = curSerTime - (uint)curTime + (uint)((long)field.marrEndTime[i] * 60);
                    return;
                }
                // Among slots still ahead today the earliest start is kept, and slots already over
                // fail both tests; at 10:30 with slots at 720 and 1200, noon is chosen.
                if (field.marrStartTime[i] * 60 > curTime)
                {
                    uint tempStart = curSerTime - (uint)curTime + (uint)((long)field.marrStartTime[i] * 60);
                    uint tempEnd = curSerTime - (uint)curTime + (uint)((long)field.marrEndTime[i] * 60);
                    if (tempStart < aStartTime)
                    {
                        aStartTime = tempStart;
                        aEndTime = tempEnd;
                    }
                }
            }
            if (aStartTime != uint.MaxValue)
            {
                return;
            }
        }

        int addDay = 1;

        // If no day of the coming year is open, the loop stops at addDay 367 and the result lands
        // 367 days ahead.
        for (; addDay <= 366; ++addDay)
        {
            int nextWeek = (int)curSerTimeZone.DayOfWeek + addDay;
            if (nextWeek > 6)
            {
                // Wraps past Saturday, e.g. Friday (5) plus 3 days gives 8 % 7 = 1, Monday.
                nextWeek = nextWeek % 7;
            }
            // ActivityMgr is asked about the same time of day addDay days ahead, not about that
            // day's slot times.
            if (IsOpenWeek(aiActivityID, nextWeek) && ActivityMgr.IsInOpenTime(aiActivityID, curSerTime + (uint)(3600 * 24 * addDay)))
            {
                break;
            }
        }


        uint nextDay = curSerTime - (uint)curTime + (uint)(3600 * 24 * addDay);
        int tempAct = -1;                          //开始时间
        int nextStartTime = -1;
        int nextEndTime = -1;
        // On the found day the earliest-starting slot is used, wherever it sits in the arrays;
        // start and end arrays are read in pairs up to the length of marrEndTime.
        for (int i = 0; i < field.marrEndTime.Length; ++i)
        {
            if (tempAct == -1)
            {
                tempAct = field.marrStartTime[i] * 60;
                nextStartTime = field.marrStartTime[i] * 60;
                nextEndTime = field.marrEndTime[i] * 60;
            }

            if (60 * field.marrStartTime[i] < tempAct)
            {
                tempAct = field.marrStartTime[i] * 60;
                nextStartTime = field.marrStartTime[i] * 60;
                nextEndTime = field.marrEndTime[i] * 60;
            }
        }

        aStartTime = nextDay + (uint)nextStartTime;
        aEndTime = nextDay + (uint)nextEndTime;
    }
}
