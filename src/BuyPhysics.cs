/*
 * Handles a click that buys one unit of physical energy. It stops first with a tip when energy is
 * full or when no purchases remain.
 */
using UnityEngine;

public class BuyPhysics : MonoBehaviour
{
	void OnClick()
	{
		int iValue = PhysicalInterface.GetPhy();
		if (iValue >= PhysicalInterface.MaxPhysical)
		{
			string strTmp = Table<StrDicField>.GetField((int)STRDIC_TYPE.PhysicalFull).mStrContent;
			CommonTip.PushMsg(strTmp);

			return;
		}

		if (PhysicalInterface.BuyPhysicalLeftCount == 0)
		{
			// With no purchases left, a player below the highest VIP level is sent to the VIP
			// screen, while one at the highest level only sees a tip.
			int nCount = VipInfoField.GetMaxVipLv();

			if (Player.GetVIPLevel() < nCount)
			{
				UIMgr.GetInstence().ShowUI(PathConfig.VIPTSUIPath);
			}
			else
			{
				string strTmp = StrDicField.GetStr(STRDIC_TYPE.PhysicalBuyTimeNotEnough);
				CommonTip.PushMsg(strTmp);
			}

			return;
		}

		BattlePhCurrencyCmd iCmd = new BattlePhCurrencyCmd();
		iCmd.mDeployID = 0;
		iCmd.mPassType = BattlePhCurrencyCmd.PassType.Alive;

		CurrencyCostPhysical iCP = new CurrencyCostPhysical();
		iCP.Count = 1;

		iCmd.mbNormalShow = true;
		iCmd.mUseMoney.Add(iCP);

		CurrencyExProxy.UseCurrency(iCmd);
	}
}
