/*
 * Decodes a world-boss server message whose first byte selects a sub-type and reads only that
 * sub-type's payload into the matching field. ProcessMessage then passes the decoded data to
 * WorldBossLogic or, on time-over, closes the battle UI. FromBuffer must run before ProcessMessage
 * because both switch on the same stored mbyType byte. Sub-types with no case (empty,
 * top-list-calculating or any unknown byte) read nothing and do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class GCWorldBoss : Message
{
    /// <summary>
    /// Sub-type codes carried in the first byte; eTimeOver has no payload beyond that byte.
    /// </summary>
    private enum eType
    {
        eUnknow = -1,
        eRefreshCount = 0,
        eHistoryTopPlayer = 1,
        eTopList = 2,
        eRefreshSelfRank = 3,

        eEmpty = 4,
        eTopList_Calcing = 5,

        eUpdateScore = 6,
        eTimeOver = 7,
    }
    /// <summary>
    /// Raw sub-type byte kept from FromBuffer for ProcessMessage to switch on.
    /// </summary>
    byte mbyType;
    // 实时人数.
    ushort muCount;

    //历史数据,单独分出去
    WorldBossDetailInfo mHistory = new WorldBossDetailInfo();

    // 排行数据.
    List<WorldBossDetailInfo> mTopList = new List<WorldBossDetailInfo>();

    //当前积分
    WorldBossUpdateScore mUpdateScore = new WorldBossUpdateScore();
    //玩家个人数据
    WorldBossSelfRank mSelfRank = new WorldBossSelfRank();

    public GCWorldBoss()
        : base((ushort)MsgDef.GCWorldBoss)
    {

    }
    public override Message CreateMessage()
    {
        return new GCWorldBoss();
    }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mbyType);
        eType tType = (eType)mbyType;
        switch (tType)
        {
            case eType.eRefreshCount:
                s.PopRecvBuffer(out muCount);
                break;
            case eType.eTopList:
                {
                    // The list field is filled in place, so it is emptied first; the one-byte
                    // count caps it at 255 entries, and a count of 0 leaves it empty.
                    mTopList.Clear();
                    byte count = 0;
                    s.PopRecvBuffer(out count);
                    for (int i = 0; i < count; i++)
                    {
                        WorldBossDetailInfo info = new WorldBossDetailInfo();
                        info.PopRecvBuffer(s);
                        mTopList.Add(info);
                    }
                }
                break;
            case eType.eRefreshSelfRank:
                {
                    mSelfRank.PopRecvBuffer(s);
                }
                break;
            case eType.eUpdateScore:
                {
                    mUpdateScore.PopRecvBuffer(s);
                }
                break;
            case eType.eHistoryTopPlayer:
                {
                    mHistory.PopRecvBuffer(s);
                }
                break;
        }
    }

    public override void ProcessMessage(Session s)
    {
        eType t = (eType)mbyType;
        switch (t)
        {
            case eType.eRefreshCount:
                WorldBossLogic.ProcessMsgPlayerCount(muCount);
                break;
            case eType.eHistoryTopPlayer:
                WorldBossLogic.ProcessMsgHistory(mHistory);
                break;
            case eType.eTopList:
                WorldBossLogic.ProcessMsgTopList(mTopList);
                break;
            case eType.eRefreshSelfRank:
                WorldBossLogic.ProcessMsgSeldRank(mSelfRank);
                break;
            case eType.eUpdateScore:
                WorldBossLogic.ProcessMsgUpdateCount(mUpdateScore);
                break;
            // Time-over reads no payload: it hides the curtain only when it is shown, closes the
            // waiting indicator, then signals the battle end.
            case eType.eTimeOver:
                {
                    //关闭排名面板之类的
                    if (Curtain.IsShow)
                        Curtain.HideCurtain();

                    WaitUpdate.CloseWaitUpdate();

                    BattleDelegate.OnBattleEnd();
                }
                break;
        }
    }
}
