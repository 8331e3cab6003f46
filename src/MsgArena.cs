/*
 * Two arena replies, each ignored unless it arrives on the current game session. GCRetArenaRank
 * carries the player's previous rank and a flag: a flagged reply only records the rank for
 * RewardMain and rechecks award data, while an unflagged one closes the wait indicator and routes
 * the rank to the arena screen or the reward screen. GCRetArenaReward carries a reward, records it
 * on ArenaEnd, credits the currency, shows a tip and sends a logic check message.
 */
using UnityEngine;
 
public class GCRetArenaRank : Message
{
    short moldRank;

    byte mbySpeFlag;

    public GCRetArenaRank() : base((ushort)MsgDef.GCRetArenaOldRank) { }

    public override Message CreateMessage()
    {
        return new GCRetArenaRank();
    }
    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out moldRank);
        s.PopRecvBuffer(out mbySpeFlag);
 
    }
 

    public override void ProcessMessage(Session s)
    {
        if (Player.GameSession != s)
        {
            Debug.LogError("{GCRetArenaRank.ProcessMessage}错误的会话匹配");
            return;
        }

        //主界面 上活动前的 请求
        if (mbySpeFlag > 0)
        {
            RewardMain.mSelfOldRank = moldRank;
            Singleton<ActivityUI_AwardsLogic>.Instance().CheckArenaAwardData();
            return;
        }

        WaitUpdate.CloseWaitUpdate();
        GameObject RankUI = UIMgr.GetInstence().GetUIObject(PathConfig.ArenaUIDir);

        bool bIsArenaUI=false;
        if (null != RankUI)
        {
            // The arena screen's reward button is refreshed only when that screen is open and
            // reports a main-UI request. Otherwise the reward screen is opened with the rank, or
            // refreshed if it is already open.
            bIsArenaUI = RankUI.GetComponent<ArenaMainUI>().GetIsMainUIReq();
            
        }
 
        if(bIsArenaUI)
        {
            RankUI.GetComponent<ArenaMainUI>().FlushRewardBtn(moldRank);
        }
        else
        {
            GameObject NewUI = UIMgr.GetInstence().GetUIObject(PathConfig.RewardUIDir);
            if (null == NewUI)
            {
                UIMgr.GetInstence().ShowUI(PathConfig.RewardUIDir,moldRank);
            }
            else
            {
                NewUI.GetComponent<RewardMain>().FlushRewardInfo(moldRank);
           
            }

        }
        
        Singleton<ActivityUI_AwardsLogic>.Instance().CheckArenaAwardData();

        WaitUpdate.CloseWaitUpdate();
    }


}

public class GCRetArenaReward : Message
{
    private ushort mMaxRank;
    private ushort mUpRank;
    private byte mCurrencyType;
    private int mCurrency;
    public GCRetArenaReward() : base((ushort)MsgDef.GCRetArenaReward) { }

    public override Message CreateMessage()
    {
        return new GCRetArenaReward();
    }
    public override void FromBuffer(Session s) //将消息内容内容从s的缓冲字节组 进行顺序的读取
    {
        s.PopRecvBuffer(out mMaxRank);
        s.PopRecvBuffer(out mUpRank);
        s.PopRecvBuffer(out mCurrencyType);
        s.PopRecvBuffer(out mCurrency);

    }


    public override void ProcessMessage(Session s)
    {
        if (Player.GameSession != s)
        {
            Debug.LogError("{GCRetArenaReward.ProcessMessage}错误的会话匹配");
            return;
        }
        
        // The reward is written to ArenaEnd's static fields before the currency is credited.
        ArenaEnd.mIsReward	    = true;
        ArenaEnd.mCurrencyType  =	mCurrencyType;
        ArenaEnd.mCurrency	    =	mCurrency;
        ArenaEnd.mMaxRank       =   mMaxRank;
        ArenaEnd.mUpRank        =   mUpRank;


        // The signed amount is cast to uint for both the credit and the tip.
        Player.PlayerBase.AddCurrency((CurrencyType)mCurrencyType, (uint)mCurrency);

        CostAndGetTipDataList kGetArenaCostData = new CostAndGetTipDataList();
        kGetArenaCostData.Clear();
        kGetArenaCostData.AddMoney((CurrencyType)mCurrencyType, (uint)mCurrency);

        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Arena, kGetArenaCostData);

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ARENA_REWARD);
    }


}
