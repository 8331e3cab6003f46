/*
 * Two parallel data helpers, one per lottery type, read draw state from the player's MD values and
 * from the LotterTypeField row given to SetLotterField. They compute the seconds until the next
 * free draw, pick the current free-draw round, find the lottery config for the player's level
 * band, and count the draws left before the guaranteed award. Only LotteryDrawPoorUglyInterface
 * tracks a daily count, and it clears its stored counter once the configured reset hour passes.
 * SetLotterField must run before any method that reads the type row.
 */
using UnityEngine;

public class LotteryDrawPoorUglyInterface
{
    LotterTypeField mTypeField;
    public void SetLotterField(LotterTypeField fd)
    {
        mTypeField = fd;
    }

    public LotterTypeField GetLotterField() 
    {
        return mTypeField;
    }
    /// <summary>
    /// 返回免费离剩时间
    /// </summary>
    /// <returns></returns>
    public int GetNextLeaveTime(uint nCurTime,FreeLotter freeLter)
    {
        uint lastAwardTime = GetLastAwardTime();
        if (lastAwardTime > nCurTime)
        {
            return 0;
        }

        int useTime = (int)(nCurTime - lastAwardTime);
        if (useTime >= freeLter.mTimeGap)
        {
            return 0;
        }
        return freeLter.mTimeGap - useTime;
    }

    /// <summary>
    /// Clamps the stored round index into the list. With 3 rounds, index 5 becomes 2 and -1 becomes
    /// 0. The list is expected to have at least one entry.
    /// </summary>
    public FreeLotter GetFreeLotterRound()
    {
        int freetIndex = GetFreeIndex();
        if (freetIndex >= mTypeField.mFreeLotter.Count)
        {
            freetIndex = mTypeField.mFreeLotter.Count - 1;
        }
        else if (freetIndex < 0)
        {
            freetIndex = 0;
        }
        return mTypeField.mFreeLotter[freetIndex];
    }

    /// <summary>
    /// 根据当前等级段取得抽奖表配置ID
    /// </summary>
    /// <returns></returns>
    public int GetLotterCfgID() 
    {
        // Takes the first band whose mMaxLv is at or above the level, so bands are expected in
        // ascending mMaxLv order. For example, bands with max 20 and 40 and level 25 pick the
        // second band.
        ushort level = Player.PlayerBase.muLevel;
        LotterLevelGap db = null;
        foreach (var cLogGap in mTypeField.mLevelGap)
        {
            if (level <= cLogGap.mMaxLv)
            {
                db = cLogGap;
                break;
            }
        }
        return db.mLotterCfgID;
    }

    //[int](已筛掉免费次数)
    public int GetFreeIndex()
    {
        return Player.PlayerBase.GetPlayerMD(GameMD.MD_LOTTER_POOR_FREE_SECT);
        
    }

    /// <summary>
    /// 今天第几次抽奖
    /// </summary>
    /// <returns></returns>
    public int GetTodayCount()
    {
        // Reading the count can write to player state, because a passed reset hour sets the stored
        // counter to 0 before it is returned.
        uint lastTime = GetLastAwardTime();
        uint nCurTime = Player.GetCurServerTime();
        System.DateTime curTimed = GameTool.ConvertTime(nCurTime, Player.GetCurServerTimeZone()); 
        System.DateTime lastTimed = GameTool.ConvertTime(lastTime, Player.GetCurServerTimeZone());
        // Day counts come from the raw server time, while the hour checks below use the times
        // converted to the server time zone.
        int nCuarDayCount = GameTool.GetDayCount(nCurTime);
        int nLastDayCount = GameTool.GetDayCount(lastTime);
        bool bClear = false;
        int cClearHour =(int) GameConfigField.GetValue(GameConfigKeys.LotterDayClearTime);
        // Two or more day boundaries apart always resets. One boundary resets when the last draw
        // was before the reset hour or today's hour reaches it. Same day resets when the last draw
        // was before the hour and now is at or after it.
        if (nCuarDayCount - nLastDayCount > 1)
        {
            bClear = true;
        }
        else if (nCuarDayCount - nLastDayCount == 1)
        {
            if (lastTimed.Hour < cClearHour || curTimed.Hour >= cClearHour)
            {
                bClear = true;
            }
        }
        else
        {
            if (lastTimed.Hour < cClearHour && curTimed.Hour >= cClearHour)
            {
                bClear = true;
            }
        }
        if (bClear)
        {
            Player.PlayerBase.SetPlayerMD(GameMD.MD_LOTTER_POOR_TODAY_TIMES, 0);
        }
        return Player.PlayerBase.GetPlayerMD(GameMD.MD_LOTTER_POOR_TODAY_TIMES);
    }

    public uint GetLastAwardTime()
    {
        return (uint)Player.PlayerBase.GetPlayerMD(GameMD.MD_LOTTER_POOR_LAST_TIME);
    }
   
    /// <summary>
    /// 取得当前抽奖关联的抽奖配置
    /// </summary>
    /// <returns></returns>
    public LotterConfigField GetLotterCfg()
    {
        int lotterCfgId =  GetLotterCfgID();
        if (lotterCfgId <= 0)
        {
            return null;
        }
        LotterConfigField db = Table<LotterConfigField>.GetField(lotterCfgId);
        
        return db;
    }

    /// <summary>
    /// 下次必出","之前还有"?次抽奖
    /// </summary>
    /// <returns></returns>
    public int GetNextMustOutTimes()
    {
        int playMD = Player.PlayerBase.GetPlayerMD(GameMD.MD_LOTTER_POOR_TOGATHER);
        LotterConfigField cfg = GetLotterCfg();
        if (cfg == null)
        {
            return 0;
        }
        uint fixNum = cfg.mFixAwardNum;
        int  subNum = (int)fixNum - playMD;
        if (subNum < 0)
        {
            subNum = 0;
        }
        return subNum;
    }
}

/// <summary>
/// Same logic as the other interface, read from the RICH MD keys. It has no daily count.
/// </summary>
public class  LotteryDrawRichHandsomeInterface
{
    LotterTypeField mTypeField;
    public void SetLotterField(LotterTypeField fd)
    {
        mTypeField = fd;
    }

    public LotterTypeField GetLotterField()
    {
        return mTypeField;
    }

    public int GetNextLeaveTime(uint nCurTime, FreeLotter freeLter)
    {
        uint lastAwardTime = GetLastAwardTime();
        if (lastAwardTime > nCurTime)
        {
            return 0;
        }

        int useTime = (int)(nCurTime - lastAwardTime);
        if (useTime >= freeLter.mTimeGap)
        {
            return 0;
        }
        return freeLter.mTimeGap - useTime;
    }

    public FreeLotter GetFreeLotterRound()
    {
        int freetIndex = GetFreeIndex();
        if (freetIndex >= mTypeField.mFreeLotter.Count)
        {
            freetIndex = mTypeField.mFreeLotter.Count - 1;
        }
        else if (freetIndex < 0)
        {
            freetIndex = 0;
        }
        return mTypeField.mFreeLotter[freetIndex];
    }

    /// <summary>
    /// 根据当前等级段取得抽奖表配置ID
    /// </summary>
    /// <returns></returns>
    public int GetLotterCfgID()
    {
        ushort level = Player.PlayerBase.muLevel;
        LotterLevelGap db = null;
        foreach (var cLogGap in mTypeField.mLevelGap)
        {
            if (level <= cLogGap.mMaxLv)
            {
                db = cLogGap;
                break;
            }
        }
        return db.mLotterCfgID;
    }

    //[int](已筛掉免费次数)
    public int GetFreeIndex()
    {
        return Player.PlayerBase.GetPlayerMD(GameMD.MD_LOTTER_RICH_FREE_SECT);
    }

  

    public uint GetLastAwardTime()
    {
        return (uint)Player.PlayerBase.GetPlayerMD(GameMD.MD_LOTTER_RICH_LAST_TIME);
    }

    /// <summary>
    /// 取得当前抽奖关联的抽奖配置
    /// </summary>
    /// <returns></returns>
    public LotterConfigField GetLotterCfg()
    {
        int lotterCfgId = GetLotterCfgID();
        if (lotterCfgId <= 0)
        {
            return null;
        }
        LotterConfigField db = Table<LotterConfigField>.GetField(lotterCfgId);

        return db;
    }

    /// <summary>
    /// 下次必出","之前还有"?次抽奖
    /// </summary>
    /// <returns></returns>
    public int GetNextMustOutTimes()
    {
        int playMD = Player.PlayerBase.GetPlayerMD(GameMD.MD_LOTTER_RICH_TOGATHER);
        LotterConfigField cfg = GetLotterCfg();
        if (cfg == null)
        {
            return 0;
        }
        uint fixNum = cfg.mFixAwardNum;
        int subNum = (int)fixNum - playMD;
        if (subNum < 0)
        {
            subNum = 0;
        }
        return subNum;
    }
}
