/*
 * Reads a list of items and a list of equipment from the server, then in ProcessMessage adds them
 * to the player's inventory, refreshes the package UI and closes the waiting indicator. Each list
 * is preceded by a one-byte count, so at most 255 of each arrive per message.
 */
using System.Collections.Generic;
using UnityEngine;

public class SCRetItemList : Message
{
    enum ITEM_RET_TYPE
    {
        RET_TYPE_ADDITEM 			= 0,
        RET_TYPE_ADDEQUIP           = 1,
    }
    
	byte mItemCount = 0;
	byte mEquipCount = 0;

    List<ItemArchive> mItemLIst = new List<ItemArchive>();
    List<EquipArchive> mEquipList = new List<EquipArchive>();

	public SCRetItemList()
        : base((ushort)MsgDef.SCRetAddItemList)
    {
		mItemLIst.Clear();
		mEquipList.Clear();
    }

    public override Message CreateMessage()
    {
		return new SCRetItemList();
    }

    public override void FromBuffer(Session s)
    {
        
		s.PopRecvBuffer(out mItemCount);
		for(int i = 0; i< mItemCount; i++)
		{
			ItemArchive data = new ItemArchive();
			s.PopRecvBuffer(out data.mItemId);
			s.PopRecvBuffer(out data.mItemNum);
			
			mItemLIst.Add(data);
		}

		s.PopRecvBuffer(out mEquipCount);
        for (int i = 0; i < mEquipCount; i++)
        {
            EquipArchive data = new EquipArchive();
            data.Read(s);
            data.mIsNew = true;
            // Usability is fixed at read time: an equip whose table use level is at or below the
            // player's level, e.g. a level 30 equip for a level 30 player, is marked usable.
            EquipField field = Table<EquipField>.GetField(data.mEquipTabID);
            if (field.mUseLevel <= Player.PlayerBase.muLevel)
            {
                data.mIsCanUse = true;
            }
            else
            {
                data.mIsCanUse = false;
            }

            mEquipList.Add(data);
        }
    }

    public override void ProcessMessage(Session s)
    {
		if(Player.GameSession != s)
        {
            Debug.LogError("{SCRetItemList.ProcessMessage}错误的会话匹配");
            return;
        }
        foreach (ItemArchive item in mItemLIst)
            ItemOperate.AddNewItem(item.mItemId, item.mItemNum);

        // FromBuffer appends without clearing, so emptying the lists here keeps these entries from
        // being added again if this object reads another buffer.
        mItemLIst.Clear();

        foreach (EquipArchive tEquip in mEquipList)
            ItemOperate.AddEquipToPlayer(tEquip);

        mEquipList.Clear();

        PackageMainUI.FlushItem();
        WaitUpdate.CloseWaitUpdate();
    }
}
