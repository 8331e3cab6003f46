/*
 * Handles recharge replies: a type byte, then a MoneyShop table ID only for RechargeSucc. On
 * success, the table row's money amount is added to the player's recharge total and to TopUpMgr's
 * activity total. A resource type of 0 also credits the row's token amount and shows a gain tip.
 * The pay-success event then fires and the amount goes to PlatformUtil tracking. RechargeReward
 * has no body and no action.
 */
using UnityEngine;
public class GCRecharge : Message
{
    public enum GCRechargeType
    {
        RechargeSucc = 0,
        RechargeReward,
    }
    public byte muType;
    public int mTabID;
    public GCRecharge()
        : base((byte)MsgDef.GCRecharge)
    {

    }

    public override Message CreateMessage()
    {
        return new GCRecharge();
    }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out muType);
        if (muType == (byte)GCRechargeType.RechargeSucc)
        {
            s.PopRecvBuffer(out mTabID);
        }
    }

    public override void ProcessMessage(Session s)
    {
        if (muType == (byte)GCRechargeType.RechargeReward)
        {
        }
        else if (muType == (byte)GCRechargeType.RechargeSucc)
        {
            //充值成功
            MoneyShopField field = Table<MoneyShopField>.GetField(mTabID);
            // ConsumeMoneyNum feeds the recharge total, the activity total and the tracking label
            // alike.
            Player.AddRechargeRMB(field.ConsumeMoneyNum);
            // Only resource type 0 credits tokens here; other types add nothing beyond the money
            // totals.
            if (field.ResType == 0)
            {
                Player.AddRechargeToken(field.ResNum);
                //钻石
                CostAndGetTipDataList list = new CostAndGetTipDataList();
                list.Clear();
                list.AddMoney(CurrencyType.TOKEN, (uint)field.ResNum);
                CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Recharge, list);
            }
            Singleton<TopUpMgr>.Ins.AddActivityRMB(field.ConsumeMoneyNum);
            EventMgr.FireEvent(EventEnum.OnCashPaySucess, true);
            PlatformUtil.TrackEventWithLabel("RechargeSucess ", field.ConsumeMoneyNum.ToString());
        }
    }
}
