/*
 * Decodes the end-of-run result of a dungeon and applies it to the player. FromBuffer reads a
 * result byte and, only when it is nonzero, the reward block into a FubenResult. ProcessMessage
 * then either reports failure or forwards the result to FubenMgr. On success it also grants up to
 * three currency rewards plus a trial or seal item reward, shows one combined reward tip and fires
 * progress events.
 */
using UnityEngine;

public class SCFubenFinalResult : Message
{
    FubenMgr.FubenResult mData = new FubenMgr.FubenResult();

    public SCFubenFinalResult()
        : base((ushort)MsgDef.SCFubenFinalResult)
    {

    }

    public override Message CreateMessage()
    {
        return new SCFubenFinalResult();
    }

    public override void FromBuffer(Session s)
    {
        // Cleared before reading because a failed result reads only mbyResult and leaves every
        // other field as Clear set it.
        mData.Clear();

        // 是否成功.
        s.PopRecvBuffer(out mData.mbyResult);

        if (mData.mbyResult > 0)
        {
            // 战斗耗时.
            s.PopRecvBuffer(out mData.mbyBattleTime);
            // 得到的金钱类型以及数量.
            for (int i = 0; i < 3; i++)
            {
                // Exactly three type/amount pairs are read, type before amount, one per array
                // index.
                s.PopRecvBuffer(out mData.marrMoneyType[i]);
                s.PopRecvBuffer(out mData.marrMoneyNum[i]);
            }
            // 得到的经验.
            s.PopRecvBuffer(out mData.miExp);
            // 获得的星级.
            s.PopRecvBuffer(out mData.mbyStar);
            // 损失的士兵.
            s.PopRecvBuffer(out mData.mbyTroopLost);
            // 获得的主动技能书.
            s.PopRecvBuffer(out mData.mbyActiveSkillNum);

            s.PopRecvBuffer(out mData.mSysFubenCurrencyRate);
        }
    }

    public override void ProcessMessage(Session s)
    {
        if (Player.GameSession != s)
        {
            Debug.LogError("{SCRetEnter.ProcessMessage}错误的会话匹配");
            return;
        }


        // A zero result stops here, so a failed run gets no rewards, tip or events.
        if (mData.mbyResult == 0)
        {
            FubenMgr.DealSealFail();
            return;
        }

        FubenMgr.OnFubenResvFubenResult(mData);

        CostAndGetTipDataList addedData = new CostAndGetTipDataList();
        addedData.Clear();

        for (int i = 0; i < 3; i++)
        {
            // A pair is granted only with a non-negative type and a positive amount, so a slot
            // with type -1 or amount 0 is skipped; each granted pair is also added to the tip
            // list.
            if (mData.marrMoneyType[i] >= 0 &&
                mData.marrMoneyNum[i] > 0)
            {
                Player.PlayerBase.AddCurrency((CurrencyType)(mData.marrMoneyType[i]),
                    (uint)mData.marrMoneyNum[i]);

                addedData.AddMoney((CurrencyType)(mData.marrMoneyType[i]),
                    (uint)mData.marrMoneyNum[i]);
            }
        }

        FubenType curFubenType = FubenMgr.GetFubenTypeByMapID(Player.MapID);
        if (FubenMgr.IsPlayerInFuben())
        {
            // Only trial and seal dungeons get the fixed item from the current map's config row,
            // and the tip lists that item only if AddNewItem returns true.
            if (curFubenType == FubenType.FB_TRIAL || curFubenType == FubenType.FB_SEAL)
            {
                FubenConfigField curField = Table<FubenConfigField>.GetField((int)Player.MapID);
                if (curField.miItemType > 0 &&
                    curField.miItemNum > 0)
                {
                    if (ItemOperate.AddNewItem((uint)curField.miItemType,
                    (uint)curField.miItemNum) == true)
                    {
                        addedData.AddItem(curField.miItemType,
                    (uint)curField.miItemNum);
                    }
                }
            }
        }

        
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Fuben, addedData);

        Player.PlayerEvent(PLAYER_EVENT.EVENT_FB, Player.PlayerBase.miMapID, 1, 1);
        Player.PlayerEvent(PLAYER_EVENT.EVENT_FB_COUNT, 24, 1, 1);
        // Story, tower and boss dungeons each fire one extra count event; any other type returns
        // before it.
        int e_type = 0;
        if (curFubenType == FubenType.FB_STORY)
            e_type = (int)PLAYER_EVENT.EVENT_FB_STORY_COUNT;
        else if (curFubenType == FubenType.FB_TOWER)
            e_type = (int)PLAYER_EVENT.EVENT_FB_TOWER_COUNT;
        else if (curFubenType == FubenType.FB_BOSS)
            e_type = (int)PLAYER_EVENT.EVENT_FB_BOSS_COUNT;
        else
            return;
        Player.PlayerEvent((PLAYER_EVENT)e_type, e_type, 1, 1);
    }
}
