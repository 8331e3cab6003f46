/*
 * Handles a click on one battle-eye slot of the selected commander. Locking asks for confirmation
 * with a cost from the table row for the next lock number, and unlocking asks with a fixed
 * message. Each confirmed action changes slot BtnIndex, closes the dialog and refreshes the eye
 * display.
 */
using UnityEngine;

public class EyeLockClick : MonoBehaviour {
	public bool IsLock;//是否加锁
	public int BtnIndex;
	void OnClick()
	{
		long lGUID = CommanderMainUI.GetCommanderGUID();
		CommanderArchive pCommander = CommanderOpeater.GetCommanderByGUID(lGUID);
		if (IsLock)
		{
			// At most seven locks are allowed. The cost row is keyed by the lock count after this
			// one, e.g. with 2 locks row 3 is used, and the currency name is appended after
			// formatting.
			if (pCommander.GetLockNum() >= 7)
			{
				CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MaxBattleeyeLockNum).mStrContent);
				return;
			}
			string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.EyeLockCost).mStrContent;
			EyeCostField cost = Table<EyeCostField>.GetField(pCommander.GetLockNum() + 1);
			
			str = string.Format(str, pCommander.GetLockNum() + 1, cost.mCost);
			str = str + Table<CurrencyField>.GetField(cost.mCurrencyType).mMoneyName;
			AgainToVerify.ShowVerifyInfo(str, ProcEyeLock, SettingMgr.PlayFlag.Play_Eye_Lock);
		}
		else
		{
			string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.EyeUnLock).mStrContent;
			AgainToVerify.ShowVerifyInfo(str, ProcEyeUnLock, SettingMgr.PlayFlag.Play_Eye_UnLock);			
		}
	}
	
	void ProcEyeLock(GameObject go)
	{
		long lGUID = CommanderMainUI.GetCommanderGUID();
		CommanderArchive pCommander = CommanderOpeater.GetCommanderByGUID(lGUID);
		pCommander.SetLock(BtnIndex);

		AgainToVerify.CloseVerifyUI();
		CommanderMainUI.FlushEye(lGUID);		
	}
	
	void ProcEyeUnLock(GameObject go)
	{
		long lGUID = CommanderMainUI.GetCommanderGUID();
		CommanderArchive pCommander = CommanderOpeater.GetCommanderByGUID(lGUID);
		pCommander.UnLock(BtnIndex);
		AgainToVerify.CloseVerifyUI();
		CommanderMainUI.FlushEye(lGUID);
	}
}
