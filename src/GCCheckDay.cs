/*
 * Handles the server's day-rollover notice. A zero type byte is ignored. Any other value is echoed
 * back in a CGCheckDay, and then the client resets its daily state: the mission prompt, alliance
 * data, rob and capture counters, shop buy counts, the daily gift and time-shop flags, top-up
 * flags and the lottery record. OnCheckDay fires last.
 */
using System;

public class GCCheckDay : Message
{
    private byte mType;

    public GCCheckDay() : base((ushort)MsgDef.GCCheckDay){ }

    public override Message CreateMessage()
    {
        return new GCCheckDay();
    }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mType);
    }

    public override void ProcessMessage(Session s)
    {
        // Type 0 means no rollover: nothing is echoed and nothing is reset.
        if (mType == 0)
        {
            return;
        }
        // The acknowledgement goes out with the same type before any local counters are reset.
        Player.SendMessage(new CGCheckDay() {Type = mType}, Player.GameSession);

        //这里弹出每日提示   
        MissionData.IsHaveCheckDay((CheckDayMsg)mType);//任务提示

        // 玩家跨天 重置pvp挑战时间
        AllianceManager.GetAllianceData().ClearMD();

        // 重置劫掠抢夺相关项
        Player.PlayerBase.SetPlayerMD(GameMD.MD_ROB_ITEM_USE_COUNT, 0);
        Player.PlayerBase.SetPlayerMD(GameMD.MD_CAPTURE_ROBTIME, 0);

        // 淘宝商店 每日购买数量刷新
        MoneyShopField.WipePlayerBuyCount();

        // 重置每日登陆领取标志
        Player.PlayerBase.SetPlayerMD(GameMD.MD_ALN_DAILY_GIFT, 0);

        // 刷新权限开放数据 凌晨12点刷新
        Player.PlayerBase.SetPlayerMD(GameMD.MD_TIMESHOP_DAY_OPEN, 0);

        // TopUp new day check
        Singleton<TopUpMgr>.Ins.CheckDailyFlags();

        //重置每天幸运抽出记录
        Player.ClearEveryDayLottData();

        // Fired after every reset, so listeners refresh from values that are already zeroed.
        EventMgr.FireEvent(EventEnum.OnCheckDay);
    }
}
