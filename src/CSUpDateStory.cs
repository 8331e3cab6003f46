public class CSUpDateStory:Message
{
    private ushort mStoryID;
	
	public CSUpDateStory():base(MessageID.MSGID_CS_NOTIFY_FINISH_STORY_NODE)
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
