/*
 * Builds the request to bind an account or change a password. ToBuffer always writes the type
 * byte, new account, new password bytes, old account and old password bytes in that order. It
 * appends the email only for REQ_AccountBind. All properties are write-only.
 */
using System;

public class CBReqAccountModify : Message
{
	public enum ReqType
	{
		REQ_AccountBind			= 1,
		REQ_PasswordModify		= 2,
	}


	byte		mReqType;
	
	string      mNewAccount;
	byte[]   	mNewPassword;
	
	string   	mOldAccount;   //可不填
	byte[]   	mOldPassword;   //可不填
	
	string      mEmail;   //可不填
	
	public CBReqAccountModify()	 : base((ushort)MsgDef.CBReqAccountModify)
	{
	}
	
	public override void	ToBuffer(Session s)
	{
		s.PushSendBuffer(mReqType);
		s.PushSendBuffer(mNewAccount);
		s.PushSendBuffer(mNewPassword);
		s.PushSendBuffer(mOldAccount);
		s.PushSendBuffer(mOldPassword);

		// A password change ends after the old password.
		if(mReqType == (byte)ReqType.REQ_AccountBind )
			s.PushSendBuffer(mEmail);
	}
	
	public ReqType	Type
	{
		set
		{
			mReqType = (byte)value;
		}
	}

	public string NewAccount
	{
		set
		{
			mNewAccount = value;
		}
	}
	
	public byte[] NewPassword
	{
		set
		{
			mNewPassword = value;
		}
	}
	
	public string OldAccount
	{
		set
		{
			mOldAccount = value;
		}
	}
	
	public byte[] OldPassword
	{
		set
		{
			mOldPassword = value;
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
