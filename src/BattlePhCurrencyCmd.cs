/*
 * Refills attack stamina for tokens. The local stamina is brought up to date, the maximum amount
 * is added and shown as a gain tip, and the purchase is reported with the shop tab ID and the
 * server time. The remaining buy count then drops by one.
 */
using System;

/// <summary>
/// 购买攻击行动力的指令列表
/// </summary>
[PreClassInit]
public class BattlePhCurrencyCmd : CurrencyCommand
{
    /// <summary>
    /// 兵器厂商店中对应的购买Tab ID
    /// </summary>
    public int mDeployID;

    public enum PassType
    {
        Alive = 0,
        Lazy,
    }

    public PassType mPassType;

    /// <summary>
    /// 返回关卡的逻辑类型
    /// </summary>
    /// <returns></returns>
    public override CurrencyLogicType GetLogicType()
    {
        return CurrencyLogicType.CULOGIC_BATTLECOST;
    }

    /// <summary>
    /// 购买后的执行动作
    /// </summary>
    /// <param name="nExedToken"></param>
    public override void OnExOk(uint nExedToken)
    {
        // Updates stamina first so the refill is added on top of the current value.
        PhysicalInterface.UpdatePhy();

        PhysicalInterface.AddPhy(PhysicalInterface.MaxPhysical);
        CostAndGetTipDataList costGetTip = new CostAndGetTipDataList();
        costGetTip.Clear();
        costGetTip.AddMoney(CurrencyType.PHYSICAL, (uint)PhysicalInterface.MaxPhysical);
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Physical, costGetTip);

        Player.SendMessage(new CGCurrency {
            LogicType = (byte)GetLogicType(),
            CurrencyType = (byte)CurrencyType.TOKEN,
            CurrencyNum = GetAllToken(),
            Param = mDeployID,
            ClientTime = Player.GetCurServerTime(),
        });

        // Counts this purchase against the remaining buy count, after the server message has been
        // sent.
        PhysicalInterface.ReduceBuyPhyCount(1);

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_PHYSICAL_BUY);
    }
}
