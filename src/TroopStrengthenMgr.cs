/*
 * Reads and changes the player's per-troop strengthen levels in Player.TroopStrengthen, keyed by
 * troop type, and prices each slot's next level from the TroopStrengthenCostField row for that
 * level. The panel calls CheckStrengthenItem and GetItemToToken before charging, then
 * TroopStrengthenLvUp after the currency step; that call takes the owned items and raises the slot
 * by one, creating the archive on first use.
 */
using UnityEngine;
using System;

public class TroopStrengthenMgr  
{
    public static TroopStrengthenArchive GetTroopStrengthenData(uint uTroopType)
    {
        if(Player.TroopStrengthen.ContainsKey(uTroopType))
        {
            return Player.TroopStrengthen[uTroopType];
        }
        return null;
    }

    public static int GetTroopStrengthenLv(uint uTroopType, int nIdx)
    {
        if (Player.TroopStrengthen.ContainsKey(uTroopType))
        {
            return Player.TroopStrengthen[uTroopType].GetTroopStrengthenLv(nIdx);
        }
        // A troop with no archive is at level 0, so its next-level row is 1.
        return 0;
    }

    public static void AddTroopStrengthenData(TroopStrengthenArchive achieve)
    {
        // An archive for a troop type already present is ignored; the first one stays.
        if (!Player.TroopStrengthen.ContainsKey(achieve.m_nTroopID))
        {
            Player.TroopStrengthen.Add(achieve.m_nTroopID,achieve);
        }
    }

    public static bool TroopStrengthenLvUp(uint uTroopType, int nIdx)
    {
        int nLv = GetTroopStrengthenLv(uTroopType, nIdx) + 1;
        if (nLv <= 0)
            nLv = 1;    // 需求高级表中第0级读取的是1级数据
        TroopStrengthenCostField costField = Table<TroopStrengthenCostField>.GetField(nLv);
        TroopStrengthenArchive achieve = GetTroopStrengthenData(uTroopType);
        uint uMaxLv = GameConfigField.GetValue(GameConfigKeys.TroopStrengthenMaxLevel);
        // A slot already at the configured cap is refused, with items and levels left untouched.
        if ((achieve != null) && (achieve.m_uStrengthenLv[nIdx] >= uMaxLv))
        {            
            return false;
        }
        int nItem = costField.GetCostItemID(uTroopType, nIdx);
        int nCount = costField.GetCostItemCount(uTroopType, nIdx);
        int nOwnItemCount = ItemOperate.GetItemNumByItemId((uint)nItem);
        int nModyItemNum = 0;
        // Takes the smaller of owned and needed count: needing 10 with 4 owned passes 4, the
        // remaining 6 being what GetItemToToken prices in tokens. With zero owned the item call is
        // skipped.
        if (nOwnItemCount < nCount)
        {
            nModyItemNum = ItemOperate.GetItemNumByItemId((uint)nItem);
        }
        else
        {
            nModyItemNum = nCount;
        }
        // A failed item change returns false before the level moves.
        if ((nModyItemNum > 0) && (!ItemOperate.ModifyItemNum((uint)nItem, (uint)nModyItemNum)))
        {            
            return false;
        }
        // A first strengthen creates the archive with this slot at level 1; otherwise the slot
        // level rises by one.
        if (achieve == null)
        {
            TroopStrengthenArchive newArchive = new TroopStrengthenArchive();
            newArchive.m_nTroopID = uTroopType;
            newArchive.m_uStrengthenLv[nIdx] = 1;
            AddTroopStrengthenData(newArchive);
        }
        else
        {
            achieve.m_uStrengthenLv[nIdx] += 1;
        }        
        return true;
    }

    /// <summary>
    /// 查看强化等级所需物品是否足够，足够返回true，不够返回false
    /// </summary>
    /// <param name="uTroopType"></param>
    /// <param name="nIdx"></param>
    /// <returns></returns>
    public static bool CheckStrengthenItem(uint uTroopType, int nIdx)
    {
        int nLv = GetTroopStrengthenLv(uTroopType, nIdx) + 1;
        if (nLv <= 0)
            nLv = 1;    // 需求高级表中第0级读取的是1级数据
        TroopStrengthenCostField costField = Table<TroopStrengthenCostField>.GetField(nLv);
        int nItem = costField.GetCostItemID(uTroopType, nIdx);
        int nCount = costField.GetCostItemCount(uTroopType, nIdx);
        if (ItemOperate.GetItemNumByItemId((uint)nItem) >= nCount)
        {
            return true;
        }
        return false;
    }

    public static uint GetItemToToken(uint uTroopType, int nIdx)
    {
        int nLv = GetTroopStrengthenLv(uTroopType, nIdx) + 1;
        if (nLv <= 0)
            nLv = 1;    // 需求高级表中第0级读取的是1级数据
        TroopStrengthenCostField costField = Table<TroopStrengthenCostField>.GetField(nLv);
        int nTokenItem = costField.GetItemToToken(uTroopType, nIdx);
        int nItem = costField.GetCostItemID(uTroopType, nIdx);
        int nCount = costField.GetCostItemCount(uTroopType, nIdx);
        int nOwnItemCount = ItemOperate.GetItemNumByItemId((uint)nItem);
        // Tokens equal the missing item count times the row's GetItemToToken value: needing 10,
        // owning 4, at 5 each gives 6 × 5 = 30.
        return (uint)(nCount - nOwnItemCount) * (uint)nTokenItem;
    }

    public static int GetStrengthenRefixProperty(int nTroopID, int nAttrID)
    {
        // The troop type is the troop ID divided by 100, matching the ID * 100 + level keys: 1205
        // gives type 12.
        uint uTroopType = (uint)nTroopID / 100;
        TroopStrengthenArchive achieve = GetTroopStrengthenData(uTroopType);
        if (achieve == null)
        {
            // A troop never strengthened gets a bonus of 0.
            return 0;
        }
        TroopStrengthenDataEx field = new TroopStrengthenDataEx();
        // The levels are copied into a separate TroopStrengthenDataEx for ShipOperate, so the
        // archive's own array is not handed over.
        achieve.m_uStrengthenLv.CopyTo(field.m_uStrengthenLv, 0);
        uint uValue = ShipOperate.GetStrengthenRefixProperty((uint)nTroopID, field, (BasePropertyType)nAttrID);
        return (int)uValue;
    }
}
