/*
 * Static holder of the current BattleCommond. BattleStart stores the command, then shows the
 * battle if BattleCheck passes; if it fails, it hides arrival tips, reports the physical shortfall
 * and stops auto execution. The three callbacks forward to the stored command, so they need
 * BattleStart to have run first.
 */
using UnityEngine;

public class BattleDelegate
{
    private static BattleCommond mBtCommond = null;

    public static void BattleStart(BattleCommond cmd)
    {
        // Stored even when the check fails, so GetBattleCmd then returns the rejected command.
        mBtCommond = cmd;
        if (cmd.BattleCheck())
        {
            cmd.BattleShow();
        }
        else
        {
            //关闭所有到达提示
            SpaceFlightUI.HideAllArriveTips();
            SpaceFlightUI.PhysicalShort(Player.TargetID);
            FubenMgr.SetAutoExec(false);
        }
    }

    /// <summary>
    /// 获取此时的战斗命令
    /// </summary>
    /// <returns></returns>
    public static BattleCommond GetBattleCmd()
    {
        return mBtCommond;
    }

    /// <summary>
    /// 在点击闪光按钮时，有回调
    /// </summary>
    public static void OnBattleReady()
    {
        mBtCommond.OnBattleReady();
    }

    /// <summary>
    /// 在战斗取消回调
    /// </summary>
    public static void OnBattleCancel()
    {
        mBtCommond.OnBattleCancel();
    }

    /// <summary>
    /// 在战斗结束后的回调
    /// </summary>
    public static void OnBattleEnd()
    {
        mBtCommond.OnBattleEnd();
    }
}
