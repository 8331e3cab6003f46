/*
 * Formation editing from space flight. Ready sends the troop and main ship as team data, unloads
 * the deploy screen and shows space flight again. Cancel also tells MonsterManager to move the
 * target monster before doing the same.
 */
using UnityEngine;
using System;

public class SpaceFlightUIDispose : BattleCommond
{
    public override void BattleShow()
    {
        BattleDispose.Show(true, true);
    }

    public override void OnBattleReady()
    {
        //发送队伍信息
        Player.SendMessage(new CGTeamData()
        {
            MainShipGUID = Player.MainShipGuid,
            MainShipPos = Player.MainShipIndex,
            Troops = Player.Team.Troop
        }, Player.GameSession);

        BattleDispose.UnLoad();

        SpaceFlight.Show();
    }

    public override void OnBattleCancel()
    {
        MonsterManager.MonsterMove((UInt32)Player.TargetID);

        BattleDispose.UnLoad();

        SpaceFlight.Show();
    }
}
