/*
 * Drop target that puts an equip from the bag onto the ship shown in the package UI. OnDrop checks
 * the dropped UIEquipSlot and the player's level. Replace then sends the wear request and updates
 * local archives and both UIs without waiting for a reply.
 */
using System;
using UnityEngine;

public class UIEquipDrag : MonoBehaviour
{
    void OnDrop(GameObject go)
    {
        if (PackageMainUI.IsVolumeDestory() == true)
        {
            return;
        }
        UICursor.Clear();
        UIEquipSlot slot = go.GetComponent<UIEquipSlot>();
        if (null == slot)
        {
            return;
        }
        Int64 uEquipGUID = slot.EquipGUID;

        // An empty slot reports a GUID of 0 and is ignored.
        if (uEquipGUID <= 0)
        {
            return;
        }

        EquipField Field = Table<EquipField>.GetField(slot.EquipTabID);
        if (Field == null)
        {
            return;
        }
        // The level check runs before any request is sent. UseEquipLevelLow is shown instead.
        if (Player.PlayerBase.muLevel < Field.mUseLevel)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.UseEquipLevelLow).mStrContent);
            return;
        }

        // The equip point comes from the table row's mEquipType.
        Replace(uEquipGUID, (EquipPoint)Field.mEquipType);
    }

    public void Replace(Int64 uEquipGUID, EquipPoint ePoint)
    {
        if (PackageMainUI.IsVolumeDestory() == true)
        {
            return;
        }
        if (uEquipGUID <= 0)
        {
            return;
        }
        Int64 guid = PackageMainUI.GetCurShipGUID();
        CSReqWearEquip reqMsg = new CSReqWearEquip();
        reqMsg.ShipGUID = guid;
        reqMsg.EquipGUID = uEquipGUID;
        // The request is sent before the ship archive is checked. A missing archive therefore
        // still sends it but changes nothing locally.
        Player.SendMessage(reqMsg, Player.GameSession);

        //更换
        ShipArchive archive = Player.GetMainShip(guid);
        if (archive == null)
        {
            return;
        }
        // Whatever the ship holds at that point is taken off first; a GUID of 0 means the point is
        // empty.
        Int64 guid1 = archive.mEquipGUID[(int)ePoint].Value;
        if (guid1 > 0)
        {
            ItemOperate.UnWearEquip(guid1, guid);
        }

        ItemOperate.WearEquip(uEquipGUID, guid);
        PackageMainUI.FlushItem();
        UIShipEquipMain.FlushItem(guid);
    }
}
