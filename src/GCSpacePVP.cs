/*
 * Decodes a space-PVP reply into a single body and acts on its subtype. Simple or detail player
 * data is handed to the space-PVP manager, which is then told it is ready; the not-exist and
 * no-player subtypes do nothing here.
 */
using UnityEngine;

#pragma warning disable 219

public class GCSpacePVP : Message
{
	public GCSpacePVPMsgBody mData = new GCSpacePVPMsgBody();

	public GCSpacePVP()
		: base((ushort)MsgDef.GCSpacePVP)
	{
	}

	public override Message CreateMessage()
	{
		return new GCSpacePVP();
	}

	public override void FromBuffer(Session s)
	{
		mData.Read(s);
	}

	public override void ProcessMessage(Session s)
	{
		Log.Info("航行玩家数据接受完毕"+ ((SpacePVPMsgType)mData.muType).ToString());
		switch ((SpacePVPMsgType)mData.muType)
		{
		case SpacePVPMsgType.GC_RET_ALL_SIMPLE_DATA:
			{
				SpacePVPMgr.Instance.SetSimpleData(mData);
				SpacePVPMgr.Instance.BasePlayerInfoReady();
			}
			break;
		case SpacePVPMsgType.GC_RET_DETAIL_DATA:
			{
				SpacePVPMgr.Instance.SetPlayerDetailData(mData);
				SpacePVPMgr.Instance.PlayerDetailDataReady();
			}
			break;
		case SpacePVPMsgType.GC_PLAYER_NOT_EXIST:
			{
			}
			break;
		case SpacePVPMsgType.GC_DEPLOY_NO_PLAYER:
			{
			}
			break;
		}
		//针对 用户未查询到该玩家 进行 WaitUpdate 等待窗口的关闭
		if (!Curtain.IsShow) 
		{
			// The wait window closes whenever no curtain is showing. This runs after every
			// subtype, so a lookup that finds no player still clears the window.
			WaitUpdate.CloseWaitUpdate ();
		}
	}
}
