/*
 * Shows what dismissing a commander returns before the player confirms. Start takes the commander
 * GUID and the recruit slot as UI arguments, and Show fills the experience, money and item
 * rewards. OK hands the action back to the slot's ProcessClick, then hides the panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CommanderDelUI : MonoBehaviour
{
	public ItemSlot[] Item;
	public GameObject CommanderExp;
	public GameObject Money;
	public GameObject CloseBtn;
	public GameObject OKBtn;

    ComRecruitSlot ComSlot;

	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(CloseBtn).onClick = OnClickClose;
		UIEventListener.Get(OKBtn).onClick = onClickOKBtn;

		long uGUID = UIMgr.GetInstence().GetUIArg<long>(PathConfig.CommanderDelUI ,0);
		GameObject slot = UIMgr.GetInstence().GetUIArg<GameObject>(PathConfig.CommanderDelUI , 1);

		Show(uGUID , slot);
	}

	public void Show(long uGUID , GameObject slot)
	{
		if(null == slot)
		{
			return ;
		}

		if(!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}

        ComSlot = slot.GetComponent<ComRecruitSlot>();
		CommanderArchive cmd = CommanderOpeater.GetCommanderByGUID(uGUID);
		CommanderDelField field = Table<CommanderDelField>.GetField(cmd.muCommanderType);

        int exp = CommanderOpeater.GetCommanderAllExp(cmd.muLevel);
        // Returned experience is a config percentage of all experience for the current level plus
        // the table's flat amount, e.g. 1000 at 50 gives 500 before the flat amount is added.
        exp = exp * (int)GameConfigField.GetValue(GameConfigKeys.CommanderReturnExp) / 100;
        exp += field.mExp;
		CommanderExp.GetComponent<RewardCurrency>().Init((uint)exp , (int)CurrencyType.CMDEXP);
        // Money follows the same pattern: the table's flat amount plus a config percentage of the
        // money spent on the commander.
        uint monkey = (uint)field.mCurrencyNum + cmd.mCostMoney * GameConfigField.GetValue(GameConfigKeys.CMD_Del_Return_Res) / 100;
        Money.GetComponent<RewardCurrency>().Init(monkey , field.mCurrencyID);

		int index = 0;
        // read returnItem from table
        Dictionary<int, int> returnItem = new Dictionary<int, int>();
        // Table returns are capped by both the list length and mCount. Their item IDs must not
        // repeat, because Dictionary.Add throws on a duplicate key.
        for (int i = 0; i < field.mComReturnList.Count && i < field.mCount; i++)
        {
            if (field.mComReturnList[i].mItemID > 0 && field.mComReturnList[i].mItemNum > 0)
                returnItem.Add(field.mComReturnList[i].mItemID, field.mComReturnList[i].mItemNum);
        }
        // bufstoneItem
        if(cmd.mGrowFullItemID > 0 && cmd.mGrowFUllItemCnt > 0)
        {
            // The grow-full item is added into an existing entry with the same ID rather than
            // taking a second slot.
            if (returnItem.ContainsKey(cmd.mGrowFullItemID))
                returnItem[cmd.mGrowFullItemID] += cmd.mGrowFUllItemCnt;
            else
                returnItem.Add(cmd.mGrowFullItemID, cmd.mGrowFUllItemCnt);
        }
        foreach (var kv in returnItem)
        {
            Item[index].ShowItem(kv.Key, kv.Value);
            ++index;
        }
        // Position i of mCostItem is looked up as eye item table row i. Each spent count returns
        // at a config percentage with integer division, e.g. 7 at 50 gives 3.
        for (int i = 0; i < cmd.mCostItem.Length; i++)
        {
            EyeitemInfoField eyeitemField = Table<EyeitemInfoField>.GetField(i);
            if (eyeitemField.mItemID > 0 && cmd.mCostItem[i] > 0)
            {
                int nReturnEyeitemCnt = (int)(cmd.mCostItem[i] * GameConfigField.GetValue( GameConfigKeys.Com_ReturnItemRate )) / 100;
                Item[index].GetComponent<ItemSlot>().ShowItem(eyeitemField.mItemID, nReturnEyeitemCnt);
                ++index;
            }
        }

		// Slots past the last reward are cleared so earlier contents don't remain when the panel
		// is shown again.
		for(; index < Item.Length; index++)
		{
			Item[index].Clear();
		}

		if(null == this.gameObject.GetComponent<PanelLoader>())
		{
			this.gameObject.AddComponent<PanelLoader>();
		}
	}

	private void OnClickClose(GameObject go)
	{
		this.gameObject.SetActive(false);
	}

	private void onClickOKBtn(GameObject go)
	{
		if(null != ComSlot)
	    {
			ComSlot.ProcessClick();
		}

		this.gameObject.SetActive(false);
	}

}
