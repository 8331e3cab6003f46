/*
 * Holds the five ship equip slots and the ship labels, and exposes them through static methods
 * backed by the last instance to run Awake. FlushItem refreshes every slot for a ship GUID, then
 * the battle value, name and level. GetCurEquip reads the equip GUID at a given point. The static
 * methods need an instance to have run Awake first.
 */
using System;
using UnityEngine;

public class UIShipEquipMain : MonoBehaviour
{
    public UIShipEquipSlot ShipEquipSoltFire;
    public UIShipEquipSlot ShipEquipSoltskill;
    public UIShipEquipSlot ShipEquipSoltshield;
    public UIShipEquipSlot ShipEquipSoltDef;
    public UIShipEquipSlot ShipEquipSoltEngine;
    public UILabel BattleValue;
    public UILabel ShipName;
    public UILabel ShipLevel;

    private static UIShipEquipMain mInstance = null;
    void Awake()
    {
        mInstance = this;
    }

    /// <summary>
    /// 更新所有装备栏
    /// </summary>
    /// <param name="lShipGUID"></param>
    public static void FlushItem(long lShipGUID)
    {
        // Each slot refreshes itself from the same ship GUID.
        UIShipEquipSlot item = mInstance.ShipEquipSoltFire;
        item.Flush(lShipGUID);
        item = mInstance.ShipEquipSoltskill;
        item.Flush(lShipGUID);
        item = mInstance.ShipEquipSoltshield;
        item.Flush(lShipGUID);
        item = mInstance.ShipEquipSoltDef;
        item.Flush(lShipGUID);
        item = mInstance.ShipEquipSoltEngine;
        item.Flush(lShipGUID);

        ShipArchive mainShipinfo = Player.GetMainShip(lShipGUID);
        if (mainShipinfo == null)
        {
            // With no ship archive, the battle value reads 0 and the name is blank.
            mInstance.BattleValue.text = "0";
            mInstance.ShipName.text = string.Empty;
        }
        else
        {
            LeadShipField leadShip = Table<LeadShipField>.GetField(mainShipinfo.muShipType);

            // mIsCalcEffect is set to true right before the team force is computed from the
            // player's troop and main ship index. The value shown is that team force, whatever the
            // variable name suggests.
            ShipOperate.mIsCalcEffect = true;
            uint mainShipID = ShipOperate.GetTeamForce(Player.Team.Troop, Player.Team.mMainShipIndex);
            mInstance.BattleValue.text = mainShipID.ToString();
            mInstance.ShipName.text = leadShip.name;
            mInstance.ShipLevel.text = leadShip.mShipLevel.ToString();
        }
    }

    /// <summary>
    /// 获取当前指定装备孔上的装备对象
    /// </summary>
    /// <param name="nPoint"></param>
    /// <returns></returns>
    public static Int64 GetCurEquip(EquipPoint nPoint)
    {
        if (nPoint == EquipPoint.Weapon)
        {
            return mInstance.ShipEquipSoltFire.EquipGUID;
        }
        else if (nPoint == EquipPoint.Engine)
        {
            return mInstance.ShipEquipSoltEngine.EquipGUID;
        }
        else if (nPoint == EquipPoint.Skill)
        {
            return mInstance.ShipEquipSoltskill.EquipGUID;
        }
        else if (nPoint == EquipPoint.Shield)
        {
            return mInstance.ShipEquipSoltshield.EquipGUID;
        }
        else if (nPoint == EquipPoint.Technology)
        {
            // Technology maps to ShipEquipSoltDef.
            return mInstance.ShipEquipSoltDef.EquipGUID;
        }
        // Points with no slot here return 0, the same value as an empty slot.
        return 0;
    }
}
