using UnityEngine;

/// <summary>
/// Stat part of the ship tip: works out a property of the shown ship (table value with talent,
/// alliance tech and strengthen bonuses, as FormationTip shows troops), and while a stat button is
/// held shows how that stat is made up.
/// </summary>
public class MyShipTipsDetailInfoUI : MonoBehaviour
{
    public UILabel mDetailLabel;

    /// <summary>
    /// Property of a lead ship (nTypeID its table id) or of a troop (nTypeID its troop type).
    /// nBaseValue is added to the table value; hit and miss come in percent.
    /// </summary>
    public int GetShipProp(int nBattleSlot, int nTypeID, bool bMainShip, BasePropertyType eType, int nBaseValue = 0)
    {
        int nShipID = bMainShip ? nTypeID : (int)TroopInterface.GetTabIDByTroopType((uint)nTypeID);
        return GetShipPropEx(nBattleSlot, nShipID, bMainShip, eType, nBaseValue);
    }

    /// <summary>
    /// As GetShipProp, with nShipID the table id for troops too.
    /// </summary>
    public int GetShipPropEx(int nBattleSlot, int nShipID, bool bMainShip, BasePropertyType eType, int nBaseValue = 0)
    {
        int nBase = GetBaseValue(nShipID, bMainShip, eType) + nBaseValue;
        TroopStrengthenDataEx ext = new TroopStrengthenDataEx();
        TroopStrengthenArchive archive = TroopStrengthenMgr.GetTroopStrengthenData((uint)nShipID / 100);
        if (archive != null)
        {
            archive.m_uStrengthenLv.CopyTo(ext.m_uStrengthenLv, 0);
        }
        int nValue = TroopInterface.CalcBaseProp(eType, nShipID, nBase, TalentOperator.TalentData, Player.PlayerBase.m_AlliancePropExp, ext);
        // Hit and miss are kept in tenths of a percent.
        if (eType == BasePropertyType.ePROYERTY_HIT || eType == BasePropertyType.ePROYERTY_MISS)
        {
            nValue /= 10;
        }
        return nValue;
    }

    /// <summary>
    /// Shows the pressed stat of the ship (nShipID its table id) as table value plus bonus.
    /// </summary>
    public void ShowDetail(int nBattleSlot, int nShipID, bool bMainShip, DetailShipTipBtnInfo.BtnType eBtnType)
    {
        if (eBtnType == DetailShipTipBtnInfo.BtnType.LeadInfoDetail)
        {
            int nCommand = bMainShip ? Table<LeadShipField>.GetField(nShipID).mCommand : Table<ChildShipField>.GetField(nShipID).mCommand;
            mDetailLabel.text = (nCommand / 10).ToString();
        }
        else
        {
            BasePropertyType eType = GetPropType(eBtnType);
            int nBase = GetBaseValue(nShipID, bMainShip, eType);
            if (eType == BasePropertyType.ePROYERTY_HIT || eType == BasePropertyType.ePROYERTY_MISS)
            {
                nBase /= 10;
            }
            int nValue = GetShipPropEx(nBattleSlot, nShipID, bMainShip, eType);
            mDetailLabel.text = nBase + " + " + (nValue - nBase);
        }
        gameObject.SetActive(true);
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
    }

    static BasePropertyType GetPropType(DetailShipTipBtnInfo.BtnType eBtnType)
    {
        switch (eBtnType)
        {
            case DetailShipTipBtnInfo.BtnType.AtkInfoDetail: return BasePropertyType.ePROYERTY_ATTACK;
            case DetailShipTipBtnInfo.BtnType.DefInfoDetail: return BasePropertyType.ePROYERTY_DEFENCE;
            case DetailShipTipBtnInfo.BtnType.HpInfoDetail: return BasePropertyType.ePROYERTY_MAX_HP;
            case DetailShipTipBtnInfo.BtnType.HitInfoDetail: return BasePropertyType.ePROYERTY_HIT;
            case DetailShipTipBtnInfo.BtnType.MisInfoDetail: return BasePropertyType.ePROYERTY_MISS;
            case DetailShipTipBtnInfo.BtnType.CritInfoDetail: return BasePropertyType.ePROYERTY_CRITICAL;
            case DetailShipTipBtnInfo.BtnType.CritDmgInfoDetail: return BasePropertyType.ePROYERTY_CRITDAMAGE;
            case DetailShipTipBtnInfo.BtnType.SpeedInfoDetail: return BasePropertyType.ePROYERTY_SPEED;
            case DetailShipTipBtnInfo.BtnType.VampireInfoDetail: return BasePropertyType.ePROYERTY_VAMPIRE;
        }
        return BasePropertyType.ePROYERTY_INVALID;
    }

    /// <summary>
    /// The table value of a property; properties the tables lack give 0.
    /// </summary>
    static int GetBaseValue(int nShipID, bool bMainShip, BasePropertyType eType)
    {
        if (bMainShip)
        {
            LeadShipField lead = Table<LeadShipField>.GetField(nShipID);
            switch (eType)
            {
                case BasePropertyType.ePROYERTY_ATTACK: return lead.mAttack;
                case BasePropertyType.ePROYERTY_DEFENCE: return lead.mDefence;
                case BasePropertyType.ePROYERTY_HIT: return lead.mHit;
                case BasePropertyType.ePROYERTY_MISS: return lead.mMiss;
                case BasePropertyType.ePROYERTY_MAX_HP: return lead.mHP;
            }
            return 0;
        }
        ChildShipField child = Table<ChildShipField>.GetField(nShipID);
        switch (eType)
        {
            case BasePropertyType.ePROYERTY_ATTACK: return child.mAttack;
            case BasePropertyType.ePROYERTY_DEFENCE: return child.mDefence;
            case BasePropertyType.ePROYERTY_HIT: return child.mHit;
            case BasePropertyType.ePROYERTY_MISS: return child.mMiss;
            case BasePropertyType.ePROYERTY_MAX_HP: return child.mShield;
        }
        return 0;
    }
}
