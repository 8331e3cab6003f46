/*
 * Runs a learn-from battle against the player with mGUID. After sending, the deploy screen is
 * unloaded and the UI root hidden. OnBattleEnd restores the home or space flight root and turns
 * the UI root back on.
 */
using System;
using UnityEngine;

public class BattleLearnFromCmd : BattleCommond
{
    public long mGUID;

    public override void BattleShow()
    {
        BattleDispose.Show();
    }

    public override void OnBattleReady()
    {
        // Deploy carries 99, as in the arena command. Only mGuid is filled in the arena block; the
        // rank is not.
        Player.SendMessage(new CSReqBattle()
        {
            ClientTime = Player.GetCurServerTime(),
            Deploy = 99,    //竞技场字段废弃 状态用该字段上传
            LogicType = BattleLogicType.BT_LEARNFROM,
            TeamDirty = true,
            Team = Player.Team.Troop,
            ShipIndex = Player.Team.mMainShipIndex,
            GUID = Player.MainShipGuid.Value,
            mArenaBt = 
            {
                mGuid = { Value = this.mGUID }
            }
        }, Player.GameSession);

        BattleDispose.UnLoad();

        UIMgr.GetInstence().SetUIRootActive(false);

        bool isSocialType = false;
        if (RelationMgr.IsFriend((uint)mGUID))
        {
        }
        ChallengeUI.SetAddPhysicalFlag(isSocialType);
    }

    public override void OnBattleCancel()
    {
        BattleDispose.UnLoad();
    }

    public override void OnBattleEnd()
    {
        // In Home only the UI root is switched back. In any other state, space flight is shown
        // again as well.
        if (GameState.Current.GetName() == "Home")
        {
            //apply the UIROOT camera for show.
            UIMgr.GetInstence().SetStateUIRoot(HomeGameState.mHomeUI);
        }
        else
        {
            UIMgr.GetInstence().SetStateUIRoot(SpaceFlightUI.Inst.gameObject); //space flight
            SpaceFlight.Show();
        }

        UIMgr.GetInstence().SetUIRootActive(true);
    }
}
