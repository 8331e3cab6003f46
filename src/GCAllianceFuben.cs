/*
 * Handles the server's alliance dungeon replies. FromBuffer reads a leading result byte and then
 * decodes only the payload that result carries into a matching field. ProcessMessage first checks
 * the session, then switches on the same byte: data goes to the AllianceFubenMgr singleton, error
 * codes go through DealMgrErrCode, and a cancel closes the battle overlays. The result byte and
 * payload fields are shared between the two calls, so FromBuffer must run before ProcessMessage.
 */
using UnityEngine;
public class GCAllianceFuben : Message
{
    public GCAllianceFuben() : base((ushort)MsgDef.GCAllianceFuben){}
    public override Message CreateMessage() { return new GCAllianceFuben(); }

    public override void FromBuffer(Session s)
    {
        // The first byte chooses the layout of the rest of the buffer. A value not listed in the
        // switch reads nothing more.
        s.PopRecvBuffer(out mbyRetType);
        switch ((ERetType)mbyRetType)
        {
            case ERetType.eAllianceFubenData:
                // A new archive is made for each read, so an object handed to the manager earlier
                // is never refilled.
                mAllianceFubenData = new AllianceFubenArchive();
                mAllianceFubenData.PopRecvBuffer(s);
                break;
            case ERetType.ePlayerAllianceFubenData:
                mPlayerAllianceFubenData = new PlayerAllianceFubenArchive();
                mPlayerAllianceFubenData.PopRecvBuffer(s);
                break;
            case ERetType.eErrCode:
                // For eErrCode the payload is one more byte, interpreted as EMgrErrCode.
                s.PopRecvBuffer(out mbyErrCode);
                break;
            case ERetType.eBattleResult:
                mBattleResult = new AllianceFubenMgr.BattleAward();
                mBattleResult.PopRecvBuffer(s);
                break;
            case ERetType.eRetOK:
            // OK and cancel replies carry no payload after the result byte.
            case ERetType.eCannelBattle:
                break;
            case ERetType.eAllianceFubenDataForAward:
                mAwardPlayerInfo = new AllianceFubenAwardPlayerInfo();
                mAwardPlayerInfo.PopRecvBuffer(s);
                break;
        }
    }

    public override void ProcessMessage(Session s)
    {
        // A reply on any session other than the game session is logged and dropped before any
        // state changes.
        if (Player.GameSession != s)
        {
            Debug.LogError("{GCAllianceFuben.ProcessMessage} Err Session");
            return;
        }
        switch ((ERetType)mbyRetType)
        {
            case ERetType.eAllianceFubenData:
                // Receiving dungeon data clears the too-low flag. DealMgrErrCode sets it again on
                // eAllianceLvLow.
                Singleton<AllianceFubenMgr>.Instance().IsAllianceFubenToLow = false;
                Singleton<AllianceFubenMgr>.Instance().OnRecvAllianceFubenData(mAllianceFubenData);
                break;

            case ERetType.eAllianceFubenDataForAward:
                Singleton<AllianceFubenMgr>.Instance().OnRecvAllianceAwardPlayerInfo(mAwardPlayerInfo);
                break;

            case ERetType.ePlayerAllianceFubenData:
                Singleton<AllianceFubenMgr>.Instance().OnRecvPlayerAllianceFubenData(mPlayerAllianceFubenData);
                break;
            case ERetType.eErrCode:
                DealMgrErrCode((EMgrErrCode)mbyErrCode);
                break;
            case ERetType.eBattleResult:
                Singleton<AllianceFubenMgr>.Instance().OnRecvBattleAward(mBattleResult);
                break;
            case ERetType.eRetOK:
                break;
            case ERetType.eCannelBattle:
                // Cancel hides the curtain only if it is showing, closes the wait indicator, and
                // ends the battle, in that order.
                if (Curtain.IsShow)
                {
                    Curtain.HideCurtain();
                }
                WaitUpdate.CloseWaitUpdate();
                BattleDelegate.OnBattleEnd();
                break;
            default:
                break;
        }
        // These payload fields are set back to null after processing, whatever the result type
        // was.
        mAllianceFubenData = null;
        mPlayerAllianceFubenData = null;
        mBattleResult = null;
    }

    /// <summary>
    /// Maps a dungeon error code to client feedback. eAllianceLvLow only sets a flag and
    /// eMonsterDied notifies the manager; the other listed codes push a string-table tip, with
    /// ePlayerDiff and eHasGetTopAward sharing one message. eOk and unlisted values do nothing.
    /// </summary>
    private void DealMgrErrCode(EMgrErrCode eCode)
    {
        switch (eCode)
        {
            case EMgrErrCode.eAllianceLvLow:
                Singleton<AllianceFubenMgr>.Instance().IsAllianceFubenToLow = true;
                break;

            case EMgrErrCode.eMonsterDied:
                Singleton<AllianceFubenMgr>.Instance().OnRecvMonsterDie();
                break;
            case EMgrErrCode.eDataErr:
                CommonTip.PushMsg(STRDIC_TYPE.AllianceFubenDataErr);
                break;
            case EMgrErrCode.eIsClose:
                CommonTip.PushMsg(STRDIC_TYPE.AllianceFubenDataOverTime);
                break;
            case EMgrErrCode.eAllianceDataErr:
                CommonTip.PushMsg(STRDIC_TYPE.AllianceFubenAllianceDataErr);
                break;
            case EMgrErrCode.eNoAlliance:
                CommonTip.PushMsg(STRDIC_TYPE.NotAlliance);
                break;
            case EMgrErrCode.eNoAllianceDataInFuben:
                CommonTip.PushMsg(STRDIC_TYPE.AllianceFubenNoAllianceData);
                break;
            case EMgrErrCode.ePlayerDiff:
                CommonTip.PushMsg(STRDIC_TYPE.AllianceFubenAwardHasGet);
                break;
            case EMgrErrCode.eHasGetTopAward:
                CommonTip.PushMsg(STRDIC_TYPE.AllianceFubenAwardHasGet);
                break;
        }
    }

    private byte mbyRetType;
    private byte mbyErrCode;
    private AllianceFubenArchive mAllianceFubenData;
    private PlayerAllianceFubenArchive mPlayerAllianceFubenData;
    private AllianceFubenMgr.BattleAward mBattleResult;
    private AllianceFubenAwardPlayerInfo mAwardPlayerInfo;
    /// <summary>
    /// Values count up from 0 in declaration order (eRetOK 0 through eAllianceFubenDataForAward 6)
    /// and are compared with the raw byte, so reordering the members changes how received bytes are
    /// read.
    /// </summary>
    public enum ERetType
    {
        eRetOK,
        eAllianceFubenData,//联盟数据
        ePlayerAllianceFubenData,//当前玩家联盟数据
        eBattleResult,//战斗结果 奖励物品
        eCannelBattle,//放弃
        eErrCode,
        eAllianceFubenDataForAward,
    }

    /// <summary>
    /// These values also number from 0 in declaration order (eOk 0, eAllianceLvLow 9) and are cast
    /// from the received error byte.
    /// </summary>
    public enum EMgrErrCode
    {
        eOk,//无错误
        eDataErr,//数据错误
        eIsClose,//副本已经关闭
        eMonsterDied,//怪物已死亡 不在继续打击
        eAllianceDataErr,//联盟信息错误
        eNoAlliance,//非联盟
        eNoAllianceDataInFuben,//副本内已经没有一个联盟
        ePlayerDiff,//不是本次活动中奖人
        eHasGetTopAward,//已领取最高排名
        eAllianceLvLow,//联盟等级不足
    }
}
