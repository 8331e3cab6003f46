/*
 * Relays a click to HomeData.SendBuildMsg with the message definition, message type and building
 * GUID set on this component.
 */
using UnityEngine;

public class BuildFinish_Click : MonoBehaviour
{
	public ulong mBuildGUID = 0;
	
	public byte mMsgType = 0;
	
	public MsgDef mMsgDefType = MsgDef.Error;
	
	void OnClick()
	{
		HomeData.SendBuildMsg(mMsgDefType, mMsgType, mBuildGUID);
	}
}
