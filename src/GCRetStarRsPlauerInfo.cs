/*
 * Reads one player's GUID, name, battle value, level and rank in that order. If the message
 * arrived on the current game session, passes them to StarRsIngUIMain.ShowStarRsPlayer.
 */
using UnityEngine;


public class GCRetStarRsPlauerInfo : Message
{
    SimpleArenaStruct mPlayerInfo = new SimpleArenaStruct();
    public GCRetStarRsPlauerInfo() : base((ushort)MsgDef.GCRetStarRsPlauerInfo) { }

    public override Message CreateMessage()
    {
        return new GCRetStarRsPlauerInfo();
    }
    public override void FromBuffer(Session s) //将消息内容内容从s的缓冲字节组 进行顺序的读取
    {
        s.PopRecvBuffer(out mPlayerInfo.mGUID);
        s.PopRecvBuffer(out mPlayerInfo.mszName);
        s.PopRecvBuffer(out mPlayerInfo.mBattleValue);
        s.PopRecvBuffer(out mPlayerInfo.mLevel);
        s.PopRecvBuffer(out mPlayerInfo.mRank);
    }


    public override void ProcessMessage(Session s)
    {
        if (Player.GameSession != s)
        {
            Debug.LogError("{GCRetArenaRank.ProcessMessage}错误的会话匹配");
            return;
        }

        StarRsIngUIMain.ShowStarRsPlayer(mPlayerInfo);
    }


}
