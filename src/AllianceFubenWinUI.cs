/*
 * Fills the battle-win popup: the hurt value comes from the manager's cached award (0 if none) and
 * the rewards come from the AllianceFubenField row of the current step, and the exit button hides
 * the kill UI.
 */
using UnityEngine;

public class AllianceFubenWinUI : MonoBehaviour
{
	public UILabel labelHurt;
	public GameObject objExit;
	public UILabel labelAllianceMoney;
	public UISprite imgMoney;
	public UILabel labelMoney;

	void Start()
	{
		UIEventListener.Get(objExit).onClick += OnClkExit;
		AllianceFubenMgr.BattleAward data = AllianceFubenMgr.Instance().GetBattleAward();
		if(null == data)
		{
			labelHurt.text = "0";
		}
		else
		{
			labelHurt.text = "" + data.muHp;
		}

		// The step only advances when the box is claimed, so this is still the row of the monster
		// just fought. The alliance money shown is that row's value as is.
		int curStep = (int)AllianceFubenMgr.Instance().GetStep();
		AllianceFubenField field = Table<AllianceFubenField>.GetField(curStep);
		labelAllianceMoney.text = "x" + field.miBattleWinAllianceMoney;
		// The currency icon and label show only when the money type is non-negative and the amount
		// positive, the same test the manager uses when granting it.
		imgMoney.gameObject.SetActive(field.miBattleWinMoneyType >= 0 && field.miBattleWinMoneyNum > 0);
		labelMoney.gameObject.SetActive(field.miBattleWinMoneyType >= 0 && field.miBattleWinMoneyNum > 0);
		if (field.miBattleWinMoneyType >= 0 && field.miBattleWinMoneyNum > 0)
		{
			labelMoney.text = "x" + field.miBattleWinMoneyNum;
			string moneyIconAssetPath = CurrencyField.GetMoneyIconAssetPath(false, field.miBattleWinMoneyType);
			string moneyIconImgName = CurrencyField.GetMoneyIconImgName(false, field.miBattleWinMoneyType);
			UIResHelper.SetSpriteImg(imgMoney, moneyIconAssetPath, moneyIconImgName);
		}
		UIResHelper.LoadSpriteRes(gameObject);
	}

	void OnClkExit(GameObject obj)
	{
		UIMgr.GetInstence().HideUI(PathConfig.AllianceKillUI);
	}
}
