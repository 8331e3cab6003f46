/*
 * Replays an alliance battle record. BattleShow asks the server for video data, and OnBattleReady
 * raises the curtain. Once the curtain is up, the record-begin event fires, the battle plays and
 * the UI root is hidden. OnBattleEnd undoes these steps and fires record-done.
 */
using UnityEngine;

public class AllianceRecordCommand : BattleCommond
{
    public bool bAttack = false;
    public int nCount = 0;

    public override void BattleShow()
    {
        byte uAttOrDef = 0;
        if (bAttack)
            uAttOrDef = 1;
        else
            uAttOrDef = 0;

        // bAttack is sent as 1 for attack and 0 otherwise. nCount is cast to byte, so only its low
        // eight bits are sent.
        CGAllianceBattle Msg = new CGAllianceBattle()
        {
			MsgBody = {
				m_Type = (byte)AllianceBattleMsgType.CG_ALL_VIDEODATA,
				m_AlnBatAskVideoData = { 
					m_uAttOrDef = uAttOrDef, 
					m_uCount = (byte)nCount
				}
			}
        };
        Player.SendMessage(Msg);
    }

    public override void OnBattleReady()
    {        
        Curtain.ShowCurtain(CurtainReady);
    }

    void CurtainReady()
    {
        EventMgr.FireEvent(EventEnum.OnAllianceBattle_RecordBegin);

        BattlePlayer.Play(null, false);
        UIMgr.GetInstence().SetUIRootActive(false);
    }

    public override void OnBattleEnd()
    {
        Curtain.HideCurtain();
        UIMgr.GetInstence().SetUIRootActive(true);
        EventMgr.FireEvent(EventEnum.OnAllianceBattle_RecordDone);
    }
}
