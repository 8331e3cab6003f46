/// <summary>
/// 人物技能降级.
/// </summary>
public class CGTalentLvDown:Message
{
    private ushort mTalentID;

	public CGTalentLvDown():base((short)MsgDef.CGTalentLvDown)
	{

   }
    public ushort TalentID
    {
        set
        {
            mTalentID = value;
        }
    }

	public override void ToBuffer(Session s)
	{
        // The body is just the talent id as a ushort, which is 0 if TalentID was never set.
        s.PushSendBuffer(mTalentID);
	}
}
