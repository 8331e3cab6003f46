/*
 * Handles invite-code replies: a leading type byte, then a GUID only for GC_INVITE. For GC_INVITE,
 * a GUID of zero reports an error and resets the submit button on the invite UI if that UI is
 * open. A nonzero GUID is stored in the player parameter bits named by MD_INVITE_NUM; the UI is
 * then reinitialised and an invite event is raised. GC_ACTIVE shows a fixed tip, and GC_TIPS reads
 * no body and gets no reaction.
 */
using UnityEngine;

public class GCInviteNum : Message
{
	private enum GCInviteNumMsgType{
		GC_INVITE = 0,
		GC_TIPS =1,
		GC_ACTIVE =2,
	}
	private byte muType;
	private uint muGUID;
	public GCInviteNum():base((byte)MsgDef.GCInviteNum){}
	
	public override Message CreateMessage()
	{
		return (new GCInviteNum());
	}
	
	public override void FromBuffer(Session s)
	{
		s.PopRecvBuffer(out muType);
		if(muType == (byte)GCInviteNumMsgType.GC_INVITE){
			s.PopRecvBuffer(out muGUID);
		}
	}
	
	public override void ProcessMessage(Session s)
	{
		if(muType == (byte)GCInviteNumMsgType.GC_INVITE)
		{	
			WaitUpdate.CloseWaitUpdate();
			string pMsg=string.Empty;
			// Zero GUID is the failure case. The UI lookup may return null when the invite screen
			// is not open, hence the null checks in both branches.
			if( muGUID == 0)
			{
				pMsg = Table<StrDicField>.GetField((int)STRDIC_TYPE.InviteNumError).mStrContent;
                GameObject pInviteNumSubmitUI = UIMgr.GetInstence().GetUIObject(PathConfig.InviteNumExPath);
				if(null != pInviteNumSubmitUI){
					pInviteNumSubmitUI.GetComponent<InviteNumExUI>().SetOnClickOk(false);
				}
			}
			else
			{
				// Writes the GUID into the player parameter at the index, start and length given
				// by MD_INVITE_NUM.
				Player.PlayerBase.SetPlayerParam( GameMD.MD_INVITE_NUM.mIndex, GameMD.MD_INVITE_NUM.mStart, GameMD.MD_INVITE_NUM.mLen, muGUID);
				pMsg = Table<StrDicField>.GetField((int)STRDIC_TYPE.InviteNumSucc).mStrContent;
				GameObject pInviteNumSubmitUI = UIMgr.GetInstence().GetUIObject(PathConfig.InviteNumExPath);
				if(null != pInviteNumSubmitUI){
					pInviteNumSubmitUI.GetComponent<InviteNumExUI>().Init();
				}
				
				//发射邀请码提交充值活动
				Player.PlayerEvent( PLAYER_EVENT.EVENT_INVITE_NUM,26, 1, 1);
			}
			// Both outcomes end here, with the chosen dictionary string shown as a tip.
			CommonTip.PushMsg(pMsg);
		}
		else if(muType == (byte)GCInviteNumMsgType.GC_ACTIVE)
		{
			WaitUpdate.CloseWaitUpdate();
			string pMsg = Table<StrDicField>.GetField((int)STRDIC_TYPE.InviteActive).mStrContent;
			CommonTip.PushMsg(pMsg);
		}
	}
}
