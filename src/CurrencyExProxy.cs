/// <summary>
/// 货币逻辑扩展系统
/// Note: 这个类如果没有被其他类引用，则类里面所有的静态代码都被不执行
/// </summary>
using System;
using System.Collections.Generic;

/// <summary>
/// Static entry point that splits a command's costs into held and missing parts, then either runs
/// the command directly or opens the exchange UI; only one pending token command is tracked at a
/// time.
/// </summary>
public class CurrencyExProxy
{
    // 消耗Token的命令
    static TokenExCommand mTkCmd;
    /// <summary>
    /// Exposes the token command built by the latest UseCurrency call, or null after
    /// CancelUseCurrency.
    /// </summary>
    static public TokenExCommand MTkCmd
    {
        get
        {
            return mTkCmd;
        }
    }

    //标记是否已经弹出 主货币弹出界面
    public static uint mCurrencyMainShowTime = 0;

    /// <summary>
    /// 给出主界面Token列表计算Token
    /// </summary>
    /// <param name="nResType">资源类型</param>
    /// <param name="nResCount">资源数量</param>
    /// <returns></returns>
    public static int GetCurrencyExCount(uint nResType, uint nResCount)
    {
        // A zero amount costs nothing, so the table lookup is skipped.
        if (nResCount == 0)
        {
            return 0;
        }

        int nTokenCount = 0;
        // A resource type with no table row converts to zero tokens.
        CurrencyField tabField = Table<CurrencyField>.GetField(nResType);
        if (tabField != null)
        {
            // Equal units mean a one-to-one rate, so the amount is returned as it is.
            if (tabField.ExUnit == tabField.Unit)
            {
                nTokenCount = (int)nResCount;
            }
            else
            {
                // The rate is kept as a fixed-point number scaled by 100000 and the result is
                // rounded up, e.g. ExUnit 1 and Unit 3 give 33333, and 10 units give 10 * 33333 /
                // 100000 = 3.3333, rounded up to 4 tokens.
                long _nTabEx = tabField.ExUnit * 100000L / tabField.Unit;
                double _fCalEx = nResCount * _nTabEx * 1.0 / 100000d;
                nTokenCount = (int)Math.Ceiling(_fCalEx);
            }
        }

        return nTokenCount;
    }

    /// <summary>
    /// 尝试使用货币, 绑定的是所有消费的资源
    /// <note>
    ///     最终计算的时候，直接计算Token,因为最后判断是在是拿他计算
    ///     如果有一样不够，则执行补足
    ///     如果所有的和小于可以用的数量，则显示出来
    ///     如果完全没有有效期，则直接调动扣除函数
    ///     PS: 这里就涉及到cmd多次购买的时候的处理，这个时候没法做并发
    /// </note>
    /// </summary>
    /// <param name="cmd">消费命令</param>
    public static void UseCurrency(CurrencyCommand cmd)
    {
        //生成一个新的命令
        TokenExCommand _tokenCmd = new TokenExCommand();

        // Replaces any earlier pending command; CancelUseCurrency and AlliancePropCurrencyCmd
        // reach the new one through this field.
        mTkCmd = _tokenCmd;

        //分类进行计算
        foreach (var _kv in cmd.mUseMoney.Cost)
        {
            CurrencyType _eType = _kv.Key;
            // Each cost goes to mLeak, the part the player lacks and must make up, or to mUnLeak,
            // the part the player holds; types without a case here are left out of both lists.
            switch (_eType)
            {
                case CurrencyType.TOKEN:
                    {
                        uint _nRightCount = Player.PlayerBase.GetCurrencyCount(_eType);
                        // Tokens are not split: the whole cost goes to mLeak when the balance is
                        // short, otherwise all of it goes to mUnLeak.
                        if (_kv.Value.Count > _nRightCount)
                        {
                            CurrencyCostToken _tCCT = new CurrencyCostToken();
                            _tCCT.Count = _kv.Value.Count;
                            _tokenCmd.mLeak.Add(_tCCT);
                        }
                        else
                        {
                            CurrencyCostToken _tCCT = new CurrencyCostToken();
                            _tCCT.Count = _kv.Value.Count;
                            _tokenCmd.mUnLeak.Add(_tCCT);
                        }
                    }
                    break;

                case CurrencyType.MONEY:
                    {
                        uint _nRightCount = Player.PlayerBase.GetCurrencyCount(_eType);
                        // Money is split: with a cost of 500 and 200 held, 300 goes to mLeak and
                        // 200 to mUnLeak, so only the shortfall needs converting.
                        if (_kv.Value.Count > _nRightCount)
                        {
                            CurrencyCostMoney _tNeed = new CurrencyCostMoney();
                            _tNeed.Count = _kv.Value.Count - _nRightCount;
                            _tokenCmd.mLeak.Add(_tNeed);

                            CurrencyCostMoney _tHave = new CurrencyCostMoney();
                            _tHave.Count = _nRightCount;
                            _tokenCmd.mUnLeak.Add(_tHave);
                        }
                        else
                        {
                            CurrencyCostMoney _tHave = new CurrencyCostMoney();
                            _tHave.Count = _kv.Value.Count;
                            _tokenCmd.mUnLeak.Add(_tHave);
                        }
                    }
                    break;

                case CurrencyType.ORE:
                    {
                        uint _nRightCount = Player.PlayerBase.GetCurrencyCount(_eType);
                        // Ore is split into shortfall and held amount the same way as money.
                        if (_kv.Value.Count > _nRightCount)
                        {
                            CurrencyCostOre _tNeed = new CurrencyCostOre();
                            _tNeed.Count = _kv.Value.Count - _nRightCount;
                            _tokenCmd.mLeak.Add(_tNeed);

                            CurrencyCostOre _tHave = new CurrencyCostOre();
                            _tHave.Count = _nRightCount;
                            _tokenCmd.mUnLeak.Add(_tHave);
                        }
                        else
                        {
                            CurrencyCostOre _tHave = new CurrencyCostOre();
                            _tHave.Count = _kv.Value.Count;
                            _tokenCmd.mUnLeak.Add(_tHave);
                        }
                    }
                    break;

                case CurrencyType.SENIORORE:
                    {
                        uint _nRightCount = Player.PlayerBase.GetCurrencyCount(_eType);
                        // Senior ore is split the same way as money.
                        if (_kv.Value.Count > _nRightCount)
                        {
                            CurrencyCostSeniorOre _tNeed = new CurrencyCostSeniorOre();
                            _tNeed.Count = _kv.Value.Count - _nRightCount;
                            _tokenCmd.mLeak.Add(_tNeed);

                            CurrencyCostSeniorOre _tHave = new CurrencyCostSeniorOre();
                            _tHave.Count = _nRightCount;
                            _tokenCmd.mUnLeak.Add(_tHave);
                        }
                        else
                        {
                            CurrencyCostSeniorOre _tHave = new CurrencyCostSeniorOre();
                            _tHave.Count = _kv.Value.Count;
                            _tokenCmd.mUnLeak.Add(_tHave);
                        }
                    }
                    break;

                case CurrencyType.TIME:
                    {
                        // Time cannot be held, so it always counts as missing and is converted in
                        // full.
                        CurrencyCostTime _tEX = new CurrencyCostTime();
                        _tEX.Count = _kv.Value.Count;
                        _tokenCmd.mLeak.Add(_tEX);
                    }
                    break;

                case CurrencyType.PHYSICAL:
                    {
                        // Stamina is always placed in mLeak in full, whatever the current stamina
                        // is.
                        CurrencyCostPhysical _tEX = new CurrencyCostPhysical();
                        _tEX.Count = _kv.Value.Count;
                        _tokenCmd.mLeak.Add(_tEX);
                    }
                    break;

                case CurrencyType.TRANSMITCOUNT:
                    {
                        uint _nRightCount = Player.PlayerBase.GetCurrencyCount(_eType);
                        // Transmit counts are not split: the whole cost moves to one list.
                        if (_kv.Value.Count > _nRightCount)
                        {
                            CurrencyCostTransmit _tEX = new CurrencyCostTransmit();
                            _tEX.Count = _kv.Value.Count;
                            _tokenCmd.mLeak.Add(_tEX);
                        }
                        else
                        {
                            CurrencyCostTransmit _tNR = new CurrencyCostTransmit();
                            _tNR.Count = _kv.Value.Count;
                            _tokenCmd.mUnLeak.Add(_tNR);
                        }
                    }
                    break;

                case CurrencyType.ARENASCORE:
                    {
                        uint _nRightCount = Player.PlayerBase.GetCurrencyCount(_eType);
                        // Arena score cannot be made up: a shortfall shows a tip and ends the call
                        // without showing the UI or running the command.
                        if (_kv.Value.Count > _nRightCount)
                        {
                            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.ArenascoreLack).mStrContent);
                            return;
                        }
                        else
                        {
                            CurrencyCostArenaScore _tHave = new CurrencyCostArenaScore();
                            _tHave.Count = _kv.Value.Count;
                            _tokenCmd.mUnLeak.Add(_tHave);
                        }
                    }
                    break;

                case CurrencyType.ENDLESSMONEY:
                    {
                        uint _nRightCount = Player.PlayerBase.GetCurrencyCount(_eType);
                        // This type and the ones after it are not split; the full cost goes to
                        // mLeak when short, otherwise to mUnLeak.
                        if (_kv.Value.Count > _nRightCount)
                        {
                            CurrencyCostEndless _tNeed = new CurrencyCostEndless();
                            _tNeed.Count = _kv.Value.Count;
                            _tokenCmd.mLeak.Add(_tNeed);
                        }
                        else
                        {
                            CurrencyCostEndless _tHave = new CurrencyCostEndless();
                            _tHave.Count = _kv.Value.Count;
                            _tokenCmd.mUnLeak.Add(_tHave);
                        }
                    }
                    break;
                case CurrencyType.GAMBLINGMONEY1:
                    {
                        uint _nRightCount = Player.PlayerBase.GetCurrencyCount(_eType);
                        if (_kv.Value.Count > _nRightCount)
                        {
                            CurrencyCostGamblingMoney1 _tNeed = new CurrencyCostGamblingMoney1();
                            _tNeed.Count = _kv.Value.Count;
                            _tokenCmd.mLeak.Add(_tNeed);
                        }
                        else
                        {
                            CurrencyCostGamblingMoney1 _tHave = new CurrencyCostGamblingMoney1();
                            _tHave.Count = _kv.Value.Count;
                            _tokenCmd.mUnLeak.Add(_tHave);
                        }
                    }
                    break;
                case CurrencyType.GAMBLINGMONEY2:
                    {
                        uint _nRightCount = Player.PlayerBase.GetCurrencyCount(_eType);
                        if (_kv.Value.Count > _nRightCount)
                        {
                            CurrencyCostGamblingMoney2 _tNeed = new CurrencyCostGamblingMoney2();
                            _tNeed.Count = _kv.Value.Count;
                            _tokenCmd.mLeak.Add(_tNeed);
                        }
                        else
                        {
                            CurrencyCostGamblingMoney2 _tHave = new CurrencyCostGamblingMoney2();
                            _tHave.Count = _kv.Value.Count;
                            _tokenCmd.mUnLeak.Add(_tHave);
                        }
                    }
                    break;

                case CurrencyType.FRIENDMONEY:
                    {
                        uint _nRightCount = Player.PlayerBase.GetCurrencyCount(_eType);
                        if (_kv.Value.Count > _nRightCount)
                        {
                            CurrencyCostFriendMoney _tNeed = new CurrencyCostFriendMoney();
                            _tNeed.Count = _kv.Value.Count;
                            _tokenCmd.mLeak.Add(_tNeed);
                        }
                        else
                        {
                            CurrencyCostFriendMoney _tHave = new CurrencyCostFriendMoney();
                            _tHave.Count = _kv.Value.Count;
                            _tokenCmd.mUnLeak.Add(_tHave);
                        }
                    }
                    break;

                case CurrencyType.CMDEXP:
                    {
                        uint _nRightCount = Player.PlayerBase.GetCurrencyCount(_eType);
                        if (_kv.Value.Count > _nRightCount)
                        {
                            CurrencyCostCmdExp _tNeed = new CurrencyCostCmdExp();
                            _tNeed.Count = _kv.Value.Count;
                            _tokenCmd.mLeak.Add(_tNeed);
                        }
                        else
                        {
                            CurrencyCostCmdExp _tHave = new CurrencyCostCmdExp();
                            _tHave.Count = _kv.Value.Count;
                            _tokenCmd.mUnLeak.Add(_tHave);
                        }
                    }
                    break;
            } // end switch
        } // end for

        // Attaches the original command; its mbNormalShow flag decides below whether the UI opens
        // even when nothing is missing.
        _tokenCmd.mCurrencyUse = cmd;
        // Any shortfall forces the exchange UI, and so does every time or stamina cost; with
        // nothing missing and mbNormalShow false, the command runs at once.
        if (_tokenCmd.mLeak.Cost.Count > 0 || _tokenCmd.mCurrencyUse.mbNormalShow)
        {
            ShowCurrency(_tokenCmd);
        }
        else
        {
            _tokenCmd.OnExOk();
        }
    }

    public static void CancelUseCurrency()
    {
        // Does nothing when no command is pending.
        if (mTkCmd == null)
        {
            return;
        }

        // The field is cleared after OnCancel, so a second call does nothing.
        mTkCmd.OnCancel();
        mTkCmd = null;
    }

    /// <summary>
    /// 绑定界面执行流程
    /// Nore: 本方法现在前直接 calc token,所以这里主要其实是这个进入不足的逻辑
    /// </summary>
    /// <param name="cmd"> 消费命令 </param>
    static private void ShowCurrency(TokenExCommand cmd)
    {
        // open UI
        UIMgr.GetInstence().ShowUI(PathConfig.CurrencyExPrefab, cmd);
        // Records the server time at which the exchange UI was opened.
        mCurrencyMainShowTime = Player.GetCurServerTime();
    }
}

/// <summary>
/// 货币列表类
/// </summary>
public class CurrencyExTokenList
{
    // 消费资源类表
    Dictionary<CurrencyType, CurrencyCost> mCost = new Dictionary<CurrencyType, CurrencyCost>();

    /// <summary>
    /// Keyed by currency type, so each type appears at most once.
    /// </summary>
    public Dictionary<CurrencyType, CurrencyCost> Cost
    {
        get
        {
            return mCost;
        }
    }

    // 添加消费
    public void Add(CurrencyCost cost)
    {
        // A second cost of the same type is merged into the first stored object by adding its
        // Count, e.g. 300 then 200 money leave one entry of 500; the later object is not kept.
        if (mCost.ContainsKey(cost.GetCurrencyType()))
        {
            mCost[cost.GetCurrencyType()].Count += cost.Count;
        }
        else
        {
            mCost.Add(cost.GetCurrencyType(), cost);
        }
    }

    /// <summary>
    /// 取出Token类型资源的数量
    /// </summary>
    public UInt32 GetLeakToken()
    {
        // Sums raw TOKEN counts without conversion; the dictionary holds at most one TOKEN entry.
        uint _nTotal = 0;
        foreach (var _kv in mCost)
        {
            if (CurrencyType.TOKEN == _kv.Key)
            {
                _nTotal += _kv.Value.Count;
            }
        }
        return _nTotal;
    }

    /// <summary>
    /// 取出资源的总Token计算量，在条件中还会缩放时间
    /// </summary>
    public int GetAllToken(uint nWaitTime)
    {
        int _nAllToken = 0;
        foreach (var _kv in mCost)
        {
            // The time entry is reduced in place by the wait already spent, floored at zero, e.g.
            // 300 with a wait of 120 becomes 180; the change stays in the stored entry, so each
            // later call subtracts again.
            if (_kv.Key == CurrencyType.TIME)
            {
                if (_kv.Value.Count <= nWaitTime)
                {
                    _kv.Value.Count = 0;
                }
                else
                {
                    _kv.Value.Count -= nWaitTime;
                }
            }
            // Each entry adds its table-converted token cost, the time entry after its reduction.
            _nAllToken += _kv.Value.GetExToken();
        }
        return _nAllToken;
    }

    /// <summary>
    /// 取出Token类型资源的Token计算量
    /// </summary>
    public int GetUnLeakToken()
    {
        // Unlike GetLeakToken, converts the TOKEN entry through the currency table.
        int _nTotal = 0;
        foreach (var _kv in mCost)
        {
            if (CurrencyType.TOKEN == _kv.Key)
            {
                _nTotal += _kv.Value.GetExToken();
            }
        }
        return _nTotal;
    }
}

/// <summary>
/// Base of one resource cost: the subclass supplies the currency type, and the amount is priced in
/// tokens through CurrencyExProxy.GetCurrencyExCount.
/// </summary>
public abstract class CurrencyCost
{
    public abstract CurrencyType GetCurrencyType();

    UInt32 mCount;
    public UInt32 Count
    {
        get
        {
            return mCount;
        }
        set
        {
            mCount = value;
        }
    }

    /// <summary>
    /// Converts the amount at the rate for this cost's currency type; subclasses may add to it.
    /// </summary>
    public virtual int GetExToken()
    {
        return CurrencyExProxy.GetCurrencyExCount((uint)GetCurrencyType(), mCount);
    }
}

//金币
public class CurrencyCostMoney : CurrencyCost
{
    public override CurrencyType GetCurrencyType()
    {
        return CurrencyType.MONEY;
    }
}

//普通矿
public class CurrencyCostOre : CurrencyCost
{
    public override CurrencyType GetCurrencyType()
    {
        return CurrencyType.ORE;
    }
}

//高级矿
public class CurrencyCostSeniorOre : CurrencyCost
{
    public override CurrencyType GetCurrencyType()
    {
        return CurrencyType.SENIORORE;
    }
}

//token
public class CurrencyCostToken : CurrencyCost
{
    public override CurrencyType GetCurrencyType()
    {
        return CurrencyType.TOKEN;
    }
}

//时间
public class CurrencyCostTime : CurrencyCost
{
    public override CurrencyType GetCurrencyType()
    {
        return CurrencyType.TIME;
    }
}

//体力
public class CurrencyCostPhysical : CurrencyCost
{
    public override CurrencyType GetCurrencyType()
    {
        return CurrencyType.PHYSICAL;
    }

    /// <summary>
    /// Stamina gets a surcharge for each earlier purchase, e.g. a base of 10 tokens, 2 purchases
    /// and a rate of 5 give 10 + 2 * 5 = 20.
    /// </summary>
    public override int GetExToken()
    {
        int buyPhyCount = PhysicalInterface.BuyPhysicalCount;
        int token = base.GetExToken() + buyPhyCount * (int)GameConfigField.GetValue(GameConfigKeys.BuyPhysicalCostRate);
        return token;
    }
}

//传送次数
public class CurrencyCostTransmit : CurrencyCost
{
    public override CurrencyType GetCurrencyType()
    {
        return CurrencyType.TRANSMITCOUNT;
    }
}
