/*
 * Builds alliance requests whose payload depends on a type byte set through Type. ToBuffer first
 * copies that byte into the static muStaricTypeMsg, which all instances share, so it holds the
 * type of the last request serialized. It then writes the byte and the fields that type needs, and
 * types not matched below send the type byte alone.
 */
using System;

public class CGAlliance : Message
{
	byte		mType;
	
	public uint	muBaseCRC;
	public uint	muMemberCRC;
	
	public uint	muSelfBaseCRC;
	public uint	muSelfMemberCRC;
	
	/// <summary>
	/// String fields start empty rather than null, so a type that sends one without it being set
	/// still writes an empty string.
	/// </summary>
	string		mAllName = string.Empty;
	
	uint		mGUID;
	uint		muAllID;
	
	byte		muCount;
	
	public byte	muNum;
	
	uint        muTime;
	
	byte      	muDonationType;	
	
	byte		muTabIndex;
	
	string		mAllTips = string.Empty;
	
	uint		muTrendsCRC;
	
	byte		muApplyCount;

	string		mGroupMail = string.Empty;
	
	public CGAlliance()	 : base((ushort)MsgDef.CGAlliance)
	{
	}
	public static byte muStaricTypeMsg = 0;
	
	public override void	ToBuffer(Session s)
	{
		muStaricTypeMsg = mType;		
		s.PushSendBuffer(mType);
		
		// Types 1 and 19 send the alliance name, 2 and 13 send the alliance ID, and 7, 3, 4, 11,
		// 14, 20 and 21 send the GUID.
		if (mType == 1)
		{
			s.PushSendBuffer(mAllName);
		}
		else if (mType == 2 ||
				 mType == 13)
		{
			s.PushSendBuffer(muAllID);
		}
		else if (mType == 7 ||
				 mType == 3 ||
				 mType == 4 ||
				 mType == 11 ||
				 mType == 14 ||
				 mType == 20 ||
				 mType == 21	)
		{
			s.PushSendBuffer(mGUID);
		}
		else if (mType == 12)
		{
			s.PushSendBuffer(muDonationType);			
            s.PushSendBuffer(muTime);
		}
		else if (mType == 16)
		{
			s.PushSendBuffer(muTabIndex);
		}
		else if (mType == 17)
		{
			s.PushSendBuffer(mAllTips);
		}
		else if (mType == 8)
		{
			// Type 8 sends seven values in this order: num byte, member CRC, trends CRC, apply
			// count byte, base CRC, self base CRC, self member CRC.
			s.PushSendBuffer(muNum);
			s.PushSendBuffer(muMemberCRC);
			s.PushSendBuffer(muTrendsCRC);
			s.PushSendBuffer(muApplyCount);
			s.PushSendBuffer(muBaseCRC);
			s.PushSendBuffer(muSelfBaseCRC);
			s.PushSendBuffer(muSelfMemberCRC);
		}
		else if (mType == 18)
		{
			s.PushSendBuffer(muNum);
			s.PushSendBuffer(muBaseCRC);
		}
		else if (mType == 19)
		{
			s.PushSendBuffer(mAllName);
		}
		
		else if (mType == 22)
		{
			s.PushSendBuffer(muNum);//公会涨经验的功能，更新属性加成百分比数据，实际是一个字节数据，用这个muNum是为了简便
		}
		else if(mType == 24)
		{
			s.PushSendBuffer(mGroupMail);
		}
		
	}
	
	public byte	Type
	{
		set
		{
			mType = value;
		}
	}
	
	public string AllName
	{
		set
		{
			mAllName = value;
		}
	}
	
	public uint GUID
	{
		set
		{
			mGUID = value;
		}
	}
	
	public uint AllID
	{
		set
		{
			muAllID = value;
		}
	}
	
	public byte Count
	{
		get
		{
			return muCount;
		}
		set
		{
			muCount = value;
		}
	}
	
	public uint Time
	{
		set
		{
			muTime = value;
		}
	}
	
	public 	byte DonationType
	{
		set
		{
			muDonationType = value;
		}
	}
	
	public byte TabIndex
	{
		set
		{
			muTabIndex = value;
		}
	}
	
	public string AllTips
	{
		set
		{
			mAllTips = value;
		}
	}

	public string GroupMail
	{
		set
		{
			mGroupMail = value;
		}
	}	
	
	public uint TrendsCRC
	{
		set
		{
			muTrendsCRC = value;
		}
	}

	public uint BaseCRC
	{
		set
		{
			muBaseCRC = value;
		}
	}
	
	
	public uint SelfBaseCRC
	{
		set
		{
			muSelfBaseCRC = value;
		}
	}
	
	public uint MemberCRC
	{
		set
		{
			muMemberCRC = value;
		}
	}
	
	public uint SelfMemberCRC
	{
		set
		{
			muSelfMemberCRC = value;
		}
	}
	
	public byte ApplyCount
	{
		set
		{
			muApplyCount = value;
		}
	}
	
	/// <summary>
	/// Writes the same muNum used by the type 8, 18 and 22 payloads, so this setter and the public
	/// field overwrite each other.
	/// </summary>
	public byte AlliancePropType
	{		
		set
		{
			muNum = value;//公会涨经验的功能，更新属性加成百分比数据，实际是一个字节数据，用这个muNum是为了简便
		}
	}
}
