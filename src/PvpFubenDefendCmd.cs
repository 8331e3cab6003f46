/*
 * PVP dungeon defence battle through the deploy screen. Ready hides space flight, sends the troop
 * and main ship against Player.TargetID, and unloads the screen. Cancel unloads the screen and
 * shows space flight; battle end shows space flight.
 */
using System;


public class PvpFubenDefendCmd : BattleCommond
{
    public override void BattleShow()
    {
        BattleDispose.Show();
    }

    public override void OnBattleReady()
    {
        SpaceFlight.Hide();
        Player.SendMessage(new CSReqBattle()  
        {
            ClientTime = Player.GetCurServerTime(),
            Deploy = (UInt32)Player.TargetID,
            LogicType = BattleLogicType.BT_PVPDEFEND,        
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
        SpaceFlight.Show();
    }

    public override void OnBattleEnd()
    {
        SpaceFlight.Show();
    }
}
