/*
 * Composes a commander from pieces. Each button picks a cost option by its index, and the owned
 * piece count is checked against that option's cost. After the player confirms, the compose
 * request is sent with the item ID and option index, and the window closes.
 */
using UnityEngine;
public class CommanderPieceUI : MonoBehaviour 
{
	public GameObject[] button;

	private uint mItemID;
	private int mIndex;
	
	void Start () 
	{
		for(int i=0; i< button.Length; i++)
		{
			UIEventListener.Get(button[i]).onClick = OnButtonClick;
		}
		// The window's first UI argument is the key into the compose table; it is read once here
		// and used by every later click.
		mItemID = UIMgr.GetInstence().GetUIArg<uint>(PathConfig.CommanderPieceUI,0);
	}
	
	void OnButtonClick(GameObject go)
	{
		for(int i=0; i< button.Length; i++)
		{
			if (go == button[i])
			{
				// If the clicked object is not in the array, mIndex keeps its earlier value.
				mIndex = i;
				break;
			}
		}
		
		CmdComposeField field = Table<CmdComposeField>.GetField(mItemID);
		// mItemID is only the table key; the count checked is for the row's own mItemID, against
		// the cost at the chosen option index.
		if (ItemOperate.GetItemNumByItemId((uint)field.mItemID) < field.mCost[mIndex])  
		{	
			CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ComposeCommanderItemErr));	
			return;
		}
		
		string strInfo = StrDicField.GetStr(STRDIC_TYPE.ComposeCommanderTip);
		strInfo = string.Format(strInfo,field.mCost[mIndex]);
		AgainToVerify.ShowVerifyInfo(strInfo, ProcComposeCommander, SettingMgr.PlayFlag.Play_None);
	}  
	
	void ProcComposeCommander(GameObject go)
	{
		AgainToVerify.CloseVerifyUI();
		CommanderOpeater.CmdPieceCompose(mItemID,mIndex);
		OnClick();
	}
	
	void OnClick()
	{
		UIMgr.GetInstence().HideUI(PathConfig.CommanderPieceUI);
	}
	
}
