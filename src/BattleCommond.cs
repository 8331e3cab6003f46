/// <summary>
/// Base for battle commands. Subclasses override the show, ready, cancel and end hooks, which do
/// nothing here, and BattleCheck defers to the replaceable Condition.
/// </summary>
public class BattleCommond
{
    BattleCondition mCondition = new BattleCondition();

    public BattleCondition Condition
    {
        get { return mCondition; }
        set { mCondition = value; }
    }

    public virtual void BattleShow()
    {
    }

    public virtual bool BattleCheck()
    {
        return mCondition.CheckCondition();
    }

    public virtual void OnBattleReady()
    {
    }

    public virtual void OnBattleCancel()
    {
    }

    public virtual void OnBattleEnd()
    {
    }
}
