
/// <summary>
/// Builds the account registration request: ToBuffer writes the account string, password bytes and
/// email string in that fixed order, each set through a write-only property.
/// </summary>
public class CBRetAccountReg : Message
{

	string      mAccount;
	byte[]   	mPassword;
	string      mEmail;
	
    
	public CBRetAccountReg() : base((ushort)MsgDef.CBReqAccountReg)
	{
	}
	
	public override void	ToBuffer(Session s)
	{
		s.PushSendBuffer(mAccount);
		s.PushSendBuffer(mPassword);
		s.PushSendBuffer(mEmail);
	}

   
    public string Account
	{
		set
		{
			mAccount = value;
		}
	}
	
	public byte[] Password
	{
		set
		{
			mPassword = value;
		}
	}
	
	public string Email
	{
		set
		{
			mEmail = value;
		}
	}
}
