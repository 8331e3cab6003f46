/*
 * Tracks which mining target the player has captured and how many robs are left today, keeping the
 * counters and timestamps in the player's packed MD fields through Player.PlayerBase.
 */
using UnityEngine;

/// <summary>
/// 星球资源的采集数据
/// </summary>
public class StarCaptureArchive
{
    /// <summary>
    /// 0xFFFFFFFF means nothing is captured, and both Clear and ClearCapture restore it.
    /// </summary>
    public uint mCaptureMining = 0xFFFFFFFF;

    public StarCaptureArchive()
    {

    }

    public void CopyTo(StarCaptureArchive rData)
    {
        rData.mCaptureMining = mCaptureMining;
    }

    public void Clear()
    {
        mCaptureMining = 0xFFFFFFFF;
    }

    public void ClearCapture()
    {
        mCaptureMining = 0xFFFFFFFF;
    }

    /// <summary>
    /// Stores the target and records the current server time in MD_CAPTURE_MINIT_TIME, which
    /// GetLastCaptureTime reads back.
    /// </summary>
    public void CaptureMining(uint nID)
    {
        mCaptureMining = nID;
        uint nTime = Player.GetCurServerTime();

        Player.PlayerBase.SetPlayerMD(GameMD.MD_CAPTURE_MINIT_TIME, nTime);
    }

    public uint GetCapturedMining()
    {
        return mCaptureMining;
    }

    public void OnRobMining()
    {
        int nTimes = Player.PlayerBase.GetPlayerMD(GameMD.MD_CAPTURE_ROBTIME);
        nTimes++;
        Player.PlayerBase.SetPlayerMD(GameMD.MD_CAPTURE_ROBTIME, nTimes);
    }

    /// <summary>
    /// Besides returning the count, this resets the counters when the day has changed, so it writes
    /// as well as reads.
    /// </summary>
    public uint GetRobLeaveTimesToday()
    {
        uint nTime = Player.GetCurServerTime();
        int nDayCount = GameTool.GetDayCount(nTime);
        int nLastRobtime = Player.PlayerBase.GetPlayerMD(GameMD.MD_CAPTURE_LASTROB);
        // On a new day, the rob count and item-use count go to zero and the stored day is updated.
        if (nDayCount != nLastRobtime)
        {
            Player.PlayerBase.SetPlayerMD(GameMD.MD_CAPTURE_ROBTIME, 0);
            Player.PlayerBase.SetPlayerMD(GameMD.MD_CAPTURE_LASTROB, nDayCount);
            Player.PlayerBase.SetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT, 0);
        }

        //可抢夺次数
        int nLeaveCount = 0;
        //国战劫掠总次数
        int nMaxCount = (int)GameConfigField.GetValue(GameConfigKeys.StarRobDayTimesPlayer);
        //已劫掠次数
        int nRobtime = Player.PlayerBase.GetPlayerMD(GameMD.MD_CAPTURE_ROBTIME);
        //劫掠中断恢复时间(m)
        uint nRecorverTime = GameConfigField.GetValue(GameConfigKeys.CaptureRobCountRecover) * 60;
        // A recovery time of 0 from the config makes the method report no robs left.
        if (nRecorverTime <= 0)
        {
            return 0;
        }

        // Remaining robs equal the daily maximum minus robs used plus item uses, floored at 0. For
        // example, 5 − 3 + 1 gives 3.
        nLeaveCount = nMaxCount - nRobtime;
        nLeaveCount += Player.PlayerBase.GetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT);

        if (nLeaveCount < 0)
        {
            nLeaveCount = 0;
        }

        return (uint)nLeaveCount;
    }

    public uint GetLastCaptureTime()
    {
        return (uint)Player.PlayerBase.GetPlayerMD(GameMD.MD_CAPTURE_MINIT_TIME);
    }
}
