/*
 * Tracks stamina stored on Player.PlayerBase and refills it only when it is read or changed.
 * GetPhy, IsFull, CheckPhy, GetRemainTime and the add and reduce calls all run UpdatePhy first.
 * UpdatePhy adds one point for each configured interval passed since mLastChangePhysicalTime, up
 * to the maximum. The daily purchase count is reset the same way, by CheckBuyCount whenever
 * BuyPhysicalCount is read. The Physical property and the level-up reward read and write the value
 * directly, without refilling.
 */
using UnityEngine;

/// <summary>
/// 体力模块
/// </summary>
public class PhysicalInterface
{
    //体力值
    public static uint Physical
    {
        get
        {
            return Player.PlayerBase.muPhysical;
        }
        set
        {
            // Only a decrease raises EVENT_CONSUME_PHY, with the amount lost. For example, setting
            // 40 while holding 50 reports 10.
            if (Player.PlayerBase.muPhysical > value)
            {
                Player.PlayerEvent(PLAYER_EVENT.EVENT_CONSUME_PHY, (int)PLAYER_EVENT.EVENT_CONSUME_PHY, (int)(Player.PlayerBase.muPhysical - value), 0);
            }
            Player.PlayerBase.muPhysical = value;
        }
    }

    //体力值上限
    public static int MaxPhysical
    {
        get
        {
            return (int)Player.PlayerBase.muPhysicalMax;
        }
    }

    //玩家当天已经购买体力的次数
    public static int BuyPhysicalCount
    {
        get
        {
            // Reading the count may reset it to 0 first, so BuyPhysicalLeftCount also reflects a
            // new day.
            CheckBuyCount();
            return (int)Player.PlayerBase.mBuyPhysicalCount;
        }
        set
        {
            // The stored field is a byte, so the cast keeps only the low 8 bits; for example, 260
            // becomes 4.
            Player.PlayerBase.mBuyPhysicalCount = (byte)value;
        }
    }

    //当天剩余可购买体力的次数
    public static int BuyPhysicalLeftCount
    {
        get
        {
            // This is the daily maximum minus the purchases already used. For example, a limit of
            // 5 with 2 used leaves 3.
            return (int)(PhysicalBuyCountMax - BuyPhysicalCount);
        }
    }

    //最后一次体力增加的时间
    public static uint LastChangePhyTime
    {
        get
        {
            return Player.PlayerBase.mLastChangePhysicalTime;
        }
        set
        {
            Player.PlayerBase.mLastChangePhysicalTime = value;
        }
    }

    //体力值是否满了
    public static bool IsFull
    {
        get
        {
            // Stamina is refilled first so that the full check counts the time passed since the
            // last change.
            UpdatePhy();
            return Player.PlayerBase.muPhysical >= MaxPhysical;
        }
    }

    //升级奖励体力
    public static void LvUpAddPhy()
    {
        
        uint time = Player.GetCurServerTime();
        // The reward grows with each step of the configured level range. With a range of 10 and a
        // count of 5, reaching level 25 gives (floor(25/10) + 1) * 5 = 15.
        int dLvPhyCount = (int)GameConfigField.GetValue(GameConfigKeys.eGAMECONFIG_LevelUpPhy_Range);
        int dAddPhyCount = (int)GameConfigField.GetValue(GameConfigKeys.eGAMECONFIG_LevelUpPhy_Count);
        int dLevel = (int)Player.PlayerBase.muLevel;
        int relLevel = (int)Player.PlayerBase.GetPlayerMD(GameMD.MD_LAST_LEVEL);

        // MD_LAST_LEVEL records the last level that was rewarded, so each level pays out once. A
        // repeated or lower level only logs and returns.
        if(dLevel <= relLevel)
        {
            Debug.Log("LvUpPhysical Player Current Level Error! level=" + dLevel + ", lastLv=" + relLevel);
            return;
        }
        Player.PlayerBase.SetPlayerMD(GameMD.MD_LAST_LEVEL, (uint)dLevel);
        int nAddLvPhy = Mathf.FloorToInt((float)dLevel / dLvPhyCount) + 1;
        int nAddPhyCount = nAddLvPhy * dAddPhyCount;
        int nPlayerPhysical = PhysicalInterface.GetPhy();

        // The reward is added directly, without a cap at muPhysicalMax, so stamina can end up
        // above the maximum.
        Player.PlayerBase.muPhysical += (uint)nAddPhyCount;

        Debug.Log("LvUpPhysical sucess !  nPlayerPhysical=" + nPlayerPhysical + ", addPhy=" + nAddPhyCount + ", varClientTime=" + time);
        CGLvUpPhysical codemsg = new CGLvUpPhysical();
        codemsg.ClientTime = time;
        Player.SendMessage(codemsg);
    }

    //检测是否可以重置购买体力次数得
    static void CheckBuyCount()
    {
        uint curTime = Player.GetCurServerTime();
        uint lastResetTime = Player.PlayerBase.mBuyPhysicalTime;
        uint timeZone = GameConfigField.GetValue(GameConfigKeys.ePhysicalUpdateTime);
        System.DateTime dt = GameTool.ConvertTime(curTime,Player.GetCurServerTimeZone());
        // This is today's reset moment: remove the hours, minutes and seconds of the
        // zone-converted time, then add the configured offset. At 14:30:00 with an offset of
        // 18000, the reset moment is 05:00 today.
        uint nextResetTime = (uint)(curTime - dt.Hour*60*60-dt.Minute*60-dt.Second + timeZone);
        
        uint betweenCount = curTime - lastResetTime;//上次重置时间 到当前时间的时间 记为D
        uint onedayCount = 60 * 60 * 24;//一天24小时
        // The count resets when the last reset is over a day old, or when the reset moment was
        // crossed since then.
        if (betweenCount <= onedayCount)//判断D是否小于一天24小时
        {
            // Example with the reset moment at 05:00: a last reset at 03:00 and a read at 06:00
            // clears the count. A later read at 07:00 sees a last reset of 06:00 and keeps the
            // count.
            if (curTime >= nextResetTime && lastResetTime < nextResetTime)
            {
                Player.PlayerBase.mBuyPhysicalCount = 0;
                Player.PlayerBase.mBuyPhysicalTime = curTime;
            }
        }
        else
        {
            Player.PlayerBase.mBuyPhysicalCount = 0;
            Player.PlayerBase.mBuyPhysicalTime = curTime;
        }
    }

    /// <summary>
    /// 每天可购买体力的最大次数
    /// </summary>
    public static byte PhysicalBuyCountMax 
    {
        get 
        { 
            int nplayvip = Player.GetVIPLevel();
            int data = Table<VipInfoField>.GetField(nplayvip).miPhysicalBuyCount;
            int phyCount = (int)GameConfigField.GetValue(GameConfigKeys.ePhysicalMaxBuy);
            // The limit is the configured base plus the extra count from the VIP row, cast to
            // byte. For example, a base of 5 plus 3 for the VIP level gives 8.
            byte buyNum = (byte)(phyCount + data); 
            return buyNum; 
        }
    }

    //及时更新体力值 并获取体力值
    public static int GetPhy()
    {
        UpdatePhy();
        return (int)Player.PlayerBase.muPhysical;
    }

    //及时更新体力值
    public static void UpdatePhy()
    {
        // A maximum of 0 or uint.MaxValue is treated as bad data. It is replaced with the
        // configured maximum, and no refill happens on this call.
        if (Player.PlayerBase.muPhysicalMax == 0 ||
           Player.PlayerBase.muPhysicalMax == uint.MaxValue
         )
        {
            Player.PlayerBase.muPhysicalMax = GameConfigField.GetValue(GameConfigKeys.eMaxPhysical);//消息出错时的处理 Physical = 0
            Debug.LogError("ERROR! PhysicalMax == 0");
            return;
        }
        uint lastTime = Player.PlayerBase.mLastChangePhysicalTime;
        uint curTime = Player.GetCurServerTime();
        // While stamina is full, the timer is kept at the current time, so refilling only starts
        // counting after stamina drops.
        if (Player.PlayerBase.muPhysical >= Player.PlayerBase.muPhysicalMax)
        {
            Player.PlayerBase.mLastChangePhysicalTime = curTime;
            return;
        }
        int interval = (int)GameConfigField.GetValue(GameConfigKeys.PhysicalInterval); //配置文件中的五分钟为 300

        // This counts whole intervals passed. With an interval of 300 and 650 seconds elapsed,
        // count is 2, capped at the gap to the maximum.
        uint count = (uint)Mathf.FloorToInt((float)(curTime - lastTime) / interval);
        uint canadd = Player.PlayerBase.muPhysicalMax - Player.PlayerBase.muPhysical;
        if (count >= canadd)
        {
            Player.PlayerBase.muPhysical = Player.PlayerBase.muPhysicalMax;
        }
        else
        {
            Player.PlayerBase.muPhysical = Player.PlayerBase.muPhysical + count;
        }

        // Reaching the maximum sets the timer to now. Otherwise the timer moves forward by whole
        // intervals only (lastTime + 600 in the example), so the leftover 50 seconds still count
        // toward the next point.
        if (Player.PlayerBase.muPhysical >= Player.PlayerBase.muPhysicalMax)
        {
            Player.PlayerBase.mLastChangePhysicalTime = curTime;
        }
        else if (count > 0)
        {
            Player.PlayerBase.mLastChangePhysicalTime = lastTime + count * (uint)interval;
        }
        if (Player.PlayerBase.mLastChangePhysicalTime > curTime)
        {
            Debug.LogError("最后更新体力值时间：" + Player.PlayerBase.mLastChangePhysicalTime + "当前时间：" + curTime + "上次最后更新体力值时间：" + lastTime);
        }
    }

    //增加体力
    public static void AddPhy(int count)
    {
        UpdatePhy();
        // The refill runs before AddCurrency, so points already earned are included before the new
        // ones are added.
        Player.PlayerBase.AddCurrency(CurrencyType.PHYSICAL, (uint)count);
    }

    //减少体力
    public static void ReducePhy(int count)
    {
        UpdatePhy();

        // If the request is larger than the current stamina, nothing changes and nothing is
        // reported.
        if (Player.PlayerBase.muPhysical >= count)
        {
            if (Player.PlayerBase.muPhysical >= Player.PlayerBase.muPhysicalMax)  //减少前的体力值 已经达到最大值
            {
                Player.PlayerBase.mLastChangePhysicalTime = Player.GetCurServerTime();  //那么就更新体力刷新时间为当前时间
            }
            Player.PlayerBase.ReduceCurrency(CurrencyType.PHYSICAL, (uint)count);
        }
    }

    //是否有足够的体力
    public static bool CheckPhy(int needPhy)
    {
        UpdatePhy();
        return Player.PlayerBase.muPhysical >= needPhy;
    }

    //减少购买体力剩余次数
    public static void ReduceBuyPhyCount(int count)
    {
        // Nothing is added unless enough purchases remain. With 0 left, even a count of 0 is
        // ignored.
        if (BuyPhysicalLeftCount >= count && BuyPhysicalLeftCount > 0)
        {
            Player.PlayerBase.mBuyPhysicalCount += (byte)count;
        }
    }

    //获取最后一次体力值改变到现在的时间间隔
    public static int GetRemainTime()
    {
        UpdatePhy();
        int nInterval = (int)GameConfigField.GetValue(GameConfigKeys.PhysicalInterval);
        // This is the number of seconds since the last change. After UpdatePhy it is expected to
        // be between 0 and the interval; values outside that range are logged but still returned.
        int nRemainTime = (int)(Player.GetCurServerTime() - Player.PlayerBase.mLastChangePhysicalTime);

        if (nRemainTime < 0)
        {
            Debug.LogError("体力值刷新错误 小于0 当前时间：" + Player.GetCurServerTime() + " 上次刷新时间：" + Player.PlayerBase.mLastChangePhysicalTime);
        }
        else if(nRemainTime > nInterval)
        {
            Debug.LogError("体力值刷新错误 大于最大刷新时间 当前时间：" + Player.GetCurServerTime() + " 上次刷新时间：" + Player.PlayerBase.mLastChangePhysicalTime);
        }

        return nRemainTime;
    }

    //此接口仅供副本中使用,因为副本中发生的时间转换有偏差;
    public static void ReducePhyAtTime(int count, uint rTime)
    {
        UpdatePhy();
        // Works like ReducePhy, but subtracts directly and raises the consume event itself. When
        // this drop takes stamina from full to below the maximum, the timer restarts at the
        // supplied rTime instead of the current server time.
        if (Player.PlayerBase.muPhysical >= (uint)count)
        {
            uint nPreValue = Player.PlayerBase.muPhysical;
            Player.PlayerBase.muPhysical = Player.PlayerBase.muPhysical - (uint)count;

            Player.PlayerEvent(PLAYER_EVENT.EVENT_CONSUME_PHY, (int)PLAYER_EVENT.EVENT_CONSUME_PHY, count, 0);

            if (Player.PlayerBase.muPhysical < Player.PlayerBase.muPhysicalMax && nPreValue >= Player.PlayerBase.muPhysicalMax)
            {
                Player.PlayerBase.mLastChangePhysicalTime = rTime;
            }
        }
    }
}
