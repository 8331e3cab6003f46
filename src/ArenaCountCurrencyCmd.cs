/*
 * Handles a paid purchase of one extra arena challenge. After the currency flow succeeds, OnExOk
 * checks the purchase cap again through CheckArenaNum and reports the total token cost to the
 * server. It then raises the locally stored purchase count by one and refreshes the arena UI's
 * counts.
 */
using System;
/// <summary>
/// 竞技场 购买挑战次数
/// </summary>
[PreClassInit]
public class ArenaCountCurrencyCmd : CurrencyCommand
{
    public override CurrencyLogicType GetLogicType()
    {
        return CurrencyLogicType.CULOGIC_ARENACOUNT;
    }

    public override void OnExOk(UInt32 nExedToken)
    {
        // Stops before any message is sent when the cap is reached; CheckArenaNum has already
        // shown the tip and closed the confirm UI in that case.
        if (!CheckArenaNum())
        {
            return;
        }

        Player.SendMessage(new CGCurrency
        {
            LogicType = (byte)GetLogicType(),
            CurrencyType = (byte)CurrencyType.TOKEN,
            CurrencyNum = GetAllToken(),
        });

        // Reads and rewrites the same packed player parameter so the local copy counts the
        // purchase just sent, e.g. 3 becomes 4.
        int arenaNum = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_COUNT.mIndex,
            GameMD.MD_ARENA_COUNT.mStart, GameMD.MD_ARENA_COUNT.mLen);

        Player.PlayerBase.SetPlayerParam(GameMD.MD_ARENA_COUNT.mIndex,
            GameMD.MD_ARENA_COUNT.mStart, GameMD.MD_ARENA_COUNT.mLen, (uint)arenaNum + 1);

        ArenaMainUI.FlushTimes();
    }

    /// <summary>
    /// 检查竞技场挑战次数
    /// </summary>
    /// <returns>次数是否充足</returns>
    public bool CheckArenaNum()
    {
        int arenaNum = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_COUNT.mIndex,
            GameMD.MD_ARENA_COUNT.mStart, GameMD.MD_ARENA_COUNT.mLen);

        int level = HomeData.GetBuildHighestLvByType((int)BuildType.Sports);

        ArenaBuildField tabArenaField = Table<ArenaBuildField>.GetField(level);

        // The cap comes from the arena table row keyed by the highest Sports building level; with
        // a cap of 5, a stored count of 5 or more blocks the purchase.
        if (arenaNum >= tabArenaField.mNum)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MaxBuyArenaCount).mStrContent);
            AgainToVerify.CloseVerifyUI();
            return false;
        }
        else
        {
            return true;
        }
    }
}
