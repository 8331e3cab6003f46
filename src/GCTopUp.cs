/*
 * Reads a top-up reward reply and routes it by request type to the top-up manager. Types cover
 * open state, reward data, award results and trades. A failed award (result 0) first shows a
 * failure tip. The wait window then closes for every type.
 */
using UnityEngine;


public class GCTopUp : Message
{
	TopUpMsgSC mPacket = new TopUpMsgSC();
	
	public GCTopUp()
		: base((ushort)MsgDef.GCTopUp)
	{
	}

	public override Message CreateMessage()
	{
		return new GCTopUp();
	}

	public override void FromBuffer(Session s)
	{
		mPacket.Read(s);
	}
	
	public override void ProcessMessage(Session s)
	{
		Debug.Log("充值领奖消息接收完毕");
		switch ((TopUpRequestType)mPacket.mReqType)
		{
		case TopUpRequestType.eOpenState:
			Singleton<TopUpMgr>.Ins.OpenStateReady(mPacket.mOpenState);
			
			// The open-state update comes first, followed by the manager's version check.
			Singleton<TopUpMgr>.Ins.CheckVersion();
			break;
		case TopUpRequestType.eData:
			Singleton<TopUpMgr>.Ins.DataReady(mPacket.mLogicType, mPacket.mDataBody);
			break;
		case TopUpRequestType.eAward:
			//如果领取失败了，客户端提示领取失败
			if (mPacket.mAwardArray.mOpResult == 0)
			{
				CommonTip.PushMsg("奖励领取失败");
			}
			
			Singleton<TopUpMgr>.Ins.AwardDone(mPacket);
			break;
		case TopUpRequestType.eTrade:
			Singleton<TopUpMgr>.Ins.TradeReady(mPacket);
			break;
		default:
			break;
		}
		WaitUpdate.CloseWaitUpdate();
	}
}
