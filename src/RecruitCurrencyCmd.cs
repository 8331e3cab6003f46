/*
 * Recruits a commander from a pool slot after payment. The slot's commander must still match
 * mCommanderTabID. A GUID is then built and the local recruit runs. Only if the local recruit
 * succeeds is the request sent, the recruit UI shown and a success tip pushed.
 */
using System;

/// <summary>
/// 购买招募令牌的指令列表
/// </summary>
[PreClassInit]
public class RecruitCurrencyCmd : CurrencyCommand
{
    /// <summary>
    /// 购买的招募的位置
    /// </summary>
    public byte mRecruitIndex;

    /// <summary>
    ///当前的招募槽的位置
    /// </summary>
    public int mCurSlot;

    /// <summary>
    /// 当前必须招募的人ID
    /// </summary>
    public uint mCommanderTabID;

    /// <summary>
    /// 返回关卡的逻辑类型
    /// </summary>
    /// <returns></returns>
    public override CurrencyLogicType GetLogicType()
    {
        return CurrencyLogicType.CULOGIC_RECRUIT;
    }

    /// <summary>
    /// 购买后的执行动作
    /// </summary>
    /// <param name="nExedToken"></param>
    public override void OnExOk(UInt32 nExedToken)
    {
        //校验一下名将是否合法
        CommanderArchive cmd = CommanderOpeater.GetRecruitPoolCommander(mCurSlot);

        // A mismatch cancels the pending currency command and shows a tip.
        if (mCommanderTabID != cmd.muCommanderType)
        {
            CurrencyExProxy.CancelUseCurrency();
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ComRecruitNotExist));
            return;
        }

        CommanderOpeater.BuildCommanderGUID(cmd);

        // A local failure returns without sending the request.
        if (!CommanderOpeater.RecruitCommander(mCurSlot))
            return;

        Player.SendMessage(new CSReqRecruitCommander { Index = mRecruitIndex }, Player.GameSession);

        ComRecruitMainUI.ShowRecruit();
        
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_COMMANDER);

        CommonTip.PushMsg(STRDIC_TYPE.RecruitComSucc);
    }
}
