/*
 * Reads an operation byte and a deploy ID, then adds or removes the dungeon object for that deploy
 * ID through FubenMgr.
 */
using UnityEngine;

public class SCNpcInfo : Message
{
    public SCNpcInfo():base((ushort)MsgDef.SCNPCInfo)
    { 
          
    }

    public override Message CreateMessage()
    {
        return new SCNpcInfo();
    }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mOptType);
        s.PopRecvBuffer(out mDeployID);
    }

    public override void ProcessMessage(Session s)
    {
        if (Player.GameSession != s)
        {
            Debug.LogError("{SCRetEnter.ProcessMessage}错误的会话匹配");
            return;
        }
        // Only Create and Delete act; Invalid or any other byte is ignored once the session check
        // passes.
        if (mOptType == (byte)CtrlType.Create)
        {
            FubenMgr.OnAddFubenObj(mDeployID);
        }
        else
            if (mOptType == (byte)CtrlType.Delete)
            {
                FubenMgr.OnDelFubenObj(mDeployID);
            }
    }

    byte mOptType;
    ushort mDeployID;

    public enum CtrlType:int
    {
        Invalid = 0,
        Create = 1,
        Delete = 2,
    }
}
