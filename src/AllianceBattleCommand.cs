/*
 * Starts an alliance battle. BattleShow sends the battle request for star mStarID against leader
 * mTargetGUID. OnBattleReady raises the curtain, and only once it is up does it hide space flight
 * and play the battle. OnBattleEnd lowers the curtain, shows space flight and fires the
 * fight-finished event.
 */
using System;
using UnityEngine;

public class AllianceBattleCommand : BattleCommond
{
    public int mStarID;
    public UInt32 mTargetGUID;

    public override void BattleShow()
    {
        // The request goes out from BattleShow with TeamDirty false, so no troop or main ship is
        // attached.
        Player.SendMessage(new CSReqBattle()
        {
            ClientTime = Player.GetCurServerTime(),
            Deploy = (UInt32)mStarID,
            AllianceBattleLeaderGUID = mTargetGUID,
            LogicType = BattleLogicType.BT_ALLIANCE,
            MineOpType = 1,     // 传入参数在此废弃
            TeamDirty = false
        }, Player.GameSession);
    }

    public override void OnBattleReady()
    {
        Curtain.ShowCurtain(CurtainReady);
    }

    void CurtainReady()
    {
        SpaceFlight.Hide();
        BattlePlayer.Play();
    }

    public override void OnBattleEnd()
    {
        Curtain.HideCurtain();
        SpaceFlight.Show();
        EventMgr.FireEvent(EventEnum.OnAllianceBattle_FightFinished);
    }
}
