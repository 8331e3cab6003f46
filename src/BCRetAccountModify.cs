/*
 * Handles the server's reply to an account bind or password change: FromBuffer reads a
 * request-kind byte and a result byte, then ProcessMessage updates the saved login, the
 * account-modify window and on-screen tips. The raw 1 and 2 compared in ProcessMessage match
 * RetType, and 1 and 3 match RetTypeInfo.
 */
using UnityEngine;

public class BCRetAccountModify : Message
{
	public enum RetType
	{
		RET_ACCOUNTBIND			= 1,
		RET_PASSWORDMODIFY		= 2,
	}
	
	public enum RetTypeInfo
	{
		RET_ERROR					= 0,
		RET_SUCCESS					= 1,
		RET_DUPLICATE_ACCOUNT		= 2,
		RET_ERROR_ACCOUNT			= 3,
	}

	byte		mRetType;
	byte		mRetTypeInfo;

	public BCRetAccountModify() : base((ushort)MsgDef.BCRetAccountModify)
	{
	}
	
	public override Message	CreateMessage()
	{
		return new BCRetAccountModify();
	}
	
	public override void FromBuffer(Session s)
	{
		// Kind is read before result, matching the server's byte layout.
		s.PopRecvBuffer(out mRetType);
		s.PopRecvBuffer(out mRetTypeInfo);
	}
	
	public override void ProcessMessage(Session s)
	{
		if(mRetType ==1)
		{
			if( mRetTypeInfo == 1)
			{
				GameObject accountUI = UIMgr.GetInstence().GetUIObject( PathConfig.AccountModifyUI );
				if( accountUI != null )
				{
					AccountModifyUI  accountModify = accountUI.GetComponent<AccountModifyUI>();
					if( accountModify != null )
					{
						// The window's input texts become the saved login only while the window is
						// open, and Visitor goes to 0, clearing the flag BCRetAuth sets after
						// anonymous login.
						PlayerPrefs.SetString("Account", accountModify.AccountInput.text );
						PlayerPrefs.SetString("Password", accountModify.PasswordInput.text); 
						PlayerPrefs.SetInt("Visitor",0);
					}
					
					UIMgr.GetInstence().HideUI( PathConfig.AccountModifyUI );
					
					CommonTip.PushMsg( Table<StrDicField>.GetField( (int)STRDIC_TYPE.AccountBindOK ).mStrContent );
				}

				// Runs on every successful bind, even when the window was already closed.
				MissionData.ChangeAccount();

			}
			else
			{
				GameObject accountUI = UIMgr.GetInstence().GetUIObject( PathConfig.AccountModifyUI );
				if( accountUI != null )
				{
					AccountModifyUI  accountModify = accountUI.GetComponent<AccountModifyUI>();
					if( accountModify != null )
					{
						// Re-enables the OK button's collider so the player can submit again;
						// failure codes 0, 2 and 3 all get the same tip below.
						accountModify.OKBtn.collider.enabled = true;
					}
				}

				CommonTip.PushMsg( Table<StrDicField>.GetField( (int)STRDIC_TYPE.RetAccountExist ).mStrContent );
			}
		}
		else if( mRetType == 2 )
		{
			if( mRetTypeInfo == 1){
				CommonTip.PushMsg( Table<StrDicField>.GetField( (int)STRDIC_TYPE.ModifyPasswordOK ).mStrContent );
			}
			else if( mRetTypeInfo == (byte)RetTypeInfo.RET_ERROR_ACCOUNT )
			{
				CommonTip.PushMsg( Table<StrDicField>.GetField( (int)STRDIC_TYPE.RetAuthNoUser ).mStrContent );
			}
			else
			{
				CommonTip.PushMsg( Table<StrDicField>.GetField( (int)STRDIC_TYPE.RetAuthPasswordError ).mStrContent );
			}
		}
	}	
}
