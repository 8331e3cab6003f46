/*
 * Navigate-type battle launched from a base. BattleShow opens the deploy screen. OnBattleReady
 * first asks TimeShopMgr for base shop data, then sends the troop against Player.TargetID and
 * unloads the screen. It does not hide space flight before the battle, but it shows space flight
 * and tries the time shop first-open request when the battle ends.
 */
using UnityEngine;
using System;

public class BaseBattleCommond : BattleCommond
{
    public override void BattleShow()
    {
        BattleDispose.Show();
    }

    public override void OnBattleReady()
    {
        // 请求一下限时商店数据
        Singleton<TimeShopMgr>.Ins.ReqBase();

        Player.SendMessage(new CSReqBattle()
        {
            ClientTime = Player.GetCurServerTime(),
            Deploy = (UInt32)Player.TargetID,
            LogicType = BattleLogicType.BT_NAVIGATE,        
            MineOpType = 1,
            TeamDirty = true,
            Team = Player.Team.Troop,
            ShipIndex = Player.Team.mMainShipIndex,
            GUID = Player.MainShipGuid.Value
        }, Player.GameSession);

        BattleDispose.UnLoad();
    }

    public override void OnBattleCancel()
    {
        BattleDispose.UnLoad();
    }

    public override void OnBattleEnd()
    {
        SpaceFlight.Show();

        Singleton<TimeShopMgr>.Ins.TryReqFirstOpen();
    }
}
