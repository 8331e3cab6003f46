/*
 * Handles endless march replies. FromBuffer reads a result byte and decodes the big-step archive
 * only when that byte is eRetBigStepInfo. ProcessMessage, on the game session only, stores that
 * archive on Player and then tells EndlessMarchMgr.
 */
using UnityEngine;

public class GCEndlessMarch : Message
{
    public enum ERetType
    {
        eRetOK,
        eRetBigStepInfo,        
    }
    private byte mbyRetType;
    /// <summary>
    /// One archive per message object, filled only for eRetBigStepInfo replies.
    /// </summary>
    private EndlessArchive mBigInfo = new EndlessArchive(); 

    
    public GCEndlessMarch() : base((ushort)MsgDef.GCEndlessMarch){}

    public override Message CreateMessage() { return new GCEndlessMarch();}

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mbyRetType);
        if (mbyRetType == (byte)ERetType.eRetBigStepInfo)
        {
            mBigInfo.PopRecvBuffer(s);
        }
    }

    public override void ProcessMessage(Session s)
    {
        if (Player.GameSession != s)
        {
            Debug.LogError("{GCEndlessMarch.ProcessMessage} Err Session");
            return;
        }
        switch ((ERetType)mbyRetType)
        {
            case ERetType.eRetOK:
                break;
            case ERetType.eRetBigStepInfo:
                // The archive is published on Player before the manager is notified, so
                // OnRecvBigStepInfo can read Player.EndlessData.
                Player.EndlessData = mBigInfo;
                Singleton<EndlessMarchMgr>.Instance().OnRecvBigStepInfo();
                break;
            default:
                break;
        }
    }
}
