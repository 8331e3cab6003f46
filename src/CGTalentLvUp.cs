/*
 * Builds a talent upgrade request. The assigned archive is copied into the message and its skill
 * ids are sorted. ToBuffer then writes the operation type and index, adding the point count and a
 * fixed block of 80 skill ids only when the operation type is 0.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// 玩家技能升级.
/// </summary>
public class CGTalentLvUp:Message
{
    /// <summary>
    /// 服务器的操作类型
    /// </summary>
    private byte mOperaType;
   
    /// <summary>
    /// 客户端索引，表示当前是修改哪个共享技能
    /// </summary>
    private byte mTalentIndex;

    /// <summary>
    /// 当前人物当前可用的技能点数
    /// </summary>
    private ushort mCurTalentPoint;

    /// <summary>
    /// 技能存档
    /// </summary>
    private TalentArchive mTalent = new TalentArchive();

	public CGTalentLvUp():base((short)MsgDef.CGTalentLvUp)
		{}
    /// <summary>
    /// 技能存档
    /// </summary>
    public TalentArchive Talent
    {
        set
        {
            value.CopyTo(mTalent);
            // Sorts mTalent.mSkillID ascending after the copy, so the ids are sent in ascending
            // order regardless of the order the caller used.
            Array.Sort(mTalent.mSkillID);
        }
    }

    public byte OperaType
    {
        set
        {
            mOperaType = value;
        }
    }

    public ushort CurTalentPoint
    {
        set
        { 
            mCurTalentPoint = value;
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
        s.PushSendBuffer(mOperaType);
        s.PushSendBuffer(mTalentIndex);
        if (mOperaType == 0)//升级
        {
            s.PushSendBuffer(mCurTalentPoint);
            // Exactly 80 ids are written, so mSkillID must have at least 80 entries.
            for (int i = 0; i < 80; ++i)
            {
                s.PushSendBuffer(mTalent.mSkillID[i]);
            }
        }
        
	}

    

   
}
