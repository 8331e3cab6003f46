/*
 * Drives one row of the achievement list, showing the achievement's name, its currency reward and
 * which of the in-progress, claimable, finished or look-up widgets are visible. Show with bFlush
 * false loads the table data and stores the ID; calls with bFlush true only recompute visibility
 * and rely on that stored ID. When a reward can be claimed, Show keeps the claim button hidden and
 * sets mbDirty, and the next Update turns it on. Clicking claim grants the reward through
 * AchievementMgr, tells the server, shows a reward popup and notifies the parent list.
 */
using UnityEngine;

public class AchievementSlot : MonoBehaviour
{
    public AchievementMain mParentMainUI;
    public UILabel Name;
    public RewardCurrency Currency;
    public GameObject underway, Done, DrawReward, CommonBg, FinishBg, LookUpBtn;
    int mAchievementID;
    /// <summary>
    /// Set by Show when a reward is claimable; Update consumes it to reveal DrawReward once, then
    /// clears it.
    /// </summary>
    bool mbDirty = false;
    public int AchievementID
    {
        get { return mAchievementID; }
    }

    void Start()
    {           
        UIEventListener.Get(DrawReward).onClick = OnDrawRewardClick;
        UIEventListener.Get(LookUpBtn).onClick = OnLookUpBtnClick;      
    }
    void Update()
    {
        //防止领取成就时发协议到服务器修改成就错误
        if (mbDirty)
        {
            DrawReward.SetActive(true);
            mbDirty = false;
        }
    }
    public void Show(int nID,bool bFlush)
    {
        // The row is looked up with nID, but the state checks below use mAchievementID, so a
        // refresh for a different nID still checks the ID stored by the last non-refresh call.
        AchievementsField field = Table<AchievementsField>.GetField(nID);

        //不需要刷新的部分
        if (!bFlush)
        {
            Name.text = field.strName;
            mAchievementID = field.mID;
            Currency.Init((uint)field.mCurrencyNum, field.mCurrencyID);           
        }
       
        //刷新
        bool bShow = true;        
        // Type 1 achievements are tracked by the server; every other type is judged by local
        // progress only.
        if (field.mType == 1)
        {
            //服务器成就
            ServerAchievement m = AchievementMgr.GetServerAchievement(field.mID);
            // Finished but not yet awarded means claimable, so the finished background shows and
            // mbDirty defers the claim button.
            if (AchievementMgr.IsFinish(mAchievementID) && !AchievementMgr.IsAward(mAchievementID))
            {
                Done.SetActive(false);
                mbDirty = true;
                FinishBg.SetActive(true);
                CommonBg.SetActive(false);
                underway.SetActive(false);
            }
            else if (m != null)
            {
                LookUpBtn.SetActive(true);
                Done.SetActive(false);
                DrawReward.SetActive(false);
                FinishBg.SetActive(true);
                CommonBg.SetActive(false);
                underway.SetActive(false);
            }
            else
                bShow = false;
        }
        else
        {
            //本地成就
            LookUpBtn.SetActive(false);
            if (AchievementMgr.IsFinish(mAchievementID))
            {
                underway.SetActive(false);
                if (AchievementMgr.IsAward(mAchievementID))
                {
                    Done.SetActive(true);
                    DrawReward.SetActive(false);
                    FinishBg.SetActive(true);
                    CommonBg.SetActive(false);
                    underway.SetActive(false);
                }
                else
                {
                    // Claimable local achievements keep the common background, unlike claimable
                    // server ones.
                    Done.SetActive(false);
                    mbDirty = true;
                    FinishBg.SetActive(false);
                    CommonBg.SetActive(true);
                    underway.SetActive(false);
                }
            }
            else
                bShow = false;
        }

        // Anything not finished, or a server achievement with no record, falls back to the
        // in-progress look.
        if (!bShow)
        {
            LookUpBtn.SetActive(false);
            Done.SetActive(false);
            underway.SetActive(true);
            DrawReward.SetActive(false);
            FinishBg.SetActive(false);
            CommonBg.SetActive(true);
        }

        //防止领取成就时发协议到服务器修改成就错误
        if (mbDirty)
            DrawReward.SetActive(false);
    }

    void OnDrawRewardClick(GameObject go)
    {
        // Returns early so a second click after the award cannot grant the reward twice.
        if (AchievementMgr.IsAward(mAchievementID))
            return;
        // Messages, popup and callbacks run only if the manager reports the award was added.
        if (AchievementMgr.AddAwardToPlayer(mAchievementID))
        {
            //成就奖励                    
            Player.SendMessage(new CGAchievementAward() { AchievementID = mAchievementID });
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ACHIEVEMENT);
            AchievementsField field = Table<AchievementsField>.GetField(mAchievementID);
            string text = StrDicField.GetStr(STRDIC_TYPE.AchievementAwardScc);
            PublicReward.AddBegin();
            PublicReward.AddItem(TopUpAwardType.eMoney, field.mCurrencyID, field.mCurrencyNum);
            PublicReward.SetText(text);
            PublicReward.AddEnd();
            PublicReward.Show();
            mParentMainUI.DrawAwardCallBack(mAchievementID);
            EventMgr.FireEvent(EventEnum.OnAchievementFinish);
        }
    }

    void OnLookUpBtnClick(GameObject go)
    {
        mParentMainUI.ShowTIp(mAchievementID);
    }

    
}
