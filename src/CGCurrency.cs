
/// <summary>
/// Builds a currency request with a fixed body of six values in this order: logic type byte,
/// currency type byte, currency number int, Param int, client time uint, Param2 uint. Every field
/// is sent whatever the logic type, so fields left unset go out as zero. Param2 alone has no
/// getter.
/// </summary>
public class CGCurrency : Message
{
	byte 		mLogicType;
	byte  		mCurrencyType;
	int			mCurrencyNum;
	int			mParam;
	uint		mClientTime;
	uint		mParam2;
	
	public CGCurrency()	 : base((ushort)MsgDef.CGCurrency)
	{
	}
	
	public override void	ToBuffer(Session s)
	{
		s.PushSendBuffer(mLogicType);
		s.PushSendBuffer(mCurrencyType);
		s.PushSendBuffer(mCurrencyNum);
		s.PushSendBuffer(mParam);
		s.PushSendBuffer(mClientTime);
		s.PushSendBuffer(mParam2);
	}

	public byte	LogicType
	{
		get
		{
			return mLogicType;
		}			
		set
		{
			mLogicType = value;
		}
	}

	public byte	CurrencyType
	{
		get
		{
			return mCurrencyType;
		}			
		set
		{
			mCurrencyType = value;
		}
	}

	public int	CurrencyNum
	{
		get
		{
			return mCurrencyNum;
		}			
		set
		{
			mCurrencyNum = value;
		}
	}

	public int Param
	{
		get
		{
			return mParam;
		}
		set
		{
			mParam = value;
		}
	}
	
	public uint ClientTime
	{
		get
		{
			return mClientTime;
		}		
		set
		{
			mClientTime = value;
		}
	}

	public uint Param2
	{
		set
		{
			mParam2 = value;
		}
	}
}
