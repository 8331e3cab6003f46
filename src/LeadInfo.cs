/*
 * Base for guide actions. Subclasses override ProcessLead and Clear. CheckActivity passes when no
 * activity is set (a negative ID) or when that activity is open, and can otherwise show a tip.
 */
using UnityEngine;
public class LeadInfo
{
	protected int mnActivityID = -1;

	public virtual void Clear()
	{
	}

	public virtual bool ProcessLead()
	{
		return false;
	}

	public bool CheckActivity(bool abShowTip)
	{
		if (this.mnActivityID < 0)
		{
			return true;
		}
		if (ActivityOpenLogic.IsOpen(this.mnActivityID))
		{
			return true;
		}
		if (!abShowTip)
		{
			return false;
		}
		STRDIC_TYPE nStrDictID = STRDIC_TYPE.ActivityNotOpen;
		// Activity 1 gets its own tip text instead of the generic one.
		if (this.mnActivityID == 1)
		{
			nStrDictID = STRDIC_TYPE.WorldBossOpenCondition;
		}
		CommonTip.PushMsg(nStrDictID, new object[0]);
		return false;
	}
}
