/*
 * Confirms a grow level-up for one commander attribute. Start reads the commander GUID and
 * attribute index set by CommanderBase, and Show displays the item cost and prompt. OK pays any
 * currency cost before ProcOK applies the level-up locally, tells the server and fires
 * OnCommanderInfo so CommanderBase repaints.
 */
using UnityEngine;

public class CommanderGrowLvUpUI : MonoBehaviour 
{
	public ItemSlot item;
	public UILabel  label;

	public GameObject ExitBtn;
	public GameObject OkBtn;

	private long CommanderGUID = 0;
	private int AttrID = 0;
	private int ItemID = 0;
	private int ItemNum = 0;

	void Start () 
	{
		UIEventListener.Get(ExitBtn).onClick		= OnExitBtnClick;
		UIEventListener.Get(OkBtn).onClick			= onOkBtnClick;

		CommanderGUID = UIMgr.GetInstence().GetUIArg<long>(PathConfig.CommanderGrowLvUpUI , 0);
		AttrID	= UIMgr.GetInstence().GetUIArg<int>(PathConfig.CommanderGrowLvUpUI , 1);

		Show();
	}

	private void Show()
	{
		CommanderArchive cmd = CommanderOpeater.GetCommanderByGUID(CommanderGUID);
		CmdGrowLvUpField field = Table<CmdGrowLvUpField>.GetField(cmd.muCommanderType);

		string sAttrName = string.Empty;
		// Indexes 0 to 3 match the grow button order in CommanderBase. Any other index leaves the
		// item ID and count at 0 and the name empty.
		switch(AttrID)
		{
		case 0:
			ItemID = field.mItemID1;
			ItemNum = field.mItemNum1;
			sAttrName = StrDicField.GetStr(STRDIC_TYPE.CommanderAttack);
			break;
		case 1:
			ItemID = field.mItemID2;
			ItemNum = field.mItemNum2;
			sAttrName = StrDicField.GetStr(STRDIC_TYPE.CommanderDefence);
			break;
		case 2:
			ItemID = field.mItemID3;
			ItemNum = field.mItemNum3;
			sAttrName = StrDicField.GetStr(STRDIC_TYPE.CommanderShield);
			break;
		case 3:
			ItemID = field.mItemID4;
			ItemNum = field.mItemNum4;
			sAttrName = StrDicField.GetStr(STRDIC_TYPE.CommanderCommand);
			break;
		}

		// lack is true when the held count is below the required count, and it is passed to the
		// slot display.
		bool lack = ItemOperate.GetItemNumByItemId((uint)ItemID) < ItemNum;
		item.ShowItem(ItemID, ItemNum , lack);


		string infoStr = StrDicField.GetStr(STRDIC_TYPE.CommanderGrowLvUpTip);
		CommanderField cmdField = Table<CommanderField>.GetField(cmd.muCommanderType);
		infoStr = string.Format(infoStr , cmdField.mCommanderName , sAttrName);
		label.text = infoStr;

		this.gameObject.AddComponent<PanelLoader>();
	}

	private void OnExitBtnClick(GameObject go)
	{
		UIMgr.GetInstence().HideUI(PathConfig.CommanderGrowLvUpUI);
	}

	private void onOkBtnClick(GameObject go)
	{
		// The count is checked again because the inventory may change while the panel is open.
		if(ItemOperate.GetItemNumByItemId((uint)ItemID) < ItemNum)
		{
			CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.CommanderGrowLvUpItemErr));
			return ;
		}

		CommanderArchive cmd = CommanderOpeater.GetCommanderByGUID(CommanderGUID);
		CmdGrowLvUpField field = Table<CmdGrowLvUpField>.GetField(cmd.muCommanderType);
		// A currency ID of -1 means no currency cost, so the level-up goes straight to ProcOK.
		if(field.mCurrencyID != -1)
		{
			CommonCurrencyCmd _cmd = new CommonCurrencyCmd();
			_cmd.SetType(CurrencyLogicType.CULOGIC_COMMANDER_GROW_LVUP);
			_cmd.SetArgs(ProcOK, null);
			_cmd.AddCost((CurrencyType)field.mCurrencyID, (uint)field.mCurrencyNum);
			CurrencyExProxy.UseCurrency(_cmd);
		}
		else
		{
			ProcOK(null);
		}
	}
	
	void ProcOK (CommonCurrencyCmd cmd)
	{
		// Nothing is sent unless CommanderGrowLvup succeeds locally. The server gets the attribute
		// index as a byte with operation 5.
		if(CommanderOpeater.CommanderGrowLvup(CommanderGUID, AttrID))
		{
			Player.SendMessage(new CSCommanderPlay { GUID = CommanderGUID , OpType = 5 , Param = (byte)AttrID });

			OnExitBtnClick(null);

			EventMgr.FireEvent(EventEnum.OnCommanderInfo);

			CommanderArchive cArchive = CommanderOpeater.GetCommanderByGUID(CommanderGUID);
			Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_COMMANDER , cArchive.muCommanderType , CommanderGUID);
		}

	}


}
