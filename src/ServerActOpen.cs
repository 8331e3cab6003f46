/*
 * Reads per-activity open bits from the player's server flag word and shows a closed-activity tip
 * when a needed activity is off.
 */
using UnityEngine;


public class ServerActOpen
{
	public static bool IsOpen(ServerActOpenType type)
	{
		if (type == ServerActOpenType.SERVER_ACTOPEN_MAX)
		{
			return false;
		}
		uint flags = (uint)Player.ServerActOpenFlag;
		int typeIndex = (int)type;
		// Type index i tests bit 31 - i, counting from the least significant bit, so type 0 is the
		// highest bit. For example, type 2 shifts right by 29, and the masked lowest bit must be
		// 1.
		flags >>= 32 - typeIndex - 1;
		uint mask = uint.MaxValue;
		mask <<= 1;
		return (~mask & flags) == 1u;
	}

	public static bool ActCloseTips(ServerActOpenType type)
	{
		if (!ServerActOpen.IsOpen(type))
		{
			CommonTip.PushMsg(STRDIC_TYPE.ActTemporaryClose, new object[0]);
			return false;
		}
		return true;
	}

	public static bool ActCloseTips(MapDeployField mdf)
	{
		DEPLOY_TYPE deployType = (DEPLOY_TYPE)mdf.DeployType;
		ServerActOpenType aType = ServerActOpenType.SERVER_ACTOPEN_MAX;
		switch (deployType)
		{
		case DEPLOY_TYPE.ENTRANCE:
			switch ((FubenType)((int)mdf.mParam2))
			{
			case FubenType.FB_TRIAL:
				aType = ServerActOpenType.SERVER_ACTOPEN_SLSSFB;
				break;
			case FubenType.FB_SEAL:
				aType = ServerActOpenType.SERVER_ACTOPEN_FYZMFB;
				break;
			}
			break;
		case DEPLOY_TYPE.AllianceStar:
			aType = ServerActOpenType.SERVER_ACTOPEN_ALNBAT;
			break;
		case DEPLOY_TYPE.PvpFuben:
			aType = ServerActOpenType.SERVER_ACTOPEN_TIMEFB;
			break;
		}
		// Map entries with no matching activity type pass without a check.
		return aType == ServerActOpenType.SERVER_ACTOPEN_MAX || ServerActOpen.ActCloseTips(aType);
	}
}
