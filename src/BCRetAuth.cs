/*
 * Processes the authentication reply and, on success, moves login on to the game server.
 * FromBuffer reads the result byte first and then reads extra fields only for the two success
 * results, so the layout depends on that byte. ProcessMessage saves account data in PlayerPrefs
 * and sends CSReqEnter on the game session with the key and account ID just received. Every
 * failure instead shows a tip and re-enables the login buttons.
 */
using System;
using UnityEngine;

public class BCRetAuth : Message
{
	public enum RetType
	{
		RET_NOUSER			    = 0,
		PASSWORD_ERROR		    = 1,
		ANONYMOUS_ERROR		    = 2,
		ANONYMOUS_SUCCESS	    = 3,
		USER_AUTH_SUCCESS	    = 4,
		ACC_STATUS_CLOSURE		= 5,		//账号被封停
	}

	byte		mRetType;
	uint		mKey;
	string		mAccount;
	string		mPassword;
	ulong		mAccountID = 0;
	byte		mEntry;

	public BCRetAuth() : base((ushort)MsgDef.BCRetAuth)
	{
	}
	
	public override Message	CreateMessage()
	{
		return new BCRetAuth();
	}
	
	public override void FromBuffer(Session s)
	{
		s.PopRecvBuffer(out mRetType);
		// Anonymous success carries key, account, password and account ID, in that order. User
		// success carries key, account ID and entry, and other results carry nothing more.
		if (mRetType == (byte)RetType.ANONYMOUS_SUCCESS)
		{
			s.PopRecvBuffer(out mKey);
			s.PopRecvBuffer(out mAccount);
			s.PopRecvBuffer(out mPassword);
			s.PopRecvBuffer(out mAccountID);
		}
		else if (mRetType == (byte)RetType.USER_AUTH_SUCCESS)
		{
			s.PopRecvBuffer(out mKey);
			s.PopRecvBuffer(out mAccountID);
			s.PopRecvBuffer(out mEntry);
		}
	}
	
	public override void ProcessMessage(Session s)
	{
		if (mRetType ==(byte) RetType.ANONYMOUS_SUCCESS)
		{
			// Stores the server-issued credentials with Visitor set to 1, the flag a successful
			// bind in BCRetAccountModify clears to 0; Platform is 3 here and 5 in the user login
			// branch.
			PlayerPrefs.SetString("Account", mAccount);
			PlayerPrefs.SetString("Password",mPassword);
			PlayerPrefs.SetString("AccountID", mAccountID.ToString());
			PlayerPrefs.SetInt("Visitor",1);
			
			Player.SendMessage(
				new CSReqEnter{ Version = 10001, AccountID = (ulong) (mAccountID), BillingKey = mKey, Platform = 3 }
				,Player.GameSession	
				)	;
		}
		else if (mRetType == (byte)RetType.USER_AUTH_SUCCESS)
		{
			PlayerPrefs.SetString("AccountID", mAccountID.ToString());
			// SaveAccount runs only if the enter window exists and is active; the account ID is
			// saved either way.
			if (LoginGameState.LoginEnterUI != null && LoginGameState.LoginEnterUI.activeSelf)
			{
				LoginGameState.LoginEnterUI.GetComponent<LoginEnterUI>().SaveAccount();
			}

			Player.SendMessage(
				new CSReqEnter {Version = 10001, 
									Platform = 5, 
									AccountID = (ulong)(mAccountID), 
									BillingKey =mKey}
				, Player.GameSession);
		}

		else   
		{
			if (mRetType == (byte)RetType.PASSWORD_ERROR)
			{
				CommonTip.PushMsg( Table<StrDicField>.GetField((int)STRDIC_TYPE.RetAuthTimeout).mStrContent );
			}
			else if(mRetType == (byte)RetType.ANONYMOUS_ERROR)
			{
				CommonTip.PushMsg( Table<StrDicField>.GetField( (int)STRDIC_TYPE.RetAuthAnonymousError ).mStrContent );
			}
			else if (mRetType == (byte)RetType.RET_NOUSER)
			{
				//账户错误
				CommonTip.PushMsg( Table<StrDicField>.GetField( (int)STRDIC_TYPE.RetAuthNoUser ).mStrContent );
			}
			else if (mRetType == (byte)RetType.ACC_STATUS_CLOSURE)
			{
				//账号被封停
				CommonTip.PushMsg( Table<StrDicField>.GetField( (int)STRDIC_TYPE.AccStateClosure ).mStrContent );
			}

			// Runs for every failure code, including unlisted ones that get no tip: the start
			// button and the enter window's buttons are re-enabled and the state label is cleared.
			LoginMainUI loginUI = LoginGameState.LoginMainUI.GetComponent<LoginMainUI>();
			loginUI.StartGameBtn.collider.enabled = true;
			loginUI.stateLabel.text = string.Empty;
			if (LoginGameState.LoginEnterUI != null)
			{
				LoginEnterUI enterUI = LoginGameState.LoginEnterUI.GetComponent<LoginEnterUI>();
				enterUI.EnterOkBtn.collider.enabled = true;
				enterUI.RegisterOkBtn.collider.enabled = true;
			}

		}
	}	
}
