/*
 * Decodes PvP dungeon replies, where a leading ERetType byte picks the body. eRetInfo carries one
 * PvpFubenArchive, which is copied into the first entry of Player.PvpFubenArchiveList before
 * PvpFubenMgr is told that defend-mode info arrived. eRetRankInfo carries two rank records that
 * are passed together to the manager. eRetOK has no body and no action. Processing ignores
 * messages from any session other than Player.GameSession.
 */
using System;
using UnityEngine;

public class GCPvpFuben : Message 
{
    public enum ERetType
    {
        eRetOK = 0,
        eRetInfo,
        eRetRankInfo,
    }
    private byte mbyRetType;
    private PvpFubenArchive mInfo = new PvpFubenArchive();
    private PvpFubenDefendRankInfo mRankInfo = new PvpFubenDefendRankInfo();
    private PvpFubenDefendRankInfo mCurRankInfo = new PvpFubenDefendRankInfo();
	public GCPvpFuben() : base((byte)MsgDef.GCPvpFuben) 
    {
	
    }
	
	public override Message CreateMessage()
	{
		return new GCPvpFuben();
	}
	
	public override void FromBuffer(Session s)
	{
        s.PopRecvBuffer(out mbyRetType);
        if (mbyRetType == (byte)ERetType.eRetInfo)
        {
            // The archive reads its own fields from the session.
            mInfo.PopRecvBuffer(s);
        }
        else if (mbyRetType == (byte)ERetType.eRetRankInfo)
        {
            // Order matters here. The first record read goes into mRankInfo and the second into
            // mCurRankInfo, matching the argument order used in ProcessMessage.
            mRankInfo.PopRecvBuffer(s);
            mCurRankInfo.PopRecvBuffer(s);
        }
	}
	
	public override void ProcessMessage(Session s)
	{
		if (Player.GameSession != s)
		{
			Debug.LogError("{GCPvpFuben.ProcessMessage} Err Session");
			return;
		}
        switch ((ERetType)mbyRetType)
        {
            case ERetType.eRetOK:
                break;
            case ERetType.eRetInfo:
                // Info replies always target index 0 of the archive list.
                int aIndex = 0;
                mInfo.CopyTo(Player.PvpFubenArchiveList[aIndex]);
                Singleton<PvpFubenMgr>.Instance().OnRecvInfo(PVP_FUBEN_WANFA_TYPE.ePvpFuben_WanFa_Defend);
                break;
            case ERetType.eRetRankInfo:
                Singleton<PvpFubenMgr>.Instance().OnRecvPvpDefendRankInfo(mRankInfo, mCurRankInfo);
                break;
        }
	}

}
