/*
 * Handles daily lucky-draw replies, keyed by a type byte. Only type 15 carries a payload, exactly
 * ten rank records. In ProcessMessage, type 15 publishes those ranks and then refreshes or opens
 * the lottery UI. Type 14 does the same refresh or open without data, and 16 shows an
 * activity-ended tip and hides the UI. Type 13 grants the rank reward locally, and 17 marks it as
 * mailed; all but 10 close the wait indicator.
 */
using UnityEngine;

public class GCEveryDayLottery : Message
{
    private byte mType;
    /// <summary>
    /// Always sized ten. A type-15 read replaces all ten entries with new records.
    /// </summary>
    private EDLRankData[] m_RankData = new EDLRankData[10];

    public GCEveryDayLottery() : base((ushort)MsgDef.GCEveryDayLottery) { }

    public override Message CreateMessage()
    {
        return new GCEveryDayLottery();
    }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mType);

        //检查活动是否开启
        if (mType == 10)
        { 

        }
        //请求排名列表
        else if (mType == 15)
        {
            // Exactly ten records are read; the count is fixed, not taken from the buffer.
            for (int i = 0; i < 10; ++i)
            { 
                m_RankData[i] = new EDLRankData();
                m_RankData[i].Read(s);
            }
        }
    }

    public override void ProcessMessage(Session s)
    {
        //检查活动是否开启
        if (mType == 10)
        { 
            
        }
        //请求排名列表
        else if (mType == 15)
        {
            WaitUpdate.CloseWaitUpdate();

            // The manager receives this array itself, so the ranks it holds are the ones decoded
            // here.
            EDLMananger.m_RankData = m_RankData;
            // If the lottery UI is already open it is refreshed through OnEDLMsg carrying the
            // type. Otherwise it is opened with argument 1.
            GameObject go = UIMgr.GetInstence().GetUIObject(PathConfig.EveryDayLotteryUI);
            if (null!=go)
            {
                EventArgEx _temp = new EventArgEx();
                _temp.Add(mType);
                EventMgr.FireEvent(EventEnum.OnEDLMsg, _temp);
            }
            else
            {
                UIMgr.GetInstence().ShowUI(PathConfig.EveryDayLotteryUI, new object[] { 1 });
            }
        }
        //每日幸运抽奖
        else if (mType == 14)
        {
            WaitUpdate.CloseWaitUpdate();

            GameObject go = UIMgr.GetInstence().GetUIObject(PathConfig.EveryDayLotteryUI);
            if (null != go)
            {
                EventArgEx _temp = new EventArgEx();
                _temp.Add(mType);
                EventMgr.FireEvent(EventEnum.OnEDLMsg, _temp);
            }
            else
            {
                UIMgr.GetInstence().ShowUI(PathConfig.EveryDayLotteryUI, new object[] { 1 });
            } 
        }
        else if (mType == 16)
        {
            WaitUpdate.CloseWaitUpdate();

            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ActivityEnd));
            UIMgr.GetInstence().HideUI(PathConfig.EveryDayLotteryUI);
        }
        else if (mType == 13)
        {
            WaitUpdate.CloseWaitUpdate();

            // mRank is 1-based: a rank of 3 marks entry 2 as rewarded.
            EDLMananger.m_RankData[EDLMananger.mRank - 1].SetReward(1);
            bool _full = false;
            EveryDayLotteryRankRewardField _field = Table<EveryDayLotteryRankRewardField>.GetField(EDLMananger.mTabId);
            // Each reward row has two slots, and each slot can grant currency, items and
            // equipment. Currency counts when its type is 0 or more and its count is positive.
            for (int i = 0; i < 2; ++i)
            { 
                if (_field.m_nCurrencyType[i] >= 0 && _field.m_nCurrencyCount[i] > 0)
                {
                    int _count = _field.m_nCurrencyCount[i];
                    Player.PlayerBase.AddCurrency((CurrencyType)_field.m_nCurrencyType[i], (uint)_count);
                }
                if (_field.m_nItemID[i] > 0 && _field.m_nItemCount[i] > 0)
                {
                    int _count = _field.m_nItemCount[i];
                    // Items are added only if they fit. Otherwise _full is set and that item is
                    // not added here.
                    if (!ItemOperate.CanAddItem((uint)_field.m_nItemID[i], (uint)_count))
                    {
                        _full = true;
                    }
                    else
                    {
                        ItemOperate.AddNewItem((uint)_field.m_nItemID[i], (uint)_count);
                    }
                }
                if (_field.m_nEquipID[i] > 0 && _field.m_nEquipCount[i] > 0)
                {
                    int _count = _field.m_nEquipCount[i];
                    // Equipment is added one piece at a time. The first piece that does not fit
                    // sets _full and stops that slot's remaining pieces.
                    for (int j = 0; j < _count; ++j)
                    {
                        if (!ItemOperate.CanAddEquip((uint)_field.m_nEquipID[i]))
                        {
                            _full = true;
                            break;
                        }
                        ItemOperate.AddNewEquip((uint)_field.m_nEquipID[i]);
                    }
                }
            }
            
            // The tip says the pack is full if any item or equipment did not fit, and shows
            // success otherwise.
            if (_full)
            {
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.PackFullSendMail));
            }
            else
            {
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.VitalityAwardGetSucess));
            }
            EventArgEx _type = new EventArgEx();
            _type.Add(mType);
            EventMgr.FireEvent(EventEnum.OnEDLMsg, _type);

            // The logic message is sent only after the local grant and the UI event.
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_EDL_RANKREWARD);
        }
        else if (mType == 17)
        {
            WaitUpdate.CloseWaitUpdate();

            // Type 17 only flags the player's rank entry as mailed, refreshes the UI and shows the
            // mail tip; nothing is granted locally.
            EDLMananger.m_RankData[EDLMananger.mRank - 1].SetSendMail(1);
            EventArgEx _type = new EventArgEx();
            _type.Add(mType);
            EventMgr.FireEvent(EventEnum.OnEDLMsg, _type);
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.SendMailReward));
        }
    }
}
