
/// <summary>
/// Builds the login request for the billing server. ToBuffer writes the ReqType byte, then a
/// payload chosen by that type, and always ends with the device ID bytes. Anonymous types and
/// REQ_INVALID send only the type byte and the device ID. BCRetAccountReg fills this request with
/// an MD5-hashed password for account login.
/// </summary>
public class CBReqAuth : Message
{
	public enum ReqType
	{
		REQ_INVALID			= 0,
		ANONYMOUSS_LOGIN	= 1,		//匿名登录
		USER_AUTH_LOGIN		= 2,		//账号登录
		QIHOO_LOGIN			= 3,		//360登录
		Mi_LOGIN			= 4,		//小米登录
		IOS_ANONYMOUSS_LOGIN	= 5,		//ios渠道用的匿名登录
		IOS_USER_AUTH_LOGIN		= 6,		//ios渠道用的账号登录
		XHCQRU_LOGIN		= 7,
	}

	byte		mReqType;
	string   	mAccount;
	byte[]   	mPassword;
	byte		mEntry;
	byte[]      mAuthorizationCode;
	byte[]      mUID;                //小米id
	byte[]      mSessionID;          //小米sessionid
	byte[]      mDeviceID;

	public CBReqAuth() : base((ushort)MsgDef.CBReqAuth)
	{
	}
	
	public override void	ToBuffer(Session s)
	{
		s.PushSendBuffer(mReqType);
		// Both account login types share one layout: account string, password bytes, then the
		// Entry byte.
		if ((mReqType == (byte)ReqType.USER_AUTH_LOGIN) ||
			(mReqType == (byte)ReqType.IOS_USER_AUTH_LOGIN))
		{
			s.PushSendBuffer(mAccount);
			s.PushSendBuffer(mPassword);
			s.PushSendBuffer(mEntry);
		}
		else if (mReqType == (byte)ReqType.QIHOO_LOGIN)
		{
			s.PushSendBuffer(mAuthorizationCode);
		}
		else if (mReqType == (byte)ReqType.Mi_LOGIN)
		{
			s.PushSendBuffer(mUID);
			s.PushSendBuffer(mSessionID);
		}
		else if (mReqType == (byte)ReqType.XHCQRU_LOGIN)
		{
			s.PushSendBuffer(mUID);
		}
		s.PushSendBuffer(mDeviceID);
	}


	public ReqType	LoginType
	{
		get
		{
			return (ReqType)mReqType;
		}
		set
		{
			mReqType = (byte)value;
		}
	}
	
	public string	Account
	{
		get
		{
			return mAccount;
		}
		set
		{
			mAccount = value;
		}
	}
	
	public byte[]	Password
	{
		get
		{
			return mPassword;
		}
		set
		{
			mPassword = value;
		}
	}
	
	/// <summary>
	/// Entry is write-only, unlike the other fields here.
	/// </summary>
	public byte Entry
	{
		set
		{
			mEntry = value;
		}
	}
	
	public byte[] AuthorizationCode
	{
		get
		{
			return mAuthorizationCode;
		}
		set
		{
			mAuthorizationCode = value;
		}
	}

	public byte[] UID
	{
		get
		{
			return mUID;
		}
		set
		{
			mUID = value;
		}
	}

	public byte[] SessionID
	{
		get
		{
			return mSessionID;
		}
		set
		{
			mSessionID = value;
		}
	}

	public byte[] DeviceID
	{
		get
		{
			return mDeviceID;
		}
		set
		{
			mDeviceID = value;
		}
	}
}
