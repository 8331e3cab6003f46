/// <summary>
/// Sends just the story id as a ushort, which is 0 unless StoryID is set.
/// </summary>
public class CSUpDateStory:Message
{
    private ushort mStoryID;
	
	public CSUpDateStory():base((short)MsgDef.CSUpDateStoryID)
		{}

    public ushort StoryID
    {
        set { mStoryID = value; }
    }

	public override void ToBuffer (Session s)
	{
        s.PushSendBuffer(mStoryID);
	}


}
