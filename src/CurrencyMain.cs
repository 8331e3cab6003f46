/*
 * Drives the token-exchange confirmation dialog for a TokenExCommand. OnEnable reads the command
 * passed to the UI manager and calls ShowCurrency, which hides the resource slots through Init,
 * shows a sprite and label pair for each cost currency that has one, sums the exchange tokens of
 * every entry, and picks a tip text by the command's logic type. SendExChange, reached from
 * CurrencyExchange buttons or a click on this object, hides the dialog and then calls OnExOk or
 * OnExFail on the same command. mCmd is the state the two share, so ShowCurrency must run before
 * SendExChange. Slot positions are captured once from the prefab on first enable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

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

	/// <summary>
	/// Slot positions in display order: the first shown pair goes to entry 0, the next to entry 1.
	/// OnEnable fills it from the money, ore and senior ore sprites only while it is empty, so
	/// positions set in the inspector are kept.
	/// </summary>
	public List<Vector3> mSpritePos = new List<Vector3>();

	/// <summary>
	/// Horizontal offset of each label from its sprite, in local units.
	/// </summary>
	public float mfDissX = 15f;

	/// <summary>
	/// Set by ShowCurrency and read later by SendExChange to pay or fail the same command.
	/// </summary>
	private TokenExCommand mCmd;

	/// <summary>
	/// Builds the whole dialog from cmd. The cost list shown depends on mbNormalShow, the tip
	/// depends on the logic type, and mLakeRes is switched at the end unless the default branch
	/// leaves early to open the shop.
	/// </summary>
	public void ShowCurrency(TokenExCommand cmd)
	{
		this.mCmd = cmd;
		this.Init();
		base.gameObject.SetActive(true);
		// Stays true while no resource pair is shown; mLakeRes is shown only when it ends false.
		// Several branches force it back to true to hide mLakeRes.
		bool active = true;
		CurrencyExTokenList currencyExTokenList = null;
		// mbNormalShow selects the unleaked costs; otherwise the leaked costs are listed.
		if (this.mCmd.mCurrencyUse.mbNormalShow)
		{
			currencyExTokenList = this.mCmd.mUnLeak;
		}
		else
		{
			currencyExTokenList = this.mCmd.mLeak;
		}
		// Sum of GetExToken over every entry in the chosen list, including types with no slot
		// here; several tips below format this value.
		int totalToken = 0;
		int slotIndex = 0;
		foreach (KeyValuePair<CurrencyType, CurrencyCost> entry in currencyExTokenList.Cost)
		{
			CurrencyType key = entry.Key;
			GameObject spriteObj = null;
			GameObject labelObj = null;
			// Only these four types have a sprite and label pair; other types add tokens but show
			// nothing.
			switch (key)
			{
			case CurrencyType.TOKEN:
				spriteObj = this.mTokenSprite.gameObject;
				labelObj = this.mTokenLabel.gameObject;
				break;
			case CurrencyType.MONEY:
				spriteObj = this.mMoneySprite.gameObject;
				labelObj = this.mMoneyLabel.gameObject;
				break;
			case CurrencyType.ORE:
				spriteObj = this.mOreSprite.gameObject;
				labelObj = this.mOreLabel.gameObject;
				break;
			case CurrencyType.SENIORORE:
				spriteObj = this.mSenOreSprite.gameObject;
				labelObj = this.mSenOreLabel.gameObject;
				break;
			}
			totalToken += entry.Value.GetExToken();
			// Slots are given in the order pairs are shown, not by type: with MONEY and SENIORORE
			// listed, MONEY takes slot 0 and SENIORORE slot 1, at money's old place.
			if (null != spriteObj && null != labelObj)
			{
				spriteObj.SetActive(true);
				labelObj.SetActive(true);
				// The label shows the raw Count of the currency, not its token value.
				labelObj.GetComponent<UILabel>().text = string.Empty + entry.Value.Count;
				active = false;
				this.SetSpritePos(spriteObj, labelObj, slotIndex);
				slotIndex++;
			}
		}
		if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_BATTLECOST)
		{
			this.mTipsInfo.SetActive(true);
			this.mTipsInfoex.SetActive(true);
			string text = string.Empty;
			BattlePhCurrencyCmd battlePhCurrencyCmd = (BattlePhCurrencyCmd)cmd.mCurrencyUse;
			// Both texts are formatted with the command's GetAllToken, not with totalToken; Alive
			// picks AskBuyPhysical, any other pass type BeAskBuyPhysical.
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
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.AskBuyPhysical).mStrContent, cmd.mCurrencyUse.GetAllToken());
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
			// The second line appends the remaining physical-purchase count to its label text.
			this.mTipsInfoex.GetComponent<UILabel>().text = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuyPhysicalTimeLeft).mStrContent + PhysicalInterface.BuyPhysicalLeftCount;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_TRANSMIT)
		{
			this.mTipsInfo.SetActive(true);
			uint currencyCount = Player.PlayerBase.GetCurrencyCount(CurrencyType.TRANSMITCOUNT);
			string tipText = string.Empty;
			// A player who still holds transmit counts sees the TRANSMITCOUNT cost from mUnLeak;
			// one with none sees the token price instead.
			if (currencyCount > 0u)
			{
				tipText = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.StateInfo_Sail_Token).mStrContent, cmd.mUnLeak.Cost[CurrencyType.TRANSMITCOUNT].Count);
			}
			else
			{
				tipText = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.TokenTransmitConfirm).mStrContent, cmd.mCurrencyUse.GetAllToken());
			}
			this.mTipsInfo.GetComponent<UILabel>().text = tipText;
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_BUILD_LVUPANDSPEEDUP)
		{
			this.mTipsInfo.SetActive(true);
			// Always inspects mLeak, whichever list was shown above.
			currencyExTokenList = this.mCmd.mLeak;
			bool hasResourceLeak = false;
			foreach (KeyValuePair<CurrencyType, CurrencyCost> entry in currencyExTokenList.Cost)
			{
				CurrencyType key = entry.Key;
				// A leaked MONEY, ORE or SENIORORE entry selects the Ex variant of the text.
				if (key == CurrencyType.MONEY || key == CurrencyType.ORE || key == CurrencyType.SENIORORE)
				{
					hasResourceLeak = true;
					break;
				}
			}
			string tipText = string.Empty;
			if (hasResourceLeak)
			{
				tipText = StrDicField.GetStr(STRDIC_TYPE.BuildSpeedAndLvUpEx);
			}
			else
			{
				tipText = StrDicField.GetStr(STRDIC_TYPE.BuildSpeedAndLvUp);
			}
			tipText = string.Format(tipText, totalToken);
			this.mTipsInfo.GetComponent<UILabel>().text = tipText;
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_MONEYSHOP)
		{
			this.mTipsInfo.SetActive(true);
			// The shop tip names its own price, so the money and token pairs are hidden and active
			// is forced true, which hides mLakeRes.
			this.mMoneyLabel.SetActive(false);
			this.mMoneySprite.SetActive(false);
			this.mTokenLabel.SetActive(false);
			this.mTokenSprite.SetActive(false);
			active = true;
			MoneyShopCurrencyCmd moneyShopCurrencyCmd = (MoneyShopCurrencyCmd)cmd.mCurrencyUse;
			MoneyShopField field = Table<MoneyShopField>.GetField(moneyShopCurrencyCmd.mGoodID);
			CurrencyField currencyField = Table<CurrencyField>.GetField(field.ConsumeMoneyType);
			string buyLeftText = string.Empty;
			// A BuyCount above zero means a limited good: with MaxBuyCount 5 and CurBuyCount 2 the
			// suffix carries 3.
			if (field.BuyCount > 0)
			{
				int curBuyCount = field.CurBuyCount;
				buyLeftText = "(" + string.Format(StrDicField.GetStr(STRDIC_TYPE.MoneyShop_BuyTimeLeft), field.MaxBuyCount - curBuyCount) + ")";
			}
			// Price, currency name, good name and the optional buy-left suffix are joined into one
			// line.
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.MoneyShopBuyTip).mStrContent, moneyShopCurrencyCmd.mCostMoneyCount, currencyField.mMoneyName) + field.GoodName + buyLeftText;
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_BATTLEEYE)
		{
			this.mTipsInfo.SetActive(true);
			BattleEyeCurrencyCmd battleEyeCurrencyCmd = (BattleEyeCurrencyCmd)cmd.mCurrencyUse;
			string tipText = string.Empty;
			// With locks, the price comes from the EyeCostField row keyed by the lock count, and a
			// second line offers the base-currency reset.
			if (battleEyeCurrencyCmd.mLockCount > 0)
			{
				EyeCostField eyeCostField = Table<EyeCostField>.GetField(battleEyeCurrencyCmd.mLockCount);
				CurrencyField currencyField = Table<CurrencyField>.GetField(eyeCostField.mCurrencyType);
				tipText = Table<StrDicField>.GetField((int)STRDIC_TYPE.ResetBattleEyeLock1).mStrContent;
				tipText = string.Format(tipText, battleEyeCurrencyCmd.mLockCount, eyeCostField.mCost) + currencyField.mMoneyName;
				this.mTipsInfoex.SetActive(true);
				// The base-currency line is shown when the player's balance covers BaseCost;
				// otherwise the token reset text is shown with totalToken.
				if (battleEyeCurrencyCmd.BaseCost <= (long)((ulong)Player.PlayerBase.GetCurrencyCount((CurrencyType)battleEyeCurrencyCmd.BaseCurrencyType)))
				{
					string format = Table<StrDicField>.GetField((int)STRDIC_TYPE.ResetBattleEyeLock2).mStrContent;
					currencyField = Table<CurrencyField>.GetField(battleEyeCurrencyCmd.BaseCurrencyType);
					this.mTipsInfoex.GetComponent<UILabel>().text = string.Format(format, battleEyeCurrencyCmd.BaseCost) + currencyField.mMoneyName;
				}
				else
				{
					this.mTipsInfoex.GetComponent<UILabel>().text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.ResetBattleEye).mStrContent, totalToken) + currencyField.mMoneyName;
				}
			}
			else
			{
				// Without locks, only the token reset price is shown.
				tipText = Table<StrDicField>.GetField((int)STRDIC_TYPE.ResetBattleEye).mStrContent;
				CurrencyField currencyField = Table<CurrencyField>.GetField((int)CurrencyType.TOKEN);
				tipText = string.Format(tipText, totalToken) + currencyField.mMoneyName;
			}
			this.mTipsInfo.GetComponent<UILabel>().text = tipText;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_COMMANDERSKILL)
		{
			this.mTipsInfo.SetActive(true);
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.TokenConvert).mStrContent, totalToken);
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_ARENACOUNT)
		{
			this.mTipsInfo.SetActive(true);
			string format = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuyArenaCount).mStrContent;
			// Number of arena attempts bought per purchase, read from game config and passed with
			// the token price.
			int buyCountOnce = (int)GameConfigField.GetValue(GameConfigKeys.ArenaBuyCountToOnce);
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(format, buyCountOnce, totalToken);
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.eCULOGIC_BLCAKMARKET_BUY && cmd.mCurrencyUse.mbNormalShow)
		{
			this.mTipsInfo.SetActive(true);
			this.mTipsInfo.GetComponent<UILabel>().text = Table<StrDicField>.GetField((int)STRDIC_TYPE.BlackMarketBuy).mStrContent;
			active = true;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_FUBEN_WIPE_CLEARCOOL)
		{
			this.mTokenSprite.SetActive(false);
			this.mTokenLabel.SetActive(false);
			this.mTipsInfo.SetActive(true);
			active = true;
			string format = Table<StrDicField>.GetField((int)STRDIC_TYPE.FlushTips).mStrContent;
			// When the listed entries give no exchange tokens, the unleaked token totals of both
			// lists are shown instead.
			if (totalToken <= 0)
			{
				totalToken = (int)(this.mCmd.mUnLeak.GetUnLeakToken() + this.mCmd.mLeak.GetUnLeakToken());
			}
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(format, totalToken);
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_MASSIVE_SPEED_UP)
		{
			this.mTipsInfo.SetActive(true);
			string format = string.Empty;
			MassiveSpeedUpCurrencyCmd.MassiveSpeedUpType speedUpType = ((MassiveSpeedUpCurrencyCmd)cmd.mCurrencyUse).mSpeedUpType;
			// An unlisted speed-up type leaves the format empty, so the tip is blank.
			switch (speedUpType)
			{
			case MassiveSpeedUpCurrencyCmd.MassiveSpeedUpType.ALL_BUILDINGS:
				format += Table<StrDicField>.GetField((int)STRDIC_TYPE.StateInfo_Building_Token).mStrContent;
				break;
			case MassiveSpeedUpCurrencyCmd.MassiveSpeedUpType.ALL_TROOPS:
				format += Table<StrDicField>.GetField((int)STRDIC_TYPE.StateInfo_Troop_Token).mStrContent;
				break;
			case MassiveSpeedUpCurrencyCmd.MassiveSpeedUpType.ALL_TECHS:
				format += Table<StrDicField>.GetField((int)STRDIC_TYPE.StateInfo_Tech_Token).mStrContent;
				break;
			default:
				break;
			}
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(format, totalToken);
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_GROWUPFUND)
		{
			this.mTokenSprite.SetActive(false);
			this.mTokenLabel.SetActive(false);
			active = true;
			this.mTipsInfo.SetActive(true);
			string format = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuyGrowUpFundNeedToenk).mStrContent;
			// Same fallback as the wipe cool-down: unleaked tokens of both lists when the listed
			// sum is zero or less.
			if (totalToken <= 0)
			{
				totalToken = (int)(this.mCmd.mUnLeak.GetUnLeakToken() + this.mCmd.mLeak.GetUnLeakToken());
			}
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(format, totalToken);
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_ENDLESSSHOP)
		{
			this.mTokenSprite.SetActive(false);
			this.mTokenLabel.SetActive(false);
			active = true;
			this.mTipsInfo.SetActive(true);
			string format = Table<StrDicField>.GetField((int)STRDIC_TYPE.EndlessMoneyUse).mStrContent;
			// Same fallback; the token currency name fills the second placeholder.
			if (totalToken <= 0)
			{
				totalToken = (int)(this.mCmd.mUnLeak.GetUnLeakToken() + this.mCmd.mLeak.GetUnLeakToken());
			}
			CurrencyField currencyField = Table<CurrencyField>.GetField((int)CurrencyType.TOKEN);
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(format, totalToken, currencyField.mMoneyName);
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_COMMANDERSHOP)
		{
			this.mTokenSprite.SetActive(false);
			this.mTokenLabel.SetActive(false);
			active = true;
			this.mTipsInfo.SetActive(true);
			string format = Table<StrDicField>.GetField((int)STRDIC_TYPE.EndlessMoneyUse).mStrContent;
			// Uses the same text and fallback as the endless shop.
			if (totalToken <= 0)
			{
				totalToken = (int)(this.mCmd.mUnLeak.GetUnLeakToken() + this.mCmd.mLeak.GetUnLeakToken());
			}
			CurrencyField currencyField = Table<CurrencyField>.GetField((int)CurrencyType.TOKEN);
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(format, totalToken, currencyField.mMoneyName);
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		else if (cmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_RESET_TALENT)
		{
			this.mTokenSprite.SetActive(false);
			this.mTokenLabel.SetActive(false);
			active = true;
			this.mTipsInfo.SetActive(true);
			this.mTipsInfo.GetComponent<UILabel>().text = string.Format(StrDicField.GetStr(STRDIC_TYPE.TalentReset), totalToken);
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		else
		{
			this.mTipsInfo.SetActive(true);
			// Default branch: with no leaked tokens the plain conversion text is shown.
			uint leakToken = this.mCmd.mLeak.GetLeakToken();
			if (leakToken <= 0u)
			{
				this.mTipsInfo.GetComponent<UILabel>().text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.TokenConvert).mStrContent, totalToken);
			}
			else
			{
				uint currency = PlayerBaseInfoInterface.GetCurrency(CurrencyType.TOKEN);
				// When leaked tokens exceed the balance, the shop opens with the shortfall and the
				// method returns before mLakeRes is set: 120 needed with 100 held passes 20.
				if (leakToken > currency)
				{
					int topUpPoints = (int)(leakToken - currency);
					UIMgr.GetInstence().ShowUI(PathConfig.MoneyShopTSUI, new object[]
					{
						topUpPoints
					});
					return;
				}
				// The string is formatted twice: the first pass fills TokenUseTips with
				// totalToken, and the result is formatted again with the same value.
				this.mTipsInfo.GetComponent<UILabel>().text = string.Format(string.Format(StrDicField.GetStr(STRDIC_TYPE.TokenUseTips), totalToken), totalToken);
			}
			this.mTipsInfo.GetComponent<UILabel>().color = Color.white;
		}
		// Shown only when at least one resource pair was shown and no branch forced active back to
		// true.
		this.mLakeRes.SetActive(!active);
	}

	/// <summary>
	/// The dialog is hidden first whatever the choice; a confirm recomputes the token total at the
	/// entry time and fails if the balance is short.
	/// </summary>
	public void SendExChange(bool bSend)
	{
		UIMgr.GetInstence().HideUI(PathConfig.CurrencyExPrefab);
		if (bSend)
		{
			uint curServerTime = Player.GetCurServerTime();
			uint mCurrencyMainShowTime = CurrencyExProxy.mCurrencyMainShowTime;
			// Seconds the dialog has been open, in server time since CurrencyExProxy recorded the
			// show time.
			uint elapsed = curServerTime - mCurrencyMainShowTime;
			// Leaked costs are repriced for the elapsed seconds and the unleaked token cost is
			// added, so the check uses the price at confirm time.
			int needToken = this.mCmd.mLeak.GetAllToken(elapsed);
			needToken += (int)this.mCmd.mUnLeak.GetUnLeakToken();
			if (needToken > (long)((ulong)Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN)))
			{
				// The money shop gets only a shortage tip; other uses open the shop with the full
				// needToken, not the shortfall.
				if (this.mCmd.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_MONEYSHOP)
				{
					CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.TokenShortage).mStrContent);
				}
				else
				{
					UIMgr.GetInstence().ShowUI(PathConfig.MoneyShopTSUI, new object[]
					{
						needToken
					});
				}
				// Both shortage paths end in OnExFail, so the command sees a failure either way.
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
	/// Hides the three resource pairs and both tips; the token pair is not touched here, and
	/// ShowCurrency shows only what it needs.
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

	/// <summary>
	/// Positions are captured before ShowCurrency runs, so SetSpritePos has slots on the first
	/// show; argument 0 of the dialog's UI entry is the command.
	/// </summary>
	private void OnEnable()
	{
		if (this.mSpritePos.Count <= 0)
		{
			Vector3 pos = this.mMoneySprite.gameObject.transform.localPosition;
			this.mSpritePos.Add(pos);
			pos = this.mOreSprite.gameObject.transform.localPosition;
			this.mSpritePos.Add(pos);
			pos = this.mSenOreSprite.gameObject.transform.localPosition;
			this.mSpritePos.Add(pos);
		}
		this.ShowCurrency(UIMgr.GetInstence().GetUIArg<TokenExCommand>(PathConfig.CurrencyExPrefab, 0));
	}

	private void OnDisable()
	{
	}

	/// <summary>
	/// A slot index at or past the captured count leaves the pair at its prefab position; with
	/// three slots a fourth shown pair is not moved.
	/// </summary>
	private void SetSpritePos(GameObject spriteObj, GameObject labelObj, int nIndex)
	{
		if (nIndex >= this.mSpritePos.Count)
		{
			return;
		}
		spriteObj.transform.localPosition = this.mSpritePos[nIndex];
		Vector3 localPosition = this.mSpritePos[nIndex];
		// With a sprite at (-100, 20, 0) and mfDissX 15, the label goes to (-85, 20, 0).
		localPosition.x += this.mfDissX;
		labelObj.transform.localPosition = localPosition;
	}

	/// <summary>
	/// A click on this object declines the exchange.
	/// </summary>
	private void OnClick()
	{
		this.SendExChange(false);
	}
}
