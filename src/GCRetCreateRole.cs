/*
 * Handles the server's answer to role creation by sending a further creation request with a
 * numeric name. FromBuffer reads a result code and a platform byte. For RET_CREATE, ProcessMessage
 * stores that platform and requests a role with head 1. For an invalid or taken name it repeats
 * the request with the chosen role as head and the earlier stored platform. RET_UNKNOWN sends
 * nothing.
 */
using UnityEngine;
using System;
using System.Text;

public class GCRetCreateRole : Message
{
    byte mRetType;
    byte[] mUID;
    byte mPlatform = 3;
    public GCRetCreateRole() : base((ushort)MsgDef.GCRetCreateRole) { }

	public override Message CreateMessage() {
		return new GCRetCreateRole();
	}

    public enum RetType
    {
        RET_CREATE,
        RET_NAME_INVALID,
        RET_NAME_EXIST,
        RET_UNKNOWN,
    }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mRetType);
        s.PopRecvBuffer(out mPlatform);
        if (mRetType == (byte)RetType.RET_CREATE)
        {

        }
    }

    public override void ProcessMessage(Session s)
    {
        if (mRetType == (byte)RetType.RET_CREATE)
        {
            CreateRoleGameState.Platform = mPlatform;

            // The stored AccountID must parse as an unsigned number, or UInt64.Parse throws. The
            // name is that ID plus a random float offset truncated to an integer: ID 1000 with
            // offset 2500.7 gives the name 3500.
            UInt64 nRandID = UInt64.Parse(PlayerPrefs.GetString("AccountID"));

            UInt64 nTryID = nRandID + (UInt64)UnityEngine.Random.Range(0.0f, (float)UInt32.MaxValue);

            Player.SendMessage(new CGRequestCreateRole()
            {
                AccountID = nRandID,
                RoleName = nTryID.ToString(),
				HeadID = 1,
                Platform = CreateRoleGameState.Platform
            },
            Player.GameSession);

		}
        else if (mRetType == (byte)RetType.RET_NAME_INVALID || mRetType == (byte)RetType.RET_NAME_EXIST)
        {
            UInt64 nRandID = UInt64.Parse(PlayerPrefs.GetString("AccountID"));

            UInt64 nTryID = nRandID + (UInt64)UnityEngine.Random.Range(0.0f, (float)UInt32.MaxValue);

            Player.SendMessage(new CGRequestCreateRole()
            {
                AccountID = nRandID,
                RoleName = nTryID.ToString(),
                HeadID = (byte)CreateRoleGameState.Role,
                Platform = CreateRoleGameState.Platform
            },
            Player.GameSession);
            
        }
    }
}
