/*
 * Defines the command objects passed into the currency flow. Each command collects the currencies
 * it will spend in mUseMoney and reports a logic type, and subclasses override OnExOk, OnFail or
 * OnCancel to act on the outcome. AddCost routes a CurrencyType to the matching typed Add method;
 * each of these wraps the count in its own cost class and adds it to the list. GetAllToken sums
 * the token exchange value of every entry. CommonCurrencyCmd takes its logic type, callbacks and
 * arguments from the caller, while the other subclasses fix their logic type and call a specific
 * operator for troops, ships, buildings or alliances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public abstract class CurrencyCommand
{
    /// <summary>
    /// Every cost added by the Add methods lands here; GetAllToken reads its Cost map, keyed by
    /// currency type.
    /// </summary>
    public CurrencyExTokenList mUseMoney = new CurrencyExTokenList();
    /// <summary>
    /// In the shown code it is changed only through CommonCurrencyCmd.SetIsNormalShow.
    /// </summary>
    public bool mbNormalShow = false;
    
    public abstract CurrencyLogicType GetLogicType();

    public UInt32 CalcTime
    {
        get;
        set;
    }

    /// <summary>
    /// Refreshes the ERROR home panel only when one is found.
    /// </summary>
    public virtual void OnUseMoney()
    {
        if (HomeUIBase.GetHomeUIBase(HomeUIType.ERROR))
            HomeUIBase.GetHomeUIBase(HomeUIType.ERROR).RefreshUI();
    }

    public virtual void OnExOk( uint nExedToken )
    {
    }

    public virtual void OnFail()
    {
    }

    public virtual void OnCancel()
    {
    }

    /// <summary>
    /// Types not listed fall through to default and add nothing. RMBTOKEN is the only case that
    /// calls Player.AddRechargeToken instead of adding a cost entry. Its count is cast to int, so
    /// values above int.MaxValue turn negative.
    /// </summary>
    public void AddCost(CurrencyType eType, UInt32 nCount)
    {
        switch(eType)
        {
            case CurrencyType.MONEY:
                {
                    AddCostMoney(nCount);
                }
                break;
            case CurrencyType.ORE:
                {
                    AddCostOre(nCount);
                }
                break;
            case CurrencyType.SENIORORE:
                {
                    AddCostSeniorOre(nCount);
                }
                break;
            case CurrencyType.TOKEN:
                {
                    AddCostToken(nCount);
                }
                break;
            case CurrencyType.TIME:
                {
                    AddCostTime(nCount);
                }
                break;
            case CurrencyType.PHYSICAL:
                {
                    AddCostPhysical(nCount);
                }
                break;
            case CurrencyType.TRANSMITCOUNT:
                {
                    AddCostTransmit(nCount);
                }
                break;
            case CurrencyType.ARENASCORE:
                {
                    AddCostArenaScore(nCount);
                }
                break;
            case CurrencyType.ENDLESSMONEY:
                {
                    AddEndlessMoney(nCount);
                }
                break;
            case CurrencyType.CMDEXP:
                {
                    AddCmdExp(nCount);
                }
                break;
            case CurrencyType.FRIENDMONEY:
                {
                    AddFriendMoney(nCount);
                }
                break;
            case CurrencyType.RMBTOKEN:
                {
                    Player.AddRechargeToken((int)nCount);
                }
                break;
            case CurrencyType.GAMBLINGMONEY1:
                {
                    AddGamblingMoney1(nCount);
                }
                break;
            case CurrencyType.GAMBLINGMONEY2:
                {
                    AddGamblingMoney2(nCount);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each Add method wraps the count in a fresh cost object of its currency and passes it to
    /// mUseMoney.Add.
    /// </summary>
    public void AddCostMoney( UInt32 nCount )
    {
        CurrencyCostMoney Money = new CurrencyCostMoney();
        Money.Count = nCount;
        mUseMoney.Add(Money);
    }
    public void AddCostOre(UInt32 nCount)
    {
        CurrencyCostOre Money = new CurrencyCostOre();
        Money.Count = nCount;
        mUseMoney.Add(Money);
    }
    public void AddCostSeniorOre(UInt32 nCount)
    {
        CurrencyCostSeniorOre Money = new CurrencyCostSeniorOre();
        Money.Count = nCount;
        mUseMoney.Add(Money);
    }
    public void AddCostToken(UInt32 nCount)
    {
        CurrencyCostToken Money = new CurrencyCostToken();
        Money.Count = nCount;
        mUseMoney.Add(Money);
    }
    public void AddCostTime(UInt32 nCount)
    {
        CurrencyCostTime Money = new CurrencyCostTime();
        Money.Count = nCount;
        mUseMoney.Add(Money);
    }
    public void AddCostPhysical(UInt32 nCount)
    {
        CurrencyCostPhysical Money = new CurrencyCostPhysical();
        Money.Count = nCount;
        mUseMoney.Add(Money);
    }
    public void AddCostTransmit(UInt32 nCount)
    {
        CurrencyCostTransmit Money = new CurrencyCostTransmit();
        Money.Count = nCount;
        mUseMoney.Add(Money);
    }
    /// <summary>
    /// 添加竞技场声望;
    /// </summary>
    /// <param name="uCount"></param>
    public void AddCostArenaScore(UInt32 uCount)
    {
        CurrencyCostArenaScore Money = new CurrencyCostArenaScore();
        Money.Count = uCount;
        mUseMoney.Add(Money);
    }

    /// <summary>
    /// 无尽探险积分;
    /// </summary>
    /// <param name="uCount"></param>
    public void AddEndlessMoney(UInt32 uCount)
    {
        CurrencyCostEndless Money = new CurrencyCostEndless();
        Money.Count = uCount;
        mUseMoney.Add(Money);
    }

    /// <summary>
    /// 添加指挥官经验;
    /// </summary>
    /// <param name="uCount"></param>
    public void AddCmdExp(UInt32 uCount)
    {
        CurrencyCostCmdExp Money = new CurrencyCostCmdExp();
        Money.Count = uCount;
        mUseMoney.Add(Money);
    }

    /// <summary>
    /// 添加友情值;
    /// </summary>
    /// <param name="uCount"></param>
    public void AddFriendMoney(UInt32 uCount)
    {
        CurrencyCostFriendMoney Money = new CurrencyCostFriendMoney();
        Money.Count = uCount;
        mUseMoney.Add(Money);
    }
    /// <summary>
    /// 添加博彩1货币;
    /// </summary>
    /// <param name="uCount"></param>
    public void AddGamblingMoney1(UInt32 uCount)
    {
        CurrencyCostGamblingMoney1 Money = new CurrencyCostGamblingMoney1();
        Money.Count = uCount;
        mUseMoney.Add(Money);
    }
    /// <summary>
    /// 添加博彩2货币;
    /// </summary>
    /// <param name="uCount"></param>
    public void AddGamblingMoney2(UInt32 uCount)
    {
        CurrencyCostGamblingMoney2 Money = new CurrencyCostGamblingMoney2();
        Money.Count = uCount;
        mUseMoney.Add(Money);
    }
    /// <summary>
    /// Adds up GetExToken over every entry in mUseMoney.Cost; an empty list gives 0.
    /// </summary>
    public int GetAllToken()
    {
        int nRet = 0;
        foreach( KeyValuePair<CurrencyType, CurrencyCost> kvp in mUseMoney.Cost )
        {
            nRet += kvp.Value.GetExToken();
        }
        return nRet;
    }
};

public class CommonCurrencyCmd : CurrencyCommand
{
    /// <summary>
    /// The callback receives the command itself, so it can read back its arguments with GetArg.
    /// </summary>
    public delegate void CallBack(CommonCurrencyCmd cmd);

    /// <summary>
    /// Stays CULOGIC_Unknow until SetType is called. GetLogicType then logs an error but still
    /// returns it.
    /// </summary>
    private CurrencyLogicType mType = CurrencyLogicType.CULOGIC_Unknow;
    private CallBack mCallBack;
    private CallBack mFailCallBack;
    
    /// <summary>
    /// Arguments stored by SetArgs for the success callback to read by index.
    /// </summary>
    private object[] mArgs;

    public void SetIsNormalShow(bool IsShow)
    {
        mbNormalShow = IsShow;
    }

    public void SetType( CurrencyLogicType aType )
    {
        mType = aType;
    }

    /// <summary>
    /// Stores the success callback and its extra arguments together; a second call replaces both.
    /// </summary>
    public void SetArgs( CallBack aCallBack, params object[] args)
    {
        mCallBack = aCallBack;
        mArgs = args;
    }

    public void SetFialCallBack(CallBack aFailCallBack)
    {
        mFailCallBack = aFailCallBack;
    }

    /// <summary>
    /// Casts the stored argument to T, so index and type must match what SetArgs received, or the
    /// cast throws. For example, after SetArgs(cb, 5, "x"), GetArg&lt;int&gt;(0) gives 5. If
    /// SetArgs was never called, mArgs is null and this throws.
    /// </summary>
    public T GetArg<T>(int idx)
    {
        object arg =   mArgs[idx];
        return (T)arg;
    }

    public override CurrencyLogicType GetLogicType( )
    {
        if (mType == CurrencyLogicType.CULOGIC_Unknow)
            Debug.LogError("Unkonw CurrencyLogicType Type!!!");

        return mType;
    }

    /// <summary>
    /// nExedToken is ignored; only the success callback runs, and only if one was set.
    /// </summary>
    public override void OnExOk( uint nExedToken )
    {
        if (mCallBack != null)
        {
            mCallBack(this);
        }
    }

    /// <summary>
    /// Runs the fail callback if one was set. OnCancel is not overridden, so a cancel runs no
    /// callback.
    /// </summary>
    public override void OnFail()
    {
        if (mFailCallBack != null)
        {
            mFailCallBack(this);
        }
    }
};   

public class TroopMakeCurrencyCmd : CurrencyCommand
{
    public    GUID mGUID;
    public List<MakeProduce> mMakeList;

    public override CurrencyLogicType GetLogicType( )
    {
        return CurrencyLogicType.CULOGIC_TROOPMAKE;
    }

    /// <summary>
    /// Sends the production list for the factory GUID, then refreshes the ERROR panel and marks the
    /// building as working.
    /// </summary>
    public override void OnExOk( uint nExedToken )
    {
        TroopFactoryOperator.SendProduce(mGUID, mMakeList);

        HomeUIBase.Update(HomeUIType.ERROR);
        Home.mHomeScirpt.UpDateBuileEffect((ulong)mGUID.Value, Home.BuildEff.WORKING);
    }
};

public class TroopSpeedUpCurrencyCmd : CurrencyCommand
{
    public GUID mGUID;
    public uint muTime = 0;

    public override CurrencyLogicType GetLogicType( )
    {
        return CurrencyLogicType.CULOGIC_TROOPSPEEDUP;
    }

    /// <summary>
    /// Passes the stored GUID and muTime to the troop factory. OnFail is overridden with an empty
    /// body.
    /// </summary>
    public override void OnExOk( uint nExedToken )
    {
        TroopFactoryOperator.OnTroopSpeedupUseMoney(mGUID, muTime);
    }

    public override void OnFail()
    {
    }
}

public class ShipMakeCurrencyCmd : CurrencyCommand
{
    public GUID mGUID;
    public uint mType;

    public override CurrencyLogicType GetLogicType()
    {
        return CurrencyLogicType.CULOGIC_SHIPMAKE;
    }

    /// <summary>
    /// Production is requested in every game state, but the home UI and building effect are touched
    /// only when the current state is named Home.
    /// </summary>
    public override void OnExOk(uint nExedToken)
    {
        ShipFactoryOperator.OnProduce(mGUID, mType);

        if (GameState.Current.GetName() == "Home")
        {
            HomeUIBase.Update(HomeUIType.ERROR);
            Home.mHomeScirpt.UpDateBuileEffect((ulong)mGUID.Value, Home.BuildEff.WORKING);
        }
    }

};

public class ShipUpgradeCurrencyCmd : CurrencyCommand
{
    public GUID mBuildGUID;
    public GUID mShipGUID;

    public override CurrencyLogicType GetLogicType()
    {
        return CurrencyLogicType.CULOGIC_SHIPUPGRADE;
    }

    /// <summary>
    /// Both the building GUID and the ship GUID are passed on to the upgrade.
    /// </summary>
    public override void OnExOk(uint nExedToken)
    { ShipFactoryOperator.OnUpgreade(mBuildGUID, mShipGUID); }
};

public class ShipSpeedUpCurrencyCmd : CurrencyCommand
{
    public GUID mGUID;
    private uint muTime = 0;

    public override CurrencyLogicType GetLogicType()
    {
        return CurrencyLogicType.CULOGIC_SHIPSPEEDUP;
    }

    public override void OnExOk(uint nExedToken)
    {
        ShipFactoryOperator.OnSpeedUpMakeOk(mGUID, muTime);
    }
};

public class BuildingCurrencyCmd : CurrencyCommand
{
    // 建筑配置ID
    public int mTabID = 0;
    public override CurrencyLogicType GetLogicType()
    {
        return CurrencyLogicType.CULOGIC_BUILDING;
    }

    /// <summary>
    /// Building and level-up commands both call BuildingClickConvert with their table id; they
    /// differ only in the logic type they pass.
    /// </summary>
    public override void OnExOk(uint nExedToken)
    {
        // 调用建造逻辑
        HomeLogic.BuildingClickConvert(mTabID, GetLogicType());
    }
};

public class BuildingLvUpCurrencyCmd : CurrencyCommand
{
    // 建筑配置ID
    public int mTabID = 0;
    // 实例化建筑GUID
    public ulong mBuildGUID;
    public override CurrencyLogicType GetLogicType()
    {
        return CurrencyLogicType.CULOGIC_BUILDLEVELUP;
    }

    public override void OnExOk(uint nExedToken)
    {
        // 调用建造逻辑
        HomeLogic.BuildingClickConvert(mTabID, GetLogicType());
    }
};

/// <summary>
/// The logic type is whatever the caller stored in nType, and OnExOk branches on it. Create sends
/// mAllianceName, the two donation types pass 1 and 2 to AllianceDonation, and any other type does
/// nothing.
/// </summary>
public class AllianceCmg : CurrencyCommand
{
    public string mAllianceName;

    public CurrencyLogicType nType;

    public AllianceCmg()
    {
    }

    public override CurrencyLogicType GetLogicType()
    {
        return nType;
    }

    public override void OnExOk(uint nExedToken)
    {
        if (nType == CurrencyLogicType.CULOGIC_CREATE_ALLIANCE)
        {
            AllianceMsg.CreateAlliance(mAllianceName);
        }
        else if (nType == CurrencyLogicType.CULOGIC_DONTOKNE_ALLIANCE)
        {
            AllianceMsg.AllianceDonation(1);
        }
        else if (nType == CurrencyLogicType.CULOGIC_DONMONEY_ALLIANCE)
        {
            AllianceMsg.AllianceDonation(2);
        }

    }
}
