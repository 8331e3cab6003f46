// 完成成就
public class GCFinishAchievement : Message
{
    private int mAchievementID;

    public GCFinishAchievement() : base((ushort)MsgDef.GCFinishAchievement){ }

    public override Message CreateMessage() { return new GCFinishAchievement(); }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mAchievementID);
    }

    public override void ProcessMessage(Session s)
    {
        // An id with no table row is ignored.
        AchievementsField info = Table<AchievementsField>.GetField(mAchievementID);
        if (info == null)
        {
            return;
        }
        // Only the first finish is recorded, so a repeated id does nothing.
        if (!AchievementMgr.IsFinish(info.mID))
        {
            AchievementMgr.SetFinish(info.mID);
            // During battle the tip is not shown and IsNewAchievement is set instead.
            if (!BattlePlayer.IsBattleing)
            {
                AchievementMgr.ShowAchievementTip();
            }
            else
            {
                AchievementMgr.IsNewAchievement = true;
            }
        }
    }
}
