/*
 * Receives the server's payment details for a recharge product and starts the platform payment.
 * The product ID selects the MoneyShop row whose fee point is passed on, and the sign bytes are
 * decoded as UTF-8 text. Both go to PlatformUtil.Pay alongside the player's world ID, GUID and
 * name.
 */
using System.Text;
using UnityEngine;

public class GCRetPayInfo : Message
{
    uint mProductID;                    //充值点ID
    byte[] mData;                       //Sign信息

    public GCRetPayInfo() : base((ushort)MsgDef.GCRetPayInfo) { }

    public override Message CreateMessage()
    {
        return new GCRetPayInfo();
    }

	public override void FromBuffer(Session s)
	{
        s.PopRecvBuffer(out this.mProductID);
        s.PopRecvBuffer(out this.mData);
	}

    public override void ProcessMessage(Session s)
    {
        WaitUpdate.CloseWaitUpdate();
        MoneyShopField kField = Table<MoneyShopField>.GetField(mProductID);
        PlatformUtil.Pay(Player.PlayerBase.muWorldId.ToString(),
                        "name_" + Player.PlayerBase.muWorldId.ToString(),
                        Player.PlayerBase.muGUID.ToString(),
                        Player.PlayerBase.mszName,
                        kField.feePointId,
                        "充值",
                        System.Text.Encoding.UTF8.GetString(this.mData));
    }
}
