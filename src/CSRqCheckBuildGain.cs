/*
 * Builds a check of base building bonuses. Each CheckData entry carries a building position, three
 * gain values and the positions of buildings whose halo affects it. ToBuffer writes the send time
 * and entry count, then for each entry its four shorts, a halo count and that many halo positions.
 */
using System.Collections.Generic;

public class CSRqCheckBuildGain : Message 	                        //请求基地建筑的加成安全验证和校验
{ 
    public class CheckData
    {
        public short            miBuildPos;                     //建筑的ID
        public short            miBuildResGain;                 //建筑的资源增加百分比
        public short            miBuildTimeGain;                //建筑的建筑时间加成，
        public short            miBuildProduceTimeGain;         //建筑的产出时间
        public List<short>      mListHaloPos;                   //建筑受光环影响的兄弟的ID
        
        public CheckData()
        {
            miBuildPos = 0;
            miBuildResGain = 0;
            miBuildTimeGain = 0;
            miBuildProduceTimeGain = 0;
            // The halo list starts empty, so an entry with no halo writes a zero count and nothing
            // after it.
            mListHaloPos = new List<short>();
        }
    }

    private uint mMsgSendTime;
    public List<CheckData> mList;

	public CSRqCheckBuildGain():base((short)MsgDef.CSRqCheckBuildGain)
		{
            mList = new List<CheckData>();
		}
	   
	public override void ToBuffer (Session s)
	{
        // Counts are cast to byte, so at most 255 entries fit. With 256 entries the count would be
        // written as 0 while all of the entries are still written.
        byte byNum = (byte)mList.Count;
        
        s.PushSendBuffer(mMsgSendTime);
        s.PushSendBuffer(byNum);

        foreach (CheckData cur in mList)
        {    
            s.PushSendBuffer(cur.miBuildPos);             
            s.PushSendBuffer(cur.miBuildResGain);                                 
            s.PushSendBuffer(cur.miBuildTimeGain);                               
            s.PushSendBuffer(cur.miBuildProduceTimeGain);

            byNum = (byte)cur.mListHaloPos.Count;
            s.PushSendBuffer(byNum);

            foreach (short siHaloPos in cur.mListHaloPos)
            {
                short siOutValue = siHaloPos;
                s.PushSendBuffer(siOutValue);
            }
        }
	}

    public uint MsgSendTime
    {
        set { mMsgSendTime = value; }
    }
}
