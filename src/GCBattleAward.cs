/// <summary>
/// 收到战斗奖励
/// </summary>

public class GCBattleAward : Message
{
    /// <summary>
    /// The same award object is reused for every read; FromBuffer clears both of its lists before
    /// filling them.
    /// </summary>
    private BattleAward mAward = new BattleAward();
    public GCBattleAward()
        : base((ushort)MsgDef.GCBattleAward)
    { }

    public override Message CreateMessage()
    {
        return new GCBattleAward();
    }

    public override void FromBuffer(Session s)
    {
        // The equipment count is one byte, so at most 255 entries can arrive.
        byte count = 0;
        s.PopRecvBuffer(out count);
        mAward.EquipList.Clear();
        for (int i = 0; i < count; i++)
        {
            AwardEquipData data = new AwardEquipData();

            // Eight fields are popped per entry in a fixed order that must match the byte layout
            // of the buffer.
            s.PopRecvBuffer(out data.mType);

            s.PopRecvBuffer(out data.mPos);

            s.PopRecvBuffer(out data.mShoot);

            s.PopRecvBuffer(out data.mMiss);

            s.PopRecvBuffer(out data.mAttack);

            s.PopRecvBuffer(out data.mDefence);

            s.PopRecvBuffer(out data.mShield);

            s.PopRecvBuffer(out data.mSpeed);


            mAward.EquipList.Add(data);
        }
        byte listCount = 0;
        mAward.StaticList.Clear();
        // The static list gets its own byte count after the equipment entries and is cleared
        // before that count is read.
        s.PopRecvBuffer(out listCount);
        for (int i = 0; i < listCount; i++)
        {
            AwardStaticData data = new AwardStaticData();

            s.PopRecvBuffer(out data.mType);
            s.PopRecvBuffer(out data.mCurrencyType);
            
            s.PopRecvBuffer(out data.mCount);


            mAward.StaticList.Add(data);
        }
    }

    public override void ProcessMessage(Session s)
    {
        // The decoded award is exposed on BattleManager before any of it is applied.
        BattleManager.Award = mAward;

        CostAndGetTipDataList costAndGetTipDataList = new CostAndGetTipDataList();
        costAndGetTipDataList.Clear();

        // Each static entry is applied by type. EXP goes to AddExp cast to int and adds no tip
        // line. Commander EXP and money both update the player and add a tip line, and money also
        // refreshes the home UI if that screen exists. Other types are skipped.
        for (int i = 0; i < mAward.StaticList.Count; ++i)
        {
            AwardStaticData data = mAward.StaticList[i];
            switch ((AwardStaticData.AwardType)data.mType)
            {
                case AwardStaticData.AwardType.AWARD_EXP: Player.AddExp((int)data.mCount); break;
                case AwardStaticData.AwardType.AWARD_COMMANDER_EXP:
                    {
                        Player.AddCommanderExp(data.mCount);
                        costAndGetTipDataList.AddMoney(CurrencyType.CMDEXP, data.mCount);
                    }
                    break;
                case AwardStaticData.AwardType.AWARD_MONEY:
                    {
                        Player.PlayerBase.AddCurrency((CurrencyType)data.mCurrencyType, data.mCount);
                        costAndGetTipDataList.AddMoney((CurrencyType)data.mCurrencyType, data.mCount);
                        if (HomeUIBase.GetHomeUIBase(HomeUIType.ERROR))
                        {
                            HomeUIBase.GetHomeUIBase(HomeUIType.ERROR).RefreshUI();
                        }
                    }
                    break;
            }
        }
        // The tip is pushed once, after the loop, even if no entry added anything to the list.
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Battle, costAndGetTipDataList);
    }
}
