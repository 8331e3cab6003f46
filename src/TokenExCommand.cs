/*
 * Pays for a currency use from two cost lists, mLeak and mUnLeak. On confirmation OnExOk calls
 * UseMoney, which charges unleaked resources directly, sets leaked resources to zero, turns the
 * rest into one token charge, records every amount for the cost tip, and then notifies
 * mCurrencyUse. OnCancel refunds unleaked MONEY, ORE and SENIORORE and the tokens stored in
 * mExedToken, so it relies on UseMoney having run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TokenExCommand
{
	public CurrencyCommand mCurrencyUse;

	private uint mExedToken;

	public uint ExedToken
	{
		get
		{
			return this.mExedToken;
		}
	}

	public CurrencyExTokenList mLeak = new CurrencyExTokenList();

	public CurrencyExTokenList mUnLeak = new CurrencyExTokenList();

	/// <summary>
	/// Per-type totals charged by the last UseMoney, cleared at its start and read by
	/// GetCostTipDataList.
	/// </summary>
	public Dictionary<CurrencyType, uint> mCostMoneyDic = new Dictionary<CurrencyType, uint>();

	public CostAndGetTipDataList GetCostTipDataList()
	{
		CostAndGetTipDataList costAndGetTipDataList = new CostAndGetTipDataList();
		costAndGetTipDataList.Clear();
		foreach (KeyValuePair<CurrencyType, uint> current in this.mCostMoneyDic)
		{
			costAndGetTipDataList.AddMoney(current.Key, current.Value);
		}
		return costAndGetTipDataList;
	}

	public void UseMoney()
	{
		this.mCostMoneyDic.Clear();
		uint tokenCost = 0u;
		foreach (KeyValuePair<CurrencyType, CurrencyCost> current in this.mUnLeak.Cost)
		{
			CurrencyType key = current.Key;
			// Unleaked TOKEN costs join the single token charge; the listed resources are reduced
			// one by one; other types are ignored.
			switch (key)
			{
			case CurrencyType.TOKEN:
				tokenCost += current.Value.Count;
				break;
			default:
				switch (key)
				{
				case CurrencyType.MONEY:
				case CurrencyType.ORE:
				case CurrencyType.SENIORORE:
				case CurrencyType.TRANSMITCOUNT:
				case CurrencyType.ARENASCORE:
				case CurrencyType.ENDLESSMONEY:
				case CurrencyType.CMDEXP:
				case CurrencyType.FRIENDMONEY:
				case CurrencyType.GAMBLINGMONEY1:
				case CurrencyType.GAMBLINGMONEY2:
					MonoBehaviour.print(" ================== UseMoney --- unLeakcost Key=" + current.Key + ", CostCount" + current.Value.Count);
					Player.PlayerBase.ReduceCurrency(current.Key, current.Value.Count);
					this.AddCostTipData(current.Key, current.Value.Count);
					break;
				}
				break;
			}
		}
		// Leaked MONEY, ORE and SENIORORE are set to zero, so the player spends all they hold and
		// the rest is priced in tokens below.
		foreach (KeyValuePair<CurrencyType, CurrencyCost> leakCost in this.mLeak.Cost)
		{
			switch (leakCost.Key)
			{
			case CurrencyType.MONEY:
			case CurrencyType.ORE:
			case CurrencyType.SENIORORE:
				MonoBehaviour.print(" ================== UseMoney --- leakcost Key=" + leakCost.Key + ", CostCount" + leakCost.Value.Count);
				Player.PlayerBase.SetCurrency(leakCost.Key, 0u);
				break;
			}
		}
		uint curServerTime = Player.GetCurServerTime();
		// Seconds since the dialog was shown, used to reprice time-based leaked costs.
		uint openSeconds = curServerTime - CurrencyExProxy.mCurrencyMainShowTime;
		if (this.mCurrencyUse.GetLogicType() == CurrencyLogicType.CULOGIC_BUILD_LVUPANDSPEEDUP)
		{
			// With no build queue, tokens are added for the building with the least remaining
			// time: 600 s at a rate of 80 becomes 480 s before conversion, plus the tokens of
			// every non-TIME leaked entry. If no building is found, nothing is added.
			if (!HomeData.IsHaveBuildQueue())
			{
				BuildingArchive buildingRemainLessTimeBuild = HomeData.GetBuildingRemainLessTimeBuild();
				if (buildingRemainLessTimeBuild != null)
				{
					uint remainTime = (uint)HomeData.GetRemainBuildSelfBusyTime(buildingRemainLessTimeBuild, curServerTime);
					VipInfoField field = Table<VipInfoField>.GetField(Player.GetVIPLevel());
					remainTime = (uint)Mathf.CeilToInt((long)((ulong)remainTime) * field.miBuildSpeedCostRate * 1f / 100f);
					tokenCost += (uint)CurrencyExProxy.GetCurrencyExCount((uint)CurrencyType.TIME, remainTime);
					foreach (KeyValuePair<CurrencyType, CurrencyCost> leakCost in this.mLeak.Cost)
					{
						if (leakCost.Key == CurrencyType.TIME)
						{
							continue;
						}
						tokenCost += (uint)leakCost.Value.GetExToken();
					}
				}
			}
			else
			{
				tokenCost += (uint)this.mLeak.GetAllToken(openSeconds);
			}
		}
		else
		{
			tokenCost += (uint)this.mLeak.GetAllToken(openSeconds);
		}
		// One reduction for the whole token charge; mExedToken keeps it for OnCancel and OnExOk.
		Player.PlayerBase.ReduceCurrency(CurrencyType.TOKEN, tokenCost);
		this.mExedToken = tokenCost;
		this.AddCostTipData(CurrencyType.TOKEN, tokenCost);
		this.mCurrencyUse.CalcTime = curServerTime;
		this.mCurrencyUse.OnUseMoney();
		// Alliance prop uses push no cost tip here.
		if (this.mCurrencyUse.GetLogicType() != CurrencyLogicType.CULOGIC_ALLIANCE_PROP)
		{
			this.ProcCostTipInfo();
		}
	}

	public void ProcCostTipInfo()
	{
		CostAndGetTipDataList costTipDataList = this.GetCostTipDataList();
		CostAndGetTipLogic.PushCostMoneyTip(this.mCurrencyUse.GetLogicType(), costTipDataList);
	}

	private void AddCostTipData(CurrencyType aType, uint auNum)
	{
		// Zero amounts are skipped, so the tip lists only charged currencies.
		if (auNum <= 0u)
		{
			return;
		}
		if (!this.mCostMoneyDic.ContainsKey(aType))
		{
			this.mCostMoneyDic.Add(aType, 0u);
		}
		this.mCostMoneyDic[aType] += auNum;
	}

	public virtual void OnExOk()
	{
		this.UseMoney();
		this.mCurrencyUse.OnExOk(this.mExedToken);
		EventMgr.FireEvent(EventEnum.OnMoneyChange, new object[0]);
	}

	public virtual void OnExFail()
	{
		this.mCurrencyUse.OnFail();
	}

	public virtual void OnCancel()
	{
		foreach (KeyValuePair<CurrencyType, CurrencyCost> current in this.mUnLeak.Cost)
		{
			switch (current.Key)
			{
			case CurrencyType.MONEY:
			case CurrencyType.ORE:
			case CurrencyType.SENIORORE:
				Player.PlayerBase.AddCurrency(current.Key, current.Value.Count);
				break;
			}
		}
		Player.PlayerBase.AddCurrency(CurrencyType.TOKEN, this.mExedToken);
		this.mCurrencyUse.OnCancel();
	}
}
