/*
 * Reads one result byte for a star open or research reply and only logs which of the two
 * succeeded; any other value does nothing.
 */
using UnityEngine;

#pragma warning disable 219

public class GCStarResearch : Message
{
	public enum RetType
	{
		TYPE_OPEN,
		TYPE_RESEARCH,
	}
	
	byte mType = 0;
	/// <summary>
	/// Registered under the SCStarResearch message ID.
	/// </summary>
	public GCStarResearch()
		: base((ushort)MsgDef.SCStarResearch)
	{
	}
	
	public override Message CreateMessage()
	{
		return new GCStarResearch();
	}
	
	public override void FromBuffer(Session s)
	{
		s.PopRecvBuffer(out mType);
	}
	
	public override void ProcessMessage(Session s)
	{
		RetType retType = (RetType)mType;
		switch (retType)
		{
		case RetType.TYPE_OPEN:
		{
			Debug.Log("star open ok");
		}
		break;
		case RetType.TYPE_RESEARCH:
		{
			Debug.Log("star research ok");
		}
		break;
		}
	}
}
