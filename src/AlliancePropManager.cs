/*
 * Keeps client-side state for the alliance properties (attack, defence, HP) and decides whether
 * one can be levelled. Experience per property lives in Player.PlayerBase.m_AlliancePropExp and is
 * turned into a level by summing the AlliancePropField rows' experience needs; that level row then
 * supplies the costs, the required alliance level and the buff ids. RequestPropData and
 * RequestAddExp send requests, and the reply handlers PropDataReady, AddPropSucess and
 * AddPropFaild store the latest AlliancePropMsgData, whose pool values the getters return. On
 * success, experience is raised, member points may be deducted, the money command set through
 * TokenCommand is spent when present, and events notify listeners.
 */
using System;
using UnityEngine;
using ProtoBuf;

public class AlliancePropManager : Singleton<AlliancePropManager>
{
    TokenExCommand mTkCmd= null;
    /// <summary>
    /// Holds the latest server message. It starts as a new instance, so the pool getters work
    /// before any reply arrives and return what a new AlliancePropMsgData holds.
    /// </summary>
    AlliancePropMsgData mMsgData = new AlliancePropMsgData();
    public AlliancePropManager()
    { }

    /// <summary>
    /// When non-null, PropExpCost spends its money and shows its cost tips after a successful add.
    /// </summary>
    public TokenExCommand TokenCommand
    {
        get{return mTkCmd;}
        set{mTkCmd = value;}
    }

    public bool SimpleAddPropCheck(byte bType)
    {
        if (Player.PlayerBase.muAllianceID > 0)
        {
            AllianceMemberBaseData memberLogic = AllianceManager.GetAllianceData().GetAllianceByPlayer(Player.PlayerBase.muGUID);
            if (memberLogic != null)
            {
                // Greater or equal: a member holding exactly ConPreCount points passes this check,
                // matching AddPropExp, which deducts at equality.
                int curMinPoint = (int)GameConfigField.GetValue(GameConfigKeys.ConPreCount);
                if (curMinPoint <= memberLogic.GetPoint())
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool AllianceBuildingLvCheck()
    {
        // Looks up each building's table row and returns true as soon as any alliance-type
        // building reaches the configured opening level; no alliance building gives false.
        for (int i = 0; i < Player.Buildings.Count; i++)
        {
            BuildingArchive build = Player.Buildings[i];
            uint buildType = build.m_uBuildType;
            BulidField field = Table<BulidField>.GetField(buildType);
            if (field.mType == (uint)BuildType.BUILD_ALLIANCE)
            {
                int oepnLv = (int)GameConfigField.GetValue(GameConfigKeys.AllPropExpOpenBdLv);
                if (oepnLv <= (int)field.mLevel)
                {
                    return true;
                }
            }
        }
        return false;

    }

    public bool AllianceLvCheck()
    {
        // Outside an alliance the check fails; inside one, the alliance level must reach the
        // configured opening level.
        if (Player.PlayerBase.muAllianceID > 0)
        {
           int nowLv = AllianceManager.GetAllianceData().m_AllianceBaseData.GetAllianceLevel();
           int OpenLv = (int)GameConfigField.GetValue(GameConfigKeys.AllPropExpOpenAllLv);
           if (nowLv >= OpenLv)
           {
               return true;
           }
        }
        return false;
    }
    /// <summary>
    /// 返回0则满足公会时间要求, 否则返回还剩多少天
    /// </summary>
    /// <returns></returns>
    public int AllianceEnterTimeCheck()
    {
        if (Player.PlayerBase.muAllianceID > 0)
        {
            AllianceMemberBaseData memberLogic = AllianceManager.GetAllianceData().GetAllianceByPlayer(Player.PlayerBase.muGUID);
            if (memberLogic != null)
            {
                int curOpenTime = (int)GameConfigField.GetValue(GameConfigKeys.AllPropExpOpenDay);
                // Elapsed time is server time minus the join time. Example: a requirement of 7
                // with 3 elapsed returns 4. Not being in an alliance, an unknown member or enough
                // elapsed time all return 0.
                int enterFactTime = (int)(Player.GetCurServerTime() - memberLogic.GetAddTime());
                if(enterFactTime < curOpenTime)
                {
                    return (curOpenTime - enterFactTime);
                }
            }
            
        }
        return 0;
    }

    public void AddPropSucess(AlliancePropMsgData mPropMsg)
    {
        mMsgData = mPropMsg;
        uint curAddMinExp = GameConfigField.GetValue(GameConfigKeys.ExpPreCount);
        uint curAddMinPoint = GameConfigField.GetValue(GameConfigKeys.ConPreCount);
        int curMoneyCount = 0;
        uint curExp = Player.PlayerBase.m_AlliancePropExp[mPropMsg.m_uAddType];
        int curLv = ConvertCurLevel(curExp);
        AlliancePropField Field = Table<AlliancePropField>.GetField(curLv);
        // Takes the first positive cost whose currency is money from the current level row. This
        // is read before AddPropExp raises the experience, so the tip uses the level row from
        // before this add.
        for (int i = 0; i < Field.mMoneyCount.Length; i++)
        {
            int mCost = Field.mMoneyCount[i];
            if(mCost <= 0){continue;}
            int mMoneyType = Field.mMoneyType[i];
            if(mMoneyType == (int)CurrencyType.MONEY)
            {
                curMoneyCount = mCost;
                break;
            }
        }
        string str = StrDicField.GetStr(STRDIC_TYPE.AllPropExpAddSucess);
        str = string.Format(str, curAddMinExp, curAddMinPoint, curMoneyCount);
        CommonTip.PushMsg(str);
        // Order: experience and points change first, then the money command is spent, then the
        // logic message is sent.
        AddPropExp(mPropMsg.m_uAddType);
        PropExpCost(mPropMsg.m_uAddType);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ALLIANCE_PROP);
       
    }

    private void PropExpCost(byte bType)
    {
        // Types outside the property range spend nothing and fire no event.
        if (bType < 0 || bType >= (byte)AlliancePropType.Max) { return; }
        if (mTkCmd != null)
        {
            mTkCmd.UseMoney();
            mTkCmd.ProcCostTipInfo();
        }
        EventMgr.FireEvent(EventEnum.OnMoneyChange);
    }
    /// <summary>
    /// 检测Cost是否有足够的资源
    /// </summary>
    /// <param name="eType"></param>
    /// <returns>有则返回true, 否则返回false</returns>
    public bool CheckCost(AlliancePropType eType)
    {
        byte bType = (byte)eType;
        uint allExp = Player.PlayerBase.m_AlliancePropExp[bType];
        int curLevel = ConvertCurLevel(allExp);
        AlliancePropField field = Table<AlliancePropField>.GetField(curLevel);
        bool bRet = true;
        // Every positive cost in the current level row must be covered by the matching currency.
        // The first shortfall returns false, and a row with no positive costs returns true.
        for (int i = 0; i < field.mMoneyCount.Length; i++)
        {
            int nVal = field.mMoneyCount[i];
            if(nVal <= 0) continue;
            int nMon = field.mMoneyType[i];
            if (Player.PlayerBase.GetCurrencyCount((CurrencyType)nMon) < nVal)
            {
                bRet = false;
                break;
            }
        }
        return bRet;
    }
    public void AddPropFaild(AlliancePropMsgData mPropMsg)
    {
        mMsgData = mPropMsg;
        // The change event fires before the reason is chosen, so listeners refresh with the new
        // pool values.
        EventMgr.FireEvent(EventEnum.OnAlliancePropExpChange);
        uint mNeedCount = GameConfigField.GetValue(GameConfigKeys.ConPreCount);
       
        // Reasons are checked in order: first the pool below the per-add point cost, then the
        // player's own points below it (0 when not in an alliance or not found); otherwise a
        // generic failure is reported.
        if(mMsgData.m_uProp < mNeedCount)
        { 
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.AllPropExpPoolNotEnouth));
            return;
        }
        uint pointCount = 0;
        if (Player.PlayerBase.muAllianceID > 0)
        {
            AllianceMemberBaseData memberLogic = AllianceManager.GetAllianceData().GetAllianceByPlayer(Player.PlayerBase.muGUID);
            if (memberLogic != null)
            {
                 pointCount = memberLogic.GetPoint();
            }
        }
        if (pointCount < mNeedCount)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.AllPropSelfExpNotEnough));
            return;
        }
        CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.AllPropExpAddFailed));
    }

    public uint GetPropExp(byte bType)
    {
        // Out-of-range types return 0 instead of indexing the array.
        if(bType < 0 || bType >= (byte)AlliancePropType.Max){ return 0;}
        return Player.PlayerBase.m_AlliancePropExp[bType];
    }

    public uint GetCurLevel(byte bType)
    {
       return (uint)ConvertCurLevel(GetPropExp(bType));
    }

    public int ConvertCurLevel(uint uExp)
    {
        // Walks the rows in table order, adding each mNeedExp to a running total and taking the
        // row's mID. It stops at the first row whose total exceeds the experience or whose need is
        // negative. Example: with needs of 100 and then 200 for ids 0 and 1, 50 gives 0 and 150
        // gives 1. If no row stops the loop, the last row's id is returned.
        int nLevel = 0;
        uint allExp = 0;
        foreach(AlliancePropField field in Table<AlliancePropField>.GetElemAt())
        {
            allExp += (uint)field.mNeedExp;
            nLevel = field.mID;
            if(field.mNeedExp < 0)
            {
                break;
            }
            if(uExp < allExp)
            {
                break;
            }
        }
        return nLevel;

    } 

    /// <summary>
    /// Unknown types return an empty string.
    /// </summary>
    public string GetPropTypeStr(byte uType)
    {
        AlliancePropType eType = (AlliancePropType)uType;
        string str = string.Empty;
        switch(eType)
        {
            case AlliancePropType.Attack:
                str = StrDicField.GetStr(STRDIC_TYPE.AllianceProp_Attack);
                break;
            case AlliancePropType.Defence:
                str = StrDicField.GetStr(STRDIC_TYPE.AllianceProp_Defence);
                break;
            case AlliancePropType.HP:
                str = StrDicField.GetStr(STRDIC_TYPE.AllianceProp_Hp);
                break;
        }
        return str;
    }

    private void SetPropExp(byte bType, uint uValue)
    {
        if(bType < 0 || bType >= (byte)AlliancePropType.Max){ return;}
        Player.PlayerBase.m_AlliancePropExp[bType] = uValue;
    }

    private void AddPropExp(byte bType)
    {
        // Adds the configured experience per add. Member points are reduced by the configured cost
        // only when they cover it, so they never drop below zero.
        if(bType < 0 || bType >= (byte)AlliancePropType.Max){ return;}
        uint uAddExp = GameConfigField.GetValue(GameConfigKeys.ExpPreCount);
        uint uMyExp = GetPropExp(bType);
        SetPropExp(bType, uAddExp + uMyExp);
        if (Player.PlayerBase.muAllianceID > 0)
        {
            AllianceMemberBaseData memberLogic = AllianceManager.GetAllianceData().GetAllianceByPlayer(Player.PlayerBase.muGUID);
            if (memberLogic != null)
            {
                int curMinPoint = (int)GameConfigField.GetValue(GameConfigKeys.ConPreCount);
                if (curMinPoint <= memberLogic.GetPoint())
                {
                    memberLogic.SetPoint(memberLogic.GetPoint() - (uint)curMinPoint);
                }
            }
        }
        EventMgr.FireEvent(EventEnum.OnAlliancePropExpChange);
    }

    public int GetExpDiff(int exp, int lv)
    {
        // Returns the experience progress inside level lv by subtracting the needs of rows 0 to
        // lv-1. Example: with needs of 100 and 200, exp 150 at lv 1 gives 50. A lv at or past the
        // row count gives 0.
        if (lv >= Table<AlliancePropField>.GetCount())
        {
            return 0;
        }
        int offset = 0;
        for (int i = 0; i < lv; i++)
        {
           AlliancePropField field = Table<AlliancePropField>.GetField(i);
            offset += field.mNeedExp;
        }
        return exp - offset;
    }
    public uint GetAllExpPool()
    {
        return mMsgData.m_uProp;
    }

    public void RequestAddExp(byte mType)
    {
        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_AddPropExp, AlliancePropType = mType });
    }

    public uint GetExpPoolMax()
    {
        return mMsgData.m_uPropMax;    
    }

    public void PropDataReady(AlliancePropMsgData mAlliancePropData)
    {
        mMsgData = mAlliancePropData;
        WaitUpdate.CloseWaitUpdate();
        EventMgr.FireEvent(EventEnum.AlliancePropDataReady);
    }

    public void RequestPropData()
    {
        // The wait overlay stays up until PropDataReady handles the reply and closes it.
        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.LoadAllianceData), 0f, false, WaitUpdateType.Normal);
        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_ReqPropData });
    }

    public uint GetExpPoolCeiling()
    {
        return mMsgData.m_uPropCeil;
    }

    public int GetAllPropRefix(uint[] propExp, int uShipType, int nAttrID, int shipType2)
    {
        if(propExp == null)
        {
            return 0;
        }
        int nRef = 0;
        BG_BattleManager bM = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(bM != null);
        BG_SkillLogicManager sM = bM.GetSkillLogicManager();
        Validatable.Assert(sM != null);
        // Index i is both the property type and the column of mBuffID read from that property's
        // level row. Only skill-type buffs count. For each effect whose ship type is the given
        // type, the second type or 0, and whose property type equals nAttrID, the value is summed.
        for(int i = 0; i < propExp.Length; i++)
        {
            int curLv = ConvertCurLevel(propExp[i]);
            AlliancePropField field = Table<AlliancePropField>.GetField(curLv);
            int nBuffId = field.mBuffID[i];
            if (nBuffId > 0)
            {
                BuffField buffField = Table<BuffField>.GetField(nBuffId);
                BG_BuffLogic buffLogic = sM.GetBuffLogicByID(buffField.mBuffLogic);
                if (buffLogic.GetBaseType() != BuffBaseType.BUFF_SKILL)
                {
                    continue;
                }
                for (int j = 0; j < buffField.mEffectCount; j++ )
                {
                    int nShipType = buffLogic.GetRefixShipType(buffField, j);
                    if (nShipType == uShipType || nShipType == 0 || nShipType == shipType2)
                    {
                        if (buffLogic.GetPropType(buffField, j) == nAttrID)
                        {
                            nRef += buffLogic.GetPropValue(buffField, j);;
                        }
                    }
                }
            }
        }
        return nRef;
    }

    public void MakeCost(AlliancePropCurrencyCmd cmd, AlliancePropType alliancePropType)
    {
        byte type =  (byte)alliancePropType;

        uint allExp = Player.PlayerBase.m_AlliancePropExp[type];
        int curLevel = ConvertCurLevel(allExp);
        AlliancePropField Field = Table<AlliancePropField>.GetField(curLevel);

        // Adds every positive cost of the current level row to the command, each with its currency
        // type.
        for (int i = 0; i < Field.mMoneyCount.Length; i++)
        {
            int mCost = Field.mMoneyCount[i];
            if (mCost <= 0) { continue; }
            int mMoneyType = Field.mMoneyType[i];
            cmd.AddCost((CurrencyType)mMoneyType,(uint)mCost);
        }
    }

    /// <summary>
    /// 科技是否能升级(联盟等级限制)
    /// </summary>
    /// <param name="mType"></param>
    /// <returns>true false</returns>
    public bool AlliancePropLvCheck(byte mType)
    {
        uint allExp = Player.PlayerBase.m_AlliancePropExp[mType];
        int curLevel = AlliancePropManager.Instance().ConvertCurLevel(allExp);
        AlliancePropField field = Table<AlliancePropField>.GetField(curLevel);

        int nLv = AllianceManager.GetAllianceData().m_AllianceBaseData.GetAllianceLevel();

        // Returns false when the current level row needs a higher alliance level than the alliance
        // has.
        if (field.mNeedAllLv > nLv)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 判断科技有没有升到最高级
    /// </summary>
    /// <param name="mType"></param>
    /// <returns></returns>
    public bool IsLvMaxed(byte mType)
    {
        uint allExp = Player.PlayerBase.m_AlliancePropExp[mType];
        int curLevel = AlliancePropManager.Instance().ConvertCurLevel(allExp);

        // Returns false once the level reaches the last table index (row count minus 1), and true
        // while a higher level exists.
        if (curLevel >= Table<AlliancePropField>.GetCount() - 1)
        {
            return false;//已经是最高级了
        }
        return true;
    }
}
