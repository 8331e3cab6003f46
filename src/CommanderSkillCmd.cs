/*
 * Resets a commander's skills after payment: the reset request is sent for mGUID, then the local
 * commander archive is cleared and its skills are rebuilt so the client state matches the request.
 */
using System;

/// <summary>
/// 购买技能觉醒的指令列表
/// </summary>
[PreClassInit]
public class CommanderSkillCmd : CurrencyCommand
{
    public long mGUID;

    /// <summary>
    /// 返回关卡的逻辑类型
    /// </summary>
    /// <returns></returns>
    public override CurrencyLogicType GetLogicType()
    {
        return CurrencyLogicType.CULOGIC_COMMANDERSKILL;
    }

    /// <summary>
    /// 购买后的执行动作
    /// </summary>
    /// <param name="nExedToken"></param>
    public override void OnExOk(UInt32 nExedToken)
    {
        Player.SendMessage(new CSCommanderPlay { OpType = (byte)CSCommanderPlay.PlayType.Play_ResetSkill, GUID = mGUID, Param = 0 }, Player.GameSession);

        // Looks up the commander by the same GUID sent in the request.
        CommanderArchive _tCmaRch = CommanderOpeater.GetCommanderByGUID(mGUID);
        _tCmaRch.ClearSkill();
        CommanderOpeater.BuildCommanderSkill(_tCmaRch);

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_COMMANDER_SPELL);
    }
}
