
/// <summary>
/// Handles the registration reply. On RET_SUCCESS it sends CBReqAuth over the billing session with
/// the account and MD5-hashed password typed into the register fields, so login follows directly.
/// Otherwise it shows a tip and re-enables the register button.
/// </summary>
public class BCRetAccountReg : Message
{
	public enum RetType
	{
		RET_ERROR	 = 0,
		RET_SUCCESS  = 1,
		RET_DUPLICATE = 2,
	}


	byte		mRetType;

	public BCRetAccountReg() : base((ushort)MsgDef.BCRetAccountReg)
	{
	}
	
	public override Message	CreateMessage()
	{
		return new BCRetAccountReg();
	}
	
	public override void FromBuffer(Session s)
	{
		s.PopRecvBuffer(out mRetType);
	}
	
	public override void ProcessMessage(Session s)
	{
		LoginEnterUI enterUI = LoginGameState.LoginEnterUI.GetComponent<LoginEnterUI>();
		if (mRetType == (byte)RetType.RET_SUCCESS)
		{
			// The new account signs in at once with what was registered.
			Player.SendMessage(new CBReqAuth()
			{
				LoginType = CBReqAuth.ReqType.USER_AUTH_LOGIN,
				Account = enterUI.RegisterAccountInput.text,
				Password = MD5Password.Generate(enterUI.RegisterPasswordInput.text),
				Entry = 1,
				DeviceID = System.Text.Encoding.UTF8.GetBytes(Game.DeviceID)
			}, Player.BillingSession);
		}
		else
		{
			// RET_DUPLICATE picks one string-table entry, while RET_ERROR and any unknown code
			// share the other.
			CommonTip.PushMsg(Table<StrDicField>.GetField(mRetType == (byte)RetType.RET_DUPLICATE ? 155 : 378).mStrContent);
			enterUI.RegisterOkBtn.collider.enabled = true;
		}
	}	
}
