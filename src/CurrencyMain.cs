using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Confirmation dialog: shows up to three resource rows plus tokens, picks a tip by purchase type,
/// and checks the token balance when confirmed.
/// </summary>
public class CurrencyMain : MonoBehaviour
{
	public GameObject mMoneySprite;

	public GameObject mMoneyLabel;

	public GameObject mOreSprite;

	public GameObject mOreLabel;

	public GameObject mSenOreSprite;

	public GameObject mSenOreLabel;

	public GameObject mTokenSprite;

	public GameObject mTokenLabel;

	public GameObject mTipsInfo;

	public GameObject mTipsInfoex;

	public GameObject mLakeRes;

	public List<Vector3> mSpritePos = new List<Vector3>();

	/// <summary>
	/// Horizontal gap between a row's icon and its amount label.
	/// </summary>
	public float mfDissX = 15f;

	private TokenExCommand mCmd;

	public void ShowCurrency(TokenExCommand cmd)
	{
		this.mCmd = cmd;
		this.Init();
		base.gameObject.SetActive(true);
		bool active = true;
		CurrencyExTokenList currencyExTokenList = null;
		// Normal display lists the affordable costs; otherwise the shortfalls are listed.
		if (this.mCmd.mCurrencyUse.mbNormalShow)
		{
			currencyExTokenList = this.mCmd.mUnLeak;
		}
		else
		{
			currencyExTokenList = this.mCmd.mLeak;
		}
		int num = 0;
		int num2 = 0;
		foreach (KeyValuePair<CurrencyType, CurrencyCost> current in currencyExTokenList.Cost)
		{
			CurrencyType key = current.Key;
			GameObject gameObject = null;
			GameObject gameObject2 = null;
			switch (key)
			{
			case CurrencyType.TOKEN:
				gameObject = this.mTokenSprite.gameObject;
				gameObject2 = this.mTokenLabel.gameObject;
				break;
			case CurrencyType.MONEY:
				gameObject = this.mMoneySprite.gameObject;
				gameObject2 = this.mMoneyLabel.gameObject;
				break;
			case CurrencyType.ORE:
				gameObject = this.mOreSprite.gameObject;
				gameObject2 = this.mOreLabel.gameObject;
				break;
			case CurrencyType.SENIORORE:
				gameObject = this.mSenOreSprite.gameObject;
				gameObject2 = this.mSenOreLabel.gameObject;
				break;
			}
			// Token equivalent of every listed cost, including types without a row; most tip texts
			// show this total.
			num += current.Value.GetExToken();
			if (null != gameObject && null != gameObject2)
			{
				gameObject.SetActive(true);
				gameObject2.SetActive(true);
				gameObject2.GetComponent<UILabel>().text = string.Empty + current.Value.Count;
				// Any shown row hides the fallback panel; branches below may show it again by
				// setting active back to true.
				active = false;
				// Rows fill the slots in iteration order; a fourth visible entry keeps its editor
				// position because only three slots are recorded.
				this.SetSpritePos(gameObject, gameObject2, num2);
				num2++;
			}
		}
		if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_BATTLECOST)
		{
			this.mTipsInfo.SetActive(true);
			this.mTipsInfoex.SetActive(true);
			string text = string.Empty;
			BattlePhCurrencyCmd battlePhCurrencyCmd = (BattlePhCurrencyCmd)cmd.mCurrencyUse;
			if (battlePhCurrencyCmd.mPassType == BattlePhCurrencyCmd.PassType.Alive)
			{
				text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.AskBuyPhysical).mStrContent, cmd.mCurrencyUse.GetAllToken());
			}
			else
			{
				text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.BeAskBuyPhysical).mStrContent, cmd.mCurrencyUse.GetAllToken());
			}
			this.mTipsInfo.GetComponent<UILabel>().text = text;
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
			this.mTipsInfoex.GetComponent<UILabel>().text = string.Empty;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_FUBEN_WIPE)
		{
			this.mTipsInfo.SetActive(true);
			this.mTipsInfoex.SetActive(true);
			string text2 = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.AskBuyPhysical).mStrContent, cmd.mCurrencyUse.GetAllToken());
			this.mTipsInfo.GetComponent<UILabel>().text = text2;
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
			this.mTipsInfoex.GetComponent<UILabel>().text = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuyPhysicalTimeLeft).mStrContent + PhysicalInterface.BuyPhysicalLeftCount;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_TRANSMIT)
		{
			this.mTipsInfo.SetActive(true);
			uint currencyCount = Player.PlayerBase.GetCurrencyCount(CurrencyType.TRANSMITCOUNT);
			string text3 = string.Empty;
			if (currencyCount > 0u)
			{
				// While free transmits remain, the tip shows their count; this index assumes
				// mUnLeak holds a TRANSMITCOUNT entry.
				text3 = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.StateInfo_Sail_Token).mStrContent, cmd.mUnLeak.Cost[CurrencyType.TRANSMITCOUNT].Count);
			}
			else
			{
				text3 = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.TokenTransmitConfirm).mStrContent, cmd.mCurrencyUse.GetAllToken());
			}
			this.mTipsInfo.GetComponent<UILabel>().text = text3;
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_BUILD_LVUPANDSPEEDUP)
		{
			this.mTipsInfo.SetActive(true);
			currencyExTokenList = this.mCmd.mLeak;
			bool flag = false;
			foreach (KeyValuePair<CurrencyType, CurrencyCost> current2 in currencyExTokenList.Cost)
			{
				CurrencyType key2 = current2.Key;
				// A short money, ore or senior ore selects the tip wording that mentions
				// converting resources.
				if (key2 == CurrencyType.MONEY || key2 == CurrencyType.ORE || key2 == CurrencyType.SENIORORE)
				{
					flag = true;
					break;
				}
			}
			string text4 = string.Empty;
			if (flag)
			{
				text4 = StrDicField.GetStr(STRDIC_TYPE.BuildSpeedAndLvUpEx);
			}
			else
			{
				text4 = StrDicField.GetStr(STRDIC_TYPE.BuildSpeedAndLvUp);
			}
			text4 = string.Format(text4, num);
			this.mTipsInfo.GetComponent<UILabel>().text = text4;
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_MONEYSHOP)
		{
			// Shop purchases hide the money and token rows and describe the goods in the tip
			// instead.
			this.mTipsInfo.SetActive(true);
			this.mMoneyLabel.SetActive(false);
			this.mMoneySprite.SetActive(false);
			this.mTokenLabel.SetActive(false);
			this.mTokenSprite.SetActive(false);
			active = true;
			MoneyShopCurrencyCmd moneyShopCurrencyCmd = (MoneyShopCurrencyCmd)cmd.mCurrencyUse;
			MoneyShopField field = Table<MoneyShopField>.GetField(moneyShopCurrencyCmd.mGoodID);
			CurrencyField field2 = Table<CurrencyField>.GetField(field.ConsumeMoneyType);
			string text5 = string.Empty;
			// Items with a purchase limit also show how many buys are left.
			if (field.BuyCount > 0)
			{
				int curBuyCount = field.CurBuyCount;
				text5 = "(" + string.Format(StrDicField.GetStr(STRDIC_TYPE.MoneyShop_BuyTimeLeft), field.MaxBuyCount - curBuyCount) + ")";
			}
			string text6 = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.MoneyShopBuyTip).mStrContent, moneyShopCurrencyCmd.mCostMoneyCount, field2.mMoneyName) + field.GoodName;
			this.mTipsInfo.GetComponent<UILabel>().text = text6 + text5;
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_BATTLEEYE)
		{
			this.mTipsInfo.SetActive(true);
			BattleEyeCurrencyCmd battleEyeCurrencyCmd = (BattleEyeCurrencyCmd)cmd.mCurrencyUse;
			string text7 = string.Empty;
			if (battleEyeCurrencyCmd.mLockCount > 0)
			{
				EyeCostField field3 = Table<EyeCostField>.GetField(battleEyeCurrencyCmd.mLockCount);
				CurrencyField field4 = Table<CurrencyField>.GetField(field3.mCurrencyType);
				text7 = Table<StrDicField>.GetField((int)STRDIC_TYPE.ResetBattleEyeLock1).mStrContent;
				text7 = string.Format(text7, battleEyeCurrencyCmd.mLockCount, field3.mCost) + field4.mMoneyName;
				this.mTipsInfoex.SetActive(true);
				// When the base currency covers the base cost, the second line shows that cost;
				// otherwise it shows the token total.
				if (battleEyeCurrencyCmd.BaseCost <= (long)((ulong)Player.PlayerBase.GetCurrencyCount((CurrencyType)battleEyeCurrencyCmd.BaseCurrencyType)))
				{
					string text8 = Table<StrDicField>.GetField((int)STRDIC_TYPE.ResetBattleEyeLock2).mStrContent;
					field4 = Table<CurrencyField>.GetField(battleEyeCurrencyCmd.BaseCurrencyType);
					this.mTipsInfoex.GetComponent<UILabel>().text = string.Format(text8, battleEyeCurrencyCmd.BaseCost) + field4.mMoneyName;
				}
				else
				{
					string text9 = Table<StrDicField>.GetField((int)STRDIC_TYPE.ResetBattleEye).mStrContent;
					this.mTipsInfoex.GetComponent<UILabel>().text = string.Format(text9, num) + field4.mMoneyName;
				}
			}
			else
			{
				text7 = Table<StrDicField>.GetField((int)STRDIC_TYPE.ResetBattleEye).mStrContent;
				CurrencyField field4 = Table<CurrencyField>.GetField(0);
				text7 = string.Format(text7, num) + field4.mMoneyName;
			}
			this.mTipsInfo.GetComponent<UILabel>().text = text7;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_COMMANDERSKILL)
		{
			this.mTipsInfo.SetActive(true);
			string text10 = Table<StrDicField>.GetField((int)STRDIC_TYPE.TokenConvert).mStrContent;
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(text10, num);
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_ARENACOUNT)
		{
			this.mTipsInfo.SetActive(true);
			string text11 = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuyArenaCount).mStrContent;
			int num3 = (int)GameConfigField.GetValue(GameConfigKeys.ArenaBuyCountToOnce);
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(text11, num3, num);
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.eCULOGIC_BLCAKMARKET_BUY && cmd.mCurrencyUse.mbNormalShow)
		{
			this.mTipsInfo.SetActive(true);
			string text12 = Table<StrDicField>.GetField((int)STRDIC_TYPE.BlackMarketBuy).mStrContent;
			this.mTipsInfo.GetComponent<UILabel>().text = text12;
			active = true;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_FUBEN_WIPE_CLEARCOOL)
		{
			this.mTokenSprite.SetActive(false);
			this.mTokenLabel.SetActive(false);
			this.mTipsInfo.SetActive(true);
			active = true;
			string text13 = Table<StrDicField>.GetField((int)STRDIC_TYPE.FlushTips).mStrContent;
			// If nothing listed has a token cost, fall back to the token value of both lists.
			if (num <= 0)
			{
				num = (int)(this.mCmd.mUnLeak.GetUnLeakToken() + this.mCmd.mLeak.GetUnLeakToken());
			}
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(text13, num);
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_MASSIVE_SPEED_UP)
		{
			this.mTipsInfo.SetActive(true);
			string text14 = string.Empty;
			MassiveSpeedUpCurrencyCmd.MassiveSpeedUpType speedUpType = ((MassiveSpeedUpCurrencyCmd)cmd.mCurrencyUse).mSpeedUpType;
			switch (speedUpType)
			{
			case MassiveSpeedUpCurrencyCmd.MassiveSpeedUpType.ALL_BUILDINGS:
				text14 += Table<StrDicField>.GetField((int)STRDIC_TYPE.StateInfo_Building_Token).mStrContent;
				break;
			case MassiveSpeedUpCurrencyCmd.MassiveSpeedUpType.ALL_TROOPS:
				text14 += Table<StrDicField>.GetField((int)STRDIC_TYPE.StateInfo_Troop_Token).mStrContent;
				break;
			case MassiveSpeedUpCurrencyCmd.MassiveSpeedUpType.ALL_TECHS:
				text14 += Table<StrDicField>.GetField((int)STRDIC_TYPE.StateInfo_Tech_Token).mStrContent;
				break;
			default:
				break;
			}
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(text14, num);
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_GROWUPFUND)
		{
			this.mTokenSprite.SetActive(false);
			this.mTokenLabel.SetActive(false);
			active = true;
			this.mTipsInfo.SetActive(true);
			string text15 = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuyGrowUpFundNeedToenk).mStrContent;
			if (num <= 0)
			{
				num = (int)(this.mCmd.mUnLeak.GetUnLeakToken() + this.mCmd.mLeak.GetUnLeakToken());
			}
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(text15, num);
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_ENDLESSSHOP)
		{
			this.mTokenSprite.SetActive(false);
			this.mTokenLabel.SetActive(false);
			active = true;
			this.mTipsInfo.SetActive(true);
			string text16 = Table<StrDicField>.GetField((int)STRDIC_TYPE.EndlessMoneyUse).mStrContent;
			if (num <= 0)
			{
				num = (int)(this.mCmd.mUnLeak.GetUnLeakToken() + this.mCmd.mLeak.GetUnLeakToken());
			}
			CurrencyField field5 = Table<CurrencyField>.GetField(0);
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(text16, num, field5.mMoneyName);
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_COMMANDERSHOP)
		{
			this.mTokenSprite.SetActive(false);
			this.mTokenLabel.SetActive(false);
			active = true;
			this.mTipsInfo.SetActive(true);
			string text17 = Table<StrDicField>.GetField((int)STRDIC_TYPE.EndlessMoneyUse).mStrContent;
			if (num <= 0)
			{
				num = (int)(this.mCmd.mUnLeak.GetUnLeakToken() + this.mCmd.mLeak.GetUnLeakToken());
			}
			CurrencyField field5 = Table<CurrencyField>.GetField(0);
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(text17, num, field5.mMoneyName);
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_RESET_TALENT)
		{
			this.mTokenSprite.SetActive(false);
			this.mTokenLabel.SetActive(false);
			active = true;
			this.mTipsInfo.SetActive(true);
			string str = StrDicField.GetStr(STRDIC_TYPE.TalentReset);
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(str, num);
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		else
		{
			this.mTipsInfo.SetActive(true);
			uint leakToken = this.mCmd.mLeak.GetLeakToken();
			// No token shortfall: plain token-use tip.
			if (leakToken <= 0u)
			{
				string text18 = Table<StrDicField>.GetField((int)STRDIC_TYPE.TokenConvert).mStrContent;
				this.mTipsInfo.GetComponent<UILabel>().text = string.Format(text18, num);
			}
			else
			{
				uint currency = PlayerBaseInfoInterface.GetCurrency(CurrencyType.TOKEN);
				// Shortfall exceeds the balance: open the top-up screen with the missing amount
				// and leave the tip and fallback panel as they are.
				if (leakToken > currency)
				{
					int topUpPoints = (int)(leakToken - currency);
					UIMgr.GetInstence().ShowUI(PathConfig.MoneyShopTSUI, new object[]
					{
						topUpPoints
					});
					return;
				}
				string text19 = string.Format(StrDicField.GetStr(STRDIC_TYPE.TokenUseTips), num);
				this.mTipsInfo.GetComponent<UILabel>().text = string.Format(text19, num);
			}
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		// The fallback panel shows only when no cost row is visible or a branch asked for it.
		this.mLakeRes.SetActive(!active);
	}

	/// <summary>
	/// The dialog is hidden first whatever the choice; a confirm recomputes the token total at the
	/// current time and fails if the balance is short.
	/// </summary>
	public void SendExChange(bool bSend)
	{
		UIMgr.GetInstence().HideUI(PathConfig.CurrencyExPrefab);
		if (bSend)
		{
			uint curServerTime = Player.GetCurServerTime();
			uint mCurrencyMainShowTime = CurrencyExProxy.mCurrencyMainShowTime;
			uint num = curServerTime - mCurrencyMainShowTime;
			// Shortfall tokens are priced for the time elapsed since showing, matching the amount
			// UseMoney will charge.
			int num2 = this.mCmd.mLeak.GetAllToken(num);
			num2 += (int)this.mCmd.mUnLeak.GetUnLeakToken();
			if (num2 > (long)((ulong)Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN)))
			{
				// Shop purchases get a short message instead of the top-up screen.
				if (this.mCmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_MONEYSHOP)
				{
					CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.TokenShortage).mStrContent);
				}
				else
				{
					UIMgr.GetInstence().ShowUI(PathConfig.MoneyShopTSUI, new object[]
					{
						num2
					});
				}
				this.mCmd.OnExFail();
				return;
			}
			this.mCmd.OnExOk();
		}
		else
		{
			this.mCmd.OnExFail();
		}
	}

	/// <summary>
	/// Token row is not hidden here; branches that do not want it hide it themselves.
	/// </summary>
	private void Init()
	{
		this.mMoneySprite.SetActive(false);
		this.mMoneyLabel.SetActive(false);
		this.mOreSprite.SetActive(false);
		this.mOreLabel.SetActive(false);
		this.mSenOreSprite.SetActive(false);
		this.mSenOreLabel.SetActive(false);
		this.mTipsInfo.SetActive(false);
		this.mTipsInfoex.SetActive(false);
	}

	private void OnEnable()
	{
		// Editor positions of the three resource icons are recorded once and reused as row slots
		// each time the dialog opens.
		if (this.mSpritePos.Count <= 0)
		{
			Vector3 item = this.mMoneySprite.gameObject.transform.localPosition;
			this.mSpritePos.Add(item);
			item = this.mOreSprite.gameObject.transform.localPosition;
			this.mSpritePos.Add(item);
			item = this.mSenOreSprite.gameObject.transform.localPosition;
			this.mSpritePos.Add(item);
		}
		// The dialog gets its command from the UI manager's argument each time it opens.
		TokenExCommand uIArg = UIMgr.GetInstence().GetUIArg<TokenExCommand>(PathConfig.CurrencyExPrefab, 0);
		this.ShowCurrency(uIArg);
	}

	private void OnDisable()
	{
	}

	private void SetSpritePos(GameObject spriteObj, GameObject labelObj, int nIndex)
	{
		// Indices past the recorded slots keep their current position.
		if (nIndex >= this.mSpritePos.Count)
		{
			return;
		}
		spriteObj.transform.localPosition = this.mSpritePos[nIndex];
		Vector3 localPosition = this.mSpritePos[nIndex];
		localPosition.x += this.mfDissX;
		labelObj.transform.localPosition = localPosition;
	}

	/// <summary>
	/// Clicking the dialog body counts as cancel.
	/// </summary>
	private void OnClick()
	{
		this.SendExChange(false);
	}
}
