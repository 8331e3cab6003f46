/*
 * Reads a one-byte count and then that many ServerAchievement records from the session's receive
 * buffer. It hands the resulting list to AchievementMgr and refreshes the AchievementMain
 * component if the UI object at PathConfig.VitalityUI exists.
 */
using System.Collections.Generic;
public class GCAchievementList : Message
{
    private byte mCount=0;
    private List<ServerAchievement> mList=new List<ServerAchievement>();
	public GCAchievementList():
        base((ushort)MsgDef.GCAchievementList)
	{
	}
	
	public override Message CreateMessage()
	{
		return new GCAchievementList();
	}
	
	public override void FromBuffer(Session s)
	{  
        s.PopRecvBuffer(out mCount); 
        // Because the count is a byte, at most 255 records are read. A count of zero leaves the
        // list empty.
        for(int i=0;i<mCount;i++)
        {
            ServerAchievement achievement=new ServerAchievement();
            achievement.Read(s);
            mList.Add(achievement);
        }    
	}
	
	public override void ProcessMessage(Session s)
	{
        // The manager gets this message's own list instance, not a copy.
        AchievementMgr.ServerAchevementList=mList;
        UnityEngine.GameObject uiObj=UIMgr.GetInstence().GetUIObject(PathConfig.VitalityUI);
        if(uiObj!=null)
        {
            AchievementMain myachievement=uiObj.GetComponentInChildren<AchievementMain>();
            myachievement.Flush(1);
        }
        WaitUpdate.CloseWaitUpdate();
	}
}
