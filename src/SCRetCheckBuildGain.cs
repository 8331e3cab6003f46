/*
 * Reads one result byte and only logs it after the session check: 1 is logged as a failure, and
 * every other value, including 0, as success.
 */
using UnityEngine;

public class SCRetCheckBuildGain : Message
{
    public SCRetCheckBuildGain()
        : base((ushort)MsgDef.SCRetCheckBuildGain)
    {
        
    }

    public override Message CreateMessage()
    {
        return new SCRetCheckBuildGain();
    }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out nRet);
    }

    public override void ProcessMessage(Session s)
    {
        if (Player.GameSession != s)
        {
            Debug.LogError("{SCRetCheckBuildGain.ProcessMessage}错误的会话匹配");
            return;
        }

        if (nRet == 1)
        {
            Debug.LogError("SCRetCheckBuildGain Fail");
        }
        else
        {
            Debug.Log("SCRetCheckBuildGain OK");
        }
    }

    byte nRet;
}
