/*
 * Reads a team-data reply, whose first byte is a result code, and acts on it. FAILED and RESET
 * carry the server's copy of the team, which is copied over the player's team. PVP_SUCESS closes
 * the wait window and shows a success tip. SUCESS does nothing, and any other code only closes the
 * wait window.
 */
using UnityEngine;

#pragma warning disable 219

public class GCTeamData : Message
{
	public enum TEAM_DATA_RESULT
	{
		SUCESS,
		FAILED,
		RESET,
		ARENA_FAILED,
		CAPTURE_FAILED,
		PVP_SUCESS,
	}

	private byte mResult = 0;
	private byte mMainShipPos = 0;
	private GUID mMainShipGUID = new GUID();
	private uint[] mTroops = new uint[PlayerTeamData.MAX_PLAYER_FIGHTING_NUM];

	public GCTeamData()
		: base((ushort)MsgDef.GCTeamData)
	{
	}

	public override Message CreateMessage()
	{
		return new GCTeamData();
	}

	public override void FromBuffer(Session s)
	{
		s.PopRecvBuffer(out mResult);
		// Neither success code carries a payload.
		if (mResult == (byte)TEAM_DATA_RESULT.SUCESS)
		{
		}
		else if (mResult == (byte)TEAM_DATA_RESULT.PVP_SUCESS)
		{

		}
		else if (mResult == (byte)TEAM_DATA_RESULT.FAILED)
		{
			// FAILED and RESET share one layout: an 8-byte main-ship GUID, a one-byte position,
			// then one uint per fighting slot up to MAX_PLAYER_FIGHTING_NUM.
			long i = 0;
			s.PopRecvBuffer(out i);
			mMainShipGUID.Value = i;
			s.PopRecvBuffer(out mMainShipPos);

			for (int i1 = 0; i1 < PlayerTeamData.MAX_PLAYER_FIGHTING_NUM; i1++)
			{
				s.PopRecvBuffer(out mTroops[i1]);
			}
		}
		else if (mResult == (byte)TEAM_DATA_RESULT.RESET)
		{
			long i = 0;
			s.PopRecvBuffer(out i);
			mMainShipGUID.Value = i;
			s.PopRecvBuffer(out mMainShipPos);
			for (int i1 = 0; i1 < PlayerTeamData.MAX_PLAYER_FIGHTING_NUM; i1++)
			{
				s.PopRecvBuffer(out mTroops[i1]);
			}
		}
	}

	public override void ProcessMessage(Session s)
	{
		if (mResult == (byte)TEAM_DATA_RESULT.SUCESS)
		{
		}
		else if (mResult == (byte)TEAM_DATA_RESULT.PVP_SUCESS)
		{
			WaitUpdate.CloseWaitUpdate();
			CommonTip.PushMsg(STRDIC_TYPE.UpdatePvpDataSuc);
		}
		else if (mResult == (byte)TEAM_DATA_RESULT.FAILED)
		{
			// The server's team replaces the local main ship, its index and every troop slot,
			// restoring the team to the server's state.
			Player.Team.mMainShipGUID.Value = mMainShipGUID.Value;
			Player.Team.mMainShipIndex = mMainShipPos;
			mTroops.CopyTo(Player.Team.Troop, 0);
		}
		else if (mResult == (byte)TEAM_DATA_RESULT.RESET)
		{
			Player.Team.mMainShipGUID.Value = mMainShipGUID.Value;
			Player.Team.mMainShipIndex = mMainShipPos;
			mTroops.CopyTo(Player.Team.Troop, 0);

		}
		else
		{
			// Reached only by unknown result codes, such as ARENA_FAILED or CAPTURE_FAILED.
			WaitUpdate.CloseWaitUpdate();
		}
	}
}
