/*
 * Builds a talent switch request. The assigned archive is copied in and its skill ids are sorted
 * ascending. ToBuffer always writes the point count, the index and 80 skill ids.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// 人物技能切换.
/// </summary>
public class CGTalentSwitch:Message
{
    /// <summary>
    /// 当前人物当前可用的技能点数
    /// </summary>
    private ushort mTalentPoint;

    /// <summary>
    /// 客户端索引，表示当前是修改哪个共享技能
    /// </summary>
    private byte mTalentIndex;

    /// <summary>
    /// 技能更换存档
    /// </summary>
    private TalentArchive mTalentChange = new TalentArchive();

	public CGTalentSwitch():base((short)MsgDef.CGTalentSwith)
		{}

    public TalentArchive TalentChangeArchive
    {
        set
        {
             value.CopyTo(mTalentChange);
            Array.Sort(mTalentChange.mSkillID);
        }
    }


    
    public ushort TalentPoint
    {
        set
        {          
            mTalentPoint = value;
        }
    }

    public byte TalentIndex
    {
        set
        {
            mTalentIndex = value;
        }

    }

	public override void ToBuffer(Session s)
	{
        s.PushSendBuffer(mTalentPoint);
        s.PushSendBuffer(mTalentIndex);
        // Unlike the upgrade request there is no operation type, so the 80-id block is sent every
        // time. mSkillID needs at least 80 entries.
        for (int i = 0; i < 80; ++i)
        {
            s.PushSendBuffer(mTalentChange.mSkillID[i]);
            
        }
       
	}
}
