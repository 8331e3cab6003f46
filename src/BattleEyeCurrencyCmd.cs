using System;

/// <summary>
/// 战场之眼刷新价格
/// </summary>
[PreClassInit]
public class BattleEyeCurrencyCmd : CurrencyCommand
{
    /// <summary>
    /// 梦境大师ID
    /// </summary>
    public Int64 mGUID;

    //锁定总格子数
    public int mLockCount;

    //基础花费
    public int BaseCost;
    //基础花费类型
    public int BaseCurrencyType;

    /// <summary>
    /// The owner supplies what happens after payment; OnExOk calls it without a null check, so
    /// SetCallBack must run before the command is used.
    /// </summary>
    public delegate void CallBack(BattleEyeCurrencyCmd cmd);
    CallBack mCallBack;

    /// <summary>
    /// 返回关卡的逻辑类型
    /// </summary>
    /// <returns></returns>
    public override CurrencyLogicType GetLogicType()
    {
        return CurrencyLogicType.CULOGIC_BATTLEEYE;
    }

    public void SetCallBack(CallBack fun)
    {
        mCallBack = fun;
    }

    /// <summary>
    /// 购买后的执行动作
    /// </summary>
    /// <param name="nExedToken"></param>
    public override void OnExOk(UInt32 nExedToken)
    {
        mCallBack(this);
    }
}
