/*
 * Starts a star capture battle on a mine. The request carries the troop, the mine id and
 * mCaptureType as the mine operation. Afterwards the deploy screen is unloaded and the star
 * capture root hidden. Capture type 0 counts a capture for vitality and 1 counts a plunder; any
 * other value counts nothing. At the end the root is shown again and the mining display updated.
 */
using System;
public class StarCaptureBattleCmd : BattleCommond
{
    public uint mMiningID; //被采集矿id 
    public string mMingingPlayerName; //被采集矿玩家名
    public byte mCaptureType; //0为采集1为掠夺

    public override void BattleShow()
    {
        BattleDispose.Show();
    }

    public override void OnBattleReady()
    {
        Player.SendMessage(new CSReqBattle()  
        {
            ClientTime = Player.GetCurServerTime(),
            Deploy = (UInt32)Player.TargetID,
            LogicType = BattleLogicType.BT_STAR_CAPTURE,          
            TeamDirty = true,
            Team = Player.Team.Troop,
            ShipIndex = Player.Team.mMainShipIndex,
            GUID = Player.MainShipGuid.Value,
            MineOpType = mCaptureType,
            MiningID = mMiningID,
        }, Player.GameSession);

        BattleDispose.UnLoad();
        StarCaptureMainUI.HideRoot();

        //trigger stat data
        if (this.mCaptureType == 0)
            VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_Capture);
        else if (this.mCaptureType == 1)
            VitalityMgr.IncCountByVitalityType(VITALITY_TYPE.eType_Plunder);
    }

    public override void OnBattleCancel()
    {
        BattleDispose.UnLoad();
    }

    public override void OnBattleEnd()
    {
        StarCaptureMainUI.ShowRoot();

        Singleton<MiningManager>.Instance().UpdateShow();
    }
}
